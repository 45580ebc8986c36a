using System.Collections.Generic;

namespace Graphics.BelleTor
{
	/// <summary>
	/// The attribute objects of a structure element or of an attribute class.
	/// </summary>
	internal class AttributeList
	{
		private readonly List<Attribute> items;

		internal AttributeList()
		{
			items = new List<Attribute>();
		}

		internal AttributeList(int capacity)
		{
			items = new List<Attribute>(capacity);
		}

		internal int Count
		{
			get { return items.Count; }
		}

		internal Attribute this[int index]
		{
			get { return items[index]; }
		}

		internal void Add(Attribute attribute)
		{
			items.Add(attribute);
		}

		internal void Clear()
		{
			items.Clear();
		}

		/// <summary>
		/// A new list holding the same attribute objects.
		/// </summary>
		internal AttributeList Copy()
		{
			AttributeList copy = new AttributeList(items.Count);
			copy.items.AddRange(items);
			return copy;
		}

		/// <summary>
		/// A new list holding a copy of each attribute object.
		/// </summary>
		internal AttributeList DeepCopy()
		{
			AttributeList copy = new AttributeList(items.Count);
			for (int i = 0; i < items.Count; i++)
			{
				copy.items.Add(items[i].Clone());
			}
			return copy;
		}

		/// <summary>
		/// Empties the measured entries of every attribute object, so the next draw measures them.
		/// </summary>
		internal void ResetMeasuredValues()
		{
			for (int i = 0; i < items.Count; i++)
			{
				items[i].ResetNullValues();
			}
		}
	}
}
