/*
 * Coordinates the dictionary engine: a lazily created shared instance builds a TorromexObject,
 * loads the configured datasets into it, initialises the user settings and raises events so the UI
 * can follow progress. Init must run before any search, since it creates the engine and starts the
 * background search thread. Search only posts the newest argument into a shared slot and wakes
 * that thread, which runs it against each visible, unlocked dictionary and stores results on the
 * searcher objects. SearchArticle and the search thread both change the engine's selection and
 * filter flag, so each holds searchLock while doing so. GetJoinedList later merges the
 * autocomplete results into one short sorted list.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using RenneNex.MELLETRA.Model.MELLETRAArgument;
using RenneNex.MELLETRA.Model.MELLETRAUserSetting;
using RenneNex.MELLETRA.Repository;
using RenneNex.MELLETRA.Repository.Ini;
using RenneNex.MELLETRA.Repository.License;
using RenneNex.MELLETRA.Repository.Mirage;
using RenneNex.MELLETRA.Repository.Torromex;
using RenneNex.MELLETRA.Model.Extensions;

namespace RenneNex.MELLETRA.Model
{
  public class MELLETRAMain
  {
    public delegate void SettingsLoaded(IVDEWDictionary[] dictionaries);

    public delegate void LanguageResultEventArg(int sender);

    public delegate void LicenseChangedEventArg(object sender, EventArgs e);

    public delegate void DataSetLoadedEventArgs(Dataset set, int index, int total, bool succes);

    private SettingsLoaded _settingsLoaded;
    /// <summary>
    /// Backing field for Instance, filled on first access.
    /// </summary>
    private static MELLETRAMain instance;

    /// <summary>
    /// reference to the engine object. (only instance)
    /// </summary>
    private TorromexObject torromex;

    private LanguageResultEventArg _languageresults;
    /// <summary>
    /// Single slot for the pending search: Search overwrites it and SearchThread swaps it for null,
    /// so requests that arrive before the thread takes the slot are replaced and only the latest
    /// runs.
    /// </summary>
    private MELLETRAArgument.SearchArgument searchArgument;

    private Thread searchThread;
    /// <summary>
    /// Signalled by Search to wake the search thread; the thread also rechecks the slot after a
    /// 6-second timeout.
    /// </summary>
    AutoResetEvent autoResetEvent = new AutoResetEvent(false);

    readonly object searchLock = new object();

    private EventHandler<EventArgs> _initializing;
    private EventHandler<EventArgs> _initialized;
    private LicenseChangedEventArg _licenseChanged;
    private DataSetLoadedEventArgs _dataSetLoaded;

    public event SettingsLoaded OnSettingsLoaded
    {
      add { _settingsLoaded += value; }
      remove { _settingsLoaded -= value; }
    }

    public event LanguageResultEventArg LanguageResults
    {
      add { _languageresults += value; }
      remove { _languageresults -= value; }
    }

    /// <summary>
    /// Passed to each dictionary's RenderAutoCompleteList and used as the window size when
    /// GetJoinedList trims the merged list.
    /// </summary>
    int sumResults = 21;

    public event EventHandler<EventArgs> Initializing
    {
      add { _initializing += value; }
      remove { _initializing -= value; }
    }

    public event EventHandler<EventArgs> Initialized
    {
      add { _initialized += value; }
      remove { _initialized -= value; }
    }

    public event LicenseChangedEventArg LicenseChanged
    {
      add { _licenseChanged += value; }
      remove { _licenseChanged -= value; }
    }

    public event DataSetLoadedEventArgs DataSetLoaded
    {
      add { _dataSetLoaded += value; }
      remove { _dataSetLoaded -= value; }
    }

    /// <summary>
    /// The constructor is public as well, so this property only guarantees one instance among
    /// callers that use it.
    /// </summary>
    public static MELLETRAMain Instance
    {
      get
      {
        if (instance == null)
        {
          instance = new MELLETRAMain();
        }
        return instance;
      }
    }

    #region Public methods

    public MELLETRAMain()
    {
      // Both license sources feed the same handler. The UI culture is set only on the thread that
      // constructs the object.
      Trace.Instance.Verbose("MELLETRAMain: construct");
      LicenseChecker.LicenseChangedEvent += LicenseChecker_LicenseChangedEvent;
      LicenseProtector.LicenseChangedEvent += LicenseChecker_LicenseChangedEvent;
      CultureInfo newCultureInfo = new CultureInfo("nl");
      Thread.CurrentThread.CurrentUICulture = newCultureInfo;
    }

    public void Init()
    {
      // Order matters: the search thread uses torromex and the user-setting dictionaries, which
      // CreateEngineObject prepares, so the engine is built before the thread starts. The thread
      // is a background thread with an endless loop, so it ends only with the process.
      Trace.Instance.Verbose("Init: Create engine object");
      CreateEngineObject();

      searchThread = new Thread(SearchThread);
      searchThread.IsBackground = true;
      searchThread.Start();
      RaiseInitialized();
    }

    private void LicenseChecker_LicenseChangedEvent(object sender, EventArgs e)
    {
      // Copying the delegate to a local keeps a concurrent unsubscribe from nulling it between the
      // check and the call. Handlers run on the thread that raised the license event.
      LicenseChangedEventArg changedEvent = _licenseChanged;
      if (changedEvent != null) changedEvent(sender, e);
    }

    /// <summary>
    /// Creates engine object and populate all necessary dictionaries, apply settings if needed.
    /// </summary>
    public void CreateEngineObject()
    {
      // Can be called again to rebuild: the previous engine is disposed and a new one loads the
      // datasets listed in the ini file.
      EventHandler<EventArgs> initializing = _initializing;
      if (initializing != null) initializing(this, new EventArgs());

      Trace.Instance.Verbose("CreateEngineObject: Dispose previous engine");
      // dispose previous
      if (torromex != null)
      {
        torromex.Dispose();
      }
      Trace.Instance.Verbose("CreateEngineObject: Create new");
      //create a new object each time the engine is changed the applications state
      torromex = new TorromexObject();
      // Subscribed before LoadDatasets so per-dataset progress during loading reaches
      // DataSetLoaded subscribers.
      torromex.DatasetLoaded += torromex_DatasetLoaded;
      torromex.LoadDatasets(IniFile.Instance.Datasets);
      // The settings are initialised from the same dataset list before SettingsLoaded hands their
      // dictionaries to subscribers.
      UserSetting.Instance.Initialize(IniFile.Instance.Datasets);
      SettingsLoaded loaded = _settingsLoaded;
      if (loaded != null)
        loaded(UserSetting.Instance.Dictionaries);
      Trace.Instance.Verbose("CreateEngineObject: Info");
      // The returned text is discarded here; the call only writes it to the trace.
      CreateInfo();
    }

    void torromex_DatasetLoaded(int index, Dataset dataset, bool succes)
    {
        // Reorders the engine's arguments and adds the total from the ini file, so subscribers can
        // show e.g. dataset 2 of 5.
        int total = IniFile.Instance.Datasets.Count;
        DataSetLoadedEventArgs dataSetLoaded = _dataSetLoaded;
        if (dataSetLoaded != null)
        {
            dataSetLoaded(dataset, index, total, succes);
        }
    }

    void RaiseInitialized()
    {
      EventHandler<EventArgs> initialized = _initialized;
      if (initialized != null)
        initialized(this, new EventArgs());
    }

    public string CreateInfo()
    {
      Trace.Instance.Verbose("MELLETRAMain CreateInfo");
      // The result is a format template, not final text: placeholders {0}-{3} are left for the
      // caller's string.Format; {1} appears only when the engine reports a version, and {2} heads
      // the dataset list.
      string result = (" {0}: {3}");
      string version = torromex.GetVersionInfoString();
      if (version != null)
      {
        result = (result + Environment.NewLine + Environment.NewLine);
        result = (result + " {1}:v" + torromex.GetVersionInfoString());
      }
      result = (result + Environment.NewLine + Environment.NewLine);
      result = (result + " {2}: " + Environment.NewLine);

      try
      {
        Trace.Instance.Verbose("MELLETRAMain CreateInfo before foreach");
        foreach (Dataset set in IniFile.Instance.Datasets)
        {
          Trace.Instance.Verbose("MELLETRAMain CreateInfo dataset {0}", set.Name);
          // Each dataset line holds the name, the version when set, a not-in-memory note when the
          // dataset is not loaded, and the full path.
          result += set.Name + (string.IsNullOrEmpty(set.Version) ? "" : (", v" + set.Version))
            + (set.Loaded ? "" : ", niet in geheugen") + ", " + set.FullPathName + Environment.NewLine;
        }
      }
      catch (Exception error)
      {
        // An exception while listing datasets is logged and the text built so far is still
        // returned.
        Trace.Instance.Error(error);
      }
      Trace.Instance.Verbose("MELLETRAMain CreateInfo {0}", result);
      return result;
    }

    public MemoryStream GetImage(string moniker, string resourceName)
    {
      // Delegates to the engine, so it needs CreateEngineObject to have run.
      return torromex.GetImage(moniker,resourceName);
    }

    /// <summary>
    /// Runs on the caller's thread. It restricts the engine to the one dictionary, searches with
    /// filters ignored, and returns the first article, or null when nothing matches. The selection
    /// stays on that dictionary afterwards. It holds searchLock, so the search thread does not
    /// change the selection or the filter flag meanwhile.
    /// </summary>
    public string SearchArticle(string moniker, string searchCriteria)
    {
      Trace.Instance.Verbose("MELLETRAMain: SearchArticle {0} moniker:{1}", searchCriteria, moniker);
      lock (searchLock)
      {
        torromex.IgnoreFilter = true;
        torromex.SelectAll(false);
        torromex.Select(moniker, true);

        TorromexSearcherQueryResult result = torromex.Search(searchCriteria, TorromexObject.SearcherNo.WordFormSimpleJoker, null);
        torromex.IgnoreFilter = false;
        // The first article of the first row is returned; a null or empty result falls through to
        // null after the lock is released.
        if (result != null && result.Count > 0)
        {
          return result.Article(0, 0, false);
        }
      }

      return null;

    }

    /// <summary>
    /// Thread that will work on the search tasking for engine and phonetics.
    /// </summary>
    private void SearchThread()
    {
      Trace.Instance.Verbose("MELLETRAMain: SearchThread started.");
      // The loop never exits; each turn either takes the pending argument or waits and rechecks.
      while (true)
      {
        // get the sequential arguments and reset it simultaniously.
        MELLETRAArgument.SearchArgument arg = Interlocked.Exchange(ref searchArgument, null);

        if (arg == null)
        {
          // this thread waits up to 6 secs
          autoResetEvent.WaitOne(6000, false);
          // Rechecking after the wait means a Set that arrived before WaitOne is not lost, because
          // the AutoResetEvent stays signalled until a waiter consumes it.
          continue;
        }
        try
        {
          int iSum = 0;
          // The lock is taken per dictionary, so SearchArticle may run between two dictionaries,
          // and a Search posted meanwhile is picked up only after all dictionaries are done.
          foreach (var dictionary in UserSetting.Instance.Dictionaries)
          {
              // Each dictionary gets the engine to itself: all dictionaries are deselected and
              // only this one is selected before searching, under searchLock as in SearchArticle.
              lock (searchLock)
              if (dictionary.Visible && dictionary.Locked == false)
              {
                  torromex.SelectAll(false);
                  torromex.Select(dictionary.DictionaryName, true);
                  // CurrentDictionary and HasJokers are set per dictionary because SearchGeneric
                  // reads both from the argument.
                  arg.CurrentDictionary = dictionary;
                  arg.HasJokers = TorromexWrapper.IsJokerExpression(arg.Pattern);
                  SearchGeneric(arg);
                  iSum++; 
              }
          }

          //trigger an event when autocomplete is been called.
          if (arg.isAutoCompleteSearch)
          {
              // Raised once after all dictionaries are searched, with 0 as the sender value;
              // handlers run on this background thread.
              LanguageResultEventArg languageResults = _languageresults;
              if (languageResults != null)
                  languageResults(0);
          }
        }
        catch (Exception error)
        {
          // Any exception ends this argument only; the loop goes on with the next one.
          Trace.Instance.Error("SearchThread: exception [" + error.Message + "]");
          Trace.Instance.Error(error);
        }
        finally
        {
          arg = null;
        }
      }
    }

    private void SearchGeneric(object argument)
    {
      // Dispatches by dictionary type: a PrivateDictionaryElement goes to the user-lexicon search;
      // a DictionaryElement uses only its AutoSearcher for autocomplete and all its Searchers
      // otherwise; any other type searches nothing.
      MELLETRAArgument.SearchArgument arg = (MELLETRAArgument.SearchArgument)argument;

      Trace.Instance.Verbose("MELLETRAMain: SearchGeneric dataset {0}", arg.CurrentDictionary.DictionaryName, arg.Pattern);

      string pattern = arg.Pattern;
      SearcherCollection collection=null;
      if (arg.CurrentDictionary is PrivateDictionaryElement)
      {
        //this is user lexicon
        SearchGeneric(arg, pattern);
        return;
      }

      DictionaryElement dict = arg.CurrentDictionary as DictionaryElement;

      if (arg.isAutoCompleteSearch)
      {
        collection = new SearcherCollection();
        if (arg.CurrentDictionary is DictionaryElement)
        {
          collection.Add(dict.AutoSearcher);
          SearchGeneric(arg, pattern, collection, dict);
        }
      }
      else
      {
        if (arg.CurrentDictionary is DictionaryElement)
        {
          collection = dict.Searchers;

          // IsSearching is true only while the searchers of this dictionary run.
          dict.IsSearching = true;
          // not to hash the previous result this filter string instance is choosen over from setting
          dict.Filter = "";
          // Clearing Filter matters because MakeFilterString returns a non-empty Filter unchanged;
          // left empty, it is rebuilt from the currently checked filter bits.
          SearchGeneric(arg, pattern, collection, dict);
          dict.IsSearching = false;
        }
      }
    }

    private string SpaceConversion(string input)
    { 
      // Example: " a  b " becomes "+a++b+", then "+a+b+"; leading and trailing separators are
      // kept.
      input = input.Replace(' ', '+');
      while (input.Contains("++"))
      {
        input = input.Replace("++", "+");
      }
      return input;
    }

    private void SearchGeneric(MELLETRAArgument.SearchArgument arg, string pattern, SearcherCollection searchers, DictionaryElement dictionary)
    {
      Trace.Instance.Verbose(String.Format("SearchGeneric pattern :{0} on {1} autocomplete {2}", pattern, dictionary.DictionaryName, arg.isAutoCompleteSearch));

      TorromexSearcherQueryResult result = null;

      // ResultFound is reset only for full searches, so an autocomplete search leaves the value
      // from the last full search.
      if (!arg.isAutoCompleteSearch)
      {
        dictionary.ResultFound = false;
      }
      if (searchers != null)
      {
        //initialize
        bool noResult;
        foreach (IDictionarySearcher item in searchers)
        {
          try
          {
            item.HasJoker = arg.HasJokers;

            item.IsSearching = true;
            string transformedpattern = null;

            // A SearchSmartMatch gets only the pattern and a cleared result here; no engine search
            // runs for it.
            if (item is SearchSmartMatch)
            {
              SearchSmartMatch smartMatch = item as SearchSmartMatch;

              Trace.Instance.Verbose(String.Format("SearchSmartMatch", arg.isAutoCompleteSearch));
              smartMatch.HighlightPattern = pattern;
                           
              smartMatch.QueryResult = null;
            }
            else
            {             
              SearcherElement searcher = item as SearcherElement;
              transformedpattern = "";
              // A pattern that already contains '+' or '|' is passed through unchanged.
              if (searcher.Spaceconversion && !pattern.Contains("+")&& !pattern.Contains("|") )
              {
                transformedpattern = SpaceConversion(pattern);
              }
              else
              {
                transformedpattern = pattern;

              }
              TorromexObject.SearcherNo searcherNumber;
              // With both numbers set, the joker number is used only when the pattern has jokers;
              // with just one set, that one is used. With neither, Joker.Value throws and the
              // catch below logs it and resets IsSearching.
              if (searcher.Joker.HasValue && searcher.Normal.HasValue)
              {
                searcherNumber = arg.HasJokers ? (TorromexObject.SearcherNo)searcher.Joker.Value : (TorromexObject.SearcherNo)searcher.Normal.Value;
              }
              else if (searcher.Normal.HasValue)
              {
                searcherNumber = (TorromexObject.SearcherNo)searcher.Normal.Value;
              }
              else
              {
                searcherNumber = (TorromexObject.SearcherNo)searcher.Joker.Value;
              }
              if (arg.isAutoCompleteSearch)
              {
                // Autocomplete searches with an empty filter string; full searches use the
                // dictionary's filter expression.
                result = torromex.Search(transformedpattern, searcherNumber,string.Empty);

              }
              else
              {
                result = torromex.Search(transformedpattern, searcherNumber, dictionary.MakeFilterString());

                // For an initial searcher whose result has Initial equal to 0, the result is asked
                // to select the headword form matching the typed pattern, if the searcher has a
                // normal number and the pattern is not empty.
                if (searcher.Initialsearch)
                {
                  if (result != null && result.Initial == 0)
                  {
                    if (searcher.Normal.HasValue && !string.IsNullOrEmpty(pattern))
                    {
                      //Set the Headword for initial result
                      result.FormHeadwordToSelect(pattern);
                    }
                  }
                }
              }

              searcher.ResultFound = false;
              // noResult is true when there is no hit: a null result or zero rows.
              noResult = result == null || 0 == result.Count;
              if (!noResult)
              {
                // The dictionary's flag is assigned only while it is false, so once any searcher
                // reports Found it stays true for the rest of this search.
                searcher.ResultFound = result.Found;
                searcher.HighlightPattern = pattern;
                searcher.QueryResult = result;
                if (arg.isAutoCompleteSearch == false && !dictionary.ResultFound)
                {
                  dictionary.ResultFound = searcher.QueryResult.Found;
                }
                Trace.Instance.Info(string.Format("d.ResultFound {0} viewer.QueryResult.Found {1}",dictionary.ResultFound,searcher.QueryResult.Found));
              }
              else
              {
                //When search result not found, make these null. So the UI will the remove the search results
                searcher.HighlightPattern = pattern;
                searcher.QueryResult = null;
              }
            }
            item.IsSearching = false;
          }
          catch (Exception error)
          {
            // The failure affects only this searcher; the remaining searchers still run.
            Trace.Instance.Error("SearchSeq WordForm exception: " + error);
            item.IsSearching = false;
          }
        }
      }
    }

    private void SearchGeneric(MELLETRAArgument.SearchArgument arg, string pattern)
    {
      // Clears Filter so the filter string is rebuilt, searches the user lexicon, then resets
      // Result, sets the joker flag and fetches the count, in that order.
      PrivateDictionaryElement dictionary = arg.CurrentDictionary as PrivateDictionaryElement;
      if (dictionary != null)
      {
        dictionary.IsSearching = true;
        dictionary.Filter = "";
        dictionary.Searcher.SearchUserLexicon(pattern, dictionary.MakeFilterString());
        dictionary.Searcher.Result = null;
        dictionary.Searcher.HasJoker=arg.HasJokers;
        dictionary.Searcher.FetchCount();
        dictionary.IsSearching = false;
      }
    }

    public void Search(string text)
    {
      Search(text, false);
    }

    public void Search(string text, bool autocomplete)
    {
        // Returns at once; results arrive later through the searcher objects and the
        // LanguageResults event.
        if (text == null) { text = ""; }
        Trace.Instance.Info("Search [" + text + "] AutoComplete[" + autocomplete + "]");

        MELLETRAArgument.SearchArgument cmd = new MELLETRAArgument.SearchArgument(text, autocomplete);
        // The argument reference is swapped atomically, replacing any pending one; Set then wakes
        // the search thread.
        Interlocked.Exchange(ref searchArgument, cmd);
        autoResetEvent.Set();            
    }

    public ArrayList GetJoinedList()
    {
      string highlight = null;
      ArrayList joinedList = new ArrayList();

      // Only visible, unlocked dictionaries whose AutoSearcher has a result contribute; the
      // highlight comes from the last such dictionary.
      foreach (IVDEWDictionary dic in UserSetting.Instance.Dictionaries)
      {
        if (dic.Visible && dic.Locked == false)
        {
          if (dic.AutoSearcher != null)
          {
            if (dic.AutoSearcher.HasResult)
            {
              joinedList.AddRange(dic.AutoSearcher.RenderAutoCompleteList(sumResults));
              highlight = dic.AutoSearcher.HighlightPattern;
            }
          }
        }
      }
      // With no contributing dictionary the list is empty and highlight is null, so ReduceListBy
      // returns GetRange(0, 0), an empty list. IndexOf is case-sensitive, so a highlight differing
      // in case from the kept spelling is not found and the window starts at 0.
      joinedList = joinedList.RemoveDuplicate();
      return joinedList.ReduceListBy(highlight, sumResults);
    }

    public void WriteToMsWordDocument(string text)
    {
      Word9.Application wordApp = null;
      try
      {
        // GetActiveObject attaches to an already running Word through COM and throws if none is
        // registered; the failure is only logged.
        wordApp = Marshal.GetActiveObject("Word.Application") as Word9.Application;
        // The text replaces the current selection with every middle dot removed.
        wordApp.Selection.Text = text.Replace("·", string.Empty);
        wordApp.Activate();
      }
      catch (Exception error)
      {
        Trace.Instance.Error("WriteToMsWordDocument failed: " + error);
      }
    }

    public string GetEngineInfo()
    {
      string version = torromex.GetVersionInfoString();
      // Returns null rather than a bare "v" when the engine reports no version.
      if (string.IsNullOrEmpty(version)) { return null; }
      return ("v" + version);
    }

    public string GetDatasetsInfo()
    {
      // Same dataset details as CreateInfo but with no placeholders, and lines separated without a
      // trailing newline.
      StringBuilder result = new StringBuilder();
      try
      {
        foreach (Dataset set in IniFile.Instance.Datasets)
        {
          if (result.Length > 0)
          {
            result.Append(Environment.NewLine);
          }
          result.Append(set.Name);
          if (!string.IsNullOrEmpty(set.Version))
          {
            result.AppendFormat(", v{0}", set.Version);
          }

          if (set.Loaded == false)
          {
            result.Append(", niet in geheugen");
          }
          result.AppendFormat(", {0}", set.FullPathName);
        }
      }
      catch (Exception error)
      {
        Trace.Instance.Error(error);
      }
      return result.ToString();
    }
    #endregion
  }
}
