/*
 * Writes bounding-box and named-entry dictionaries into PDF output. NamedEntry opens a dictionary
 * and writes a name plus optional file and flag entries, and FlaggedNamedEntry adds one boolean
 * and closes the dictionary. BoundingBox either holds an explicit four-number box or, when none is
 * set, derives one at write time from a page element, from a table or row under a cursor, or from
 * the page edge. Layout coordinates run down from the top margin and are converted to coordinates
 * that run up from the page bottom. Derived boxes are never stored back, so each write recomputes
 * them.
 */
using System;
using App.Tables;
using Core.BelleTor.IO;
using BelleTor.PageElements;
using BelleTor.PageElements.BarCoding;
using BelleTor.PageElements.Charting;
using BelleTor.PageElements.Forms;
using Units;

namespace Units
{
	/// <summary>
	/// Extends the base dictionary with one boolean entry and is the type that writes the
	/// dictionary close.
	/// </summary>
	internal class FlaggedNamedEntry : NamedEntry
	{
		private bool value;

		internal FlaggedNamedEntry(string name, bool value, string file, bool hasFlag)
			: base(name, file, hasFlag)
		{
			this.value = value;
		}

		internal override void WriteEntries(PdfWriter writer)
		{
			// The base call must run first, because it opens the dictionary and writes the name
			// entries that the boolean follows.
			base.WriteEntries(writer);
			writer.WriteName(86);
			writer.WriteRawByte(32);
			writer.WriteBoolean(value);
			writer.WriteDictionaryClose();
		}
	}
	/// <summary>
	/// Writes a dictionary's open and entries but no close, so a subclass or caller must close it.
	/// </summary>
	internal class NamedEntry
	{
		private string file;

		private bool hasFlag;

		private string name = string.Empty;

		internal NamedEntry(string name, string file, bool hasFlag)
		{
			this.name = name;
			this.file = file;
			this.hasFlag = hasFlag;
		}

		internal virtual void WriteEntries(PdfWriter writer)
		{
			writer.WriteDictionaryOpen();
			writer.WriteName(78);
			writer.WriteText(name);
			// A null file leaves the file entry out entirely.
			if (file != null)
			{
				writer.WriteName(70);
				writer.WriteText(file);
			}
			// The flag entry is written only when the flag is true, so its written value is always
			// true.
			if (hasFlag)
			{
				writer.WriteName(72);
				writer.WriteRawByte(32);
				writer.WriteBoolean(hasFlag);
			}
		}
	}
}
namespace Graphics.BelleTor
{
	internal class BoundingBox
	{
		/// <summary>
		/// Holds left, bottom, right, top and needs at least four entries; while it is null,
		/// WriteBBox derives a box on every call.
		/// </summary>
		private float[] bbox;

		/// <summary>
		/// The name written before every box array, filled once by the static constructor.
		/// </summary>
		private static byte[] BBoxName;

		internal float[] BBox
		{
			get
			{
				return bbox;
			}
			set
			{
				bbox = value;
			}
		}

		internal BoundingBox()
		{
		}

		public BoundingBox(float left, float bottom, float right, float top)
		{
			bbox = new float[4] { left, bottom, right, top };
		}

		public BoundingBox(PdfPage page, float x, float y, float width, float height, float angle)
		{
			bbox = CalculateBounds(page.Dimensions, x, y, width, height, angle);
		}

		/// <summary>
		/// Rotates the rectangle's corners about (x, y) and returns their axis-aligned extent in
		/// page coordinates. For example, x=10, y=20, width=100, height=50 and angle=90 give corner
		/// xs 10, 10, -40, -40 and ys 20, 120, 120, 20. With a left margin of 36, a height of 792
		/// and a top margin of 36, this yields left -4, bottom 636, right 46 and top 736.
		/// </summary>
		private float[] CalculateBounds(PageDimensions dimensions, float x, float y, float width, float height, float angle)
		{
			float radians = angle / 180f * (float)Math.PI;
			float[] xs = new float[4];
			float[] ys = new float[4];
			xs[0] = x;
			ys[0] = y;
			xs[1] = x + width * (float)Math.Cos(radians);
			ys[1] = y + width * (float)Math.Sin(radians);
			xs[2] = x + width * (float)Math.Cos(radians) - height * (float)Math.Sin(radians);
			ys[2] = y + width * (float)Math.Sin(radians) + height * (float)Math.Cos(radians);
			xs[3] = x - height * (float)Math.Sin(radians);
			ys[3] = y + height * (float)Math.Cos(radians);
			// Each axis is sorted on its own, so index 0 holds the minimum and index 3 the
			// maximum, which encloses the rotated corners.
			Array.Sort(xs);
			Array.Sort(ys);
			float left = dimensions.LeftMargin + xs[0];
			// Layout y grows downward, so the largest y becomes the bottom edge and the smallest y
			// becomes the top edge.
			float bottom = dimensions.Height - dimensions.TopMargin - ys[3];
			float right = dimensions.LeftMargin + xs[3];
			float top = dimensions.Height - dimensions.TopMargin - ys[0];
			return new float[4] { left, bottom, right, top };
		}

