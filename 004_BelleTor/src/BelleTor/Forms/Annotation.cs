/*
 * Writes a form field's PDF field dictionary, keeps the field's place in a tree of parent and
 * child fields, and declares the empty hooks that subclasses fill in for appearance and resources.
 * Draw writes the appearance first, then opens the field's object and dictionary and calls the
 * virtual DrawDictionary. DrawDictionary writes /T, /Ff, /TU, /TM, /Parent and /Kids from the
 * shared state: name, flags, the inheritsName flag, parent and childFields. When a field is
 * flattened, its appearance goes into page content instead, through DrawFlattened, which runs a
 * chain of virtual calls that ends in an empty WriteAppearance(ContentWriter).
 */
using System.Text;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Imaging.Bmp.Options;
using BelleTor.Merger.Forms;
using BelleTor.PageElements.Forms;

namespace BelleTor.Forms
{
    /// <summary>
    /// Flags of a form field's /Ff entry.
    /// </summary>
    [System.Flags]
    internal enum FormFieldFlags
    {
        None = 0,
        ReadOnly = 1,
        Required = 2,
        NoExport = 4,
        /// <summary>
        /// Flag values are single bits, so they combine with |: Multiline is 1 &lt;&lt; 12,
        /// Password 1 &lt;&lt; 13 and MultiSelect 1 &lt;&lt; 21.
        /// </summary>
        Multiline = 4096,
        Password = 8192,
        MultiSelect = 2097152
    }

    /// <summary>
    /// Base of the form fields written to the output: the field dictionary (/T, /TU, /TM, /Ff,
    /// /Parent, /Kids, /AA) and the key names the widget writers share. Subclasses add the field type,
    /// the widget entries and the appearance; a field drawn flattened paints its appearance into the
    /// page content instead.
    /// </summary>
    internal abstract partial class Annotation : PdfObjectBase
    {
        /// <summary>
        /// Each alias gets the very array its source field holds, so both names always write the
        /// same key bytes.
        /// </summary>
        internal static readonly byte[] AnnotName = Key("Annot");
        internal static readonly byte[] AnnotTypeName = AnnotName;
        internal static readonly byte[] WidgetName = Key("Widget");
        internal static readonly byte[] WidgetSubtypeName = WidgetName;
        internal static readonly byte[] FlagsKey = Key("F");
        internal static readonly byte[] FlagsKeyName = FlagsKey;
        internal static readonly byte[] FlagsName = FlagsKey;
        internal static readonly byte[] PageKey = Key("P");
        internal static readonly byte[] PageKeyName = PageKey;
        internal static readonly byte[] RectKey = Key("Rect");
        internal static readonly byte[] RectKeyName = RectKey;
        internal static readonly byte[] CharacteristicsKey = Key("MK");
        internal static readonly byte[] CharacteristicsKeyName = CharacteristicsKey;
        internal static readonly byte[] MK = CharacteristicsKey;
        internal static readonly byte[] RotationKey = Key("R");
        internal static readonly byte[] RKeyName = RotationKey;
        internal static readonly byte[] BorderColorKey = Key("BC");
        internal static readonly byte[] BorderColorKeyName = BorderColorKey;
        internal static readonly byte[] BackgroundColorKey = Key("BG");
        internal static readonly byte[] BackgroundColorKeyName = BackgroundColorKey;
        internal static readonly byte[] AppearanceKey = Key("AP");
        internal static readonly byte[] AppearanceKeyName = AppearanceKey;
        internal static readonly byte[] AP = AppearanceKey;
        internal static readonly byte[] NormalKey = Key("N");
        internal static readonly byte[] NormalKeyName = NormalKey;
        internal static readonly byte[] N = NormalKey;
        internal static readonly byte[] NameN = NormalKey;
        internal static readonly byte[] DownKeyName = Key("D");
        internal static readonly byte[] AppearanceStateKey = Key("AS");
        internal static readonly byte[] AS = AppearanceStateKey;
        internal static readonly byte[] BorderStyleKey = Key("BS");
        internal static readonly byte[] ValueKey = Key("V");
        internal static readonly byte[] FieldTypeKey = Key("FT");
        internal static readonly byte[] FieldTypeKeyName = FieldTypeKey;
        internal static readonly byte[] AdditionalActionsKey = Key("AA");
        internal static readonly byte[] AdditionalActionsName = AdditionalActionsKey;
        internal static readonly byte[] AA = AdditionalActionsKey;

