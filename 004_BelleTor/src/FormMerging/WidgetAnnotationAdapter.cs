/*
 * Wraps a widget field read from a source PDF so it can be written into the merged output and
 * drawn as a push button. DrawDictionary copies the source's structure link, actions and widget
 * entries after the base class output. DrawAppearanceStream either reuses the source's appearance
 * stream or builds a default push button appearance from the source's label. Geometry, colors and
 * font all read straight through to the source field, and unlike the check box wrapper this class
 * keeps no value of its own.
 */
using BelleTor.Merger.Forms;

namespace FormMerging
{
    internal class WidgetAnnotationAdapter : BelleTor.Forms.WidgetFieldBase
    {
        /// <summary>
        /// The parsed source field that every copied entry and property reads from.
        /// </summary>
        SourceFormField sourceField;
        /// <summary>
        /// The page passed to GetPageObject for the P entry; zero or less leaves P out.
        /// </summary>
        int targetPage;
        /// <summary>
        /// The raw bytes of the last source appearance stream read by DrawAppearanceStream.
        /// </summary>
        byte[] appearanceData;

        /// <summary>
        /// Builds the base from the source's name and flags, then copies widget status and any TU
        /// and TM text.
        /// </summary>
        internal WidgetAnnotationAdapter(SourceFormField field, int pageNumber)
            : base(field.Name, (int)field.Flags, null)
        {
            IsAnnotation = field.IsWidget;
            sourceField = field;
            targetPage = pageNumber;
            if (field.TU != null)
            {
                AlternateName = field.TU.GetText();
            }
            if (field.TM != null)
            {
                MappingName = field.TM.GetText();
            }
        }

        internal override AnnotationField PdfFormField
        {
            get
            {
                return sourceField;
            }
        }

        /// <summary>
        /// Writes structure setup and AA first, then the source's common entries and the base
        /// entries, then DA, DR, AP, AS, P, MK, BS and the struct parent. DR is passed on without a
        /// null check, unlike in the check box wrapper, and AS is copied only from the source.
        /// </summary>
        protected override void DrawDictionary(Core.BelleTor.IO.PdfWriter writer)
        {
            //If this field shares a structure element, then setup its parent structure
            //element.
            Graphics.BelleTor.StructureElement structureElement = null;
            // Setup happens only with a source struct parent and an output structure tree. The
            // element is attached and added only if this field needs a struct parent and its
            // widget is included.
            if (sourceField.HasStructParent && writer.Document.StructureTreeRoot != null)
            {
                structureElement = sourceField.RelatedStructureElement;
                if (structureElement != null && IsStructParentRequired && sourceField.IncludeWidget)
                {
                    //Store the structure element and increment the element
                    StructureElement = structureElement;
                    structureElement.OnEvent(this, sourceField.GetOriginalPageNumber() - 1);
                    writer.Document.StructureTreeRoot.AddElement(structureElement);
                }
            }
            // Additional actions are copied only when the source carries form JavaScript, as an
            // inline dictionary of the source's AA entries.
            if (sourceField.FormJavaScript && sourceField.AA != null)
            {
                writer.WriteName(BelleTor.Forms.Annotation.AdditionalActionsKey);
                writer.WriteDictionaryOpen();
                sourceField.AA.WriteEntries(writer);
                writer.WriteDictionaryClose();
            }

            sourceField.WriteCommonEntries(writer);
            base.DrawDictionary(writer);
            Form.WriteDefaultAppearance(writer, sourceField.GetDefaultAppearance()); //Write DA
            Form.WriteDefaultResources(writer, sourceField.GetDefaultResources()); //Write DR
            if (sourceField.AP != null)
            {
                writer.WriteName(BelleTor.Forms.Annotation.AppearanceKey);
                sourceField.AP.WriteTo(writer);
            }
            if (sourceField.AS != null)
            {
                writer.WriteName(BelleTor.Forms.Annotation.AppearanceStateKey);
                sourceField.AS.WriteTo(writer);
            }
            if (targetPage > 0)
            {
                writer.WriteName((byte)'P');
                writer.WriteReferenceShallow(writer.GetPageObject(targetPage));
            }

            if (sourceField.MK != null)
            {
                writer.WriteName(BelleTor.Forms.Annotation.CharacteristicsKey);
                sourceField.MK.WriteTo(writer);
            }
            if (sourceField.BS != null)
            {
                writer.WriteName(BelleTor.Forms.Annotation.BorderStyleKey);
                sourceField.BS.WriteTo(writer);
            }
            // Written last, and only when a structure element was attached and a struct parent
            // number was assigned.
            if (StructureElement != null && StructParent != -1)
            {
                StructureElement.WriteStructParent(writer, StructParent);
            }
        }

