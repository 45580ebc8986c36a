using System.Collections.Generic;
using System.Collections.Specialized;

namespace Graphics.BelleTor
{
	/// <summary>
	/// An attribute class (/C of a structure element): a name and the attribute objects that the
	/// document's class map gives it.
	/// </summary>
	internal class ClassAttributes
	{
		private AttributeList attributeObjects = new AttributeList(1);

		internal ClassAttributes(string attributeClassName)
		{
			AttributeClassName = attributeClassName;
		}

		internal string AttributeClassName { get; set; }

		internal AttributeList AttributeObjects
		{
			get { return attributeObjects; }
		}

		internal ClassAttributes Clone()
		{
			ClassAttributes copy = new ClassAttributes(AttributeClassName);
			copy.attributeObjects = attributeObjects.DeepCopy();
			return copy;
		}

		/// <summary>
		/// A copy whose attribute objects leave out what common already states, or null when
		/// nothing is left.
		/// </summary>
		internal ClassAttributes CopyWithoutCommon(HybridDictionary common)
		{
			ClassAttributes copy = new ClassAttributes(AttributeClassName);
			for (int i = 0; i < attributeObjects.Count; i++)
			{
				if (attributeObjects[i].Owner == AttributeOwner.UserProperties)
				{
					continue;
				}
				Attribute attribute = attributeObjects[i].CopyWithoutCommon(common);
				if (attribute != null)
				{
					copy.attributeObjects.Add(attribute);
				}
			}
			return copy.attributeObjects.Count == 0 ? null : copy;
		}
	}

	/// <summary>
	/// The attribute classes of a structure element.
	/// </summary>
	internal class ClassList
	{
		private readonly List<ClassAttributes> items;

		internal ClassList()
		{
			items = new List<ClassAttributes>();
		}

		internal ClassList(int capacity)
		{
			items = new List<ClassAttributes>(capacity);
		}

		internal int Count
		{
			get { return items.Count; }
		}

		internal ClassAttributes this[int index]
		{
			get { return items[index]; }
		}

		internal void Add(ClassAttributes item)
		{
			items.Add(item);
		}

		internal void Clear()
		{
			items.Clear();
		}

		internal ClassList Copy()
		{
			ClassList copy = new ClassList(items.Count);
			copy.items.AddRange(items);
			return copy;
		}

		/// <summary>
		/// A new list holding a copy of each class.
		/// </summary>
		internal ClassList DeepCopy()
		{
			ClassList copy = new ClassList(items.Count);
			for (int i = 0; i < items.Count; i++)
			{
				copy.items.Add(items[i].Clone());
			}
			return copy;
		}

		/// <summary>
		/// Empties the measured entries of every class's attribute objects.
		/// </summary>
		internal void ResetMeasuredValues()
		{
			for (int i = 0; i < items.Count; i++)
			{
				items[i].AttributeObjects.ResetMeasuredValues();
			}
		}
	}
}
