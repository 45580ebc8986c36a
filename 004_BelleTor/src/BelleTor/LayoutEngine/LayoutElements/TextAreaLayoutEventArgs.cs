/*
 * Event data pairing a layout context with a text area, both fixed at construction and exposed
 * read-only.
 */
using BelleTor.LayoutEngine.Layout;
namespace BelleTor.LayoutEngine.LayoutElements
{
	internal class TextAreaLayoutEventArgs : System.EventArgs
	{
		private LayoutContext context;

		private TextArea area;

		internal TextAreaLayoutEventArgs(LayoutContext layoutWriter, TextArea textArea)
		{
			context = layoutWriter;
			area = textArea;
		}

		public LayoutContext LayoutWriter => context;

		public TextArea ReportTextArea => area;
	}
}
