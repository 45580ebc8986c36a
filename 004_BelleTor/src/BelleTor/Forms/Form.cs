using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using PdfMerging;

namespace BelleTor.Forms
{
    /// <summary>
    /// The output document's interactive form: its fields, what happens to form fields and signature
    /// fields on output, and whether the viewer is asked to build the appearances. Filling or
    /// flattening fields needs a licence level, which is required of the document.
    /// </summary>
    internal partial class Form
    {
        private readonly PdfResources document;
        private readonly FieldCollection fields;
        private DocumentOutputMode output = DocumentOutputMode.Retain;
        private OutputMode signatureFieldsOutput = OutputMode.Inherit;
        private bool flatteningOptionSet;

        internal Form(PdfResources document)
        {
            this.document = document;
            fields = new FieldCollection(this);
        }

        internal FieldCollection Fields
        {
            get { return fields; }
        }

        internal DocumentOutputMode Output
        {
            get { return output; }
            set
            {
                output = value;
                flatteningOptionSet |= value == DocumentOutputMode.Flatten;
            }
        }

        internal OutputMode SignatureFieldsOutput
        {
            get { return signatureFieldsOutput; }
            set
            {
                signatureFieldsOutput = value;
                flatteningOptionSet |= value == OutputMode.Flatten;
            }
        }

        /// <summary>
        /// True once the document or its signature fields have been set to be flattened.
        /// </summary>
        internal bool FormFieldFlatteningOptionSet
        {
            get { return flatteningOptionSet; }
        }

        internal bool NeedsAppearances { get; set; }

        internal bool FormFilling { get; set; }

        internal PdfFont SubstituteFont { get; set; }

        internal void RequireLicense(int level)
        {
            document.RequireLicense(level);
        }

        /// <summary>
        /// The fonts that field default appearances name (/DR).
        /// </summary>
        internal FormResources NewResources { get; } = new FormResources();

        /// <summary>
        /// The fields in the order their values are calculated (/CO).
        /// </summary>
        internal List<Annotation> CalculationOrder { get; } = new List<Annotation>();

        /// <summary>
        /// The signature flags (/SigFlags); merged forms OR theirs in.
        /// </summary>
        internal SignatureStatus SignatureFlags { get; set; }

        /// <summary>
        /// True once an appended form carried XFA data, which the output does not keep; fields are
        /// then matched on their full names.
        /// </summary>
        internal bool HasXFA { get; private set; }

        /// <summary>
        /// Called for an appended form when incompatibility warnings are asked for: XFA data of the
        /// source (xfa) is not carried over, so a warning is traced.
        /// </summary>
        internal void RaiseIncompatibilityWarning(PdfObject2 xfa)
        {
            if (xfa != null)
            {
                HasXFA = true;
                Trace.TraceWarning("The appended form holds XFA data, which is not kept; only its AcroForm fields are.");
            }
        }

        /// <summary>
        /// The catalog's /AcroForm dictionary: the top-level fields, the calculation order, the
        /// default resources, and the appearance and signature flags that merged forms set.
        /// </summary>
        internal void WriteDictionary(PdfWriter writer)
        {
            writer.WriteDictionaryOpen();
            writer.WriteName("Fields");
            WriteReferences(writer, fields.Count, i => fields[i]);
            if (CalculationOrder.Count > 0)
            {
                writer.WriteName("CO");
                WriteReferences(writer, CalculationOrder.Count, i => CalculationOrder[i]);
            }
            if (NewResources.Count > 0)
            {
                WriteDefaultResources(writer);
            }
            if (NeedsAppearances)
            {
                writer.WriteName("NeedAppearances");
                writer.WriteBoolean(true);
            }
            if (SignatureFlags != SignatureStatus.None)
            {
                writer.WriteName("SigFlags");
                writer.WriteNumber((int)SignatureFlags);
            }
            writer.WriteDictionaryClose();
        }

        private static void WriteReferences(PdfWriter writer, int count, System.Func<int, Annotation> field)
        {
            writer.WriteArrayOpen();
            for (int i = 0; i < count; i++)
            {
                writer.WriteReference(field(i));
            }
            writer.WriteArrayClose();
        }

        /// <summary>
        /// /DR with the registered fonts.
        /// </summary>
        internal void WriteDefaultResources(PdfWriter writer)
        {
            writer.WriteName("DR");
            writer.WriteDictionaryOpen();
            writer.WriteName("Font");
            writer.WriteDictionaryOpen();
            for (int i = 0; i < NewResources.Count; i++)
            {
                writer.WriteName(NewResources.GetResourceName(NewResources[i]));
                writer.WriteReference(NewResources[i]);
            }
            writer.WriteDictionaryClose();
            writer.WriteDictionaryClose();
        }

        /// <summary>
        /// /DR copied from a source field.
        /// </summary>
        internal void WriteDefaultResources(PdfWriter writer, PdfObject2 resources)
        {
            writer.WriteName("DR");
            resources.WriteTo(writer);
        }

        /// <summary>
        /// /DA that sets font (registered in NewResources) at size in color.
        /// </summary>
        internal void WriteDefaultAppearance(PdfWriter writer, PdfFont font, float size, Color2 color)
        {
            string appearance = "/" + NewResources.GetResourceName(font) + " " + Number(size) + " Tf";
            if (color is GrayColor)
            {
                appearance += " " + Number(((GrayColor)color).Level) + " g";
            }
            else if (color is CmykColor)
            {
                CmykColor cmyk = (CmykColor)color;
                appearance += " " + Number(cmyk.C) + " " + Number(cmyk.M) + " " + Number(cmyk.Y) + " " + Number(cmyk.K) + " k";
            }
            else if (color != null)
            {
                RgbColor rgb = color.ToRgb();
                appearance += " " + Number(rgb.R) + " " + Number(rgb.G) + " " + Number(rgb.B) + " rg";
            }
            writer.WriteName("DA");
            writer.WriteText(appearance);
        }

        /// <summary>
        /// /DA copied from a source field; nothing when the source has none.
        /// </summary>
        internal void WriteDefaultAppearance(PdfWriter writer, PdfObject2 appearance)
        {
            if (appearance != null)
            {
                writer.WriteName("DA");
                appearance.WriteTo(writer);
            }
        }

        /// <summary>
        /// /BC copied from a source widget's appearance characteristics.
        /// </summary>
        internal static void WriteBorderColor(PdfWriter writer, PdfObject2 color)
        {
            writer.WriteName(Annotation.BorderColorKey);
            color.WriteTo(writer);
        }

        /// <summary>
        /// /BG copied from a source widget's appearance characteristics.
        /// </summary>
        internal static void WriteBackgroundColor(PdfWriter writer, PdfObject2 color)
        {
            writer.WriteName(Annotation.BackgroundColorKey);
            color.WriteTo(writer);
        }

        private static string Number(float value)
        {
            return value.ToString("0.###", CultureInfo.InvariantCulture);
        }
    }
}
