/*
 * Reads a placeholder's id, position and size from a DlexReader and exposes them to the
 * PlaceHolderLayout made by CreateLayoutElement. Any attribute other than these five throws
 * FormulaException, and an absent one leaves its field at the default.
 */
using BelleTor.LayoutEngine;
using Units;

namespace Native.Constants
{
	internal class PlaceHolderElement : ReportElement
	{
		private string id;
		private Length2 height;
		private Length2 width;
		private Length2 x;
		private Length2 y;

		internal PlaceHolderElement(DlexReader reader)
		{
			// Each loop pass reads one attribute; height, width, x and y are converted from the
			// float read with Length2.FromSingle.
			while (reader.WithinTag)
			{
				switch (reader.AttributeName)
				{
					case 680958428:
						this.height = Length2.FromSingle(reader.ReadFloat());
						break;
					case 933645608:
						this.width = Length2.FromSingle(reader.ReadFloat());
						break;
					case 56:
						this.x = Length2.FromSingle(reader.ReadFloat());
						break;
					case 57:
						this.y = Length2.FromSingle(reader.ReadFloat());
						break;
					case 2660:
						this.id = reader.ReadString();
						break;
					default:
						throw new FormulaException("A placeHolder element contains an invalid attribute.");
				}
			}

			// The two CloseTag calls run only when the tag is not already closed.
			if (! reader.TagClosed)
			{
				reader.CloseTag();
				reader.CloseTag();
			}
		}

		internal override BelleTor.LayoutEngine.ReportElement CreateLayoutElement(ILayoutItem layoutItem)
		{
			return new BelleTor.LayoutEngine.LayoutElements.PlaceHolderLayout(layoutItem, this);
		}

		internal override string Id
		{
			get {return this.id;}
		}

		internal Length2 X
		{
			get {return this.x;}
		}

		internal Length2 Y
		{
			get {return this.y;}
		}

		internal Length2 Width
		{
			get {return this.width;}
		}

		internal Length2 Height
		{
			get {return this.height;}
		}
	}
}
