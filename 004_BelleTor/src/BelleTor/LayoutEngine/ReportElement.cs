using System;
using BelleTor.PageElements.BarCoding;
using BelleTor.LayoutEngine.LayoutElements;
using Units;

namespace BelleTor.LayoutEngine
{

	/// <summary>
	/// Base of every laid-out element; the defaults mark it as not a container, with no
	/// relationship and unbounded vertical extent.
	/// </summary>
	internal abstract class ReportElement
	{

		internal virtual short RelationshipId
		{
			get
			{
				// short.MinValue is returned as a "no relationship" marker, and the setter ignores
				// assignments.
				return -32768;
			}
			set
			{
			}
		}

		internal virtual bool Container => false;

		internal virtual bool ContainerElement => false;

		internal virtual Length2 TopY => Length2.MinValue;

		internal virtual Length2 BottomY => Length2.MaxValue;

		internal virtual bool NoSplitZoneElement => true;

		internal abstract void Arrange(ReportRendering.ElementCollection outputDevice, LayoutContext context);

		/// <summary>
		/// The default forwards to the ElementCollection overload, so subclasses need only
		/// implement that one.
		/// </summary>
		internal virtual void Arrange(ReportRendering.ExpandableRecord outputDevice, LayoutContext context)
		{
			Arrange((ReportRendering.ElementCollection)outputDevice, context);
		}

		internal virtual void Apply(short value)
		{
			throw new Exception("Method operation not implemented");
		}

		internal virtual void Apply(short value, App.Pagination.ElementRelationship mode)
		{
			throw new Exception("Method operation not implemented");
		}

		internal virtual ushort ElementTypeId => 0;

		internal void AlignHorizontal(BarCodeElement barcode, BulletAlignment barcodeAlign, float Width)
		{
			float symbolWidth = barcode.GetSymbolWidth();
			float x = ComputeAlignedX(barcode.X, barcodeAlign, Width, symbolWidth);
			barcode.X = x;
		}

		/// <summary>
		/// A narrower area than the symbol makes the offset negative, moving the barcode up.
		/// </summary>
		internal void AlignVertical(BarCode2DElement barcode, dda barcodeAlign, float Height)
		{
			float symbolHeight = barcode.GetSymbolHeight();
			float y = barcode.Y;
			switch (barcodeAlign)
			{
				case dda.Center:
					y += (Height - symbolHeight) / 2f;
					break;
				case dda.Bottom:
					y = y + Height - symbolHeight;
					break;
			}
			barcode.Y = y;
		}

		/// <summary>
		/// Left or any other alignment keeps X. Example: X=10, Width=100, symbol 40 gives Center 40
		/// and Right 70.
		/// </summary>
		internal float ComputeAlignedX(float X, BulletAlignment barcodeAlign, float Width, float symbolWidth)
		{
			float result = X;
			switch (barcodeAlign)
			{
				case BulletAlignment.Center:
					result = X + (Width - symbolWidth) / 2f;
					break;
				case BulletAlignment.Right:
					result = X + Width - symbolWidth;
					break;
			}
			return result;
		}

		internal void AlignHorizontal(BarCode2DElement barcode, BulletAlignment barcodeAlign, float Width)
		{
			float symbolWidth = barcode.GetSymbolWidth();
			float x = ComputeAlignedX(barcode.X, barcodeAlign, Width, symbolWidth);
			barcode.X = x;
		}
	}

}
