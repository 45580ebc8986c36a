/*
 * Holds one condition together with the elements to draw when that condition is selected. The
 * branch's own elements are rendered once when it is built. Inherited elements are kept only when
 * the condition asks for them, and they are drawn first, so the branch's own elements paint over
 * them.
 */
using Core.BelleTor.IO;
using Core.BelleTor.Merger;
using BelleTor.LayoutEngine;
using Layout.PageBreaks;

namespace ReportRendering;

internal class ConditionalBranch
{
	private ElementCollection inheritedElements;

	private Condition condition;

	private ElementCollection elements;

	private ConditionalPdfPage conditionalPdfPage;

	internal Condition Condition => this.condition;

	internal ConditionalPdfPage ConditionalPdfPage => this.conditionalPdfPage;

	internal ConditionalBranch(LayoutContext context, ElementCollection inheritedElements, ConditionalElements conditionalElements)
	{
		this.condition = conditionalElements.Condition;
		// When InheritElements is false the field stays null, and Draw skips the inherited
		// elements.
		if (conditionalElements.InheritElements)
		{
			this.inheritedElements = inheritedElements;
		}
		this.elements = new ElementCollection();
		conditionalElements.Elements.Render(this.elements, context);
		if (conditionalElements.PdfPage != null)
		{
			this.conditionalPdfPage = conditionalElements.PdfPage;
		}
	}

	internal void Draw(ContentWriter writer)
	{
		if (this.inheritedElements != null)
		{
			this.inheritedElements.DrawElements(writer);
		}
		this.elements.DrawElements(writer);
	}
}
