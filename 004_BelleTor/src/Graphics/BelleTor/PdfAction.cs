/*
 * Abstract base for actions that adds a NextAction link, so actions can form a chain that a
 * subclass writes after its own entries.
 */
namespace Graphics.BelleTor
{
	internal abstract class PdfAction : PdfObject
    {
        private PdfAction nextAction;

        internal PdfAction()
        {
        }

        public PdfAction NextAction
        {
            get
            {
                return this.nextAction;
            }
            set
            {
                this.nextAction = value;
            }
        }
	}
}
