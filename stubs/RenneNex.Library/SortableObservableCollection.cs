// Stand-in for the maker's shared library RenneNex.Library, which can't be had here: the
// observable collection that the program's tab list sorts in place.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace RenneNex.Library.Collections
{
    public class SortableObservableCollection<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Reorders the items in place by the key, keeping equal keys in their order; listeners
        /// are told of each move.
        /// </summary>
        public void Sort<TKey>(Func<T, TKey> keySelector)
        {
            List<T> sorted = this.OrderBy(keySelector).ToList();
            for (int i = 0; i < sorted.Count; i++)
            {
                int oldIndex = IndexOf(sorted[i]);
                if (oldIndex != i)
                {
                    Move(oldIndex, i);
                }
            }
        }
    }
}
