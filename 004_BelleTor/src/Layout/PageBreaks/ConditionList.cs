using BelleTor.LayoutEngine;
using Core.BelleTor.Merger;

namespace Layout.PageBreaks
{
	/// <summary>
	/// The conditional parts of a header, footer or template, built for a report: each with its
	/// condition, its layout elements and its optional PDF page, in document order.
	/// </summary>
	internal class ConditionList
	{
		private ConditionalElements[] parts;

		internal ConditionList(ILayoutItem scope, Native.Constants.ConditionalPartList parts)
		{
			this.parts = new ConditionalElements[parts.Count];
			int i = 0;
			for (Native.Constants.ConditionalPartInfo part = parts.First; part != null; part = part.Next)
			{
				this.parts[i++] = new ConditionalElements(scope, part);
			}
		}

		/// <summary>
		/// As the two-argument form; hasPdfPage is set when a part has its own PDF page.
		/// </summary>
		internal ConditionList(ILayoutItem scope, Native.Constants.ConditionalPartList parts, ref bool hasPdfPage) : this(scope, parts)
		{
			for (int i = 0; i < this.parts.Length; i++)
			{
				if (this.parts[i].PdfPage != null)
				{
					hasPdfPage = true;
				}
			}
		}

		internal int Count
		{
			get { return this.parts.Length; }
		}

		internal ConditionalElements this[int index]
		{
			get { return this.parts[index]; }
		}
	}

	/// <summary>
	/// One conditional part built for a report.
	/// </summary>
	internal class ConditionalElements
	{
		private string id;
		private Condition condition;
		private bool inheritElements;
		private ElementCollection elements;
		private ConditionalPdfPage pdfPage;

		internal ConditionalElements(ILayoutItem scope, Native.Constants.ConditionalPartInfo part)
		{
			this.id = part.Id;
			this.condition = part.Condition;
			this.inheritElements = part.InheritElements;
			this.elements = new ElementCollection(scope, part.Elements);
			this.pdfPage = part.PdfPage;
		}

		internal string Id
		{
			get { return this.id; }
		}

		internal Condition Condition
		{
			get { return this.condition; }
		}

		/// <summary>
		/// Whether the default elements are drawn under this part's own.
		/// </summary>
		internal bool InheritElements
		{
			get { return this.inheritElements; }
		}

		internal ElementCollection Elements
		{
			get { return this.elements; }
		}

		internal ConditionalPdfPage PdfPage
		{
			get { return this.pdfPage; }
		}
	}
}
