/*
 * Keeps a user's own word list in memory, loaded from and saved to a line-based text file, and
 * searches it. The constructor resolves the path, builds the accent-folding table and loads the
 * file, copying it to .bak only after a clean load; Dispose saves only if that load succeeded.
 * Plijst holds every entry in sorted order, which AddWord keeps by inserting at the binary-search
 * position. Searches fill _jLijst with matching entries and J2P with their Plijst indexes, except
 * a blank single-word pattern, which walks Plijst; while _jokerZoek or _filterZoek is set, Count,
 * get_WoordAt and DeleteWord use that result.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using RenneNex.MELLETRA.Model.HtmlTemplates;
using RenneNex.MELLETRA.Model.UserLexicon;
using RenneNex.MELLETRA.Repository;

namespace RenneNex.MELLETRA.ViewModel.UserLexicon {
	public sealed class UserLexiconClass : IDisposable {
		const string EXP_AND = "+";
		const string EXP_OR = "|";
		/// <summary>
		/// The loader rejects a file whose first line does not contain this text, and Save writes
		/// it as the first line.
		/// </summary>
		const string HEADER = "[VDEGW EXPORT]";
		private String path;				// Volledige filename van User Woorden
		private String pathBackup;			// Volledige filename backup van User Woorden
		/// <summary>
		/// False also when the path could not be resolved or the backup failed; a Save without
		/// fileName and Dispose then leave the file untouched.
		/// </summary>
		private bool _initStatus;						// Inladen File succesvol => true
		/// <summary>
		/// While either flag is true, Count, get_WoordAt and DeleteWord work on _jLijst and J2P
		/// instead of Plijst.
		/// </summary>
		private bool _jokerZoek = false;				// Sorteren op jokerzoek
		private bool _filterZoek = false;				// Sorteren op filterzoek

		/// <summary>
		/// Set by precompute_filter_values and read by match_filter: fbool_WsFOn when the last
		/// non-null filter was non-empty, each other flag when the filter held that class's bit as
		/// a hex token.
		/// </summary>
		private bool fbool_WsFOn;
		private bool fbool_zelfstandignaamwoord;
		private bool fbool_bijvoegelijknaamwoord;
		private bool fbool_werkwoord;
		private bool fbool_voornaamwoord;
		private bool fbool_bijwoord;
		private bool fbool_voorzetsel;
		private bool fbool_telwoordoflidwoord;
		private bool fbool_voegwoord;
		private bool fbool_tussenwerpsel;

		/// <summary>
		/// Holds the current search result whenever a wildcard or filter search is active;
		/// get_WoordAt and Count read from it instead of Plijst in that case.
		/// </summary>
		ArrayList _jLijst = new ArrayList();			// Lijst voor sorteren op jokerzoek
		/// <summary>
		/// Maps a position in _jLijst to the position of the same entry in Plijst, so DeleteWord
		/// can remove a search hit from the full list.
		/// </summary>
		Hashtable J2P = new Hashtable();
		ArrayList _Plijst = new ArrayList();			// Lijst voor sorteren op gesorteerde lijst
		/// <summary>
		/// Maps each listed accented character to its base letter as a string; filled once in the
		/// constructor, read by rennenex_conversion.
		/// </summary>
		Hashtable D2S = new Hashtable();				// Conversietabel diacritische letters

		/// <summary>
		/// Must stay in ascending PriveWoord order for my_binary_search to give correct insertion
		/// points, including a list assigned here.
		/// </summary>
		public ArrayList Plijst {
			get {
				return _Plijst;
			}
			set {
				_Plijst = value;
			}
		}

		/// <summary>
		/// A rooted path is used as given; otherwise "mijn" becomes
		/// ApplicationData\RenneNex\Egx\mijn.txt with backup mijn.bak. If that folder is
		/// unavailable the constructor returns early, leaving path null, the folding table empty
		/// and _initStatus false.
		/// </summary>
		public UserLexiconClass(string userLexiconPath) {
			if (Path.IsPathRooted(userLexiconPath)) {
				path = userLexiconPath;
				pathBackup = Path.ChangeExtension(userLexiconPath, ".bak");
			} else {
	            string appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
	            if (string.IsNullOrEmpty(appDataPath)) {
	                Trace.Instance.Error("appDataPath is " + (appDataPath == null ? "null" : "empty"));
					return;
	            }
	
	            appDataPath = Path.Combine(appDataPath, @"RenneNex\Egx");
	            Trace.Instance.Info("UserLexicon directory is \"{0}\"", appDataPath);
	            try {
	                if (!Directory.Exists(appDataPath)) {
	                    Trace.Instance.Info("Creating UserLexicon directory: \"{0}\"", appDataPath);
	                    Directory.CreateDirectory(appDataPath);
	                }
	            }
	            catch {
	                Trace.Instance.Error("Cannot create UserLexicon directory: \"" + appDataPath + "\"");
					return;
	            }

				path = Path.Combine(appDataPath, userLexiconPath + ".txt");
				pathBackup = Path.ChangeExtension(path, ".bak");
			}
			init_rennenex_conversion();			// Initialiseren van de RenneNex conversie tabel
			_initStatus = Initialise();
		}

		#region Initialise,backup,save
		/// <summary>
		/// Creates the file empty if it is missing, then loads it and refreshes the backup; the
		/// first failing step returns false and skips the rest.
		/// </summary>
		private bool Initialise() {
			try
			{
				if (!File.Exists(path)) {
					StreamWriter sw = new StreamWriter(path);
					sw.Close();
				}
			} catch  {
				return false;
			}

			if (InitialiseRawReader()) {
				if (InitialiseBackup()) {
					return true;
				}
				else {
					return false;
				}
			}
			else {
				return false;
			}
		}

		/// <summary>
		/// Reads the layout Save writes: the header, then per entry the headword, a WoordSoorten
		/// member name, seven flag lines, a block count and three escaped lines per block.
		/// </summary>
		private bool InitialiseRawReader() {
			int lineno = 1;
			StreamReader sr = null;
			try {

				sr = new StreamReader(path);
				string s = sr.ReadLine();

				if (s == null) {
					sr.Close();
					// Lege file kan best voorkomen, want dan bestaat deze file niet en wordt er een nieuwe aangemaakt
					return true;
				}
				
				// Contains is used, so the header may sit anywhere in the first line.
				if (!s.Contains(HEADER)) {
					sr.Close();
					return false;
				}
				
				while ((s = sr.ReadLine()) != null) {

					lineno++;
					PriveWoord pw = new PriveWoord();
					pw.Trefwoord = s;

					// Enum.Parse needs an exact member name such as werkwoord; other text or a
					// missing line throws and the whole load returns false.
					pw.Woordsoort = (WoordSoorten)Enum.Parse(typeof(WoordSoorten), sr.ReadLine());
					lineno++;
					// These seven lines are read only to keep the position in the record;
					// ShowRead's results are not stored.
					ShowRead("NN", sr.ReadLine());
					lineno++;
					ShowRead("NE", sr.ReadLine());
					lineno++;
					ShowRead("EN", sr.ReadLine());
					lineno++;
					ShowRead("NF", sr.ReadLine());
					lineno++;
					ShowRead("FN", sr.ReadLine());
					lineno++;
					ShowRead("ND", sr.ReadLine());
					lineno++;
					ShowRead("DN", sr.ReadLine());
					lineno++;

					int noblok = Convert.ToInt32(sr.ReadLine());
					lineno++;
					for (int i = 0; i < noblok; i++) {
						Blok blok = new Blok();
						blok.Vertaling = BlokRead(sr.ReadLine());	
						lineno++;
						blok.Voorbeeld = BlokRead(sr.ReadLine());		
						lineno++;
						blok.VertalingVoorbeeld = BlokRead(sr.ReadLine());	
						lineno++;
						pw.AddBlok(blok);
					}
					// Entries are appended in file order without sorting, so the file must already
					// be sorted, as Save leaves it.
					Plijst.Add(pw);
				}
				sr.Close();
				
				return true;
			} catch {
				if (sr != null)
					sr.Close();
				return false;
			}
		}
		
		private bool InitialiseBackup() {
			try {
				// Opening the file first makes an unreadable lexicon fail here, before the old
				// backup is deleted.
				using (FileStream fsReadfile = File.OpenRead(path)) {
				}
				
				File.Delete(pathBackup);
				File.Copy(path, pathBackup);
				return true;
			} catch {
				return false;
			}
		}
		
		/// <summary>
		/// Writes to fileName when one is given, otherwise over the lexicon file. As in Dispose, the
		/// lexicon file is not written over unless it was loaded whole. A failed write throws to the
		/// caller.
		/// </summary>
		internal void Save(string fileName = null) {
			if (string.IsNullOrEmpty(fileName) && !_initStatus)
				return;
			StreamWriter sw = null;
			try {
				PriveWoord pw = new PriveWoord();
				if (!string.IsNullOrEmpty(fileName)) {
					sw = new StreamWriter(fileName);
				} else {
					sw = new StreamWriter(path);
				}
				
				// The output mirrors InitialiseRawReader line for line; a change on one side needs
				// the same change on the other.
				sw.WriteLine(HEADER);

				for (int i = 0; i < Plijst.Count; i++) {
					pw = (PriveWoord)Plijst[i];
					sw.WriteLine(pw.Trefwoord);
					sw.WriteLine(pw.Woordsoort.ToString());
					sw.WriteLine(ShowWrite("NN", true));
					sw.WriteLine(ShowWrite("NE", true));
					sw.WriteLine(ShowWrite("EN", true));
					sw.WriteLine(ShowWrite("NF", true));
					sw.WriteLine(ShowWrite("FN", true));
					sw.WriteLine(ShowWrite("ND", true));
					sw.WriteLine(ShowWrite("DN", true));

					sw.WriteLine(pw.NoBloks);

					for (int j = 0; j < pw.NoBloks; j++) {
						Blok b = pw.BlokAt(j);
						sw.WriteLine(BlokWrite(b.Vertaling));
						sw.WriteLine(BlokWrite(b.Voorbeeld));
						sw.WriteLine(BlokWrite(b.VertalingVoorbeeld));
					}
				}

				sw.Close();
			} catch  {
				if (sw != null)
					sw.Close();
				throw;
			}
		}
		
		/// <summary>
		/// Gives the name itself when enabled, or the name with a leading "!" otherwise; Save
		/// always passes true.
		/// </summary>
		private string ShowWrite(string xy, bool enabled) {
			if (enabled) {
				return xy;
			} else {
				return "!" + xy;
			}
		}
		
		private bool ShowRead(string expected, string input) {
			if (expected == input) {
				return true;
			} else {
				if (("!" + expected) == input) {
					// Engels -> nederlands, nederlands -> Engels
					return false;	// Uitgezet
				} else {
					return false;
				}
			}
		}
		
		/// <summary>
		/// An empty value becomes a lone "#", an existing "#" becomes "\#", and CRLF becomes "#";
		/// "a#b" + CRLF + "c" is written as "a\#b#c".
		/// </summary>
		private string BlokWrite(string s) {

			if (s == "") {
				return "#";
			}

			string r = s;

			r = r.Replace("#", "\\#");		// Escape character
			r = r.Replace("\r\n", "#");		// Newline
			return r;
		}
		
		/// <summary>
		/// A lone "#" is the empty value; otherwise "\#" is parked as a marker so only unescaped
		/// "#" turn into CRLF, then the marker becomes "#" again.
		/// </summary>
		private string BlokRead(string s) {
			if (s == "#") {
				return "";
			}

			string r = s;
			r = r.Replace("\\#", "JOKERZZ23");
			r = r.Replace("#", "\r\n");
			r = r.Replace("JOKERZZ23", "#");
			return r;
		}
		#endregion Initialise,backup,save

		#region Basic UserLexicon functions
		/// <summary>
		/// J2P and the search flags are left unchanged.
		/// </summary>
		public void clear() {
			Plijst.Clear();
			_jLijst.Clear();
		}

		// in insert sort
		public void AddWord(PriveWoord newWord, bool save = false) {	

			// The new word goes before any entries equal to it. Only Plijst changes: _jLijst and
			// J2P keep the previous search result until the next search.
			int i = my_binary_search(newWord.Trefwoord, Plijst);		// Plaats van nieuwe woord in lijst via bin search

			// Als pos dan Plijst.Count is dan nieuwe woord aan einde toevoegen (anders crash bij Insert)
			if (i >= Plijst.Count) {
				Plijst.Add(newWord);
			} else {
				Plijst.Insert(i, newWord);
			}
			if (save)
				Save();									// Sync UserLexicon object in memory met UserLexicon in disk
		}
		
		/// <summary>
		/// pos is a position in the current view; in a wildcard or filter search it is mapped
		/// through J2P to Plijst. Each delete is saved at once.
		/// </summary>
		public void DeleteWord(int pos) {
			if (!_jokerZoek && !_filterZoek) {
				Plijst.RemoveAt(pos);
			} else {
				Plijst.RemoveAt((int)J2P[pos]);
			}
			Save();
		}
		
		public int Count { get {
			if (!_jokerZoek && !_filterZoek)
				return Plijst.Count;
			else
				return _jLijst.Count;
		} }

		public bool IsNotEmpty {
			get { return (0 < Plijst.Count + _jLijst.Count); }
		}
		
		/// <summary>
		/// Returns null when i is outside 0..Count-1 of the current view.
		/// </summary>
		public PriveWoord get_WoordAt(int i) {
			if (!_jokerZoek && !_filterZoek && i >= 0 && i < Count) {
				return (PriveWoord)Plijst[i];
			}
			else if (i >= 0 && i < Count) {
				return (PriveWoord)_jLijst[i];
			}
			else
				return null;
		}
		public PriveWoord WoordAt(int i) { return get_WoordAt(i); }
		/// <summary>
		/// Returns an empty string when the current view has no entry at pos.
		/// </summary>
		public string show_Artikel_At(int pos) {
			PriveWoord pw;
			
			string htmlStr = "";
			pw = get_WoordAt(pos);
			if (pw != null) {
				htmlStr = HtmlTemplates.Instance.PriveTrefwoord;
				htmlStr = htmlStr.Replace("{TREFWOORD}", pw.Trefwoord);
				// werkwoord gives "{@*label_werkwoord*@}", zelfstandigNaamwoord gives
				// "{@*label_zelfstandignaamwoord*@}".
				htmlStr = htmlStr.Replace("{WOORDSOORT}", "{@*label_" + pw.Woordsoort.ToString().ToLower() + "*@}");
				for (int i = 0; i < pw.NoBloks; i++) {
					// Each block template is appended and filled before the next is added, so
					// every copy gets its own number even though Replace runs over the whole
					// string.
					htmlStr += HtmlTemplates.Instance.PriveBlok;
					htmlStr = htmlStr.Replace("{BLOKNR}", (i + 1).ToString());
					htmlStr = htmlStr.Replace("{VERTALING}", pw.BlokAt(i).Vertaling);
					htmlStr = htmlStr.Replace("{VOORBVERTALING}", pw.BlokAt(i).VertalingVoorbeeld);
					htmlStr = htmlStr.Replace("{VOORBEELD}", pw.BlokAt(i).Voorbeeld);
				}
			}
			return htmlStr;
		}
		#endregion Basic UserLexicon functions

		#region Search-related functions
		public int search(string pattern, string filter) {

            if (!pattern.Contains(EXP_AND) && !pattern.Contains(EXP_OR))
                return single_word_search(pattern, filter);
            else
                return expression_search(pattern, filter);
        }
		
		// search for a single word
		int single_word_search(string pattern, string Filter) {
			// Returns the index in the view of the first entry whose folded headword does not sort
			// before the folded pattern, stopping at the last entry; -1 when the list is empty or
			// the walk never moves; 0 with a wildcard.
			int ret = 0;
			bool fuzzyflag = false;
			PriveWoord pw;					// Priveword object, gebufferd
			Regex jokerExp = new Regex("");	// Object tbv reguliere expressie, alvast initialiseren
			string rejpattern = "";			// Tijdelijke variabele voor Regexpattern.

			// Converteer Filter string
			precompute_filter_values(Filter);

			// Converteer pattern in regulier expressie, deze is nodig voor joker zoeken
			if (pattern.Contains("*") || pattern.Contains("?")) {
				// "*" becomes \S* and "?" becomes \S, anchored only at the start. So "ka*" matches
				// any headword whose folded form begins with "ka", case ignored. Other regex
				// characters in the pattern are escaped, so they match themselves.
				_jokerZoek = true;
				rejpattern = Regex.Escape(pattern);

            	rejpattern = rejpattern.Replace(@"\*", @"\S*");
            	rejpattern = rejpattern.Replace(@"\?", @"\S");
				rejpattern = rennenex_conversion(rejpattern);
				rejpattern = "^" + rejpattern;
				jokerExp = new Regex(rejpattern, RegexOptions.IgnoreCase);
			}
			else
				_jokerZoek = false;

			// A non-blank pattern switches to filter mode and collects matches into _jLijst; only
			// a blank pattern walks Plijst directly.
			if (String.IsNullOrEmpty(pattern.Trim())) {
				_filterZoek = false;
			}
			else
				_filterZoek = true;

			// Jokerzoek en geen filter, gebruik normale code
			if (!_jokerZoek && !_filterZoek) {
				if (Plijst.Count > 0) {
					pw = (PriveWoord)Plijst[ret];
					// CompareInsensitive is positive while the pattern sorts after the headword:
					// with appel, boom, kat and pattern "bo", the walk passes appel and stops at
					// boom, returning 1.
					while (TorromexCompare.CompareInsensitive(rennenex_conversion(pattern), rennenex_conversion(pw.Trefwoord), false) > 0 && (ret < Plijst.Count - 1)) {
						ret++;
						pw = (PriveWoord)Plijst[ret];
						fuzzyflag = true;
					}
				}
			}
			else if (!_jokerZoek && _filterZoek) {
				_jLijst.Clear();
				J2P.Clear();
				for (int i = 0; i < Plijst.Count; i++) {
					pw = (PriveWoord)Plijst[i];
					if (match_filter(pw)) {
						_jLijst.Add(Plijst[i]);
						J2P[_jLijst.Count - 1] = i;
					}
				}
				if (_jLijst.Count > 0) {
					pw = (PriveWoord)_jLijst[ret];
					while (TorromexCompare.CompareInsensitive(rennenex_conversion(pattern), rennenex_conversion(pw.Trefwoord), false) > 0 && (ret < _jLijst.Count - 1)) {
						ret++;
						pw = (PriveWoord)_jLijst[ret];
						fuzzyflag = true;
					}
				}
			}
			else {
				_jLijst.Clear();
				J2P.Clear();
				for (int i = 0; i < Plijst.Count; i++) {
					pw = (PriveWoord)Plijst[i];
					if (jokerExp.IsMatch(rennenex_conversion(pw.Trefwoord)) && match_filter(pw)) {
						_jLijst.Add(Plijst[i]);
						J2P[_jLijst.Count - 1] = i;
					}
				}
				ret = 0; // bij jokerzoeken gewoon alleen eerste woord terugsturen.
				return ret;
			}
			
			// For "a" against appel, boom, kat the walk never moves, so -1 is returned.
			if (fuzzyflag == false && ret == 0) {
				ret = -1;
			}

			return ret;
		}

		/// <summary>
		/// Normalises the operators to single spaces, then evaluates the terms from left to right
		/// with no precedence. For example, "a+b|c" is evaluated as (a AND b) OR c. The first term,
		/// having no operator before it, only sets the starting vector. Each term is filtered by
		/// filter's word classes. The result is placed in _jLijst and the method always returns 0.
		/// </summary>
		int expression_search(string pattern, string filter) {
			int ret = 0;
			precompute_filter_values(filter);
			_filterZoek = true;
			// One bit per Plijst entry: cbv accumulates the expression result, nbv is scratch
			// reused for each term.
			BitArray cbv = new BitArray(Plijst.Count, false);
			BitArray nbv = new BitArray(Plijst.Count, false);

			// Each run of operators and spaces ending in an operator collapses to that last
			// operator with single spaces: "kat +| hond" becomes "kat | hond".
			pattern = Regex.Replace(pattern, @"[\+\|\s]*([\+\|])\s*", " $1 ");

			string LastOp = "";				// vorig gevonden operator
			string[] terms = pattern.Split(' ');
			string myloper = "";
			string term = "";
			for (int j = 0; j < terms.Length; j++) {
				myloper += " #" + terms[j] + "#";
				term = terms[j];
				switch(term) {		// expressiepart kan leeg zijn, dan overslaan
					case "":
						continue;
					case EXP_OR:
						LastOp = term;
						continue;
					case EXP_AND:
						LastOp = term;
						continue;
				}
				// LastOp keeps the most recent operator, which decides how this term combines with
				// cbv.
				cbv = compute(term, cbv, LastOp, nbv);
			}

			// Makes Count, get_WoordAt and DeleteWord read _jLijst, which holds the entries whose
			// bit is set, in Plijst order.
			_jokerZoek = true;
			_jLijst.Clear();
			J2P.Clear();
			for (int j = 0; j < Plijst.Count; j++) {
				if (cbv[j] == true) {
					_jLijst.Add((PriveWoord)Plijst[j]);
					J2P[_jLijst.Count - 1] = j;
				} 
			}
			return ret;
		}

		// Compute bitvector voor 1 subexpressie
		private BitArray compute(string ct, BitArray cbv, string lastop, BitArray nbv) {
            // One pair of surrounding double quotes is stripped, so a quoted kat* is matched as
            // kat*.
            ct = Regex.Replace(ct, @"^""", "");
            ct = Regex.Replace(ct, @"""$", "");
			// Built like the wildcard regex in single_word_search; each entry must also pass
			// match_filter.
			string rejpattern = Regex.Escape(ct);
			rejpattern = rejpattern.Replace(@"\*", @"\S*");
			rejpattern = rejpattern.Replace(@"\?", @"\S");
			rejpattern = rennenex_conversion(rejpattern);
			rejpattern = "^" + rejpattern;
			Regex jokerExp = new Regex(rejpattern, RegexOptions.IgnoreCase);
			nbv.SetAll(false);
			for (int i = 0; i < Plijst.Count; i++) {
				PriveWoord pw = (PriveWoord)Plijst[i];
				if (jokerExp.IsMatch(rennenex_conversion(pw.Trefwoord)) && match_filter(pw)) {
					nbv[i] = true;
				}
			}
			
			switch(lastop) {
				case EXP_AND:
					return cbv.And(nbv);
				case EXP_OR:
					return cbv.Or(nbv);
			}
			// With no operator before the term the result replaces cbv; a clone is returned
			// because nbv is cleared and refilled for the next term.
			return (BitArray)nbv.Clone();
		}

		// maak de expressie van het bitvector op gescoord tijdens joker search
		void my_debug(BitArray ba) {
			for (int i = 0; i < ba.Count; i++) {
				bool bb = ba[i];
			}
		}

		// Tijdelijke hulpFunctie
		bool is_not_empty(string f) {
			return (f != "");
		}

		/// <summary>
		/// A null filter keeps the previous flags. For "(01|0004)" the tokens are empty, 01, 0004
		/// and empty, setting the flags whose bit numbers are 0 and 10.
		/// </summary>
		private void precompute_filter_values(string filter) {
			if (filter == null)
				return;
			
			string[] tokens = filter.Split(new char[] {'|', '(', ')', '&'});
			Hashtable tokenSet = new Hashtable();
			
			string s = "";
			for (int i=0; i < tokens.Length; i++) {
				tokenSet[tokens[i]] = true;
				s += " #" + tokens[i] + "#";
				// Split yields at least one token, so this always runs for a non-null filter; an
				// empty filter turns class checks off.
				fbool_WsFOn = is_not_empty(filter);
			}
			
			fbool_zelfstandignaamwoord = tokenSet.ContainsKey(FilterBitToHexString(Repository.Torromex.TorromexWrapper.TorromexFilterBitNo.ZelfstandigNaamwoordLidwoord));
			fbool_bijvoegelijknaamwoord = tokenSet.ContainsKey(FilterBitToHexString(Repository.Torromex.TorromexWrapper.TorromexFilterBitNo.BijvoegelijkNaamwoord));
			fbool_werkwoord = tokenSet.ContainsKey(FilterBitToHexString(Repository.Torromex.TorromexWrapper.TorromexFilterBitNo.Werkwoord));
			fbool_voornaamwoord = tokenSet.ContainsKey(FilterBitToHexString(Repository.Torromex.TorromexWrapper.TorromexFilterBitNo.Voornaamwoord));
			fbool_bijwoord = tokenSet.ContainsKey(FilterBitToHexString(Repository.Torromex.TorromexWrapper.TorromexFilterBitNo.Bijwoord));
			fbool_voorzetsel = tokenSet.ContainsKey(FilterBitToHexString(Repository.Torromex.TorromexWrapper.TorromexFilterBitNo.Voorzetsel));
			fbool_telwoordoflidwoord = tokenSet.ContainsKey(FilterBitToHexString(Repository.Torromex.TorromexWrapper.TorromexFilterBitNo.Telwoord));
			fbool_voegwoord = tokenSet.ContainsKey(FilterBitToHexString(Repository.Torromex.TorromexWrapper.TorromexFilterBitNo.Voegwoord));
			fbool_tussenwerpsel = tokenSet.ContainsKey(FilterBitToHexString(Repository.Torromex.TorromexWrapper.TorromexFilterBitNo.Tussenwerpsel));
		}

		/// <summary>
		/// Writes "00" per whole byte below the bit, then the bit's value in its byte as two hex
		/// digits: bit 10 gives "0004", bit 7 gives "80".
		/// </summary>
		public string FilterBitToHexString(Repository.Torromex.TorromexWrapper.TorromexFilterBitNo torromexFilterBitNo) {
			string retstr = "";
			int FilterBitNo = (int)torromexFilterBitNo;
			int AantalBytes = (FilterBitNo / 8);
			for (int i = 0; i < AantalBytes; i++)
				retstr += "00";
			retstr += String.Format("{0:X2}", 1 << (FilterBitNo - AantalBytes * 8));
			
			return retstr;
		}

		/// <summary>
		/// Passes everything unless filter mode is on with a non-empty filter; then the entry's
		/// class flag decides.
		/// </summary>
		private bool match_filter(PriveWoord pw) {
			bool retvar = false;

			// Check de Woordsoort
			if (_filterZoek) {
				if (fbool_WsFOn) {
					switch (pw.Woordsoort) {
						case WoordSoorten.zelfstandigNaamwoord:
							retvar = fbool_zelfstandignaamwoord;
							break;
						case WoordSoorten.bijvoegelijkNaamwoord:
							retvar = fbool_bijvoegelijknaamwoord;
							break;
						case WoordSoorten.werkwoord:
							retvar = fbool_werkwoord;
							break;
						case WoordSoorten.voornaamwoord:
							retvar = fbool_voornaamwoord;
							break;
						case WoordSoorten.bijwoord:
							retvar = fbool_bijwoord;
							break;
						case WoordSoorten.telwoordOfLidwoord:
							retvar = fbool_telwoordoflidwoord;
							break;
						case WoordSoorten.voorzetsel:
							retvar = fbool_voorzetsel;
							break;
						case WoordSoorten.voegwoord:
							retvar = fbool_voegwoord;
							break;
						case WoordSoorten.tussenwerpsel:
							retvar = fbool_tussenwerpsel;
							break;
						case WoordSoorten.geen:
							retvar = true;
							break;
					}
				}
				else
					retvar = true;
			} else {
				retvar = true;
			}

			return retvar;
		}

		// return index waar priveWoord zou moeten staan
		int my_binary_search(string pattern, ArrayList binlist) {
			int pos = 0;

			PriveWoord pw = new PriveWoord(pattern, WoordSoorten.geen);

			// BinarySearch gives an equal entry's index or the complement of the insertion point;
			// among equal entries it may hit any, so the loop below steps back: with a, b, b, c
			// and new b, a hit at 2 becomes 1.
			int index = binlist.BinarySearch(pw);
			if (index >= 0)
				pos = index;
			else
				pos= ~index;

			while (prematch(pos - 1, pw, binlist) >= 0 && pos > 0) pos--;
			
			return pos;
		}

		/// <summary>
		/// Returns -1 for a negative pos or empty list, which ends the loop in my_binary_search.
		/// </summary>
		private int prematch(int pos, PriveWoord pw, ArrayList binlist) {
			if ((pos < 0) || (Plijst.Count == 0))
				return -1;

			if (pos >= 0 && pos < Plijst.Count) {
				PriveWoord entry = (PriveWoord)binlist[pos];
				return entry.CompareTo(pw);
			}
			else
				return -1;
		}
		#endregion  Search-related functions
		
		#region RenneNex conversion
		private void init_rennenex_conversion_letter(string s, string l) {
			for (int i = 0; i < s.Length; i++) {
				D2S[s[i]] = l;
			}
		}
		
		private void init_rennenex_conversion() {
			init_rennenex_conversion_letter("àáâãäåāăąǎǟǡǻȁȃȧḁẚạảấầẩẫậắằẳẵặ", "a");
			init_rennenex_conversion_letter("ƀƃƅḃḅḇ", "b");
			init_rennenex_conversion_letter("çćĉċčƈḉ", "c");
			init_rennenex_conversion_letter("ďđḋḍḏḑḓ", "d");
			init_rennenex_conversion_letter("èéêëēĕėęěȅȇȩḕḗḙḛḝẹẻẽếềểễệ", "e");
			init_rennenex_conversion_letter("ḟ", "f");
			init_rennenex_conversion_letter("ĝğġģǥǧǵḡ", "g");
			init_rennenex_conversion_letter("ĥħȟḣḥḧḩḫẖ", "h");
			init_rennenex_conversion_letter("ìíîïĩīĭįıǐȉȋḭḯỉị", "i");
			init_rennenex_conversion_letter("ĵ", "j");
			init_rennenex_conversion_letter("ķĸǩḱḳḵ", "k");
			init_rennenex_conversion_letter("ĺļľŀłḷḹḻḽ", "l");
			init_rennenex_conversion_letter("ḿṁṃ", "m");
			init_rennenex_conversion_letter("ñńņňŉŋǹṅṇṉṋ", "n");
			init_rennenex_conversion_letter("òóôõöōŏőǒǫǭȍȏȫȭȯȱṍṏṑṓọỏốồổỗộớờởỡợ", "o");
			init_rennenex_conversion_letter("ṕṗ", "p");
			init_rennenex_conversion_letter("ŕŗřȑȓṙṛṝṟ", "r");
			init_rennenex_conversion_letter("śŝşšșṡṣṥṧṩ", "s");
			init_rennenex_conversion_letter("Ţţťŧțṫṭṯṱẗ", "t");
			init_rennenex_conversion_letter("ùúûüũūŭůűųǔǖǘǚǜȕȗṳṵṷṹṻụủứừửữự", "u");
			init_rennenex_conversion_letter("ṽṿ", "v");
			init_rennenex_conversion_letter("ŵẁẃẅẇẉẘ", "w");
			init_rennenex_conversion_letter("ẋẍ", "x");
			init_rennenex_conversion_letter("ýÿŷȳẏẙỳỵỷỹ", "y");
			init_rennenex_conversion_letter("źżžȥẑẓẕ", "z");
		}
		
		/// <summary>
		/// Replaces each character found in D2S and copies the rest: "café" becomes "cafe". Plain
		/// ASCII is not in the table, so escaped regex text such as \S* passes unchanged.
		/// </summary>
		private string rennenex_conversion(string instring) {
			string outstring = "";
			for (int i = 0; i < instring.Length; i++) {
				if (D2S.ContainsKey(instring[i]))
					outstring += D2S[instring[i]];
				else
					outstring += instring[i];
			}
			return outstring;
		}
		#endregion RenneNex conversion

		/// <summary>
		/// A file that failed to load is never written over.
		/// </summary>
		public void Dispose() {
			if (_initStatus)
				Save();
		}
	}

	#region van de MS woordenlijst sorteer code
	/// <summary>
	/// Native collation compares from torromex.dll. The sign of the result gives the order of text1 and
	/// text2: negative when text1 sorts before text2.
	/// </summary>
	public sealed class TorromexCompare {
		[DllImport("torromex.dll", EntryPoint = "torromexCompareSensitiveUtf16")]
		public static extern int CompareSensitive([MarshalAs(UnmanagedType.LPWStr)] string text1, [MarshalAs(UnmanagedType.LPWStr)] string text2, bool exact);
		[DllImport("torromex.dll", EntryPoint = "torromexCompareInsensitiveUtf16")]
		public static extern int CompareInsensitive([MarshalAs(UnmanagedType.LPWStr)] string text1, [MarshalAs(UnmanagedType.LPWStr)] string text2, bool exact);
	}
	#endregion
}
