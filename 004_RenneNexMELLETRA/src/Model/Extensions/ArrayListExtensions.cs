/*
 * Trims lists of strings: RemoveDuplicate keeps the first spelling of each case-insensitive value
 * and sorts the result, and ReduceListBy cuts a window of a given size centred on a pattern.
 */
using System.Collections;

namespace RenneNex.MELLETRA.Model.Extensions
{
  public static class ArrayListExtensions
  {
    public static ArrayList RemoveDuplicate(this ArrayList list)
    {
      var noduplicates = new ArrayList();
      var seen = new ArrayList();
      foreach (string item in list)
      {
        if (!seen.Contains(item.ToLower()))
        {
          seen.Add(item.ToLower());
          noduplicates.Add(item);
        }
      }
      noduplicates.Sort();
      return noduplicates;
    }

    public static ArrayList ReduceListBy(this ArrayList list, string pattern, int sumsearch)
    {
      int index = list.IndexOf(pattern);
      // A missing pattern gives index -1, so the window starts at 0; index 30 with size 21 starts
      // at 20.
      int indexResult = index - (sumsearch / 2);
      if (indexResult < 0) { indexResult = 0; }

      int totalIndex = indexResult + sumsearch;
      if (totalIndex > list.Count) { sumsearch = list.Count - indexResult; }

      return list.GetRange(indexResult, sumsearch);
    }
  }
}
