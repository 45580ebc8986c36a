/*
 * Prepares a sub-report footer at layout time by rendering the default footer elements into a
 * record of the footer's height and building any conditional footer branches from that record.
 * DrawFooter draws the branch that the conditional set selects for the element, or the default
 * elements when there is none. When the document is tagged, the drawn output is wrapped in a
 * Section structure tag that is removed afterward.
 */
using Core.BelleTor.IO;
using BelleTor.LayoutEngine;
using Graphics.BelleTor;
using Units;

namespace ReportRendering
{
	internal class SubReportFooter
	{
		private ExpandableRecord defaultRecord;
		private ConditionalBranchSet conditionalFooters;

		internal SubReportFooter(LayoutContext context, FooterDefinition footer)
		{
			this.defaultRecord = new ExpandableRecord((Length2)footer.Height);
			if (footer.DefaultElements != null)
			{
				footer.DefaultElements.Render(this.defaultRecord, context);
			}
			if (footer.ConditionalFooters != null)
			{
				this.conditionalFooters = new ConditionalBranchSet(context, this.defaultRecord, footer.ConditionalFooters);
			}
		}

		internal void DrawFooter(SubReportElement element, ContentWriter writer)
		{
			if (this.conditionalFooters != null && this.conditionalFooters.Count > 0)
			{
				int index = -1;
				// SelectBranch sets index to the chosen branch, whose Id then names the structure
				// tag.
				ConditionalBranch branch = this.conditionalFooters.SelectBranch(element, writer, ref index);
				if (branch != null)
				{
					if (writer.Document.Tag != null)
					{
						StructureTagType tag = new StructureTagElement(element.SubReport.Footer.ConditionalFooters[index].Id, StructureTagType.Section);
						this.PushContainerTag(writer, tag);
					}
					branch.Draw(writer);
				}
				else
				{
					if (writer.Document.Tag != null)
					{
						StructureTagType tag = new StructureTagElement(element.SubReport.Footer.Id, StructureTagType.Section);
						this.PushContainerTag(writer, tag);
					}
					this.defaultRecord.DrawElements(writer);
				}
			}
			else
			{
				if (writer.Document.Tag != null)
				{
					StructureTagType tag = new StructureTagElement(element.SubReport.Footer.Id, StructureTagType.Section);
					this.PushContainerTag(writer, tag);
				}
				this.defaultRecord.DrawElements(writer);
			}
			if (writer.Document.Tag != null)
			{
				// Removes the tag pushed above, returning the writer to the sub-report's
				// container.
				writer.ContainerTag = writer.ContainerTag.Parent;
			}
		}

		/// <summary>
		/// Nests a new structure element under the current container and makes it current.
		/// </summary>
		private void PushContainerTag(ContentWriter writer, StructureTagType tag)
		{
			StructureElement containerTag = new StructureElement(tag);
			containerTag.Parent = writer.ContainerTag;
			writer.ContainerTag = containerTag;
		}
	}
}
