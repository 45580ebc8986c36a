using System;

namespace BelleTor.PageElements.Forms
{
    internal class ChoiceItem
	{
		private string nItemName;
		private string nExportValue;
		private bool nSelected;

		internal ChoiceItem(string itemName, string exportValue, bool selected) 
		{
			nItemName = itemName;
			nExportValue = exportValue;
			nSelected = selected;
		}

		/// <summary>
		/// Gets the item name of the item.
		/// </summary>
		public string ItemName {
			get {
				return nItemName;
			}
		}

		/// <summary>
		/// Gets and sets the export value of the item.
		/// </summary>
		public string ExportValue {
			get {
				return nExportValue;
			}
			set {
				nExportValue = value;
			}
		}

		/// <summary>
		/// Gets and sets whether the item is selected or not.
		/// </summary>
		public bool Selected {
			get {
				return nSelected;
			}
			set {
				nSelected = value;
			}
		}

		/// <summary>
		/// Gets whether this is a default item.
		/// </summary>
		public bool Default {
			// Reads the same flag as Selected, so an item is a default exactly when it is
			// selected.
			get {
				return nSelected;
			}
			
		}
	}

	/// <summary>
	/// Abstraction of a collection of combo box or list box items.
	/// </summary>
	internal class ChoiceItemCollection
	{
		private System.Collections.ArrayList nArrayList = new System.Collections.ArrayList();

		/// <summary>
		/// Adds a new item and returns it.
		/// </summary>
		public ChoiceItem Add(string itemName) {
			return Add(itemName, null, false);
		}
		
		/// <summary>
		/// Adds a new item and returns it.
		/// </summary>
		public ChoiceItem Add(string itemName, string exportValue) {
			return Add(itemName, exportValue, false);
		}

		/// <summary>
		/// Adds an item and returns it.
		/// </summary>
		public ChoiceItem Add(string itemName, bool selected) {
			return Add(itemName, null, selected);
		}

		/// <summary>
		/// Adds an item and returns it.
		/// </summary>
		public ChoiceItem Add(string itemName, string exportValue, bool selected) {
			// A repeated name returns the existing item unchanged. The export value and selection
			// given in the repeat call are ignored.
			ChoiceItem item = this[itemName];
			if (item == null)
			{
				item = new ChoiceItem(itemName, exportValue, selected);
				nArrayList.Add(item);
			}
			return item;
		}

		/// <summary>
		/// Gets the item count.
		/// </summary>
		public int Count {
			get {
				if (nArrayList != null)
					return nArrayList.Count;
				return 0;
			}
		}
	
		/// <summary>
		/// Returns a specific item given its item index.
		/// </summary>
		public ChoiceItem this[int index] {
			get {
				return (ChoiceItem)nArrayList[index];
			}
		}

		/// <summary>
		/// Returns a specific item given its item name.
		/// </summary>
		public ChoiceItem this[string itemName] {
			get
			{
				// Linear search with string Equals, so the match is case-sensitive and the first
				// match wins.
				foreach (ChoiceItem item in nArrayList)
				{
					if (item.ItemName.Equals(itemName))
						return item;
				}
				return null;
			}
		}

		/// <summary>
		/// Removes an item given its item index.
		/// </summary>
		/// <param name="index">The index of the item to remove.</param>
		public void Remove(int index) {
			// ArrayList.RemoveAt throws ArgumentOutOfRangeException for an index outside
			// 0..Count-1.
			nArrayList.RemoveAt(index);
		}
	

		internal int IndexOfItem(ChoiceItem item) {
			// Returns -1 when the item is not in the collection.
			return nArrayList.IndexOf(item);
		}

		internal ChoiceItem[] GetSelectedItems() {
			// Collects into an array sized for every item, then trims it. Example: 5 items with 2
			// selected give an array of 2, in list order. If nothing is selected, the array is
			// empty.
			ChoiceItem[] items = new ChoiceItem[nArrayList.Count];
			int size = 0;
			foreach (ChoiceItem item in nArrayList) {
				if (item.Selected) {
					items[size++] = item;
				}
			}

			ChoiceItem[] temp = new ChoiceItem[size];
			System.Array.Copy(items, temp, size);
			items = temp;

			return items;
		}
	}
}
