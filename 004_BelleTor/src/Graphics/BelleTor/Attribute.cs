using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using BelleTor.PageElements;
using Core.BelleTor.IO;

namespace Graphics.BelleTor
{
	/// <summary>
	/// One attribute object of a structure element (/A): an owner (/O) and its entries. An entry
	/// whose value is null is measured from the layout when the element is drawn (IsNullValuePresent);
	/// ResetNullValues empties those entries again so that a reused element is measured anew.
	/// </summary>
	internal partial class Attribute
	{
		private static readonly string[] OwnerNames = new string[12]
		{
			"Layout", "List", "PrintField", "Table", "XML-1.00", "HTML-3.20", "HTML-4.01", "OEB-1.00",
			"RTF-1.05", "CSS-1.00", "CSS-2.00", "UserProperties"
		};

		private readonly AttributeOwner owner;
		private readonly List<string> keys = new List<string>();
		private readonly List<object> values = new List<object>();
		// The keys that were given without a value: they are measured at draw time.
		private readonly List<string> measuredKeys = new List<string>();

		internal Attribute(AttributeOwner owner)
		{
			this.owner = owner;
		}

		internal AttributeOwner Owner
		{
			get { return owner; }
		}

		/// <summary>
		/// The number of entries besides /O.
		/// </summary>
		internal int Count
		{
			get { return keys.Count; }
		}

		internal bool IsNullValuePresent
		{
			get { return values.Contains(null); }
		}

		internal object this[string key]
		{
			get
			{
				int index = keys.IndexOf(key);
				return index < 0 ? null : values[index];
			}
			set
			{
				int index = keys.IndexOf(key);
				if (index < 0)
				{
					keys.Add(key);
					values.Add(value);
				}
				else
				{
					values[index] = value;
				}
				if (value == null && !measuredKeys.Contains(key))
				{
					measuredKeys.Add(key);
				}
			}
		}

		internal void SetBoundingBox(float left, float bottom, float right, float top)
		{
			this["BBox"] = new float[4] { left, bottom, right, top };
		}

		internal void SetRowSpan(int rowSpan)
		{
			this["RowSpan"] = rowSpan;
		}

		internal void SetColumnSpan(int columnSpan)
		{
			this["ColSpan"] = columnSpan;
		}

		/// <summary>
		/// Default layout attributes of a list item laid out at x, y: a block with its bounding box.
		/// </summary>
		internal void SetBlockDefaults(ContentWriter writer, ListItemLayout layout, float x, float y, bool load)
		{
			if (this["Placement"] == null)
			{
				this["Placement"] = "Block";
			}
			SetBounds(writer, x, y, layout.Width, layout.GetTextRequiredHeight(), false);
		}

		/// <summary>
		/// Measures the entries left without a value from the list item laid out at x, y.
		/// </summary>
		internal void FillListItemBounds(ContentWriter writer, ListItemLayout layout, float x, float y, bool xfa)
		{
			SetBounds(writer, x, y, layout.Width, layout.GetTextRequiredHeight(), true);
		}

		/// <summary>
		/// Default layout attributes of a page element: a block, with its bounding box when the
		/// element has a position and a size.
		/// </summary>
		internal void AddLayoutRectangleAttribute(ContentWriter writer, PageElement element)
		{
			if (this["Placement"] == null)
			{
				this["Placement"] = "Block";
			}
			ISizedElement sized = element as ISizedElement;
			if (sized != null)
			{
				SetBounds(writer, sized.X, sized.Y, sized.Width, sized.Height, false);
			}
		}

		/// <summary>
		/// Measures the entries left without a value from a page element's position and size.
		/// </summary>
		internal void FillElementBounds(PageElement element, ContentWriter writer)
		{
			ISizedElement sized = element as ISizedElement;
			if (sized != null)
			{
				SetBounds(writer, sized.X, sized.Y, sized.Width, sized.Height, true);
			}
		}

