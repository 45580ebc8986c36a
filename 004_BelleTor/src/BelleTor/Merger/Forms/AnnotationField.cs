/*
 * Reads one field or widget dictionary of a source document once, in its constructor, into members
 * that the merge code then reads. Create picks the subclass from the field type. The constructor
 * first copies the parent's type and flags, then lets the field's own entries replace them. Kids
 * become an AcroFieldCollection only on the first read of ChildFields. The output field is made on
 * the first successful GetFormField call and then reused, so every later page that asks for it
 * gets the same object.
 */
using Core.BelleTor.IO;
using Graphics.BelleTor;
using PdfMerging;

namespace BelleTor.Merger.Forms
{
    /// <summary>
    /// A form field read from an existing document: the entries of its field dictionary (and, for a
    /// widget, of its annotation dictionary), its kids, and the output field it becomes when its page
    /// is merged. Create picks the class by the field type, which a kid inherits from its parent.
    /// </summary>
    internal class AnnotationField
    {
        /// <summary>
        /// Each key constant is matched in the constructor against GetObjectNumber of an entry key;
        /// the trailing comment names the entry it matches.
        /// </summary>
        private const int NameKey = 20;                   // T
        private const int AlternateNameKey = 1301;        // TU
        private const int MappingNameKey = 1293;          // TM
        private const int FieldFlagsKey = 422;            // Ff
        private const int FieldTypeKey = 404;             // FT
        private const int AdditionalActionsKey = 65;      // AA
        private const int AppearanceKey = 80;             // AP
        private const int AppearanceStateKey = 83;        // AS
        private const int CharacteristicsKey = 843;       // MK
        private const int BorderStyleKey = 147;           // BS
        private const int RectKey = 4872436;              // Rect
        private const int PageKey = 16;                   // P
        private const int KidsKey = 3053875;              // Kids
        private const int StructParentKey = 663829106;    // StructParent
        private const int SubtypeKey = 332800284;         // Subtype
        private const int ValueKey = 22;                  // V
        private const int RotationKey = 18;               // R (in MK)
        private const int BorderColorKey = 131;           // BC (in MK)
        private const int BackgroundColorKey = 135;       // BG (in MK)
        /// <summary>
        /// WidgetName is compared with GetNameHash of /Subtype and SignatureTypeName with the field
        /// type. The three computed type names are also compared with GetNameHash results, so
        /// Create finds a /Btn field only if ComputeKey("Btn") equals that value.
        /// </summary>
        private const int WidgetName = 396773841;         // Widget
        private const int SignatureTypeName = 80487;      // Sig
        private static readonly int ButtonTypeName = NameObjectBase.ComputeKey("Btn");
        private static readonly int TextTypeName = NameObjectBase.ComputeKey("Tx");
        private static readonly int ChoiceTypeName = NameObjectBase.ComputeKey("Ch");

        private readonly AcroForm form;
        private readonly int objectNumber;
        /// <summary>
        /// The parent is null for a top-level field; only its type and flags are read here.
        /// </summary>
        private readonly AnnotationField parent;
        private readonly PdfDictionary dictionary;
        private StringObjectBase t;
        private StringObjectBase tu;
        private StringObjectBase tm;
        private int flags;
        private int fieldType;
        private PdfDictionary aa;
        private PdfDictionary ap;
        private PdfObject2 appearanceState;
        private PdfDictionary mk;
        private PdfDictionary bs;
        private PdfObject2 v;
        private Rectangle rectangle;
        private IndirectReference page;
        private PdfArray kids;
        private AcroFieldCollection childFields;
        /// <summary>
        /// -1 stands for no /StructParent entry, which HasStructParent relies on.
        /// </summary>
        private int structParentNumber = -1;
        private bool isWidget;
        private bool includeWidget = true;
        private global::ImageCodecs.StructureElement relatedStructureElement;
        /// <summary>
        /// This is the cache for GetFormField; it stays null while CreateFormField returns null.
        /// </summary>
        private global::BelleTor.Forms.Annotation formField;

