/*
 * Event data that pairs the layout context with the QR code barcode built for one element, raised
 * after that element is laid out.
 */
using BelleTor.PageElements.BarCoding;
namespace BelleTor.LayoutEngine.LayoutElements
{
	internal class BarcodeLayoutEventArgs : System.EventArgs
	{
		private LayoutContext context;

		private QrCodeBarcode qrCode;

		internal BarcodeLayoutEventArgs(LayoutContext layoutWriter, QrCodeBarcode barcode)
		{
			context = layoutWriter;
			qrCode = barcode;
		}

		public LayoutContext LayoutWriter => context;

		public QrCodeBarcode Barcode => qrCode;
	}
}
