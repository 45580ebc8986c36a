/*
 * Takes four numbers from a PDF array as left, bottom, right and top. They are kept in their given
 * order for writing and sorted into min and max values for the getters on first use. Normalize
 * fills all four min/max fields once, under a lock on the instance, and treats a null minX as the
 * sign that it has not run yet.
 */
using Core.BelleTor.IO;
using Pdf.Parsing;

namespace PdfMerging
{
	internal class Rectangle : PdfObject2
	{
		private NumberObjectBase left;

		private NumberObjectBase bottom;

		private NumberObjectBase right;

		private NumberObjectBase top;

		private NumberObjectBase minX;

		private NumberObjectBase minY;

		private NumberObjectBase maxX;

		private NumberObjectBase maxY;

		internal NumberObjectBase Left
		{
			get
			{
				return left;
			}
		}

		internal NumberObjectBase Top
		{
			get
			{
				return top;
			}
		}

		internal Rectangle(PdfArray numbersArray)
		{
			// Each entry is resolved, so indirect numbers are allowed. The array must have at
			// least four entries, and all of them must be numbers.
			left = (NumberObjectBase)(object)numbersArray[0].Resolve();
			bottom = (NumberObjectBase)(object)numbersArray[1].Resolve();
			right = (NumberObjectBase)(object)numbersArray[2].Resolve();
			top = (NumberObjectBase)(object)numbersArray[3].Resolve();
		}

		internal NumberObjectBase GetMinX()
		{
			Normalize();
			return minX;
		}

		internal NumberObjectBase GetMinY()
		{
			Normalize();
			return minY;
		}

		internal NumberObjectBase GetMaxX()
		{
			Normalize();
			return maxX;
		}

		internal NumberObjectBase GetMaxY()
		{
			Normalize();
			return maxY;
		}

		private void Normalize()
		{
			lock (this)
			{
				if (minX == null)
				{
					// Example: left 100 and right 10 give minX 10 and maxX 100. Equal values take
					// the else branch, which yields the same numbers.
					if (left.GetFloatValue() < right.GetFloatValue())
					{
						minX = left;
						maxX = right;
					}
					else
					{
						minX = right;
						maxX = left;
					}
					if (bottom.GetFloatValue() < top.GetFloatValue())
					{
						minY = bottom;
						maxY = top;
					}
					else
					{
						minY = top;
						maxY = bottom;
					}
				}
			}
		}

		internal override PdfObjectKind PdfObjectType
		{
			get
			{
				return PdfObjectKind.Rectangle;
			}
		}

		/// <summary>
		/// Writes the corners in their original order, not the normalized one, so a reversed
		/// rectangle is written as it was read.
		/// </summary>
		internal override void WriteTo(PdfWriter writer)
		{
			if (Include)
			{
				writer.WriteArrayOpen();
				left.WriteTo(writer);
				bottom.WriteTo(writer);
				right.WriteTo(writer);
				top.WriteTo(writer);
				writer.WriteArrayClose();
			}
		}

		internal override void WriteTo(PdfStreamParser parser, PdfWriter writer)
		{
			if (Include)
			{
				writer.WriteArrayOpen();
				left.WriteTo(parser, writer);
				bottom.WriteTo(parser, writer);
				right.WriteTo(parser, writer);
				top.WriteTo(parser, writer);
				writer.WriteArrayClose();
			}
		}
	}
}
