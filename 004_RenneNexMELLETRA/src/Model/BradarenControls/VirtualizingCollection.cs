#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

#endregion

namespace RenneNex.MELLETRA.Model.BradarenControls
{
	/// <summary>
	/// Read-only list over an IItemsProvider that fetches its items page by page when the indexer
	/// asks for them. Count comes from FetchCount on first read; pages that are not in use and were
	/// not touched for pageTimeout milliseconds are dropped.
	/// </summary>
	public class VirtualizingCollection<T> : IList<DataWrapper<T>>, IList where T : class
	{
		private readonly Dictionary<int, DataPage<T>> pages = new Dictionary<int, DataPage<T>>();
		private int count = -1;
		private int fetching;

		public VirtualizingCollection( IItemsProvider<T> itemsProvider )
			: this( itemsProvider, 100, 10000 )
		{
		}

		public VirtualizingCollection( IItemsProvider<T> itemsProvider, int pageSize, int pageTimeout )
		{
			this.ItemsProvider = itemsProvider;
			this.PageSize = pageSize;
			this.PageTimeout = pageTimeout;
		}

		public IItemsProvider<T> ItemsProvider { get; private set; }
		public int PageSize { get; private set; }
		public int PageTimeout { get; private set; }

		/// <summary>
		/// True when no page is being fetched (a page counts from its request until it is
		/// populated); callers wait on it until the collection is ready.
		/// </summary>
		public bool Buzzy
		{
			get { return this.fetching == 0; }
		}

		public int Count
		{
			get
			{
				if ( this.count == -1 )
				{
					this.count = 0;
					LoadCount();
				}
				return this.count;
			}
			// A new count drops the cached pages, so they are fetched again.
			protected set
			{
				this.count = value;
				this.pages.Clear();
			}
		}

		public DataWrapper<T> this[int index]
		{
			get
			{
				int pageIndex = index / this.PageSize;
				int pageOffset = index % this.PageSize;
				DataPage<T> page = RequestPage( pageIndex );
				CleanUpPages();
				// A provider that gave fewer items than asked leaves the rest of the page empty.
				return pageOffset < page.Items.Count ? page.Items[pageOffset] : new DataWrapper<T>( index );
			}
			set { throw new NotSupportedException(); }
		}

		#region Paging

		private DataPage<T> RequestPage( int pageIndex )
		{
			DataPage<T> page;
			if ( !this.pages.TryGetValue( pageIndex, out page ) )
			{
				int startIndex = pageIndex * this.PageSize;
				int pageLength = Math.Max( 0, Math.Min( this.PageSize, this.Count - startIndex ) );
				page = new DataPage<T>( startIndex, pageLength );
				this.pages[pageIndex] = page;
				if ( pageLength > 0 )
				{
					Interlocked.Increment( ref this.fetching );
					LoadPage( page, startIndex, pageLength );
				}
			}
			page.TouchTime = DateTime.Now;
			return page;
		}

		private void CleanUpPages()
		{
			DateTime now = DateTime.Now;
			foreach ( int key in this.pages.Where( p => !p.Value.IsInUse && ( now - p.Value.TouchTime ).TotalMilliseconds > this.PageTimeout ).Select( p => p.Key ).ToList() )
				this.pages.Remove( key );
		}

		protected virtual void LoadCount()
		{
			this.Count = FetchCount();
		}

		/// <summary>
		/// Fetches the items of a page that RequestPage just created and hands them to PopulatePage,
		/// which must be called once for every page loaded.
		/// </summary>
		protected virtual void LoadPage( DataPage<T> page, int startIndex, int pageLength )
		{
			IList<T> items = null;
			try
			{
				items = FetchPage( startIndex, pageLength );
			}
			finally
			{
				PopulatePage( page, items );
			}
		}

		/// <summary>
		/// A provider that returns null fills the page with nothing.
		/// </summary>
		protected void PopulatePage( DataPage<T> page, IList<T> items )
		{
			page.Populate( items ?? new List<T>() );
			Interlocked.Decrement( ref this.fetching );
		}

		protected int FetchCount()
		{
			return this.ItemsProvider.FetchCount();
		}

		protected IList<T> FetchPage( int startIndex, int pageLength )
		{
			int overallCount;
			return this.ItemsProvider.FetchRange( startIndex, pageLength, out overallCount );
		}

		#endregion

		#region IList

		public IEnumerator<DataWrapper<T>> GetEnumerator()
		{
			for ( int i = 0; i < this.Count; i++ )
				yield return this[i];
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public int IndexOf( DataWrapper<T> item )
		{
			return item != null && item.Index < this.Count ? item.Index : -1;
		}

		public bool Contains( DataWrapper<T> item )
		{
			return IndexOf( item ) >= 0;
		}

		public void CopyTo( DataWrapper<T>[] array, int arrayIndex )
		{
			for ( int i = 0; i < this.Count; i++ )
				array[arrayIndex + i] = this[i];
		}

		public bool IsReadOnly { get { return true; } }
		public bool IsFixedSize { get { return false; } }
		public bool IsSynchronized { get { return false; } }
		public object SyncRoot { get { return this; } }

		object IList.this[int index]
		{
			get { return this[index]; }
			set { throw new NotSupportedException(); }
		}

		int IList.IndexOf( object value ) { return IndexOf( value as DataWrapper<T> ); }
		bool IList.Contains( object value ) { return Contains( value as DataWrapper<T> ); }
		void ICollection.CopyTo( Array array, int index ) { CopyTo( (DataWrapper<T>[])array, index ); }

		public void Add( DataWrapper<T> item ) { throw new NotSupportedException(); }
		public void Insert( int index, DataWrapper<T> item ) { throw new NotSupportedException(); }
		public bool Remove( DataWrapper<T> item ) { throw new NotSupportedException(); }
		public void RemoveAt( int index ) { throw new NotSupportedException(); }
		public void Clear() { throw new NotSupportedException(); }
		int IList.Add( object value ) { throw new NotSupportedException(); }
		void IList.Insert( int index, object value ) { throw new NotSupportedException(); }
		void IList.Remove( object value ) { throw new NotSupportedException(); }

		#endregion
	}
}
