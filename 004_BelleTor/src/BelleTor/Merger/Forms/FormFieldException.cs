/*
 * An exception for form field merge errors that passes its message to MergeException.
 */
namespace BelleTor.Merger.Forms
{
    internal class FormFieldException : Core.BelleTor.Merger.MergeException
    {

        public FormFieldException(string message)
            : base(message)
        {
        }

    }

}
