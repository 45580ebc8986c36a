using System;
using System.Collections.Generic;
using ceTe.BelleTor.Merger.Parser;
using PdfMerging;

namespace Core.BelleTor.Merger
{
	/// <summary>
	/// Represents an import OutlineItemCollection.
	/// </summary>
	internal class OutlineEntryList 
	{
		private OutlineEntry[] items;
		private int count = 0;

		internal OutlineEntryList( MergeDocument document, OutlineItem first )
		{
			// Reference equality stops the walk at the first item seen twice, so a cyclic Next
			// chain cannot loop forever.
			HashSet<OutlineItem> visited = new HashSet<OutlineItem>( ReferenceEqualityComparer.Instance );
			for ( OutlineItem item = first; item != null && visited.Add( item ); item = item.Next )
				this.Add( document, item );
		}

		/// <summary>
		/// Gets a specified member of the collection.
		/// </summary>
		public OutlineEntry this[ int index ]
		{
			get
			{
				return this.items[index];
			}
		}

		/// <summary>
		/// Gets the number of outline entries contained in the collection.
		/// </summary>
		public int Count
		{
			get
			{
				return this.count;
			}
		}

		private void Add( MergeDocument document, OutlineItem outline )
		{
			// Capacity starts at 4 and doubles when full: 4, 8, 16. When first is null, items
			// stays null and Count is 0.
			if ( this.items == null )
				this.items = new OutlineEntry[4];
			else if ( this.count == this.items.Length )
			{
				OutlineEntry[] tmp = this.items;
				this.items = new OutlineEntry[count*2];
				tmp.CopyTo( this.items, 0 );
			}
			this.items[this.count++] = new OutlineEntry( document, outline );
		}
	}
}
