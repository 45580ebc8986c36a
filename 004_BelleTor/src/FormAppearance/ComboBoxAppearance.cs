/*
 * Binds a combo box field and an optional original object number to a ContentCanvas built from the
 * field's size, writer and buffer. The object number is stored only in a private field that this
 * class never reads.
 */
using BelleTor.Forms;
using Core.BelleTor.IO;
using App.Pdf.Writing;

namespace FormAppearance
{
    internal class ComboBoxAppearance : ContentCanvas
	{
		private ComboBoxFormField comboBox;

		private int originalObjectNumber;

		internal ComboBoxAppearance(ComboBoxFormField field, float width, float height, PdfWriter writer, ChunkedBufferWriter buffer)
			: base(field, width, height, writer, buffer)
		{
			originalObjectNumber = -1;
			comboBox = field;
		}

		internal ComboBoxAppearance(ComboBoxFormField field, int objectNumber, float width, float height, PdfWriter writer, ChunkedBufferWriter buffer)
			: base(field, width, height, writer, buffer)
		{
			originalObjectNumber = objectNumber;
			comboBox = field;
		}
	}
}
