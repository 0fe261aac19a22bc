/*
 * Declares a paged item source: its total count, and one page fetched together with the overall
 * count.
 */
#region Using Statements
using System.Collections;
using System.Collections.Generic;
#endregion

namespace RenneNex.MELLETRA.Model.BradarenControls {
public interface IItemsProvider<T> {
    int FetchCount();
    IList<T> FetchRange(int startIndex, int pageCount, out int overallCount);
}
}
