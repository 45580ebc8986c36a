/*
 * Renders a page template's default elements into an element collection and, when conditional
 * templates exist, builds a branch set over them. Each LayoutRecord call picks the branch that
 * matches the current page container. It falls back to the defaults when no branch matches or none
 * is defined. For tagged documents, the section type and template id are set on the writer's
 * existing container tag instead of a newly pushed one, so nothing needs restoring after drawing.
 */
using Graphics.BelleTor;
using Core.BelleTor.IO;
using BelleTor.PageElements;
using BelleTor.LayoutEngine;
using BelleTor.LayoutEngine.LayoutElements;

namespace ReportRendering
{
    internal class TemplateSection
    {
        private Layout.PageBreaks.PageTemplate _template;
        private ElementCollection _defaultElements;
        private ConditionalBranchSet _conditionalElements;

        internal TemplateSection(LayoutContext metrics, Layout.PageBreaks.PageTemplate template)
        {
            this._template = template;
            // The collection is created even when the template has no default elements, so the
            // default drawing calls always have an object to work on.
            _defaultElements = new ElementCollection();
            if (template.DefaultElements != null)
                template.DefaultElements.Render(this._defaultElements, metrics);

            if (template.ConditionalTemplates != null)
                this._conditionalElements = new ConditionalBranchSet(metrics, this._defaultElements, template.ConditionalTemplates);
        }



        /// <summary>
        /// The tagged and untagged paths choose the same branch; the tagged path only adds the tag
        /// type before drawing.
        /// </summary>
        internal void LayoutRecord(PageTemplateContainer rowView, Core.BelleTor.IO.ContentWriter writer)
        {
            if (writer.Document.Tag != null)
                this.DrawWithTagging(rowView, writer);
            else
            {
                if (this._conditionalElements != null && this._conditionalElements.Count > 0)
                {
                    int conditionIndex = -1;
                    ConditionalBranch elementSet = this._conditionalElements.SelectBranch(rowView, writer, ref conditionIndex);
                    if (elementSet == null)
                        this._defaultElements.DrawElements(writer);
                    else
                        elementSet.Draw(writer);
                }
                else
                    this._defaultElements.DrawElements(writer);
            }
        }

        private void DrawWithTagging(PageTemplateContainer rowView, Core.BelleTor.IO.ContentWriter writer)
        {
            if (this._conditionalElements != null && this._conditionalElements.Count > 0)
            {
                int conditionIndex = -1;
                // SelectBranch sets conditionIndex, which then finds the matching conditional
                // template and its id for the tag.
                ConditionalBranch elementSet = this._conditionalElements.SelectBranch(rowView, writer, ref conditionIndex);
                if (elementSet == null)
                {
                    StructureTagType tagType1 = new StructureTagElement(this._template.Id, StructureTagType.Section);
                    writer.ContainerTag.SetTagType(tagType1);
                    this._defaultElements.DrawElements(writer);
                }
                else
                {
                    StructureTagType tagType2 = new StructureTagElement(this._template.ConditionalTemplates[conditionIndex].Id, StructureTagType.Section);
                    writer.ContainerTag.SetTagType(tagType2);
                    elementSet.Draw(writer);
                }
            }
            else
            {
                StructureTagType tagType = new StructureTagElement(this._template.Id, StructureTagType.Section);
                writer.ContainerTag.SetTagType(tagType);
                this._defaultElements.DrawElements(writer);
            }
        }

        internal Layout.PageBreaks.PageTemplate Template
        {
            get { return this._template; }
        }

        /// <summary>
        /// Null when the template defined no conditional templates.
        /// </summary>
        internal ConditionalBranchSet ConditionalTemplates
        {
            get { return this._conditionalElements; }
        }
    }
}
