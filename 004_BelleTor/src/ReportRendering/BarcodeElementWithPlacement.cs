/*
 * Page element for a Data Matrix layout element that draws a BarcodeWithPlacement at that
 * element's position and height. A value written through IBarcodeRenderer is adjusted by the
 * layout element, stored on the barcode, and then reported back to the layout element.
 */
using Core.BelleTor.IO;
using BelleTor.LayoutEngine.LayoutElements;
using BelleTor.PageElements;
using BelleTor.PageElements.BarCoding;

namespace ReportRendering;

internal class BarcodeElementWithPlacement : PageElementBase, IBarcodeRenderer
{
	private short relationshipId;

	private DataMatrixElement layoutElement;

	private BarcodeWithPlacement barcode;

	internal BarcodeWithPlacement Barcode
	{
		get
		{
			return this.barcode;
		}
		set
		{
			this.barcode = value;
		}
	}

	internal override short RelationshipId => this.relationshipId;

	/// <summary>
	/// The order matters: the value setting is applied first, so both SetValue and RaiseValueSet
	/// receive the adjusted characters. The update flag is ignored.
	/// </summary>
	void IBarcodeRenderer.Write(char[] value, bool update)
	{
		value = this.layoutElement.ApplyValueSetting(value);
		this.Barcode.SetValue(new string(value));
		this.layoutElement.RaiseValueSet(value, this);
	}

	internal BarcodeElementWithPlacement(BarcodeWithPlacement barcode, DataMatrixElement layoutElement)
		: base(layoutElement.X, layoutElement.Y, layoutElement.Height)
	{
		this.Barcode = barcode;
		this.layoutElement = layoutElement;
		this.relationshipId = layoutElement.RelationshipId;
	}

	protected override void DrawRotated(ContentWriter writer)
	{
		// The writer is told the required license level before the barcode draws itself.
		writer.RequireLicense(this.Barcode.RequiredLicenseLevel);
		this.Barcode.Draw(writer);
	}
}
