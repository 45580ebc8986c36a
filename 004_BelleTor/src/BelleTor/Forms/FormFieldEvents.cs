/*
 * Handler signature for form field events, which receive FormFieldEventArgs.
 */
namespace BelleTor.Forms
{
    internal delegate void FormEventHandler(object sender, FormFieldEventArgs e);
}
