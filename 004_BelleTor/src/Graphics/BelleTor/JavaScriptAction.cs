/*
 * Holds a script string and, when drawn, writes only a unique reference to a JavaScriptStream
 * built from it, so the script body becomes a separate object.
 */
using Core.BelleTor.IO;

namespace Graphics.BelleTor
{
  class JavaScriptAction : Graphics.BelleTor.PdfAction
  {
    // Methods
    public JavaScriptAction(string javaScript)
    {
        this.javaScript = javaScript;
    }

    internal string GetScript()
    {
        return this.javaScript;
    }

    public override void Draw(PdfWriter writer)
    {
        writer.Document.RequireLicense(3);
        writer.WriteReferenceUnique(new JavaScriptStream(this));
    }
    #region Fields

    private string javaScript;

    #endregion
  }
}
