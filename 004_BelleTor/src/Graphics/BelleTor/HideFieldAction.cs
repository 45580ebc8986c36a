/*
 * Writes a form-field hide action as an inline dictionary. It first calls RequireLicense(3) on the
 * document, then writes the action-type entry and the target field name. It adds a name with
 * boolean false only when ShowField is true. It ends by nesting any NextAction under
 * PdfObject.NextKey.
 */
namespace Graphics.BelleTor
{
	internal class HideFieldAction : PdfAction
    {
        private byte[] HideName = new byte[] { 0x48, 0x69, 0x64, 0x65 };

        private string fieldName;

        private bool showField = false;

        public HideFieldAction(string fieldName)
        {
            this.fieldName = fieldName;
        }

        public bool ShowField
        {
            get
            {
                return this.showField;
            }
            set
            {
                this.showField = value;
            }
        }

        public override void Draw(Core.BelleTor.IO.PdfWriter writer)
        {

            // require license for forms
            writer.Document.RequireLicense(3);


            // write hide action
            writer.WriteDictionaryOpen();

            writer.WriteName((byte)0x53);

            writer.WriteName(HideName);

            writer.WriteName((byte)0x54);

            writer.WriteText(fieldName);


            if (this.showField == true)
            {

                writer.WriteName((byte)0x48);

                writer.WriteBoolean(false);

            }


            if (this.NextAction != null)
            {

                writer.WriteName(PdfObject.NextKey);

                // The chained action draws itself here, so the Next value is whatever that
                // action's own Draw writes inline, not an object reference.
                this.NextAction.Draw(writer);
            }
            writer.WriteDictionaryClose();

        }
	}
}
