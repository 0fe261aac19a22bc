using System;
using System.Threading;
using RenneNex.MELLETRA.Repository.Torromex;




namespace RenneNex.MELLETRA.Model.BradarenControls
{
    public class DynamicAsyncVirtualizingCollection<T> : AsyncVirtualizingCollection<T>, IDisposable where T : class
    {
        Timer timer;
        int loadCountInterval;
        bool disposed;

        public DynamicAsyncVirtualizingCollection(IItemsProvider<T> itemsProvider, int pageSize, int pageTimeout, int loadCountInterval)
            : base(itemsProvider, pageSize, pageTimeout)
        {
            this.loadCountInterval = loadCountInterval;
            // Created without a due time, so the timer stays idle until the first count load
            // completes.
            timer = new Timer(TimerCallback);
        }

        protected override void LoadCountCompleted(object args)
        {
            base.LoadCountCompleted(args);
            // Every completed count load re-arms a periodic reload; with loadCountInterval 5000
            // the count is reloaded every 5 seconds, on a thread-pool thread, until Dispose.
            lock (timer)
                if (!disposed)
                    timer.Change(TimeSpan.FromMilliseconds(loadCountInterval), TimeSpan.FromMilliseconds(loadCountInterval));
        }

        /// <summary>
        /// Stops the periodic count reload, for a collection that is discarded.
        /// </summary>
        public void Dispose()
        {
            lock (timer)
            {
                disposed = true;
                timer.Dispose();
            }
        }

        private void TimerCallback(object state)
        {
            this.LoadCount();
        }
    }
}
