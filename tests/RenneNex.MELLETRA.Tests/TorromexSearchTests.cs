/*
 * Tests TorromexObject's searches and resource lookup against a small tab-separated dictionary
 * written to disk. Each test builds one dataset through Open, then runs Search with a searcher
 * number and an optional filter and checks the result. Results are disposed after reading, either
 * by Headwords or explicitly. The TorromexObject is disposed by its using block.
 */
using System.Collections.Generic;
using System.IO;
using RenneNex.MELLETRA.Repository.Ini;
using RenneNex.MELLETRA.Repository.Torromex;
using Xunit;

namespace RenneNex.MELLETRA.Tests
{
    /// <summary>
    /// Putting the class in the Torromex collection keeps xUnit from running it in parallel with
    /// other classes in that collection.
    /// </summary>
    [Collection("Torromex")]
    public class TorromexSearchTests
    {
        /// <summary>
        /// A dictionary in the engine stand-in's format: headword, article, filter mask; '@' lines are resources.
        /// </summary>
        private const string Dictionary =
            "zee\t<p>veel <b>water</b></p>\t0010\n" +
            "appel\t<p>ronde vrucht</p>\t0004\n" +
            "Appel\t<p>stad</p>\t0010\n" +
            "banaan\t<p>gele vrucht</p>\t0004\n" +
            "@logo.gif\t474946383961\n";

        /// <summary>
        /// Loads one branded dataset, written with the dictionary unless missing, and selects it.
        /// </summary>
        private static TorromexObject Open(string name, bool missing = false)
        {
            Dataset dataset = LoadDatasetsTests.MakeDataset(name, "uid='U-1' branded='RenneNex'");
            // Deleting the file that MakeDataset gives a path for means LoadDatasets still
            // receives the dataset, but with no file behind it.
            if (missing)
                File.Delete(dataset.FullPathName);
            else
                File.WriteAllText(dataset.FullPathName, Dictionary);
            var torromex = new TorromexObject();
            torromex.LoadDatasets(new List<Dataset> { dataset });
            torromex.Select(name, true);
            return torromex;
        }

        /// <summary>
        /// Reads the column-0 headword of every row and then disposes the result, so callers must
        /// not touch the result afterwards.
        /// </summary>
        private static string[] Headwords(TorromexSearcherQueryResult result)
        {
            var headwords = new string[result.Count];
            for (int i = 0; i < result.Count; i++)
                headwords[i] = result.Headword(i, 0);
            result.Dispose();
            return headwords;
        }

        [Fact]
        public void PositioningGivesEveryHeadwordWithInitialAndFound()
        {
            using (var torromex = Open("positie"))
            {
                // "b" is not a headword, so Found is false. Initial is 2, the index of banaan, the
                // first entry after "b" in the order Appel, appel, banaan, zee.
                var between = torromex.Search("b", TorromexObject.SearcherNo.TrefwPosition, null);
                Assert.Equal(2, between.Initial);
                Assert.False(between.Found);
                Assert.Equal(new[] { "Appel", "appel", "banaan", "zee" }, Headwords(between));

                // An exact match sets Found, and Initial points at the match itself, here the last
                // of the four.
                var equal = torromex.Search("zee", TorromexObject.SearcherNo.TrefwPosition, null);
                Assert.Equal(3, equal.Initial);
                Assert.True(equal.Found);
                equal.Dispose();
            }
        }

        [Fact]
        public void JokerSearchMatchesHeadwords()
        {
            using (var torromex = Open("joker"))
            {
                // Two alternatives are split by '|': b* matches banaan and z?e matches zee, while
                // neither appel matches either one.
                var result = torromex.Search("b*|z?e", TorromexObject.SearcherNo.TrefwJoker, null);
                Assert.Equal(new[] { "banaan", "zee" }, Headwords(result));
            }
        }

        [Fact]
        public void FilterKeepsOnlyEntriesWithTheCheckedBits()
        {
            using (var torromex = Open("filter"))
            {
                // An empty term with position search would list all four entries; the filter drops
                // the two whose mask is 0010.
                var result = torromex.Search("", TorromexObject.SearcherNo.TrefwPosition, "(0004)");
                Assert.Equal(new[] { "appel", "banaan" }, Headwords(result));
            }
        }

        [Fact]
        public void HeadwordAndArticleGiveTheEntrysText()
        {
            using (var torromex = Open("artikel"))
            {
                var result = torromex.Search("banaan", TorromexObject.SearcherNo.FormExact, null);
                Assert.Equal(1, result.Count);
                Assert.Equal("banaan", result.Headword(0, 0));
                // The article comes back exactly as stored in the dictionary line, markup
                // included.
                Assert.Equal("<p>gele vrucht</p>", result.Article(0, 0, false));
                result.Dispose();
            }
        }

        [Fact]
        public void GetImageReturnsTheResourceBytes()
        {
            using (var torromex = Open("beeld"))
            {
                // The hex digits on the '@logo.gif' line come back as the bytes they encode, one
                // byte per pair; an unknown name gives null.
                Assert.Equal(new byte[] { 0x47, 0x49, 0x46, 0x38, 0x39, 0x61 }, torromex.GetImage("beeld", "logo.gif").ToArray());
                Assert.Null(torromex.GetImage("beeld", "geen.gif"));
            }
        }

        [Fact]
        public void MissingDatasetFileGivesNoResult()
        {
            using (var torromex = Open("ontbreekt", missing: true))
            {
                // Without the file, Search returns null rather than an empty result.
                Assert.Null(torromex.Search("appel", TorromexObject.SearcherNo.TrefwPosition, null));
            }
        }
    }
}
