namespace Core.BelleTor.Merger
{
    /// <summary>
    /// The type (/S) of an action read from a PDF file.
    /// </summary>
    internal enum PdfActionType
    {
        GoTo,
        GoToRemote,
        GoToEmbedded,
        Launch,
        Thread,
        URI,
        Sound,
        Movie,
        Hide,
        Named,
        SubmitForm,
        ResetForm,
        ImportData,
        JavaScript,
        SetOCGState,
        Rendition,
        Transition,
        GoTo3DView
    }
}