		/// <summary>
		/// Default layout attributes of content drawn in the rectangle x, y, width, height.
		/// </summary>
		internal void SetContentBounds(ContentWriter writer, float x, float y, float width, float height)
		{
			SetBounds(writer, x, y, width, height, false);
		}

		/// <summary>
		/// The line height of text set with a fixed leading.
		/// </summary>
		internal void SetLineHeight(float lineHeight)
		{
			this["LineHeight"] = lineHeight;
		}

		/// <summary>
		/// Fills the bounding box, width and height from a rectangle in layout coordinates (y down
		/// from the top of the page body); onlyMissing keeps the values that are already set.
		/// </summary>
		private void SetBounds(ContentWriter writer, float x, float y, float width, float height, bool onlyMissing)
		{
			PageBase page = writer.Dimensions;
			float left = page.GetPdfX(x);
			float top = page.GetPdfY(y);
			float[] box = new float[4] { left, top - height, left + width, top };
			SetMeasured("BBox", box, onlyMissing);
			SetMeasured("Width", width, onlyMissing);
			SetMeasured("Height", height, onlyMissing);
		}

		private void SetMeasured(string key, object value, bool onlyMissing)
		{
			int index = keys.IndexOf(key);
			if (index >= 0 && values[index] == null)
			{
				values[index] = value;
			}
			else if (!onlyMissing && index < 0 && key == "BBox")
			{
				// A default layout attribute always carries its bounding box; width and height
				// are written only when asked for.
				keys.Add(key);
				values.Add(value);
				measuredKeys.Add(key);
			}
		}

		/// <summary>
		/// Empties again the entries that are measured at draw time.
		/// </summary>
		internal void ResetNullValues()
		{
			for (int i = 0; i < measuredKeys.Count; i++)
			{
				int index = keys.IndexOf(measuredKeys[i]);
				if (index >= 0)
				{
					values[index] = null;
				}
			}
		}

		internal Attribute Clone()
		{
			Attribute copy = new Attribute(owner);
			copy.keys.AddRange(keys);
			copy.values.AddRange(values);
			copy.measuredKeys.AddRange(measuredKeys);
			return copy;
		}

		/// <summary>
		/// A copy without the entries that the enclosing element already states with the same
		/// value (common), or null when none is left.
		/// </summary>
		internal Attribute CopyWithoutCommon(HybridDictionary common)
		{
			Attribute copy = new Attribute(owner);
			for (int i = 0; i < keys.Count; i++)
			{
				if (common != null && common.Contains(keys[i]) && SameValue(common[keys[i]], values[i]))
				{
					continue;
				}
				copy.keys.Add(keys[i]);
				copy.values.Add(values[i]);
				if (measuredKeys.Contains(keys[i]))
				{
					copy.measuredKeys.Add(keys[i]);
				}
			}
			return copy.keys.Count == 0 ? null : copy;
		}

		private static bool SameValue(object a, object b)
		{
			if (a is float[] && b is float[])
			{
				return ((IStructuralEquatable)a).Equals(b, StructuralComparisons.StructuralEqualityComparer);
			}
			return Equals(a, b);
		}

		internal void WriteTo(PdfWriter writer)
		{
			writer.WriteDictionaryOpen();
			writer.WriteName("O");
			writer.WriteName(OwnerNames[(int)owner]);
			for (int i = 0; i < keys.Count; i++)
			{
				writer.WriteName(keys[i]);
				WriteValue(writer, values[i]);
			}
			writer.WriteDictionaryClose();
		}

		private static void WriteValue(PdfWriter writer, object value)
		{
			if (value == null)
			{
				writer.WriteNull();
			}
			else if (value is float)
			{
				writer.WriteNumber((float)value);
			}
			else if (value is int)
			{
				writer.WriteNumber((int)value);
			}
			else if (value is string)
			{
				writer.WriteName((string)value);
			}
			else if (value is float[])
			{
				writer.WriteArrayOpen();
				foreach (float number in (float[])value)
				{
					writer.WriteNumber(number);
				}
				writer.WriteArrayClose();
			}
		}
	}
}
