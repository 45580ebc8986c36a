/*
 * Lays out and draws embedded content as a sized box, and draws a thin dark green outline
 * rectangle over the box unless its kind is Image. Split first pushes this element's own width,
 * height and their units onto the first child of its first line, so the inner content takes the
 * embedded object's size. Draw2 draws the box plainly. Render draws through DrawWithRelations
 * inside an Annotation marked-content section of the structure tree. Both place the outline using
 * LineHeight, the styled height and width, the top height and the left border width.
 */
using System.Collections.Generic;
using Core.BelleTor.IO;

namespace Layout
{
    /// <summary>
    /// Media image element
    /// </summary>
    internal class EmbeddedObjectElement : BoxLayoutElement
    {
        TextStyle textStyle = new TextStyle();

        internal override StyleBase Styles
        {
            get { return textStyle; }
            set { textStyle = (TextStyle)value; }
        }

        HtmlElements.EmbeddedContentKind embeddedType = HtmlElements.EmbeddedContentKind.Unknown;

        internal HtmlElements.EmbeddedContentKind TypeEmbeded
        {
            get { return embeddedType; }
            set { embeddedType = value; }
        }

        BackgroundImagePainter objectImageSource;

        internal BackgroundImagePainter ObjectImageSource
        {
            set { objectImageSource = value; }
        }

        bool isBlockElement;

        internal override bool IsBlockElement
        {
            get { return isBlockElement; }
            set { isBlockElement = value; }
        }

        /// <summary>
        /// Stays zero until set through LineHeight; in this class it is read only to place the
        /// outline vertically.
        /// </summary>
        Units.Length2 lineHeight = Units.Length2.Zero;

        internal Units.Length2 LineHeight
        {
            set { lineHeight = value; }
        }

        internal override int Id
        {
            get { return 86163053; }
        }

        internal override Units.Length2 GetMaxNonBreakableContentWidth()
        {
            EnsureMaxNonBreakableWidth();
            return MaxNonBreakableContentWidth;
        }

        internal override void Arrange()
        {
            EnsureMaximumContentWidth();
        }

        /// <summary>
        /// Gives a blank element as the continuation of a split; no styles, kind, image source or
        /// lines are copied into it.
        /// </summary>
        internal override BoxLayoutElement GetSplittedElement
        {
            get
            {
                EmbeddedObjectElement lmediaimageelement;
                lmediaimageelement = new EmbeddedObjectElement();
                return lmediaimageelement;
            }
        }

        /// <summary>
        /// Each link of the first-line chain is null-checked. If any link is missing, no sizes are
        /// copied and layout goes ahead with the child as it is.
        /// </summary>
        internal override LayoutElement Split(Units.Length2 maximumWidth, Units.Length2 maximumHeight)
        {
            if (Lines != null)
            {
                LineNode lline = Lines.Head;
                if (lline != null)
                {
                    if (lline.Line != null)
                    {
                        LayoutLine lline2 = lline.Line;
                        if (lline2.Elements != null)
                        {
                            ElementNode lelement = lline2.Elements.Head;
                            if (lelement != null)
                            {
                                lelement.Element.BoxStyles.Height = BoxStyles.Height;
                                lelement.Element.BoxStyles.Width = BoxStyles.Width;
                                lelement.Element.BoxStyles.WidthMetricType = BoxStyles.WidthMetricType;
                                lelement.Element.BoxStyles.HeightMetricType = BoxStyles.HeightMetricType;
                            }
                        }
                    }
                }
            }
            return LayoutWithSizing(maximumWidth, maximumHeight);
        }

