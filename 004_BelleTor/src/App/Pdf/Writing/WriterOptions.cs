using Graphics.BelleTor;

namespace App.Pdf.Writing
{
    /// <summary>
    /// The output-document settings of an incremental update (what the writer's Document gives:
    /// security, tagging, form settings, signing certificate).
    /// </summary>
    internal class WriterOptions : PdfResources
    {
    }
}
