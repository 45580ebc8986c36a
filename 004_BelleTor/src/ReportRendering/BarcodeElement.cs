/*
 * Page element that draws an Aztec barcode at its layout element's position and height, and takes
 * its value through IBarcodeRenderer.Write. The relationship id is copied from the layout element
 * when the element is built.
 */
using Core.BelleTor.IO;
using BelleTor.LayoutEngine.LayoutElements;
using BelleTor.PageElements;
using BelleTor.PageElements.BarCoding;

namespace ReportRendering;

internal class BarcodeElement : PageElementBase, IBarcodeRenderer
{
	private short relationshipId;

	private AztecBarcodeElement layoutElement;

	private AztecBarcode barcode;

	internal AztecBarcode Barcode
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
	/// The characters first go through the layout element's value setting. The adjusted text is
	/// then stored on the barcode, and the same adjusted characters are passed to RaiseValueSet.
	/// The update flag is not read.
	/// </summary>
	void IBarcodeRenderer.Write(char[] value, bool update)
	{
		value = this.layoutElement.ApplyValueSetting(value);
		this.Barcode.SetValue(new string(value));
		this.layoutElement.RaiseValueSet(value, this);
	}

	internal BarcodeElement(AztecBarcode barcode, AztecBarcodeElement layoutElement)
		: base(layoutElement.X, layoutElement.Y, layoutElement.Height)
	{
		this.Barcode = barcode;
		this.layoutElement = layoutElement;
		this.relationshipId = layoutElement.RelationshipId;
	}

	protected override void DrawRotated(ContentWriter writer)
	{
		// The barcode's license level is registered on the writer before anything is drawn.
		writer.RequireLicense(this.Barcode.RequiredLicenseLevel);
		this.Barcode.Draw(writer);
	}
}