        /// <summary>
        /// These keys are private because only DrawDictionary and WriteAdditionalActions use them;
        /// the six /AA subkeys below are written in the fixed order that WriteAdditionalActions
        /// gives.
        /// </summary>
        private static readonly byte[] NameKey = Key("T");
        private static readonly byte[] AlternateNameKey = Key("TU");
        private static readonly byte[] MappingNameKey = Key("TM");
        private static readonly byte[] FieldFlagsKey = Key("Ff");
        private static readonly byte[] ParentKey = Key("Parent");
        private static readonly byte[] KidsKey = Key("Kids");
        private static readonly byte[] MouseUpKey = Key("U");
        private static readonly byte[] MouseDownKey = Key("D");
        private static readonly byte[] MouseEnterKey = Key("E");
        private static readonly byte[] MouseExitKey = Key("X");
        private static readonly byte[] OnBlurKey = Key("Bl");
        private static readonly byte[] OnFocusKey = Key("Fo");

        private string name;
        private FormFieldFlags flags;
        private readonly FieldActions actions;
        private Annotation parent;
        private FieldCollection childFields;
        private bool inheritsName;
        private string alternateName;
        private string mappingName;
        /// <summary>
        /// Fields start as annotations, inherit their output mode and have a tab order of -1 until
        /// a caller assigns one.
        /// </summary>
        private bool isAnnotation = true;
        private bool tWithEmptyString;
        private OutputMode output = OutputMode.Inherit;
        private int pageAngle;
        private int transformationGroupAngle;
        private StructureElement structureElement;
        private int tabOrder = -1;
        /// <summary>
        /// IsStructParentRequired returns this, so a field asks for a structure parent unless
        /// SetTagged(false) has been called.
        /// </summary>
        private bool tagged = true;
        private Form form;

        /// <summary>
        /// The name may be null, in which case DrawDictionary writes no /T. The actions may also be
        /// null, which WriteFieldEntries checks before writing /AA.
        /// </summary>
        protected Annotation(string name, FormFieldFlags flags, FieldActions actions)
        {
            this.name = name;
            this.flags = flags;
            this.actions = actions;
        }

        private static byte[] Key(string key)
        {
            // Each call returns a new array, so keys made from equal strings, such as the two made
            // from "D", are still separate instances.
            return Encoding.ASCII.GetBytes(key);
        }

        internal string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// The partial names from the top field down, joined by periods; a child that inherits its
        /// name has the full name of its parent.
        /// </summary>
        internal string FullName
        {
            get
            {
                // Recursion climbs to the top field. For a parent "address" and a child "city",
                // the result is "address.city", or just "address" if the child inherits its name.
                // A top field with a null name adds nothing before the period, because C# joins a
                // null string as empty, so its child "x" gives ".x".
                if (parent == null)
                {
                    return name;
                }
                if (inheritsName)
                {
                    return parent.FullName;
                }
                return parent.FullName + "." + name;
            }
        }

        internal string AlternateName
        {
            get { return alternateName; }
            set { alternateName = value; }
        }

        internal string MappingName
        {
            get { return mappingName; }
            set { mappingName = value; }
        }

        internal FormFieldFlags Flags
        {
            get { return flags; }
        }

        internal virtual int Flag
        {
            // DrawDictionary writes /Ff from this property, not from the flags field, so an
            // override here decides what is written.
            get { return (int)flags; }
        }

        internal void SetFlags(int flag)
        {
            // Bits are only ever added here. For example, ReadOnly followed by SetFlags(4096)
            // gives 4097. Bits outside the enum are kept as they are, because the int is cast
            // directly.
            flags |= (FormFieldFlags)flag;
        }

        internal void RemoveFlag(int flag)
        {
            // Clears only the given bits and leaves the others unchanged. Passing a bit that is
            // not set changes nothing.
            flags &= ~(FormFieldFlags)flag;
        }

        internal FieldActions AdditionalAction
        {
            get { return actions; }
        }

        internal Annotation Parent
        {
            get { return parent; }
        }

        internal FieldCollection ChildFields
        {
            get
            {
                // Reading this property creates an empty collection. Code that only needs to test
                // for children should use HasChildFields, which creates nothing and is false for
                // an empty collection, so no empty /Kids array is written.
                if (childFields == null)
                {
                    childFields = new FieldCollection(this);
                }
                return childFields;
            }
        }

        internal bool HasChildFields
        {
            get { return childFields != null && childFields.Count > 0; }
        }

        /// <summary>
        /// Set when a field becomes the child of a parent of the same name: it then writes no /T
        /// and no value of its own.
        /// </summary>
        internal bool InheritsName
        {
            get { return inheritsName; }
        }

        internal bool InheritsValue
        {
            // Reads the same flag as InheritsName, so a child that drops its /T also drops its
            // value.
            get { return inheritsName; }
        }

        internal void MarkAsChild()
        {
            // MarkAsChild and PrepareAsChildField set the same flag. Nothing in this class clears
            // it again.
            inheritsName = true;
        }