        /// <summary>
        /// Draws nothing when the source rules out an appearance. With an AP entry it reuses the
        /// source's stream, fetched without a state name, and without AP it draws the default. A
        /// missing stream, or one with no data, leaves the field undrawn.
        /// </summary>
        internal override void DrawAppearanceStream(Core.BelleTor.IO.ContentWriter documentWriter, int pageNumber)
        {
            if (sourceField.ShouldDrawAppearance())
            {
                if (sourceField.AP != null)
                {
                    PdfMerging.StreamObject stream = sourceField.GetAppearanceStream();
                    Pdf.Parsing.PdfStreamParser Secman = null;
                    if (stream != null)
                    {
                        // A stream with a Manager is read through the parser that the document
                        // writer supplies for it; otherwise its raw data is read directly.
                        if (stream.Manager != null)
                        {
                            Secman = documentWriter.DocumentWriter.GetParser(stream.Manager);
                        }

                        if (Secman != null)
                        {
                            appearanceData = stream.GetRawData(Secman);
                        }
                        else
                        {
                            appearanceData = stream.GetRawData();
                        }
                        if (appearanceData != null)
                        {
                            float width;
                            float height;
                            // At 90 or 270 degrees, or values such as 450 that reduce to them,
                            // width and height swap.
                            if ((Rotate % 360 == 90) || (Rotate % 360 == 270))
                            {
                                width = sourceField.Height;
                                height = sourceField.Width;
                            }
                            else
                            {
                                width = sourceField.Width;
                                height = sourceField.Height;
                            }
                            App.Pdf.Writing.ChunkedBufferWriter fcb = documentWriter.DocumentWriter.AnnotationContentBuffer;
                            // The template is created on the annotation buffer before the source
                            // bytes are written into it. Only then are the source resources copied
                            // and the template closed.
                            FormAppearance.PushButtonAppearance template = new FormAppearance.PushButtonAppearance(this, width, height, RichText.CheckStyle.PushButton, documentWriter.DocumentWriter, fcb);
                            fcb.ReserveSpace(appearanceData.Length).WriteBytes(appearanceData);



                            if (Secman != null)
                            {
                                template.CopyResources(stream, Secman);
                            }
                            else
                            {
                                template.CopyResources(stream);
                            }
                            template.Close();


                            // Places the template by translation only, inside a saved and restored
                            // graphics state. X is the rectangle's left edge and y is the flipped
                            // position of the field's top.
                            documentWriter.Write_q_();
                            documentWriter.Write_cm(1, 0, 0, 1, sourceField.Rectangle.Left.GetFloatValue(), documentWriter.Dimensions.FlipY(sourceField.GetPageY(documentWriter.Document.Pages[pageNumber - 1]) + sourceField.Height));
                            documentWriter.Write_Do(template);
                            documentWriter.Write_Q();
                            return;
                        }
                    }
                }
                else
                {
                    DrawDefaultAppearance(documentWriter, pageNumber);
                }
            }
        }

        /// <summary>
        /// Sizes the template like the source, swapping width and height at 90 or 270 degrees. The
        /// source's label is copied onto this field before the template, which is given this field,
        /// is built. The template is then drawn by state, completed, closed and placed like a
        /// copied stream.
        /// </summary>
        private void DrawDefaultAppearance(Core.BelleTor.IO.ContentWriter documentWriter, int pageNumber)
        {
            float width;
            float height;
            if ((Rotate % 360 == 90) || (Rotate % 360 == 270))
            {
                width = sourceField.Height;
                height = sourceField.Width;
            }
            else
            {
                width = sourceField.Width;
                height = sourceField.Height;
            }
            Label = sourceField.Label;
            FormAppearance.PushButtonAppearance template = new FormAppearance.PushButtonAppearance(this, width, height, RichText.CheckStyle.PushButton, documentWriter.DocumentWriter, documentWriter.DocumentWriter.AnnotationContentBuffer);
            template.DrawByState();
            template.CompleteAppearance();
            template.Close();
            documentWriter.Write_q_();
            documentWriter.Write_cm(1, 0, 0, 1, sourceField.Rectangle.Left.GetFloatValue(), documentWriter.Dimensions.FlipY(sourceField.GetPageY(documentWriter.Document.Pages[pageNumber - 1]) + sourceField.Height));
            documentWriter.Write_Do(template);
            documentWriter.Write_Q();
        }

        public override Graphics.BelleTor.RgbColor BackgroundColor
        {
            get
            {
                return sourceField.BackgroundColor;
            }
        }

        public override Graphics.BelleTor.Color2 BorderColor
        {
            get
            {
                return sourceField.BorderColor;
            }
        }

        public override BelleTor.PageElements.Forms.BorderStyleInfo BorderStyle
        {
            get
            {
                return sourceField.BorderStyle;
            }
        }

        public override int Rotate
        {
            get
            {
                return sourceField.Rotate;
            }
        }

        /// <summary>
        /// Passes the source's text color through even when it is null, unlike the check box
        /// wrapper's black fallback.
        /// </summary>
        public override Graphics.BelleTor.Color2 TextColor
        {
            get
            {
                return sourceField.TextColor;
            }
        }

        /// <summary>
        /// Font and size come from the source rather than being fixed.
        /// </summary>
        public override Graphics.BelleTor.PdfFont Font
        {
            get
            {
                return sourceField.Font;
            }
        }

        public override float FontSize
        {
            get
            {
                return sourceField.FontSize;
            }
        }

    }
}
