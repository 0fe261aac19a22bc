/*
 * Drives the model end to end through the same singletons the program uses. The fixture writes a
 * small dictionary, its feature XML and a word list, registers the dataset with IniFile and runs
 * MELLETRAMain.Init once. Tests then search through MELLETRAMain or the private lexicon and read
 * the results off the DictionaryElement, its searchers and the private dictionary in UserSetting.
 * Searches through MELLETRAMain run on the model's search thread, so tests wait on
 * IsSearchingChanged or LanguageResults before asserting. All tests share one fixture, so they
 * uncheck the filter bits they check on the shared dictionaries, and the lexicon tests empty the
 * private lexicon first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using RenneNex.MELLETRA.Model;
using RenneNex.MELLETRA.Model.MELLETRAUserSetting;
using RenneNex.MELLETRA.Model.UserLexicon;
using RenneNex.MELLETRA.Repository.Ini;
using RenneNex.MELLETRA.ViewModel.UserLexicon;
using Xunit;

namespace RenneNex.MELLETRA.Tests
{
    /// <summary>
    /// Every test reaching the engine is in this collection, so none runs beside another: disposing a
    /// TorromexObject closes every cached file. The model's singletons are started once, by the fixture.
    /// </summary>
    [CollectionDefinition("Torromex")]
    public class TorromexCollection : ICollectionFixture<ModelFixture>
    {
    }

    /// <summary>
    /// Starts the model as the program does: the test dataset in IniFile's list, then MELLETRAMain.Init.
    /// The user's settings and private lexicon go to a fresh home folder, removed afterwards.
    /// </summary>
    public class ModelFixture : IDisposable
    {
        /// <summary>
        /// Stand-in dictionary: filter bit 10 ("0004") marks fruit, bit 12 ("0010") the rest; thirty
        /// filler headwords w00..w29 without bits make the autocomplete window smaller than the list.
        /// </summary>
        private static readonly string Dictionary =
            "appel\t<p>ronde vrucht</p>\t0004\n" +
            "banaan\t<p>gele vrucht</p>\t0004\n" +
            "banket\t<p>gebak</p>\t0010\n" +
            "Breda\t<p>stad</p>\t0010\n" +
            "peer\t<p>vrucht, geen appel</p>\t0004\n" +
            "@appel.gif\t474946383961\n" +
            string.Concat(Enumerable.Range(0, 30).Select(i => "w" + i.ToString("00") + "\t<p>vulsel</p>\t\n"));

        /// <summary>
        /// The searchers' order attributes give their flow order (1 Trefwoord, 2 Tekst, 3 the
        /// smartmatch). The smartmatch's resource names the woorden.lex list written beside the
        /// dataset, and the 12 pt font is what FontSize reads back as 12.
        /// </summary>
        private const string Feature =
            "<title text='Testwoordenboek'/>" +
            "<autoCompletionSearcher text='Auto' normal='0' joker='2'/>" +
            "<searchers>" +
            "<searcher text='Trefwoord' normal='0' joker='2' order='1' initialsearch='true'/>" +
            "<searcher text='Tekst' normal='4' joker='4' order='2' spaceconversion='true'/>" +
            "<smartmatch text='Bedoelde u' resource='woorden' order='3'/>" +
            "</searchers>" +
            "<filter><group text='Soort'><bit text='vrucht' number='10'/><bit text='overig' number='12'/></group></filter>" +
            "<article><view channel='0' text='Klassiek'><fontSize css='ga' size='12' unit='pt'/></view></article>";

        /// <summary>
        /// A fresh folder for each run, so settings and a private lexicon from earlier runs are not
        /// read back.
        /// </summary>
        public readonly string Home = Path.Combine(Path.GetTempPath(), "melletra-home-" + Guid.NewGuid().ToString("N"));
        public readonly Dataset Dataset;
        /// <summary>
        /// Each DataSetLoaded event as "name index/total ok", checked by the start-up test;
        /// Initialized counts the Initialized events.
        /// </summary>
        public readonly List<string> Loaded = new List<string>();
        public int Initialized;

        public ModelFixture()
        {
            // Mono takes the user's folders (settings, private lexicon) from these.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Home, "data"));
            // Both variables are set before Init, so start-up already uses the fresh folders.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Home, "config"));
            // The branded attribute lets the dataset through LoadDatasets, as LoadDatasetsTests
            // shows; version='1.2' is the v1.2 in the about text.
            Dataset = LoadDatasetsTests.MakeDataset("testwb", "uid='U-1' branded='RenneNex' version='1.2'", Feature);
            File.WriteAllText(Dataset.FullPathName, Dictionary);
            // Named after the smartmatch's resource attribute; a misspelt headword is matched
            // against these four words.
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(Dataset.FullPathName), "woorden.lex"), "appel\nappels\nbanaan\nbanket\n");
            // Added before Init, which builds the dictionaries from IniFile's list.
            IniFile.Instance.Datasets.Add(Dataset);

            // Handlers are attached before Init so the events raised during start-up are caught.
            MELLETRAMain.Instance.DataSetLoaded += (set, index, total, ok) => Loaded.Add(set.Name + " " + index + "/" + total + " " + ok);
            MELLETRAMain.Instance.Initialized += (s, e) => Initialized++;
            MELLETRAMain.Instance.Init();
        }

        public void Dispose()
        {
            // The recursive delete removes the settings, lexicon and export files the tests wrote
            // under Home.
            Directory.Delete(Home, true);
        }
    }

    /// <summary>
    /// The Torromex collection gives this class the shared ModelFixture and keeps it apart from the
    /// other engine tests.
    /// </summary>
    [Collection("Torromex")]
    public class ModelJobsTests
    {
        private readonly ModelFixture fixture;

        public ModelJobsTests(ModelFixture fixture)
        {
            this.fixture = fixture;
        }

        private static MELLETRAMain Main { get { return MELLETRAMain.Instance; } }
        /// <summary>
        /// These look the objects up on every use, so after CreateEngineObject rebuilds the
        /// dictionaries they return the new ones; Single throws unless there is exactly one of each
        /// kind.
        /// </summary>
        private static DictionaryElement Dict { get { return UserSetting.Instance.Dictionaries.OfType<DictionaryElement>().Single(); } }
        private static PrivateDictionaryElement Private { get { return UserSetting.Instance.Dictionaries.OfType<PrivateDictionaryElement>().Single(); } }
        /// <summary>
        /// Flow order 1 is the searcher with order='1', Trefwoord.
        /// </summary>
        private static SearcherElement Trefwoord { get { return (SearcherElement)Dict.SearcherByFlowOrder(1); } }

        /// <summary>
        /// Posts a search and waits, bounded, until the search thread is done with the last dictionary.
        /// </summary>
        private static void SearchAndWait(string text)
        {
            // The last visible dictionary is taken at call time; hidden dictionaries are left out.
            IVDEWDictionary last = UserSetting.Instance.Dictionaries.Last(d => d.Visible);
            var done = new ManualResetEvent(false);
            // The handler ignores the change into searching and only signals once IsSearching is
            // false again.
            EventHandler<EventArgs> ended = (s, e) => { if (!last.IsSearching) done.Set(); };
            // Subscribing before Search means a search that ends quickly is not missed.
            last.IsSearchingChanged += ended;
            Main.Search(text);
            // Bounded at ten seconds so a search that never ends fails the test instead of hanging
            // the run; the handler is then removed so later searches do not reach it.
            bool finished = done.WaitOne(10000);
            last.IsSearchingChanged -= ended;
            Assert.True(finished, "search '" + text + "' did not end");
        }

        private static string[] Words(IDictionarySearcher searcher)
        {
            // Each result item's Data.Value, the headword as listed.
            return searcher.Result.Select(w => w.Data.Value).ToArray();
        }

        [Fact]
        public void StartUpAdmitsTheDatasetAndBuildsTheDictionaries()
        {
            // Index 0 of one dataset, loaded successfully.
            Assert.Contains("testwb 0/1 True", fixture.Loaded);
            Assert.Equal(1, fixture.Initialized);
            // Two dictionaries: the test dataset's and the private one.
            Assert.Equal(2, UserSetting.Instance.Dictionaries.Length);
            Assert.Equal("Testwoordenboek", Dict.Text);
            // Searchers come in the order of their order attributes, 1 to 3.
            Assert.Equal(new[] { "Trefwoord", "Tekst", "Bedoelde u" }, Dict.Searchers.Cast<IDictionarySearcher>().Select(s => s.Text));
            Assert.Equal(2, Dict.AutoSearcher.Joker);
            Assert.Equal(new[] { "vrucht", "overig" }, Dict.Filters[0].Group.Cast<BitElement>().Select(b => b.Text));
            Assert.Equal("testwb", Dict.Article[0].Moniker);
            Assert.Equal("Mijn woordenboek", Private.Text);
            // The private dictionary has its own filter group of nine bits; bit 14 is used below
            // as the verb kind.
            Assert.Equal(9, Private.Filters[0].Group.Count);
        }

        [Fact]
        public void FullSearchFillsEachSearchersResult()
        {
            SearchAndWait("appel");
            Assert.True(Dict.ResultFound);
            Assert.True(Trefwoord.ResultFound);
            // Trefwoord lists the whole headword list at the match: 5 words plus the 30 fillers
            // make 35; the @appel.gif line is an image, not a headword.
            Assert.Equal(35, Trefwoord.Result.Count);
            Assert.Equal(new[] { "appel", "banaan", "banket", "Breda", "peer" }, Words(Trefwoord).Take(5));
            // Tekst searches article text: only peer's article, 'vrucht, geen appel', contains
            // appel.
            Assert.Equal(new[] { "peer" }, Words(Dict.SearcherByFlowOrder(2)));

            SearchAndWait("b*");
            // The '*' makes this a joker search, which lists only the matches; Breda matches b*
            // despite its capital.
            Assert.True(Trefwoord.HasJoker);
            Assert.Equal(new[] { "banaan", "banket", "Breda" }, Words(Trefwoord));
            // No article text has a word starting with b, so Tekst has no result and an empty
            // autocomplete list.
            Assert.False(Dict.SearcherByFlowOrder(2).HasResult);
            Assert.Empty(((SearcherElement)Dict.SearcherByFlowOrder(2)).RenderAutoCompleteList(21));
        }

        [Fact]
        public void FullTextSearchJoinsWordsWithAnd()
        {
            // Both words must occur: 'gele vrucht' is banaan's article, while appel and peer have
            // only vrucht.
            SearchAndWait("gele vrucht");
            Assert.Equal(new[] { "banaan" }, Words(Dict.SearcherByFlowOrder(2)));
            Assert.True(Dict.ResultFound);
            // Trefwoord has no headword for the phrase, yet the dictionary counts as found because
            // Tekst has a result.
            Assert.False(Trefwoord.ResultFound);
        }

        [Fact]
        public void AutocompleteGivesTheWindowAroundThePattern()
        {
            var raised = new ManualResetEvent(false);
            // Autocomplete answers through LanguageResults rather than IsSearchingChanged, so this
            // test waits on that event.
            MELLETRAMain.LanguageResultEventArg results = s => raised.Set();
            Main.LanguageResults += results;
            Main.Search("w15", true);
            bool done = raised.WaitOne(10000);
            Main.LanguageResults -= results;

            Assert.True(done);
            // 21 entries with w15 in the middle: w05 to w25, ten on each side.
            Assert.Equal(Enumerable.Range(5, 21).Select(i => "w" + i.ToString("00")), Main.GetJoinedList().Cast<string>());
        }

        [Fact]
        public void ArticleImageAndLinkedArticleAreFound()
        {
            SearchAndWait("banaan");
            // Without an index it gives the article of the current item, banaan; index 4 is the
            // fifth headword in list order, peer (appel 0, banaan 1, banket 2, Breda 3).
            Assert.Equal("<p>gele vrucht</p>", Trefwoord.GetArtikelHtmlByIndex());
            Assert.Equal("<p>vrucht, geen appel</p>", Trefwoord.GetArtikelHtmlByIndex(4));
            // Looked up by dataset name and headword; 'breda' finds Breda, and an unknown headword
            // or dataset gives null.
            Assert.Equal("<p>stad</p>", Main.SearchArticle("testwb", "breda"));
            Assert.Null(Main.SearchArticle("testwb", "kers"));
            Assert.Null(Main.SearchArticle("onbekend", "breda"));
            // The image line's hex text comes back as these six bytes.
            Assert.Equal(new byte[] { 0x47, 0x49, 0x46, 0x38, 0x39, 0x61 }, Main.GetImage("testwb", "appel.gif").ToArray());
        }

        [Fact]
        public void CheckedFilterBitNarrowsTheNextSearch()
        {
            BitElement vrucht = Dict.Filters[0].Group[0];
            // Bit 10 is carried only by appel, banaan and peer, so of the b-words only banaan is
            // left.
            vrucht.Checked = true;
            try
            {
                SearchAndWait("b*");
                Assert.Equal(new[] { "banaan" }, Words(Trefwoord));
            }
            finally
            {
                // Unchecked in finally because the later tests expect an unfiltered dictionary.
                vrucht.Checked = false;
            }
            SearchAndWait("b*");
            Assert.Equal(new[] { "banaan", "banket", "Breda" }, Words(Trefwoord));

            // A bit checked in a later group turns the filter on as well.
            var twoGroups = new DictionaryElement();
            // A DictionaryElement made here, outside the settings, so checking its bit changes
            // nothing for the other tests.
            foreach (string text in new[] { "Soort", "Land" })
            {
                var group = new GroupElement { Text = text };
                group.Group.Add(new BitElement(text, 10));
                twoGroups.Filters.Add(group);
            }
            // Each group has one bit numbered 10; only the bit in the second group, Land, is
            // checked.
            twoGroups.Filters[1].Group[0].Checked = true;
            Assert.True(twoGroups.GroupFilterOn);
        }

        [Fact]
        public void PrivateDictionaryKeepsItsWords()
        {
            PrivateLexiconSearcherElement lexicon = Private.Searcher;
            // Emptied first because the private lexicon and its file are shared with the other
            // tests.
            lexicon.ClearLexicon();
            lexicon.AddWord(new PriveWoord("kat", WoordSoorten.zelfstandigNaamwoord, new List<Blok> { new Blok("cat", "de kat\r\nslaapt #1", "") }));
            lexicon.AddWord(new PriveWoord("lopen", WoordSoorten.werkwoord));
            lexicon.AddWord(new PriveWoord("kast", WoordSoorten.werkwoord));
            lexicon.AddWord(new PriveWoord("muis", WoordSoorten.zelfstandigNaamwoord));
            // Changing a word, as the program does: delete the one selected in the list and add it anew.
            lexicon.SearchUserLexicon("", null);
            // The empty search lists all four words sorted (kast, kat, lopen, muis), so index 0 is
            // kast, the verb about to be replaced by a noun.
            lexicon.DeleteWord(0);
            lexicon.AddWord(new PriveWoord("kast", WoordSoorten.zelfstandigNaamwoord));
            lexicon.SearchUserLexicon("m*", null);
            // m* lists only muis, at index 0, so muis is deleted.
            lexicon.DeleteWord(0);

            lexicon.SearchUserLexicon("ka*", null);
            Assert.Equal(new[] { "kast", "kat" }, Words(lexicon));
            // Index 1 of the ka* list is kat; its block's example text, with the line break and
            // '#', is in the article.
            Assert.Contains("de kat\r\nslaapt #1", lexicon.GetArtikelHtmlByIndex(1));
            // A word is found at its place in the list; a '(' in a wildcard search is taken as itself.
            lexicon.SearchUserLexicon("kat", "");
            // A plain word lists the lexicon with the match selected: kat is index 1, after kast.
            Assert.Equal(1, lexicon.ItemIndex);
            lexicon.SearchUserLexicon("kat(*", "");
            Assert.Empty(Words(lexicon));
            lexicon.SearchUserLexicon("(*|kast", "");
            // '(*' matches no word, so of the two alternatives only kast is found.
            Assert.Equal(new[] { "kast" }, Words(lexicon));

            BitElement werkwoord = Private.Filters[0].Group.Cast<BitElement>().Single(b => b.Number == 14);
            werkwoord.Checked = true;
            // kast was re-added as a noun, so with the verb bit only lopen remains, which shows
            // the replacement took effect.
            lexicon.SearchUserLexicon("*", Private.MakeFilterString());
            werkwoord.Checked = false;
            Assert.Equal(new[] { "lopen" }, Words(lexicon));
            // An AND/OR search takes the filter given with it, an empty one too.
            lexicon.SearchUserLexicon("kat|lopen", "");
            Assert.Equal(new[] { "kat", "lopen" }, Words(lexicon));
            lexicon.SearchUserLexicon("k*", "");
            lexicon.SearchUserLexicon("ka*|lopen", Private.Filter);
            Assert.Equal(new[] { "lopen" }, Words(lexicon));

            // Read back from the lexicon's own file; exported and imported into an emptied lexicon.
            var reread = new UserLexiconClass("MijnRenneNexPriveLexicon");
            Assert.Equal(new[] { "kast", "kat", "lopen" }, Enumerable.Range(0, reread.Count).Select(i => reread.WoordAt(i).Trefwoord));
            Assert.Equal("de kat\r\nslaapt #1", reread.WoordAt(1).BlokAt(0).Voorbeeld);
            string export = Path.Combine(fixture.Home, "export.txt");
            lexicon.ExportLexicon(export);
            lexicon.ClearLexicon();
            // Each imported word is added through the searcher, so it lands in the lexicon file;
            // using disposes the object read from the export file.
            using (var import = new UserLexiconClass(export))
                for (int i = 0; i < import.Count; i++)
                    lexicon.AddWord(import.get_WoordAt(i));
            lexicon.SearchUserLexicon("", null);
            Assert.Equal(new[] { "kast", "kat", "lopen" }, Words(lexicon));

            // A failed export is reported; a lexicon file read only in part is not saved over.
            Assert.ThrowsAny<IOException>(() => lexicon.ExportLexicon(Path.Combine(fixture.Home, "weg", "export.txt")));
            string partial = Path.Combine(fixture.Home, "kapot.txt");
            // A header and a kat record, followed by a cut-off record for hond; deleting kat must
            // not rewrite the file without hond.
            File.WriteAllText(partial, "[VDEGW EXPORT]\nkat\nzelfstandigNaamwoord\nNN\nNE\nEN\nNF\nFN\nND\nDN\n0\nhond\ndier\n");
            var partlyRead = new UserLexiconClass(partial);
            partlyRead.DeleteWord(0);
            Assert.Contains("hond", File.ReadAllText(partial));
        }

        [Fact]
        public void UncheckedWordKindWidensThePrivateSearchAgain()
        {
            PrivateLexiconSearcherElement lexicon = Private.Searcher;
            lexicon.ClearLexicon();
            lexicon.AddWord(new PriveWoord("kat", WoordSoorten.zelfstandigNaamwoord));
            lexicon.AddWord(new PriveWoord("lopen", WoordSoorten.werkwoord));
            BitElement werkwoord = Private.Filters[0].Group.Cast<BitElement>().Single(b => b.Number == 14);
            // This time the checked bit takes effect through a full Main.Search rather than a
            // filter string passed by hand.
            werkwoord.Checked = true;
            try
            {
                SearchAndWait("*");
                Assert.Equal(new[] { "lopen" }, Words(lexicon));
            }
            finally
            {
                werkwoord.Checked = false;
            }
            SearchAndWait("*");
            // With the bit cleared, both word kinds come back.
            Assert.Equal(new[] { "kat", "lopen" }, Words(lexicon));
        }

        [Fact]
        public void SearchingAgainAfterAddAndDeleteListsThePrivateWordsAsTheyAre()
        {
            PrivateLexiconSearcherElement lexicon = Private.Searcher;
            lexicon.ClearLexicon();
            foreach (string word in new[] { "fiets", "fietsen", "snel" })
                lexicon.AddWord(new PriveWoord(word, WoordSoorten.zelfstandigNaamwoord));
            SearchAndWait("fiets*");
            // The editor's Save and Delete search again with the same text, as "Research" does.
            lexicon.AddWord(new PriveWoord("fietsbel", WoordSoorten.zelfstandigNaamwoord));
            // The second search lists the added fietsbel in its sorted place.
            SearchAndWait("fiets*");
            Assert.Equal(new[] { "fiets", "fietsbel", "fietsen" }, Words(lexicon));
            // Index 2 of fiets, fietsbel, fietsen is fietsen.
            lexicon.DeleteWord(2);
            SearchAndWait("fiets*");
            Assert.Equal(new[] { "fiets", "fietsbel" }, Words(lexicon));
        }

        [Fact]
        public void SettingsComeBackAfterSave()
        {
            // 12 comes from the feature's fontSize size='12'.
            Assert.Equal(12d, Dict.FontSize);
            Dict.Order = 5;
            Dict.Visible = false;
            // Set on the article configuration; after the rebuild Dict.FontSize follows it to 14.
            Dict.Article[0].Fontsize.Size = 14;
            // The lexicon file name is saved with the settings; AddWord below writes to the new
            // name.
            Private.Searcher.filename = "AnderLexicon";
            // Made now but only added to IniFile's list after the first rebuild.
            var tweede = LoadDatasetsTests.MakeDataset("tweede", "uid='U-2' branded='RenneNex'");
            File.WriteAllText(tweede.FullPathName, "kers\t<p>vrucht</p>\t\n");
            try
            {
                // Saved and then rebuilt from the saved settings, so each assertion below checks
                // what came back.
                UserSetting.Instance.Save();
                Main.CreateEngineObject();
                // Order 5 puts the dataset's dictionary after the private one.
                Assert.Same(Dict, UserSetting.Instance.Dictionaries.Last());
                Assert.False(Dict.Visible);
                Assert.Equal(14d, Dict.FontSize);
                Assert.Equal(14d, Dict.Article[0].Fontsize.Size);
                Private.Searcher.AddWord(new PriveWoord("zon", WoordSoorten.zelfstandigNaamwoord));
                // Read straight from the AnderLexicon file, showing that the new file name was
                // used.
                Assert.Equal("zon", new UserLexiconClass("AnderLexicon").WoordAt(0).Trefwoord);

                // A newly installed dataset gets an order of its own.
                IniFile.Instance.Datasets.Add(tweede);
                Main.CreateEngineObject();
                // Three dictionaries with three distinct orders: the new one did not take an order
                // already in use.
                Assert.Equal(3, UserSetting.Instance.Dictionaries.Select(d => d.Order).Distinct().Count());
            }
            finally
            {
                // Undone, saved and rebuilt in finally, so later tests get the original lexicon
                // file and a visible dictionary.
                IniFile.Instance.Datasets.Remove(tweede);
                Private.Searcher.filename = "MijnRenneNexPriveLexicon";
                UserSetting.Instance.Save();
                Main.CreateEngineObject();
                Dict.Visible = true;
            }

            // A fractional size in the feature file reads the same where the decimal sign is a comma.
            var size = (System.Xml.XmlAttribute)fixture.Dataset.FeatureXml.SelectSingleNode("article/view/fontSize/@size");
            System.Globalization.CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            double stored = Dict.FontSize;
            size.Value = "12.5";
            // With the stored size zeroed and saved, the rebuilt dictionary is expected to take
            // 12.5 from the edited attribute.
            Dict.FontSize = 0;
            UserSetting.Instance.Save();
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("nl-NL");
            try
            {
                Main.CreateEngineObject();
                Assert.Equal(12.5d, Dict.FontSize);
            }
            finally
            {
                // The culture, the attribute, the stored size and the saved settings are all put
                // back for the remaining tests.
                Thread.CurrentThread.CurrentCulture = culture;
                size.Value = "12";
                Dict.FontSize = stored;
                UserSetting.Instance.Save();
            }
        }

        [Fact]
        public void SmartMatchSuggestsWordsFromItsList()
        {
            // banan has five letters, so the matcher allows 5 / 3 = 1 edit: banaan is one inserted
            // a away, banket three edits, so only banaan is suggested.
            SearchAndWait("banan");
            IDictionarySearcher smartMatch = Dict.SearcherByFlowOrder(3);
            Assert.IsType<SearchSmartMatch>(smartMatch);
            Assert.Equal(new[] { "banaan" }, Words(smartMatch));
        }

        [Fact]
        public void AboutInformationNamesTheDatasets()
        {
            string line = "testwb, v1.2";
            // The dataset line is its name and version, the version taken from version='1.2'.
            Assert.Contains(" {2}: " + Environment.NewLine + line, Main.CreateInfo());
            Assert.Equal("v1.0 stand-in, Ucd none, Uca none, Cldr none", Main.GetEngineInfo());
            Assert.StartsWith(line, Main.GetDatasetsInfo());
            // The datasets info ends with the dataset's full path.
            Assert.EndsWith(fixture.Dataset.FullPathName, Main.GetDatasetsInfo());
        }
    }
}
