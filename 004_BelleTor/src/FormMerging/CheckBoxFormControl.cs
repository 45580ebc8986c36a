/*
 * Wraps a check box field read from a source PDF so it can be written into the merged output, with
 * an optional new value. Assigning Value looks up the matching appearance state name, stores it
 * and marks the field changed. From then on the object number, resource registration, V and AS
 * entries and appearance drawing all follow that state instead of the source's. DrawDictionary
 * copies the source's entries around the base class output. DrawAppearanceStream either reuses the
 * source appearance stream for the chosen state or builds a default check box appearance.
 */
using System.Collections;

using BelleTor.Merger.Forms;

namespace FormMerging
{
    internal class CheckBoxFormControl : BelleTor.Forms.CheckBoxFormField
    {
        /// <summary>
        /// The parsed source field that every copied entry, geometry value and color comes from.
        /// </summary>
        SourceFormField sourceField;
        /// <summary>
        /// Set on each direct Value assignment and never cleared, so the field stays changed for
        /// all later writes.
        /// </summary>
        bool hasNewValue;
        /// <summary>
        /// The state name matched by the last direct Value assignment. It is null when no state
        /// matched or when the value was forwarded to the parent.
        /// </summary>
        FieldNameHolder stateName;
        /// <summary>
        /// The page passed to GetPageObject for the P entry; zero or less leaves P out.
        /// </summary>
        int targetPage;
        /// <summary>
        /// The raw bytes of the last source appearance stream read by DrawAppearanceStream.
        /// </summary>
        byte[] appearanceData;

        /// <summary>
        /// Builds the base field from the source's name and flags. It then copies widget status,
        /// and copies TU and TM text into AlternateName and MappingName when present.
        /// </summary>
        internal CheckBoxFormControl(SourceFormField field, int pageNumber)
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

        /// <summary>
        /// When the source has child fields, returns the given controls rearranged into the
        /// source's child order, matching each child to a control by object number. A child with no
        /// match leaves null in its slot. Example: controls for objects 12 and 10 with source
        /// children 10 and 12 give 10 then 12. Without source children the list is returned as is.
        /// </summary>
        internal override ArrayList ReorderChildFields(ArrayList fields)
        {
            if (sourceField.HasChildFields)
            {
                // Every entry must be a CheckBoxFormControl, since the cast throws otherwise.
                CheckBoxFormControl[] decendents = new CheckBoxFormControl[fields.Count];
                int j = 0;
                while (j < fields.Count)
                {
                    decendents[j] = (CheckBoxFormControl)fields[j];
                    j++;
                }
                AcroFieldCollection childFields = sourceField.ChildFields;
                CheckBoxFormControl[] updatedKids = new CheckBoxFormControl[childFields.Count];
                j = 0;
                while (j < childFields.Count)
                {
                    updatedKids[j] = FindDescendant(childFields[j], decendents);
                    j++;
                }
                // The capacity comes from fields, but the list holds one entry per source child.
                ArrayList neoFields = new ArrayList(fields.Count);
                neoFields.AddRange(updatedKids);
                return neoFields;
            }
            return fields;
        }

        /// <summary>
        /// Once a new value is set, reports the source field's own object number; otherwise it
        /// defers to the base class.
        /// </summary>
        internal override int OriginalObjectNumber
        {
            get
            {
                if (hasNewValue)
                {
                    return sourceField.ObjectNumber;
                }
                return base.OriginalObjectNumber;
            }
        }

        /// <summary>
        /// Only a changed field adds itself to the writer's resources.
        /// </summary>
        internal override void RegisterResources(App.Pdf.Writing.PdfDocumentWriter page)
        {
            if (hasNewValue)
            {
                page.Resources.Add(this);
            }
        }

        /// <summary>
        /// In an incremental update the dictionary is written under the source's object number, so
        /// it supersedes that object; otherwise a new object is begun.
        /// </summary>
        public override void Draw(Core.BelleTor.IO.PdfWriter writer)
        {
            if (writer.IncrementalUpdate)
            {
                writer.WriteObjectHeader(sourceField.ObjectNumber);
            }
            else
            {
                writer.WriteBeginObject();
            }
            writer.WriteDictionaryOpen();
            DrawDictionary(writer);
            writer.WriteDictionaryClose();
            writer.WriteEndObject();
        }

