/*
 * Holds one page of a virtualized list as wrappers with consecutive indices, created empty and
 * filled by Populate. TouchTime starts at creation, and IsInUse is true when any wrapper is in
 * use.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace RenneNex.MELLETRA.Model.BradarenControls
{    
	public class DataPage<T> where T : class
	{

		public DataPage( int firstIndex, int pageLength )
		{
			this.Items = new List<DataWrapper<T>>( pageLength );
			for( int i = 0; i < pageLength; i++ )
				this.Items.Add( new DataWrapper<T>( firstIndex + i ) );

			this.TouchTime = DateTime.Now;
		}

		public IList<DataWrapper<T>> Items
		{
			get;
			set;
		}

		public DateTime TouchTime
		{
			get;
			set;
		}

		public bool IsInUse
		{
			get
			{
				return this.Items.Any( wrapper => wrapper.IsInUse );
			}
		}

		/// <summary>
		/// Fills wrappers in order, then fits the page to the item count: a page at 10..14 given 7
		/// items gains indices 15 and 16; given 3 items, it drops 13 and 14.
		/// </summary>
		public void Populate( IList<T> newItems )
		{
			int newItemsIndex = 0;
			
			int index = 0;
			while ( newItemsIndex < newItems.Count && newItemsIndex < Items.Count )
			{
				Items[newItemsIndex].Data = newItems[newItemsIndex];
				index = Items[newItemsIndex].Index;
				++newItemsIndex;
			}
			
			while (newItemsIndex < newItems.Count )
			{
				++index;
				Items.Add(new DataWrapper<T>(index){Data = newItems[newItemsIndex]});
				newItemsIndex++;
			}
			
			while ( newItemsIndex < this.Items.Count )
				this.Items.RemoveAt( this.Items.Count - 1 );
		}
	}
}
