/*
 * Wraps one parsed outline item of a merge source document and exposes its title, style, color,
 * action, child items and the one-based page its destination points to. Children, color, action
 * and target page are worked out on first access and then cached, so repeated reads do not walk
 * the outline again or resolve destinations again. Finding a target page goes through the owning
 * MergeDocument, using either its indirect objects or its named destinations.
 */
using System;
using Graphics.BelleTor;
using ceTe.BelleTor.Merger.Parser;
using Pdf.Parsing;
using PdfMerging;

namespace Core.BelleTor.Merger
{
	/// <summary>
	/// Represents an import OutlineItem object.
	/// </summary>
	internal class OutlineEntry 
	{
		private MergeDocument document;
		private OutlineItem outline;
		private bool childrenLoaded = false;
		private OutlineEntryList childOutlines;
		private RgbColor color;
		private LinkAction action;
		/// <summary>
		/// int.MinValue marks a page number that has not been computed yet, so a computed -1 (no
		/// resolvable target) is cached like any other result.
		/// </summary>
		private int targetPageNumber = int.MinValue;

		internal OutlineEntry( MergeDocument document, OutlineItem outline )
		{
			this.document = document;
			this.outline = outline;
		}

		/// <summary>
		/// Gets the child outlines.
		/// </summary>
		/// <returns>The childe outlines.</returns>
		public OutlineEntryList ChildOutlines
		{
			get
			{
				// The child list is built once, starting from the first child; a null first child
				// gives an empty list, and that list is cached too.
				if ( !childrenLoaded )
				{
					this.childOutlines = new OutlineEntryList( document, outline.First );
					this.childrenLoaded = true;
				}
				return this.childOutlines;
			}
		}

		/// <summary>
		/// Gets the text.
		/// </summary>
		public string Text
		{
			get
			{
				return outline.Title.GetText();
			}
		}

		/// <summary>
		/// Gets the Style.
		/// </summary>
		/// <returns>The Style.</returns>
		public FontStyle2 Style
		{
			get
			{
				return this.outline.TextStyle;
			}
		}

		/// <summary>
		/// Gets the Expanded property.
		/// </summary>
		public bool Expanded
		{
			get
			{
				return this.outline.Expanded;
			}
		}

		/// <summary>
		/// Gets the Color.
		/// </summary>
		/// <returns>The Color.</returns>
		public RgbColor Color
		{
			get
			{
				// Only non-null results are cached, so when GetColor returns null it is called
				// again on every read; Action behaves the same way.
				if ( color == null )
					color = this.outline.GetColor();
				return this.color;
			}
		}

		/// <summary>
		/// Gets the Action.
		/// </summary>
		public LinkAction Action
		{
			get
			{
				if ( action == null )
					action = this.outline.GetAction();
				return action;
			}
		}

		/// <summary>
		/// Gets the TargetPageNumber.
		/// </summary>
		public int TargetPageNumber
		{
			get
			{
				if ( targetPageNumber == int.MinValue )
					targetPageNumber = this.FindTargetPageNumber();
				return this.targetPageNumber;
			}
		}

		internal OutlineItem OutlineItem
		{
			get
			{
				return this.outline;
			}
		}

		private int FindTargetPageNumber()
		{
			PdfObject2 f = this.outline.GetActionObject();
			// -1 is the result when there is no destination object or its form is neither of the
			// two handled below.
			int v = -1;

			if ( f != null )
			{
				if ( f.PdfObjectType == PdfObjectKind.Array )
				{
					PdfArray array = (PdfArray)f;
					// Only a destination array whose first element is an indirect page reference
					// is resolved; for example, a reference to the page at PageIndex 2 gives 3.
					if ( array[0].PdfObjectType == PdfObjectKind.Indirect )
					{
						IndirectReference r = (IndirectReference)array[0];
						// A handle from the document's manager is held while the reference is
						// resolved to its page, and it is closed after the lookup.
						ObjectHandle dc = document.Manager.GetHandle();
						v = document.IndirectObjects[r].GetPage().PageIndex + 1;
						dc.Close();
					}
				}
				else if ( f.PdfObjectType == PdfObjectKind.String )
					v = document.GetNamedDestinationPage( (StringObjectBase)f );
			}
			return v;
		}
	}
}