        internal void PrepareAsChildField()
        {
            inheritsName = true;
        }

        internal void SetParent(Annotation parent)
        {
            // Sets only this side of the link: /Parent comes from here, while the parent's /Kids
            // comes from its ChildFields. A caller has to update both for the two entries to
            // agree.
            this.parent = parent;
        }

        internal bool IsAnnotation
        {
            get { return isAnnotation; }
            set { isAnnotation = value; }
        }

        /// <summary>
        /// A field read with an empty /T writes it back as an empty string.
        /// </summary>
        internal bool TWithEmptyString
        {
            get { return tWithEmptyString; }
            set { tWithEmptyString = value; }
        }

        internal OutputMode Output
        {
            get { return output; }
            set { output = value; }
        }

        internal int PageAngle
        {
            get { return pageAngle; }
            set { pageAngle = value; }
        }

        internal int TransformationGroupAngle
        {
            get { return transformationGroupAngle; }
            set { transformationGroupAngle = value; }
        }

        internal StructureElement StructureElement
        {
            get { return structureElement; }
            set { structureElement = value; }
        }

        internal override bool IsStructParentRequired
        {
            get { return tagged; }
        }

        internal void SetTagged(bool tagged)
        {
            this.tagged = tagged;
        }

        internal override bool AnnotationFormField
        {
            get { return true; }
        }

        /// <summary>
        /// Set when the field's own font cannot be used, so its appearance is drawn with the form's
        /// substitute font.
        /// </summary>
        internal bool UseSubstituteFont { get; set; }

        internal int TabOrder
        {
            get { return tabOrder; }
            set { tabOrder = value; }
        }

        internal Form Form
        {
            // When no form is set on this field, the lookup walks up through the parents and
            // returns the first form found, or null at the top.
            get { return form ?? (parent == null ? null : parent.Form); }
            set { form = value; }
        }

        internal abstract BmpBitsPerPixel FieldType { get; }

        /// <summary>
        /// The virtual defaults below, null, 0 and false, mean that nothing is present. Writers
        /// such as WriteCharacteristics skip a null colour or a rotation of 0.
        /// </summary>
        public virtual bool HasValue
        {
            get { return false; }
        }

        internal virtual bool ValueSet
        {
            get { return false; }
        }

        public virtual string Value
        {
            get { return null; }
            set { }
        }

        internal virtual string DefaultValue
        {
            get { return null; }
        }

        public virtual int MaximumLength
        {
            get { return 0; }
        }

        internal virtual AnnotationField PdfFormField
        {
            get { return null; }
        }

        public virtual BorderStyleInfo BorderStyle
        {
            get { return null; }
        }

        public virtual Color2 BorderColor
        {
            get { return null; }
        }

        public virtual RgbColor BackgroundColor
        {
            get { return null; }
        }

        public virtual Color2 TextColor
        {
            get { return null; }
        }

        public virtual int Rotate
        {
            get { return 0; }
        }

        public new virtual PdfFont Font
        {
            get { return null; }
        }

        public virtual float FontSize
        {
            get { return 0f; }
        }

        /// <summary>
        /// The appearance streams are objects of their own, so they are made before the field's
        /// object is begun.
        /// </summary>
        public override void Draw(PdfWriter writer)
        {
            WriteAppearance(writer);
            writer.WriteBeginObject();
            // DrawDictionary runs inside the open dictionary, so an override must write only key
            // and value pairs and must not close the dictionary.
            writer.WriteDictionaryOpen();
            DrawDictionary(writer);
            writer.WriteDictionaryClose();
            writer.WriteEndObject();
        }

        /// <summary>
        /// The field entries. A child that inherits its name writes neither /T nor flags; a parent
        /// writes its kids.
        /// </summary>
        protected virtual void DrawDictionary(PdfWriter writer)
        {
            if (!inheritsName)
            {
                // A null name never writes /T. An empty name writes /T only when TWithEmptyString
                // is set.
                if (name != null && (name.Length > 0 || tWithEmptyString))
                {
                    writer.WriteName(NameKey);
                    writer.WriteText(name);
                }
                // Flags are skipped for a child that inherits its name, along with /T, so the
                // child takes both from its parent.
                if (Flag != 0)
                {
                    writer.WriteName(FieldFlagsKey);
                    writer.WriteNumber(Flag);
                }
            }
            // /TU and /TM are written even for a child that inherits its name, since they are
            // outside the inheritsName check.
            if (alternateName != null)
            {
                writer.WriteName(AlternateNameKey);
                writer.WriteText(alternateName);
            }
            if (mappingName != null)
            {
                writer.WriteName(MappingNameKey);
                writer.WriteText(mappingName);
            }
            if (parent != null)
            {
                writer.WriteName(ParentKey);
                writer.WriteReference(parent);
            }
            if (HasChildFields)
            {
                writer.WriteName(KidsKey);
                writer.WriteArrayOpen();
                for (int i = 0; i < childFields.Count; i++)
                {
                    // Kids are written as references in collection order. Changing that order
                    // changes the order in the output array.
                    writer.WriteReference(childFields[i]);
                }
                writer.WriteArrayClose();
            }
        }