		public void SetBBox(float left, float bottom, float right, float top)
		{
			bbox = new float[4] { left, bottom, right, top };
		}

		/// <summary>
		/// An explicit box wins. Without one, an element is checked before a table, and the page
		/// edge is used when both are null.
		/// </summary>
		internal void WriteBBox(ContentWriter writer, PageElement element, TableElement table, TableCursor cursor)
		{
			float[] array = bbox;
			if (bbox == null)
			{
				if (element != null)
				{
					array = GetBounds(writer, element);
				}
				else if (table != null)
				{
					array = GetBounds(writer, table, cursor);
				}
				else
				{
					array = GetBounds(writer);
				}
			}
			// The output is the name followed by a bracketed list of four space-separated numbers.
			writer.WriteName(BBoxName);
			writer.WriteArrayOpen();
			writer.WriteNumber(array[0]);
			writer.WriteSpace();
			writer.WriteNumber(array[1]);
			writer.WriteSpace();
			writer.WriteNumber(array[2]);
			writer.WriteSpace();
			writer.WriteNumber(array[3]);
			writer.WriteArrayClose();
		}

		/// <summary>
		/// Works like the table overload but takes a single row and the second cursor type.
		/// </summary>
		internal void WriteBBox(ContentWriter writer, PageElement element, TableRow row, TableCursor2 cursor)
		{
			float[] array = bbox;
			if (bbox == null)
			{
				if (element != null)
				{
					array = GetBounds(writer, element);
				}
				else if (row != null)
				{
					array = GetBounds(writer, row, cursor);
				}
				else
				{
					array = GetBounds(writer);
				}
			}
			writer.WriteName(BBoxName);
			writer.WriteArrayOpen();
			writer.WriteNumber(array[0]);
			writer.WriteSpace();
			writer.WriteNumber(array[1]);
			writer.WriteSpace();
			writer.WriteNumber(array[2]);
			writer.WriteSpace();
			writer.WriteNumber(array[3]);
			writer.WriteArrayClose();
		}

