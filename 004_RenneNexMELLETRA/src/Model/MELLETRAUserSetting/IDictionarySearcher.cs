using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;

using RenneNex.MELLETRA.Model.BradarenControls;

namespace RenneNex.MELLETRA.Model.MELLETRAUserSetting {
	#region Searcher
	/// <summary>
	/// Interface functions for searching in dictionary
	/// Tbv. Algemene functies in source code
	/// </summary>
	public interface IDictionarySearcher {
		/// <summary>
		/// Event voor als resultaat gewijzigd is.
		/// </summary>
		event EventHandler<EventArgs> SearchResultChanged;
		
		/// <summary>
		/// Event voor zoeken
		/// </summary>
		event EventHandler<EventArgs> Searching;
		
		/// <summary>
		/// The searcher's display text. TextLocale is the one shown in the GUI.
		/// </summary>
		string Text { get; }
		
		/// <summary>
		/// Returns the text for the given culture.
		/// </summary>
		string GetText(CultureInfo cult);
		
		/// <summary>
		/// Tbv de GUI zal i.p.v. Text het gelocaliseerde alternatief gebruikt worden
		/// </summary>
		string TextLocale { get; }

		/// <summary>
		/// Tbv de GUI zal i.p.v. Tooltip het gelocaliseerde alternatief gebruikt worden
		/// </summary>
		string TooltipLocale { get; }
		
		/// <summary>
		/// Whether the current search pattern holds a wildcard.
		/// </summary>
		bool HasJoker { get; set; }

		/// <summary>
		/// Number of item in result collection (artikel)
		/// wordt voor virtualisatie van artikel gebruikt (FindContent() iO IndexOf()).
		/// </summary>
		long ItemCount { get; }

		/// <summary>
		/// Position of this searcher in the search order.
		/// </summary>
		int Order { get; set; }

		/// <summary>
		/// HTML horend bij huidige seleced index in artikel window gezet wordt.
		/// </summary>
		/// <returns></returns>
		string GetArtikelHtmlByIndex();

		/// <summary>
		/// HTML horend bij de opgegeven index in geven.
		/// Dit is nodig voor de blader functies (vorige|volgende) in het artikel
		/// En voor decoratie met tooltips
		/// </summary>
		/// <param name="index"></param>
		/// <returns></returns>
		string GetArtikelHtmlByIndex(int index);

		/// <summary>
		/// Is on demand, dit probleem wordt afgehandeld in de Searching en SearchResultChanged events
		/// bij IsSearching=FALSE dan moeten er 2 kolommen in de lijst getoond worden (noresult) of
		/// het result aantoinen. Bij Result.Count = 0 dan moeten er evt een melding getoond worden
		/// dat er geen resultaat gevonden is
		/// </summary>
		bool HasResult { get; }

		/// <summary>
		/// Doorkopelen van de 'Torromex.IDictionary.IsSearching' variable van de dictionary class
		/// Wordt door de zoek functies gezet, door de SearchResultsChanged en Searching events
		/// uitgelezen wordt.
		/// </summary>
		bool IsSearching { get; set; }

		/// <summary>
		/// Doorkopelen van de 'Torromex.IDictionary.Status' variable van de dictionary class
		/// Wordt door de dictionary code gezet, door de Algemene code uitgelezen wordt.
		/// </summary>
		bool ResultFound { get; set; }

		/// <summary>
		/// Doorkopelen van de 'Torromex.IDictionary.SelectedIndex' variable van de dictionary class
		/// Wordt door de code gezet, door de GUI uitgelezen wordt (highlight boven artikel weer te geven).
		/// </summary>
		int ItemIndex { get; }

		/// <summary>
		/// Resultaat lijst
		/// </summary>
		VirtualizingCollection<ResultData> Result { get; }
	}
    
	/// <summary>
	/// A dictionary that takes part in the search, together with its state.
	/// </summary>
	public interface IVDEWDictionary {

        event EventHandler<EventArgs> ResultFoundChanged;
        
        event EventHandler<EventArgs> IsSearchingChanged;
		
		string Text { get; }

		/// <summary>
		/// The searcher this dictionary uses for automatic search.
		/// </summary>
		SearcherElement AutoSearcher { get; set; }

		string DictionaryName { get; }
		
		/// <summary>
		/// Is wordenlijst zichtbaar.
		/// </summary>
		bool Visible { get; }

		/// <summary>
		/// Is wordenlijst geselecteerd (en tevens vergrendeld) in de verzamel wordenlijst, 
		/// iO actieve lijst in Egte woordenboeken ?
		/// </summary>
		bool Locked { get; }

		/// <summary>
		/// Doorkopelen van de 'Torromex.IDictionary.IsSearching' variable van de dictionary class
		/// Wordt door de zoek functies gezet, door de SearchResultsChanged en Searching events
		/// uitgelezen wordt.
		/// </summary>
		bool IsSearching { get; set; }

		/// <summary>
		/// Doorkopelen van de 'Torromex.IDictionary.Status' variable van de dictionary class
		/// Wordt door de dictionary code gezet, door de Algemene code uitgelezen wordt.
		/// </summary>
		bool ResultFound { get; set; }

		/// <summary>
		/// Volgorde tbv uitlezen woordenboeken voor resultaten lijst
		/// </summary>
		int Order { get; }
	}

	/// <summary>
	/// Languages a dictionary can be translated to or from.
	/// </summary>
	public enum Language_Type {
		en = 0,
		fr,
		de,
		es
	}
	#endregion Searcher
}
