/*
 * Holds an action dictionary from a parsed PDF, writes it back unchanged through Draw, and sorts
 * it into a PdfActionType on request. ActionType scans the dictionary's entries each time it is
 * read. It matches both the key and the name value by their object numbers rather than by text,
 * and leaves the type at its previous value when nothing matches.
 */
namespace Core.BelleTor.Merger;
/// <summary>
/// Represents an action to be processed after an event in a pdf file. 
/// </summary>
internal class PdfAction : LinkAction
{
    private PdfMerging.PdfDictionary dictionary;
    private PdfActionType actionType;

    private PdfAction()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PdfAction"/> class with the specified
    /// dictionary object.
    /// </summary>
    /// <param name="dictionary">The dictionary object.</param>
    internal PdfAction(PdfMerging.PdfDictionary dictionary)
    {
        this.dictionary = dictionary;
    }

    /// <summary>
    /// Writes the whole dictionary as it was parsed; the action type is never consulted, so reading
    /// ActionType does not change what is written.
    /// </summary>
    public override void Draw(Core.BelleTor.IO.PdfWriter writer)
    {
        dictionary.WriteTo(writer);
    }

    /// <summary>
    /// Gets the action type.
    /// </summary>
    /// <value>The action type.</value>
    public PdfActionType ActionType
    {
        get
        {
            // The type is recomputed on every read instead of cached, so changes to the dictionary
            // are picked up; with no dictionary the stored value, the enum's default, is returned.
            if (dictionary != null)
            {
                ReadActionType();
            }

            return actionType;
        }
    }

    private void ReadActionType()
    {
        PdfMerging.EntryNode head = dictionary.Head;
        PdfMerging.NameObjectBase name = null;

        // Walks the whole linked list without stopping at a match, so if the key with object
        // number 19 appears twice the later entry wins.
        for (; head != null; head = head.Next)
        {
            if (head.Key.GetObjectNumber() == 19)
            {
                name = (PdfMerging.NameObjectBase)head.Value;
            }
        }

        // A missing key, or a name whose object number matches no case, returns without assigning,
        // so actionType keeps whatever it held before, which is the enum's default on the first
        // read.
        if (name != null)
        {
            switch (name.GetObjectNumber())
            {
                case 2028847:
                    actionType = PdfActionType.GoTo;
                    return;
                case 129846226:
                    actionType = PdfActionType.GoToRemote;
                    return;
                case 129846213:
                    actionType = PdfActionType.GoToEmbedded;
                    return;
                case 210197387:
                    actionType = PdfActionType.Launch;
                    return;
                case 346237253:
                    actionType = PdfActionType.Thread;
                    return;
                case 87177:
                    actionType = PdfActionType.URI;
                    return;
                case 331307940:
                    actionType = PdfActionType.Sound;
                    return;
                case 230648421:
                    actionType = PdfActionType.Movie;
                    return;
                case 2267429:
                    actionType = PdfActionType.Hide;
                    return;
                case +243718500:
                    actionType = PdfActionType.Named;
                    return;
                case 667736004:
                    actionType = PdfActionType.SubmitForm;
                    return;
                case 311281113:
                    actionType = PdfActionType.ResetForm;
                    return;
                case 1034229459:
                    actionType = PdfActionType.ImportData;
                    return;
                case 692974695:
                    actionType = PdfActionType.JavaScript;
                    return;
                case 349703058:
                    actionType = PdfActionType.SetOCGState;
                    return;
                case 306475719:
                    actionType = PdfActionType.Rendition;
                    return;
                case 348789683:
                    actionType = PdfActionType.Transition;
                    return;
                case 65524356:
                    actionType = PdfActionType.GoTo3DView;
                    return;
            }
        }
    }
}