		/// <summary>
		/// Element types not listed get the whole page edge.
		/// </summary>
		private float[] GetBounds(ContentWriter writer, PageElement element)
		{
			// Each case casts to the type matching its code, so an element whose code and type
			// disagree throws here.
			switch (element.PageElementType)
			{
			case 65:
			{
				TextArea textArea = (TextArea)element;
				// The height is the space the lines require starting from line index 0, not a
				// stored height.
				return CalculateBounds(writer.Page.Dimensions, textArea.X, textArea.Y, textArea.Width, textArea.Lines.GetRequiredHeight(0), textArea.Angle);
			}
			case 66:
			{
				TextBlockElement textBlock = (TextBlockElement)element;
				return CalculateBounds(writer.Page.Dimensions, textBlock.X, textBlock.Y, textBlock.Width, textBlock.Lines.GetRequiredHeight(0), textBlock.Angle);
			}
			case 67:
			{
				ShapeElement shape = (ShapeElement)element;
				return CalculateBounds(writer.Page.Dimensions, shape.X, shape.Y, shape.Width, shape.Height, shape.Angle);
			}
			case 68:
			{
				ChartElement chart = (ChartElement)element;
				return CalculateBounds(writer.Page.Dimensions, chart.X, chart.Y, chart.Width, chart.Height, chart.Angle);
			}
			case 48:
			{
				LabelElement label = (LabelElement)element;
				return CalculateBounds(writer.Page.Dimensions, label.X, label.Y, label.GetVisibleWidth(), label.GetVisibleHeight(), label.Angle);
			}
			case 80:
			{
				LabelBlockElement labelBlock = (LabelBlockElement)element;
				return CalculateBounds(writer.Page.Dimensions, labelBlock.X, labelBlock.Y, labelBlock.GetVisibleWidth(), labelBlock.GetVisibleHeight(), labelBlock.Angle);
			}
			case 49:
			{
				ImageElement image = (ImageElement)element;
				return CalculateBounds(writer.Page.Dimensions, image.X, image.Y, image.Width, image.Height, image.Angle);
			}
			case 56:
			{
				// The circle's box is its centre plus and minus each radius, with no rotation, and
				// it uses writer.Dimensions rather than page dimensions.
				CircleElement circle = (CircleElement)element;
				return new float[4]
				{
					writer.Dimensions.LeftMargin + circle.X - circle.RadiusX,
					writer.Dimensions.Height - writer.Dimensions.TopMargin - circle.Y - circle.RadiusY,
					writer.Dimensions.LeftMargin + circle.X + circle.RadiusX,
					writer.Dimensions.Height - writer.Dimensions.TopMargin - circle.Y + circle.RadiusY
				};
			}
			case 54:
			{
				LineElement line = (LineElement)element;
				// Left and right come from X1 and X2, and y is flipped with the same
				// height-minus-top-margin rule.
				return new float[4]
				{
					writer.Dimensions.LeftMargin + line.X1,
					writer.Dimensions.Height - writer.Dimensions.TopMargin - line.Y2,
					writer.Dimensions.LeftMargin + line.X2,
					writer.Dimensions.Height - writer.Dimensions.TopMargin - line.Y1
				};
			}
			case 50:
			{
				PathElement path = (PathElement)element;
				// Paths compute their own box from their origin.
				return path.GetBoundingBox(writer, path.X, path.Y);
			}
			case 32:
			{
				BarCodeElement barCode = (BarCodeElement)element;
				return CalculateBounds(writer.Page.Dimensions, barCode.X, barCode.Y, barCode.GetSymbolWidth(), barCode.Height, barCode.Angle);
			}
			case 33:
			{
				BarCode2DElement barCode2D = (BarCode2DElement)element;
				return CalculateBounds(writer.Page.Dimensions, barCode2D.X, barCode2D.Y, barCode2D.GetSymbolWidth(), barCode2D.GetSymbolHeight(), barCode2D.Angle);
			}
			case 64:
			{
				FormFieldElement formField = (FormFieldElement)element;
				// Form fields, shape boxes and rectangles pass angle 0, so they are boxed
				// unrotated.
				return CalculateBounds(writer.Page.Dimensions, formField.X, formField.Y, formField.Width, formField.Height, 0f);
			}
			case 52:
			{
				ShapeBoxElement shapeBox = (ShapeBoxElement)element;
				return CalculateBounds(writer.Page.Dimensions, shapeBox.X, shapeBox.Y, shapeBox.Width, shapeBox.Height, 0f);
			}
			case 53:
			{
				RectangleElement rectangle = (RectangleElement)element;
				return CalculateBounds(writer.Page.Dimensions, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, 0f);
			}
			case 55:
			{
				EllipseElement ellipse = (EllipseElement)element;
				return CalculateBounds(writer.Page.Dimensions, ellipse.X, ellipse.Y, ellipse.Width, ellipse.Height, ellipse.Angle);
			}
			default:
				return GetBounds(writer);
			}
		}

		private float[] GetBounds(ContentWriter writer, TableElement table, TableCursor cursor)
		{
			// The box starts at the cursor's current position and spans the full table width and
			// the actual row height, rotated by the table's angle.
			return CalculateBounds(writer.Page.Dimensions, cursor.CurrentX, cursor.CurrentY, cursor.Table.Width, table.ActualRowHeight, cursor.Table.Angle);
		}

		private float[] GetBounds(ContentWriter writer)
		{
			// The page edge is used as given, with no margin or y conversion.
			return new float[4]
			{
				writer.Dimensions.Edge.Left,
				writer.Dimensions.Edge.Bottom,
				writer.Dimensions.Edge.Right,
				writer.Dimensions.Edge.Top
			};
		}

		private float[] GetBounds(ContentWriter writer, TableRow row, TableCursor2 cursor)
		{
			return CalculateBounds(writer.Page.Dimensions, cursor.CurrentX, cursor.CurrentY, cursor.Table2.Width, row.ActualRowHeight, cursor.Table2.Angle);
		}

		static BoundingBox()
		{
			// Runs once before first use, so every write shares the same name bytes.
			BBoxName = new byte[4] { 66, 66, 111, 120 };
		}
	}
}
