using System.Globalization;
using FormMerging;
using Graphics.BelleTor;
using PdfMerging;

namespace BelleTor.Merger.Forms
{
    /// <summary>
    /// A button field (/FT /Btn) read from an existing document: its states, appearance streams,
    /// default appearance and appearance characteristics, which the merged check box
    /// (CheckBoxFormControl) and push button (WidgetAnnotationAdapter) write out again.
    /// </summary>
    internal class SourceFormField : AnnotationField
    {
        private const int PushButtonFlag = 1 << 16;
        private const int RadioFlag = 1 << 15;
        private const int HiddenFlag = 2;
        private const int NoViewFlag = 32;

        private static readonly int DefaultAppearanceKey = NameObjectBase.ComputeKey("DA");
        private static readonly int DefaultResourcesKey = NameObjectBase.ComputeKey("DR");
        private static readonly int AnnotationFlagsKey = NameObjectBase.ComputeKey("F");
        private static readonly int NormalKey = NameObjectBase.ComputeKey("N");
        private static readonly int BorderColorKey = NameObjectBase.ComputeKey("BC");
        private static readonly int BackgroundColorKey = NameObjectBase.ComputeKey("BG");
        private static readonly int CaptionKey = NameObjectBase.ComputeKey("CA");
        private static readonly int BorderWidthKey = NameObjectBase.ComputeKey("W");
        private static readonly int BorderStyleKey = NameObjectBase.ComputeKey("S");

        internal SourceFormField(AcroForm form, int objectNumber, AnnotationField parent, PdfDictionary dictionary)
            : base(form, objectNumber, parent, dictionary)
        {
        }

        /// <summary>
        /// A push button becomes a widget field, a check box a check box field; radio buttons have
        /// no merged field.
        /// </summary>
        internal override global::BelleTor.Forms.Annotation CreateFormField(int pageNumber)
        {
            if ((Flags & PushButtonFlag) != 0)
            {
                return new WidgetAnnotationAdapter(this, pageNumber);
            }
            if ((Flags & RadioFlag) != 0)
            {
                return null;
            }
            return new CheckBoxFormControl(this, pageNumber);
        }

        /// <summary>
        /// True when the source names the field with an empty /T, which is written again as is.
        /// </summary>
        internal bool TWithEmptyString
        {
            get { return T != null && T.GetText().Length == 0; }
        }

        internal bool HasChildFields
        {
            get { return ChildFields != null && ChildFields.Count > 0; }
        }

        /// <summary>
        /// /DA of the field, else of its parent, else of the form.
        /// </summary>
        internal PdfObject2 GetDefaultAppearance()
        {
            PdfObject2 appearance = Dictionary.FindValue(DefaultAppearanceKey);
            if (appearance != null)
            {
                return appearance;
            }
            if (Parent is SourceFormField)
            {
                return ((SourceFormField)Parent).GetDefaultAppearance();
            }
            return Form == null ? null : Form.DA;
        }

        internal PdfObject2 GetDefaultResources()
        {
            return Dictionary.FindValue(DefaultResourcesKey);
        }

        /// <summary>
        /// The value (/V) as text: a state name for a check box; Off when the field has none.
        /// </summary>
        internal string GetValue()
        {
            PdfObject2 value = V == null ? null : V.Resolve();
            if (value is NameObjectBase)
            {
                return ((NameObjectBase)value).GetName();
            }
            if (value is StringObjectBase)
            {
                return ((StringObjectBase)value).GetText();
            }
            if (Parent is SourceFormField)
            {
                return ((SourceFormField)Parent).GetValue();
            }
            return "Off";
        }

