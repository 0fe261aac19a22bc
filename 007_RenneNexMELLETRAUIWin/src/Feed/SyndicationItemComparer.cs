/*
 * Decides equality of syndication items by title text alone, so same-titled items match whatever
 * their other fields hold. The same reference or two nulls are equal; a null against an item is
 * not.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel.Syndication;

namespace RenneNex.MELLETRA.UI.Win.Feed
{
    public class SyndicationItemComparer : IEqualityComparer<SyndicationItem>
    {
        #region IEqualityComparer<SyndicationItem> Members

        bool IEqualityComparer<SyndicationItem>.Equals(SyndicationItem x, SyndicationItem y)
        {
            if (object.ReferenceEquals(x, y))
            {
                return true;
            }

            if (object.ReferenceEquals(x, null) || object.ReferenceEquals(y, null))
            {
                return false;
            }

            // Compares title text only; items without a title count as having null title text.
            return (x.Title == null ? null : x.Title.Text) == (y.Title == null ? null : y.Title.Text);
        }

        int IEqualityComparer<SyndicationItem>.GetHashCode(SyndicationItem obj)
        {
            // A missing title or missing title text hashes to 0, which fits Equals treating all
            // such items as equal to one another.
            if (obj == null || obj.Title == null || obj.Title.Text == null)
            {
                return 0;
            }
            return obj.Title.Text.GetHashCode();
        }

        #endregion
    }
}
