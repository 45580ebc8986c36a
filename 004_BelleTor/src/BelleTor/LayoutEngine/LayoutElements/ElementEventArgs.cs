using System;
using BelleTor.PageElements.BarCoding;

namespace BelleTor.LayoutEngine.LayoutElements
{
	/// <summary>
	/// Raised before a report element is laid out: a handler may clear Layout to leave the
	/// element out.
	/// </summary>
	internal class ElementOverflowArgs : EventArgs
	{
		private LayoutContext layoutWriter;
		private bool layout = true;

		internal ElementOverflowArgs(LayoutContext layoutWriter)
		{
			this.layoutWriter = layoutWriter;
		}

		public LayoutContext LayoutWriter
		{
			get { return this.layoutWriter; }
		}

		public bool Layout
		{
			get { return this.layout; }
			set { this.layout = value; }
		}
	}

	/// <summary>
	/// Raised after a barcode element is laid out, with the barcode placed on the page.
	/// </summary>
	internal class LaidOutEventArgs : EventArgs
	{
		private LayoutContext layoutWriter;
		private BarCodeElement barcode;

		internal LaidOutEventArgs(LayoutContext layoutWriter, BarCodeElement barcode)
		{
			this.layoutWriter = layoutWriter;
			this.barcode = barcode;
		}

		public LayoutContext LayoutWriter
		{
			get { return this.layoutWriter; }
		}

		public BarCodeElement Barcode
		{
			get { return this.barcode; }
		}
	}

	internal delegate void LaidOutHandler(object sender, LaidOutEventArgs e);
}

namespace BelleTor.LayoutEngine
{
	/// <summary>
	/// Base of the arguments of the element life-cycle events: the layout pass they belong to.
	/// </summary>
	internal abstract class ElementEventArgs : EventArgs
	{
		private LayoutContext layoutWriter;

		internal ElementEventArgs(LayoutContext layoutWriter)
		{
			this.layoutWriter = layoutWriter;
		}

		public LayoutContext LayoutWriter
		{
			get { return this.layoutWriter; }
		}
	}

	/// <summary>An element was shown on a page.</summary>
	internal class ElementShownArgs : ElementEventArgs
	{
		internal ElementShownArgs(LayoutContext layoutWriter) : base(layoutWriter)
		{
		}
	}

	/// <summary>An element was read from the layout.</summary>
	internal class ElementLoadedArgs : ElementEventArgs
	{
		internal ElementLoadedArgs(LayoutContext layoutWriter) : base(layoutWriter)
		{
		}
	}

	/// <summary>An element was drawn.</summary>
	internal class ElementPrintedArgs : ElementEventArgs
	{
		internal ElementPrintedArgs(LayoutContext layoutWriter) : base(layoutWriter)
		{
		}
	}

	/// <summary>An element's text is being formatted.</summary>
	internal class ElementFormatArgs : ElementEventArgs
	{
		internal ElementFormatArgs(LayoutContext layoutWriter) : base(layoutWriter)
		{
		}
	}

	/// <summary>An element is being split at a page break.</summary>
	internal class ElementBreakArgs : ElementEventArgs
	{
		internal ElementBreakArgs(LayoutContext layoutWriter) : base(layoutWriter)
		{
		}
	}

	/// <summary>An element's layout was undone.</summary>
	internal class ElementRollbackArgs : ElementEventArgs
	{
		internal ElementRollbackArgs(LayoutContext layoutWriter) : base(layoutWriter)
		{
		}
	}

	/// <summary>An element's layout was kept.</summary>
	internal class ElementSaveArgs : ElementEventArgs
	{
		internal ElementSaveArgs(LayoutContext layoutWriter) : base(layoutWriter)
		{
		}
	}
}
