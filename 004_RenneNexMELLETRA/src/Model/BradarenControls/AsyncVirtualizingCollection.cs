#region Using Directives

using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;

#endregion

namespace RenneNex.MELLETRA.Model.BradarenControls
{
	/// <summary>
	/// A VirtualizingCollection that loads its count and pages on the thread pool and reports them
	/// back on the SynchronizationContext of the thread that created it. Count reads 0 until the
	/// count has loaded; then the collection raises a Reset.
	/// </summary>
	public class AsyncVirtualizingCollection<T> : VirtualizingCollection<T>, INotifyCollectionChanged, INotifyPropertyChanged where T : class
	{
		private readonly SynchronizationContext synchronizationContext;

		public event NotifyCollectionChangedEventHandler CollectionChanged;
		public event PropertyChangedEventHandler PropertyChanged;

		public AsyncVirtualizingCollection( IItemsProvider<T> itemsProvider )
			: this( itemsProvider, 100, 10000 )
		{
		}

		public AsyncVirtualizingCollection( IItemsProvider<T> itemsProvider, int pageSize, int pageTimeout )
			: base( itemsProvider, pageSize, pageTimeout )
		{
			// Without a context (no UI thread) the results are reported on the pool thread.
			this.synchronizationContext = SynchronizationContext.Current ?? new SynchronizationContext();
		}

		protected override void LoadCount()
		{
			ThreadPool.QueueUserWorkItem( state => this.synchronizationContext.Send( LoadCountCompleted, FetchCount() ) );
		}

		protected virtual void LoadCountCompleted( object args )
		{
			this.Count = (int)args;
			if ( this.PropertyChanged != null )
				this.PropertyChanged( this, new PropertyChangedEventArgs( "Count" ) );
			if ( this.CollectionChanged != null )
				this.CollectionChanged( this, new NotifyCollectionChangedEventArgs( NotifyCollectionChangedAction.Reset ) );
		}

		protected override void LoadPage( DataPage<T> page, int startIndex, int pageLength )
		{
			ThreadPool.QueueUserWorkItem( state =>
			{
				IList<T> items = FetchPage( startIndex, pageLength );
				this.synchronizationContext.Send( o => PopulatePage( page, items ), null );
			} );
		}
	}
}