        internal AnnotationField(AcroForm form, int objectNumber, AnnotationField parent, PdfDictionary dictionary)
        {
            this.form = form;
            this.objectNumber = objectNumber;
            this.parent = parent;
            this.dictionary = dictionary;
            // A kid starts with its parent's type and flags. Its own /FT or /Ff replaces them
            // whole, and flags are never combined.
            if (parent != null)
            {
                fieldType = parent.fieldType;
                flags = parent.flags;
            }
            // This is one pass over the entries. Each value is resolved before the switch, unknown
            // keys are skipped, and when a key repeats the last entry wins.
            for (EntryNode node = dictionary.Head; node != null; node = node.Next)
            {
                PdfObject2 value = node.Value.Resolve();
                switch (node.Key.GetObjectNumber())
                {
                    case NameKey:
                        t = value as StringObjectBase;
                        break;
                    case AlternateNameKey:
                        tu = value as StringObjectBase;
                        break;
                    case MappingNameKey:
                        tm = value as StringObjectBase;
                        break;
                    case FieldFlagsKey:
                        // A wrongly typed /Ff, /FT or /StructParent is ignored, keeping the
                        // inherited or default value.
                        if (value is NumberObjectBase)
                        {
                            flags = ((NumberObjectBase)value).GetIntValue();
                        }
                        break;
                    case FieldTypeKey:
                        if (value is NameObjectBase)
                        {
                            fieldType = ((NameObjectBase)value).GetNameHash();
                        }
                        break;
                    case AdditionalActionsKey:
                        aa = value as PdfDictionary;
                        break;
                    case AppearanceKey:
                        ap = value as PdfDictionary;
                        break;
                    case AppearanceStateKey:
                        appearanceState = value;
                        break;
                    case CharacteristicsKey:
                        mk = value as PdfDictionary;
                        break;
                    case BorderStyleKey:
                        bs = value as PdfDictionary;
                        break;
                    case ValueKey:
                        // /V is kept as written, possibly as an indirect reference, rather than
                        // resolved.
                        v = node.Value;
                        break;
                    case RectKey:
                        // A /Rect without exactly four elements leaves rectangle null, so Width
                        // and Height give 0.
                        if (value is PdfArray && ((PdfArray)value).Length == 4)
                        {
                            rectangle = new Rectangle((PdfArray)value);
                        }
                        break;
                    case PageKey:
                        // /P is kept unresolved because GetOriginalPageNumber needs the
                        // reference's indirect object.
                        page = node.Value as IndirectReference;
                        break;
                    case KidsKey:
                        kids = value as PdfArray;
                        break;
                    case StructParentKey:
                        if (value is NumberObjectBase)
                        {
                            structParentNumber = ((NumberObjectBase)value).GetIntValue();
                        }
                        break;
                    case SubtypeKey:
                        // isWidget is true only for a /Subtype name whose GetNameHash equals
                        // WidgetName.
                        isWidget = value is NameObjectBase && ((NameObjectBase)value).GetNameHash() == WidgetName;
                        break;
                }
            }
        }

        internal static AnnotationField Create(AcroForm form, int objectNumber, AnnotationField parent, PdfDictionary dictionary)
        {
            PdfObject2 type = dictionary.FindValue(FieldTypeKey);
            // The type is the field's own /FT name, else the parent's type, else 0 for a top-level
            // field without one; for example, a kid without /FT under a /Tx parent becomes a
            // TextField.
            int fieldType = type is NameObjectBase ? ((NameObjectBase)type).GetNameHash() : (parent == null ? 0 : parent.fieldType);
            if (fieldType == SignatureTypeName)
            {
                return new SignatureField(form, objectNumber, parent, dictionary);
            }
            if (fieldType == ButtonTypeName)
            {
                return new SourceFormField(form, objectNumber, parent, dictionary);
            }
            if (fieldType == TextTypeName || fieldType == ChoiceTypeName)
            {
                return new TextField(form, objectNumber, parent, dictionary);
            }
            // Any other type, or none, gets the base class, whose CreateFormField returns null, so
            // no output field is made for it.
            return new AnnotationField(form, objectNumber, parent, dictionary);
        }

        internal AcroForm Form
        {
            get { return form; }
        }

        internal int ObjectNumber
        {
            get { return objectNumber; }
        }

        internal AnnotationField Parent
        {
            get { return parent; }
        }

        internal PdfDictionary Dictionary
        {
            get { return dictionary; }
        }

        internal StringObjectBase T
        {
            get { return t; }
        }

        internal StringObjectBase TU
        {
            get { return tu; }
        }

        internal StringObjectBase TM
        {
            get { return tm; }
        }

        internal string Name
        {
            // This is the text of /T, which is only the partial name; it is null without /T.
            get { return t == null ? null : t.GetText(); }
        }

        internal int Flags
        {
            get { return flags; }
        }

        internal PdfDictionary AA
        {
            get { return aa; }
        }

        internal PdfDictionary AP
        {
            get { return ap; }
        }

        internal PdfObject2 AS
        {
            get { return appearanceState; }
        }

        internal PdfDictionary MK
        {
            get { return mk; }
        }

        internal PdfDictionary BS
        {
            get { return bs; }
        }

        internal PdfObject2 V
        {
            get { return v; }
        }

        internal Rectangle Rectangle
        {
            get { return rectangle; }
        }

        internal float Width
        {
            // Max minus min is used, so the corner order of /Rect does not matter: [110 70 10 20]
            // gives width 100 and height 50.
            get { return rectangle == null ? 0f : rectangle.GetMaxX().GetFloatValue() - rectangle.GetMinX().GetFloatValue(); }
        }

        internal float Height
        {
            get { return rectangle == null ? 0f : rectangle.GetMaxY().GetFloatValue() - rectangle.GetMinY().GetFloatValue(); }
        }