        /// <summary>
        /// A linear search through each control's PdfFormField for an equal object number. It
        /// returns the first match, or null.
        /// </summary>
        private CheckBoxFormControl FindDescendant(AnnotationField field, CheckBoxFormControl[] decendents)
        {
            for (int i = 0; i < decendents.Length; i++)
            {
                if (decendents[i].PdfFormField.ObjectNumber == field.ObjectNumber)
                {
                    return decendents[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Precedence: an inherited value reads the parent's, a changed field reads its stored
        /// state name, and otherwise the source's current value is used.
        /// </summary>
        public override string Value
        {
            get
            {
                if (InheritsValue)
                {
                    return Parent.Value;
                }
                if (hasNewValue)
                {
                    // A set value that matched no state reads back as empty.
                    if (stateName == null)
                    {
                        return string.Empty;
                    }
                    // Example: a state displayed as On#20Now reads back as On Now.
                    return stateName.GetDisplayName().Replace("#20", " "); //The # is an escape. Spaces are not allowed in name objects
                }
                return sourceField.GetValue();
            }
            // An inherited field forwards the value to its parent and then clears the local state
            // name. Otherwise the value is matched to a state name, which stays null when nothing
            // matches, and the field is marked changed either way.
            set
            {
                if (InheritsValue)
                {
                    Parent.Value = value;
                }
                else
                {
                    FieldNameHolder neoValue = sourceField.FindStateName(value);
                    stateName = neoValue;
                    hasNewValue = true;
                    //We had to use a name objejt because we are storing the V entry on reading documents.
                    //To maintain formfield type, we had to use a name value as the V entry.
                    Form.RequireLicense(13);
                    Form.FormFilling = true;
                    return;
                }
                // Reached only after forwarding to the parent, because the other branch returns.
                stateName = null;
            }
        }

        /// <summary>
        /// Follows the parent's flag only when the value is inherited and the parent is also a
        /// CheckBoxFormControl. In any other case, including inheritance from another field type,
        /// the local flag decides.
        /// </summary>
        internal override bool ValueSet
        {
            get
            {
                if (InheritsValue && Parent is CheckBoxFormControl)
                {
                    return ((CheckBoxFormControl)Parent).ValueSet;
                }
                return hasNewValue;
            }
        }

        internal override AnnotationField PdfFormField
        {
            get
            {
                return sourceField;
            }
        }

        internal override BelleTor.PageElements.Forms.FormSymbol Symbol
        {
            get
            {
                return BelleTor.PageElements.Forms.FormSymbol.Check;
            }
        }

        /// <summary>
        /// Writes the dictionary body in a fixed order: structure setup and AA, the source's common
        /// entries and the base entries, then V, DA, AS, DR, MK, BS, AP, P and the struct parent.
        /// All entries but V and AS are copied from the source, while V and AS come from the new
        /// state when one is set.
        /// </summary>
        protected override void DrawDictionary(Core.BelleTor.IO.PdfWriter writer)
        {
            //If this field shares a structure element, then setup its parent structure
            //element.
            Graphics.BelleTor.StructureElement structureElement = null;
            // Setup happens only when the source has a struct parent and the output has a
            // structure tree. The element is attached and added to the tree only if this field
            // needs a struct parent and its widget is included.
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
            // Additional actions are copied only when the source carries form JavaScript. They are
            // written as an inline dictionary holding the source's AA entries.
            if (sourceField.FormJavaScript && sourceField.AA != null)
            {
                writer.WriteName(BelleTor.Forms.Annotation.AdditionalActionsKey);
                writer.WriteDictionaryOpen();
                sourceField.AA.WriteEntries(writer);
                writer.WriteDictionaryClose();
            }

            sourceField.WriteCommonEntries(writer);
            base.DrawDictionary(writer);
            // V is left out for an inherited value. A changed field writes its matched state name,
            // or no V if nothing matched. An unchanged field rewrites the source V when there is
            // one.
            if (!InheritsValue)
            {
                if ((hasNewValue && stateName != null) || (!hasNewValue && sourceField.V != null))
                {
                    writer.WriteName((byte)'V');
                    if (hasNewValue)
                    {
                        stateName.NameValue.WriteTo(writer);
                    }
                    else
                    {
                        sourceField.V.WriteTo(writer);
                    }
                }
            }
            Form.WriteDefaultAppearance(writer, sourceField.GetDefaultAppearance()); //Write DA
            // AS is decided only for fields without children.
            if (!HasChildFields)
            { //Per 1.6 Spec, only leaf field nodes need to have as values
                // A changed field with a matched state writes that state. If ValueSet is true but
                // no local state exists, as with a value inherited from the parent or an unmatched
                // value, the state is looked up again from Value, and an empty or unmatched result
                // writes Off. An unchanged field copies the source AS if present.
                if (ValueSet)
                {
                    writer.WriteName(BelleTor.Forms.Annotation.AppearanceStateKey);
                    if (stateName != null)
                    {
                        stateName.NameValue.WriteTo(writer);
                    }
                    else
                    {
                        string neoValue = Value;
                        FieldNameHolder value = sourceField.FindStateName(neoValue);
                        if (neoValue != string.Empty && value != null)
                        {
                            value.NameValue.WriteTo(writer);
                        }
                        else
                        {
                            // The new value stays set, so the appearance drawing and later
                            // writes also use Off.
                            writer.WriteName(OffState);
                        }
                    }
                }
                else if (sourceField.AS != null)
                {
                    writer.WriteName(BelleTor.Forms.Annotation.AppearanceStateKey);
                    sourceField.AS.WriteTo(writer);
                }
            }
            // Unlike DA, DR is written only when the source has default resources.
            if (sourceField.GetDefaultResources() != null)
            {
                Form.WriteDefaultResources(writer, sourceField.GetDefaultResources()); //Write DR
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
            if (sourceField.AP != null)
            {
                writer.WriteName(BelleTor.Forms.Annotation.AppearanceKey);
                sourceField.AP.WriteTo(writer);
            }
            if (targetPage > 0)
            {
                writer.WriteName((byte)'P');
                writer.WriteReferenceShallow(writer.GetPageObject(targetPage));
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
        /// source stream for the current state, and without one it draws a default check box. If
        /// the stream for that state is missing or yields no data, nothing is drawn.
        /// </summary>
        internal override void DrawAppearanceStream(Core.BelleTor.IO.ContentWriter documentWriter, int pageNumber)
        {
            if (sourceField.ShouldDrawAppearance())
            {
                if (sourceField.AP != null)
                {
                    // The state is chosen the same way as the AS entry in DrawDictionary, so the
                    // drawing matches it. An unchanged field with no AS falls back to the source's
                    // value.
                    string apState = "";
                    if (ValueSet)
                    {
                        if (stateName != null)
                        {
                            apState = stateName.NameValue.GetName();
                        }
                        else
                        {
                            string neoValue = Value;
                            FieldNameHolder value = sourceField.FindStateName(neoValue);
                            if (neoValue != string.Empty && value != null)
                            {
                                apState = value.NameValue.GetName();
                            }
                            else
                            {
                                // Plain Off here matches the OffState bytes written for AS.
                                apState = "Off";
                            }
                        }
                    }
                    else if (sourceField.AS != null)
                    {
                        apState = sourceField.AS.GetName();
                    }
                    else
                    {
                        apState = sourceField.GetValue();
                    }
                    PdfMerging.StreamObject stream = sourceField.GetAppearanceStream(apState);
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
                            // At 90 or 270 degrees width and height swap. The modulo also catches
                            // 450, which gives 90.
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
                            // The template is created on the annotation buffer first. The source
                            // bytes are then written into that buffer, and only after that are the
                            // source resources copied and the template closed.
                            FormAppearance.CheckBoxAppearance template = new FormAppearance.CheckBoxAppearance(this, width, height, RichText.CheckStyle.Widget, documentWriter.DocumentWriter, fcb);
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
                            // position of the field's top, meaning page y plus height.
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
        /// Builds a check box template sized like the source, swapping width and height at 90 or
        /// 270 degrees. Only the exact, case-sensitive string Yes counts as checked. In an
        /// incremental update the source's appearance states are passed in, and an unchecked field
        /// uses the Unchecked style. Without an incremental update both cases use the Widget style.
        /// </summary>
        private void DrawDefaultAppearance(Core.BelleTor.IO.ContentWriter documentWriter, int pageNumber)
        {
            float width;
            float height;
            if (Rotate % 360 == 90 || Rotate % 360 == 270)
            {
                width = sourceField.Height;
                height = sourceField.Width;
            }
            else
            {
                width = sourceField.Width;
                height = sourceField.Height;
            }
            FormAppearance.CheckBoxAppearance template;
            if (Value == "Yes")
            {
                if (documentWriter.DocumentWriter.IncrementalUpdate)
                {
                    template = new FormAppearance.CheckBoxAppearance(this, sourceField.GetAppearanceStates(), width, height, RichText.CheckStyle.Widget, documentWriter.DocumentWriter, documentWriter.DocumentWriter.AnnotationContentBuffer);
                }
                else
                {
                    template = new FormAppearance.CheckBoxAppearance(this, width, height, RichText.CheckStyle.Widget, documentWriter.DocumentWriter, documentWriter.DocumentWriter.AnnotationContentBuffer);
                }
            }
            else
            {
                if (documentWriter.DocumentWriter.IncrementalUpdate)
                {
                    template = new FormAppearance.CheckBoxAppearance(this, sourceField.GetAppearanceStates(), width, height, RichText.CheckStyle.Unchecked, documentWriter.DocumentWriter, documentWriter.DocumentWriter.AnnotationContentBuffer);
                }
                else
                {
                    template = new FormAppearance.CheckBoxAppearance(this, width, height, RichText.CheckStyle.Widget, documentWriter.DocumentWriter, documentWriter.DocumentWriter.AnnotationContentBuffer);
                }
            }

            // The template is drawn, completed and closed before it is placed with the same
            // translation as a copied stream.
            template.DrawByMode();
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
        /// Always ZapfDingbats, whatever font the source uses.
        /// </summary>
        public override Graphics.BelleTor.PdfFont Font
        {
            get
            {
                return Graphics.BelleTor.PdfFont.ZapfDingbats;
            }
        }

        /// <summary>
        /// Always 0, rather than the source field's size.
        /// </summary>
        public override float FontSize
        {
            get
            {
                return 0f;
            }
        }

        /// <summary>
        /// Falls back to black when the source has no text color.
        /// </summary>
        public override Graphics.BelleTor.Color2 TextColor
        {
            get
            {
                if (sourceField.TextColor != null)
                {
                    return sourceField.TextColor;
                }
                return Graphics.BelleTor.GrayColor.Black;
            }
        }

        /// <summary>
        /// The name bytes for Off, written as AS when no state matches.
        /// </summary>
        static byte[] OffState = { (byte)'O', (byte)'f', (byte)'f' };

    }

}