        /// <summary>
        /// The appearance state of the normal appearance whose name reads value (a space may stand
        /// for #20), or null when there is none.
        /// </summary>
        internal FieldNameHolder FindStateName(string value)
        {
            PdfDictionary states = GetNormalAppearance() as PdfDictionary;
            if (states == null || states is StreamObject || value == null)
            {
                return null;
            }
            for (EntryNode node = states.Head; node != null; node = node.Next)
            {
                string name = node.Key.GetName();
                if (name == value || name.Replace("#20", " ") == value)
                {
                    return new FieldNameHolder(node.Key);
                }
            }
            return null;
        }

        /// <summary>
        /// The normal appearance stream of state.
        /// </summary>
        internal StreamObject GetAppearanceStream(string state)
        {
            PdfObject2 normal = GetNormalAppearance();
            if (normal is StreamObject)
            {
                return (StreamObject)normal;
            }
            PdfDictionary states = normal as PdfDictionary;
            if (states == null || state == null)
            {
                return null;
            }
            PdfObject2 stream = states.FindValue(NameObjectBase.ComputeKey(state));
            return stream == null ? null : stream.Resolve() as StreamObject;
        }

        /// <summary>
        /// The normal appearance stream, of the current state (/AS) when there are several.
        /// </summary>
        internal StreamObject GetAppearanceStream()
        {
            PdfObject2 state = AS == null ? null : AS.Resolve();
            return GetAppearanceStream(state is NameObjectBase ? ((NameObjectBase)state).GetName() : null);
        }

        /// <summary>
        /// The object number of the source's normal appearance stream (of the current state when
        /// there are several), which an incremental update writes the new appearance over; -1
        /// when the appearance is not an object of its own.
        /// </summary>
        internal int GetAppearanceStates()
        {
            PdfObject2 normal = AP == null ? null : AP.FindValue(NormalKey);
            PdfObject2 states = normal == null ? null : normal.Resolve();
            if (states is PdfDictionary && !(states is StreamObject))
            {
                PdfObject2 state = AS == null ? null : AS.Resolve();
                normal = state is NameObjectBase ? ((PdfDictionary)states).FindValue(NameObjectBase.ComputeKey(((NameObjectBase)state).GetName())) : null;
            }
            return normal is IndirectReference ? ((IndirectReference)normal).ObjectNumber : -1;
        }

        /// <summary>
        /// The font that the default appearance selects (/Name size Tf), looked up in the form's
        /// default resources; Helvetica when the form has no such font.
        /// </summary>
        internal PdfFont Font
        {
            get
            {
                string[] tokens = GetAppearanceTokens();
                for (int i = 2; i < tokens.Length; i++)
                {
                    if (tokens[i] == "Tf" && tokens[i - 2].StartsWith("/"))
                    {
                        PdfFont font = Form == null ? null : Form.GetFont(tokens[i - 2].Substring(1));
                        return font ?? PdfFont.Helvetica;
                    }
                }
                return PdfFont.Helvetica;
            }
        }

        private PdfObject2 GetNormalAppearance()
        {
            PdfObject2 normal = AP == null ? null : AP.FindValue(NormalKey);
            return normal == null ? null : normal.Resolve();
        }

        /// <summary>
        /// False for a widget that is hidden or not to be viewed (annotation flags).
        /// </summary>
        internal bool ShouldDrawAppearance()
        {
            PdfObject2 flags = Dictionary.FindValue(AnnotationFlagsKey);
            flags = flags == null ? null : flags.Resolve();
            int value = flags is NumberObjectBase ? ((NumberObjectBase)flags).GetIntValue() : 0;
            return (value & (HiddenFlag | NoViewFlag)) == 0;
        }

        internal RgbColor BackgroundColor
        {
            get
            {
                Color2 color = ReadColor(MK == null ? null : MK.FindValue(BackgroundColorKey));
                return color == null ? null : color.ToRgb();
            }
        }

        internal Color2 BorderColor
        {
            get { return ReadColor(MK == null ? null : MK.FindValue(BorderColorKey)); }
        }