        /// <summary>
        /// The entries every field type shares ahead of the base dictionary: its additional actions.
        /// </summary>
        internal void WriteFieldEntries(PdfWriter writer)
        {
            // DrawDictionary does not call this method, so /AA appears only where a caller invokes
            // it. The null check matters because WriteAdditionalActions reads actions without
            // checking.
            if (actions != null)
            {
                WriteAdditionalActions(writer);
            }
        }

        internal void WriteAdditionalActions(PdfWriter writer)
        {
            // When all six actions are null, no /AA key is written at all, rather than an empty
            // dictionary.
            if (actions.MouseUp == null && actions.MouseDown == null && actions.MouseEnter == null
                && actions.MouseExit == null && actions.OnBlur == null && actions.OnFocus == null)
            {
                return;
            }
            writer.WriteName(AdditionalActionsKey);
            writer.WriteDictionaryOpen();
            WriteAction(writer, MouseUpKey, actions.MouseUp);
            WriteAction(writer, MouseDownKey, actions.MouseDown);
            WriteAction(writer, MouseEnterKey, actions.MouseEnter);
            WriteAction(writer, MouseExitKey, actions.MouseExit);
            WriteAction(writer, OnBlurKey, actions.OnBlur);
            WriteAction(writer, OnFocusKey, actions.OnFocus);
            writer.WriteDictionaryClose();
        }

        private static void WriteAction(PdfWriter writer, byte[] key, PdfAction action)
        {
            // A null action is skipped, so /AA holds only the events that have actions.
            if (action != null)
            {
                writer.WriteName(key);
                action.Draw(writer);
            }
        }

        /// <summary>
        /// Builds the appearance streams the dictionary refers to.
        /// </summary>
        internal virtual void WriteAppearance(PdfWriter writer)
        {
            // By default this does nothing, because CreateAppearanceStreams is empty. A field that
            // writes /AP has to override one of these two methods.
            CreateAppearanceStreams(writer);
        }

        internal virtual void CreateAppearanceStreams(PdfWriter writer)
        {
        }

        /// <summary>
        /// Paints the field into the page content of page pageNumber, as a flattened form does.
        /// </summary>
        internal void DrawFlattened(ContentWriter writer, int pageNumber)
        {
            // Flattening passes through DrawAppearance(writer, page), DrawAppearanceStream and
            // DrawAppearance(writer), then reaches WriteAppearance(ContentWriter). Overriding any
            // step in that chain replaces everything after it.
            DrawAppearance(writer, pageNumber);
        }

        internal virtual void DrawAppearance(ContentWriter writer, int pageNumber)
        {
            DrawAppearanceStream(writer, pageNumber);
        }

        internal virtual void DrawAppearanceStream(ContentWriter writer, int pageNumber)
        {
            DrawAppearance(writer);
        }

        internal virtual void DrawAppearance(ContentWriter writer)
        {
            WriteAppearance(writer);
        }

        /// <summary>
        /// This overload is separate from WriteAppearance(PdfWriter). It is empty here, so a base
        /// field paints nothing into the page when flattened.
        /// </summary>
        internal virtual void WriteAppearance(ContentWriter writer)
        {
        }

        /// <summary>
        /// Adds what the field's appearance needs to the resources of an incremental update.
        /// </summary>
        internal virtual void AddToResources(App.Pdf.Writing.PdfDocumentWriter writer)
        {
            // RegisterResources is empty by default, so this adds no resources unless it is
            // overridden.
            RegisterResources(writer);
        }

        internal virtual void RegisterResources(App.Pdf.Writing.PdfDocumentWriter writer)
        {
        }

        internal virtual void RegisterSignature(App.Pdf.Writing.PdfDocumentWriter writer)
        {
        }

        /// <summary>
        /// Puts the given child fields into the order the field's source gives them.
        /// </summary>
        internal virtual System.Collections.ArrayList ReorderChildFields(System.Collections.ArrayList fields)
        {
            // By default the same list is returned unchanged.
            return fields;
        }

        internal virtual System.Collections.ArrayList __nc8e4154db0fdac6f658eefd2(System.Collections.ArrayList fields)
        {
            // Forwards to ReorderChildFields, so overriding ReorderChildFields also changes this
            // result, while overriding this method leaves ReorderChildFields unchanged.
            return ReorderChildFields(fields);
        }
    }
}
