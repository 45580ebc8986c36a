/*
 * Event data carrying a layout context and the positioned block used as a content area, both fixed
 * at construction and read-only.
 */
using BelleTor.PageElements;
namespace BelleTor.LayoutEngine.LayoutElements
{
	internal class LayoutContextEventArgs : System.EventArgs
	{
		private LayoutContext context;

		private PositionedBlock block;

		internal LayoutContextEventArgs(LayoutContext layoutWriter, PositionedBlock contentArea)
		{
			context = layoutWriter;
			block = contentArea;
		}

		public LayoutContext LayoutWriter => context;

		public PositionedBlock ContentArea => block;
	}
}
