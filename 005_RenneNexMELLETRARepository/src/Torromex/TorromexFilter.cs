/*
 * Wraps a native search filter handle. The constructor creates it through
 * TorromexWrapper.SearcherFilter, Query runs a pattern through it, and Dispose releases it. A zero
 * handle marks a filter that failed or was released, so Query returns null and Dispose does
 * nothing. Native errors are logged, never thrown.
 */
#region USing directives
using System;

#endregion
namespace RenneNex.MELLETRA.Repository.Torromex
{
    class TorromexFilter : IDisposable
    {
        private IntPtr hFilter;

        public TorromexFilter(IntPtr hFile, int searcherNo, string expression)
        {
            TorromexWrapper.TorromexErr outErr;

            this.hFilter = TorromexWrapper.SearcherFilter(hFile, searcherNo, expression, out outErr);
            if (TorromexWrapper.TorromexErr.torromexErrNone != outErr)
            {
                Trace.Instance.Error("SearcherFilter failed: " + outErr);
                // Reset to zero so that a handle returned alongside an error is neither queried
                // nor released.
                this.hFilter = IntPtr.Zero;
            }
        }


        public TorromexSearcherQueryResult Query(string pattern)
        {
            if (IntPtr.Zero == this.hFilter)
            {
                return null;
            }

            TorromexWrapper.TorromexErr outErr;

            // The result handle is wrapped without further checks once the error code reports
            // none.
            IntPtr hResult = TorromexWrapper.FilterQuery(this.hFilter, pattern, out outErr);
            if (TorromexWrapper.TorromexErr.torromexErrNone != outErr)
            {
                Trace.Instance.Error("FilterQuery failed: " + outErr);
                return null;
            }
            return new TorromexSearcherQueryResult(hResult);
        }


        public void Dispose()
        {
            TorromexWrapper.TorromexErr outErr;

            if (IntPtr.Zero == this.hFilter)
            {
                return;
            }
            TorromexWrapper.FilterRelease(this.hFilter, out outErr);
            // Cleared before the error check, so a second Dispose is a no-op even when the release
            // reported an error.
            this.hFilter = IntPtr.Zero;
            if (TorromexWrapper.TorromexErr.torromexErrNone != outErr)
            {
                Trace.Instance.Error("FilterRelease failed: " + outErr);
            }
        }
    }
}