        internal override void Draw2(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y)
        {
            DrawBox(writer, x, y);
            // The outline's vertical position is y plus LineHeight, minus the styled height and
            // the top height. For example, y 100, LineHeight 20, height 50 and top height 5 give
            // 65. A missing width or height gives that side a length of zero.
            if (embeddedType != HtmlElements.EmbeddedContentKind.Image)
            {
                writer.SetLineWidth(0.4f);
                writer.SetLineStyle(Graphics.BelleTor.DashPattern.Solid);
                writer.SetStrokeColor(Graphics.BelleTor.RgbColor.DarkGreen);
                float llineheight = 0;
                if (BoxStyles.Height != null)
                {
                    llineheight = (float)Units.Length2.FromSingle(BoxStyles.Height.Value);
                }
                float laligny = (float)Units.Length2.FromSingle(Units.Length2.Add(y, lineHeight));
                laligny = laligny - (llineheight + (float)Units.Length2.FromSingle(BoxStyles.TopHeight));

                float lwidth = 0;
                if (BoxStyles.Width != null)
                {
                    lwidth = (float)Units.Length2.FromSingle(BoxStyles.Width.Value);
                }
                writer.Write_re((float)Units.Length2.FromSingle(x) + (float)Units.Length2.FromSingle(BoxStyles.Border.LeftWidth), laligny, lwidth, llineheight);
                writer.Write_s_();
            }
        }

        internal override void Render(Core.BelleTor.IO.ContentWriter writer, Units.Length2 x, Units.Length2 y, Graphics.BelleTor.StructureElement parentElement, ref System.Collections.Generic.List<RelationEntry> relations)
        {
            Graphics.BelleTor.StructureElement lassociatedelement;
            lassociatedelement = new Graphics.BelleTor.StructureElement(Graphics.BelleTor.StructureTagType.Annotation, true);
            lassociatedelement.Parent = parentElement;
            // The draw order is advanced and marked content is opened before anything is drawn,
            // and EndMarkedContent at the end closes it. This keeps the box and its outline inside
            // the Annotation element.
            writer.DocumentWriter.DrawOrder++;
            lassociatedelement.BeginMarkedContent(writer);
            // Only an unsplit element, or the first piece of a split one, registers the Annotation
            // element, keyed by its hash code.
            if ((Relation == ResultKind.First) || (Relation == ResultKind.None))
            {
                relations.Add(new RelationEntry(GetHashCode(), lassociatedelement));
            }
            DrawWithRelations(writer, x, y, lassociatedelement, ref relations);
            // Same outline as in Draw2; it is drawn before the marked content is closed.
            if (embeddedType != HtmlElements.EmbeddedContentKind.Image)
            {
                writer.SetLineWidth(0.4f);
                writer.SetLineStyle(Graphics.BelleTor.DashPattern.Solid);
                writer.SetStrokeColor(Graphics.BelleTor.RgbColor.DarkGreen);
                float llineheight = 0;
                if (BoxStyles.Height != null)
                {
                    llineheight = (float)Units.Length2.FromSingle(BoxStyles.Height.Value);
                }
                float laligny = (float)Units.Length2.FromSingle(Units.Length2.Add(y, lineHeight));
                laligny = laligny - (llineheight + (float)Units.Length2.FromSingle(BoxStyles.TopHeight));
                float lwidth = 0;
                if (BoxStyles.Width != null)
                {
                    lwidth = (float)Units.Length2.FromSingle(BoxStyles.Width.Value);
                }

                writer.Write_re((float)Units.Length2.FromSingle(x) + (float)Units.Length2.FromSingle(BoxStyles.Border.LeftWidth), laligny, lwidth, llineheight);
                writer.Write_s_();
            }
            Graphics.BelleTor.PdfDocumentHelper.EndMarkedContent(writer);
        }

        internal override LayoutElement Clone()
        {
            EmbeddedObjectElement lmediaimageelement;
            lmediaimageelement = new EmbeddedObjectElement();
            lmediaimageelement.ParentLayoutElement = ParentLayoutElement;
            lmediaimageelement.Styles = Styles.Clone();
            lmediaimageelement.BoxStyles = (BoxStyle)BoxStyles.Clone();
            lmediaimageelement.IsBlockElement = isBlockElement;
            lmediaimageelement.TypeEmbeded = embeddedType;
            // Unlike GetSplittedElement, the clone carries the kind, image source and line height.
            // Lines is cloned only when present.
            lmediaimageelement.ObjectImageSource = objectImageSource;
            lmediaimageelement.LineHeight = lineHeight;

            if (Lines != null)
            {
                lmediaimageelement.Lines = Lines.Clone();
            }

            return lmediaimageelement;
        }

    }
}