        /// <summary>
        /// The caption (/MK /CA).
        /// </summary>
        internal string Label
        {
            get
            {
                PdfObject2 caption = MK == null ? null : MK.FindValue(CaptionKey);
                caption = caption == null ? null : caption.Resolve();
                return caption is StringObjectBase ? ((StringObjectBase)caption).GetText() : null;
            }
        }

        /// <summary>
        /// The border (/BS): width 1 and solid unless the source says otherwise.
        /// </summary>
        internal global::BelleTor.PageElements.Forms.BorderStyleInfo BorderStyle
        {
            get
            {
                float width = 1f;
                byte type = global::BelleTor.Forms.BorderStyleType.Solid;
                if (BS != null)
                {
                    PdfObject2 w = BS.FindValue(BorderWidthKey);
                    w = w == null ? null : w.Resolve();
                    if (w is NumberObjectBase)
                    {
                        width = ((NumberObjectBase)w).GetFloatValue();
                    }
                    PdfObject2 s = BS.FindValue(BorderStyleKey);
                    s = s == null ? null : s.Resolve();
                    if (s is NameObjectBase && ((NameObjectBase)s).GetName().Length > 0)
                    {
                        type = (byte)((NameObjectBase)s).GetName()[0];
                    }
                }
                return new global::BelleTor.PageElements.Forms.BorderStyleInfo(width, type);
            }
        }

        /// <summary>
        /// The font size that the default appearance sets (Tf), 0 (auto) when it sets none.
        /// </summary>
        internal float FontSize
        {
            get
            {
                string[] tokens = GetAppearanceTokens();
                for (int i = 1; i < tokens.Length; i++)
                {
                    float size;
                    if (tokens[i] == "Tf" && float.TryParse(tokens[i - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out size))
                    {
                        return size;
                    }
                }
                return 0f;
            }
        }

        /// <summary>
        /// The text colour that the default appearance sets (g, rg or k), or null.
        /// </summary>
        internal Color2 TextColor
        {
            get
            {
                string[] tokens = GetAppearanceTokens();
                Color2 color = null;
                for (int i = 0; i < tokens.Length; i++)
                {
                    int count = tokens[i] == "g" ? 1 : tokens[i] == "rg" ? 3 : tokens[i] == "k" ? 4 : 0;
                    if (count == 0 || i < count)
                    {
                        continue;
                    }
                    float[] values = new float[count];
                    for (int j = 0; j < count; j++)
                    {
                        float.TryParse(tokens[i - count + j], NumberStyles.Float, CultureInfo.InvariantCulture, out values[j]);
                    }
                    color = count == 1 ? new GrayColor(values[0]) : count == 3 ? (Color2)new RgbColor(values[0], values[1], values[2]) : new CmykColor(values[0], values[1], values[2], values[3]);
                }
                return color;
            }
        }

        private string[] GetAppearanceTokens()
        {
            PdfObject2 appearance = GetDefaultAppearance();
            appearance = appearance == null ? null : appearance.Resolve();
            if (!(appearance is StringObjectBase))
            {
                return new string[0];
            }
            return ((StringObjectBase)appearance).GetText().Split(new char[] { ' ', '\t', '\r', '\n' }, System.StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// A colour array of the appearance characteristics: 1 gray, 3 RGB or 4 CMYK components.
        /// </summary>
        private static Color2 ReadColor(PdfObject2 value)
        {
            PdfArray array = value == null ? null : value.Resolve() as PdfArray;
            if (array == null)
            {
                return null;
            }
            float[] c = new float[array.Length];
            for (int i = 0; i < c.Length; i++)
            {
                PdfObject2 number = array[i].Resolve();
                c[i] = number is NumberObjectBase ? ((NumberObjectBase)number).GetFloatValue() : 0f;
            }
            switch (c.Length)
            {
                case 1:
                    return new GrayColor(c[0]);
                case 3:
                    return new RgbColor(c[0], c[1], c[2]);
                case 4:
                    return new CmykColor(c[0], c[1], c[2], c[3]);
            }
            return null;
        }
    }
}
