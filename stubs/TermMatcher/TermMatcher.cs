// Stand-in for the TermMatcher library, which isn't on this machine: it suggests lexicon words
// spelled like a headword. A .lex file is a word list, one word a line; Match returns the words of
// the open lexicons at the smallest Levenshtein distances from the headword, nearest first.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace TermMatcher
{
    public class TermSuggestion
    {
        public string Text { get; set; }
    }

    public static class TermMatcher
    {
        // A word is suggested when it lies within a third of the headword's length (at least 1 edit).
        const int MaxSuggestions = 10;
        static readonly List<string> words = new List<string>();

        public static void Initialize()
        {
        }

        public static void Terminate()
        {
            CloseLexicons();
        }

        public static void OpenLexicon(string path)
        {
            words.AddRange(File.ReadAllLines(path).Select(w => w.Trim()).Where(w => w.Length > 0));
        }

        public static void CloseLexicons()
        {
            words.Clear();
        }

        public static List<TermSuggestion> Match(string headword)
        {
            var lev = new Fastenshtein.Levenshtein((headword ?? "").ToLowerInvariant());
            int max = Math.Max(1, (headword ?? "").Length / 3);
            return words.Distinct()
                .Select(w => new { w, d = lev.DistanceFrom(w.ToLowerInvariant()) })
                .Where(x => x.d <= max).OrderBy(x => x.d).Take(MaxSuggestions)
                .Select(x => new TermSuggestion { Text = x.w }).ToList();
        }
    }
}