        /// <summary>
        /// The distance from the top of page to the top of the field's rectangle.
        /// </summary>
        internal float GetPageY(Page page)
        {
            // Converts from bottom-up page space to distance from the top: a page height of 792
            // and a rectangle top of 700 give 92. Rectangle must be set.
            return page.Dimensions.Height - Rectangle.GetMaxY().GetFloatValue();
        }

        /// <summary>
        /// The rotation of the widget's appearance characteristics (/MK /R), 0 when absent.
        /// </summary>
        internal int Rotate
        {
            get
            {
                // /MK /R may be indirect, so it is resolved; a missing or non-number value gives
                // 0.
                PdfObject2 rotation = mk == null ? null : mk.FindValue(RotationKey);
                rotation = rotation == null ? null : rotation.Resolve();
                return rotation is NumberObjectBase ? ((NumberObjectBase)rotation).GetIntValue() : 0;
            }
        }

        internal PdfObject2 GetBorderColor()
        {
            // Returns the /BC value unresolved; it is null without /MK or without the entry.
            return mk == null ? null : mk.FindValue(BorderColorKey);
        }

        internal PdfObject2 GetBackgroundColor()
        {
            return mk == null ? null : mk.FindValue(BackgroundColorKey);
        }

        internal bool IsWidget
        {
            get { return isWidget; }
        }

        internal bool IncludeWidget
        {
            get { return includeWidget; }
            set { includeWidget = value; }
        }

        internal bool HasStructParent
        {
            // A /StructParent of -1 in the file counts as absent.
            get { return structParentNumber != -1; }
        }

        internal int StructParentNumber
        {
            get { return structParentNumber; }
        }

        internal global::ImageCodecs.StructureElement RelatedStructureElement
        {
            get { return relatedStructureElement; }
            set { relatedStructureElement = value; }
        }

        /// <summary>
        /// Field JavaScript (/AA) is copied only when the form keeps it.
        /// </summary>
        internal bool FormJavaScript
        {
            // This is false when there is no form.
            get { return form != null && form.RetainFormFieldJavaScript; }
        }

        internal AcroFieldCollection ChildFields
        {
            get
            {
                // Built once, on first read, from the form, this field and the /Kids array; it
                // stays null while there is no /Kids.
                if (childFields == null && kids != null)
                {
                    childFields = new AcroFieldCollection(form, this, kids);
                }
                return childFields;
            }
        }

        /// <summary>
        /// The page number (1-based) of the widget's /P page in the source document, 0 when unknown.
        /// </summary>
        internal int GetOriginalPageNumber()
        {
            // Returns 0 when /P is missing, has no indirect object or is not a page. PageIndex is
            // 0-based, hence the +1.
            if (page == null || page.IndirectObject == null || page.IndirectObject.GetPage() == null)
            {
                return 0;
            }
            return page.IndirectObject.GetPage().PageIndex + 1;
        }

        internal virtual bool IsSignatureField
        {
            get { return false; }
        }

        /// <summary>
        /// The output field for this source field on page pageNumber; null for a field type no output
        /// field is made for.
        /// </summary>
        internal virtual global::BelleTor.Forms.Annotation CreateFormField(int pageNumber)
        {
            return null;
        }

        internal global::BelleTor.Forms.Annotation GetFormField(int pageNumber)
        {
            // Only the pageNumber of the first call that makes a field is used, and later calls
            // with another page number return that same field. A null result is not cached, so
            // CreateFormField runs again on the next call.
            if (formField == null)
            {
                formField = CreateFormField(pageNumber);
            }
            return formField;
        }

        /// <summary>
        /// Makes the output field for page pageNumber and adds it to the document's fields.
        /// </summary>
        internal global::BelleTor.Forms.Annotation CreateAnnotation(global::BelleTor.Forms.FieldCollection fields, PdfResources document, int pageNumber)
        {
            global::BelleTor.Forms.Annotation field = GetFormField(pageNumber);
            // The field is added only when one was made and a collection was given; each call adds
            // it again.
            if (field != null && fields != null)
            {
                fields.Add(field);
            }
            return field;
        }

        /// <summary>
        /// The entries of the source dictionary that the output field writes unchanged: those of
        /// its widget annotation. The field type and the other field entries are written by the
        /// output field itself.
        /// </summary>
        internal void WriteCommonEntries(PdfWriter writer)
        {
            // Looks each name up by its computed key and writes the name and the unresolved value
            // in WidgetEntries order; absent entries are skipped.
            foreach (string key in WidgetEntries)
            {
                PdfObject2 value = dictionary.FindValue(NameObjectBase.ComputeKey(key));
                if (value != null)
                {
                    writer.WriteName(key);
                    value.WriteTo(writer);
                }
            }
        }

        /// <summary>
        /// The order here is the order the entries are written.
        /// </summary>
        private static readonly string[] WidgetEntries = { "Type", "Subtype", "Rect", "F" };
    }
}
