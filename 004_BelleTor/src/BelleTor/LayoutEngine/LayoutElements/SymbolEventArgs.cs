/*
 * Event data that pairs a layout context with a text block element used as a symbol; the internal
 * constructor sets both once and they are exposed read-only.
 */
using System;

namespace BelleTor.LayoutEngine.LayoutElements
{
	class SymbolEventArgs : EventArgs
	{
		private LayoutContext layoutWriter;
		private global::BelleTor.PageElements.TextBlockElement symbol;
		internal SymbolEventArgs(LayoutContext layoutWriter, global::BelleTor.PageElements.TextBlockElement symbol)
		{
			this.layoutWriter = layoutWriter;
			this.symbol = symbol;
		}
		public LayoutContext LayoutWriter
		{
			get
			{
				return layoutWriter;
			}
		}

		public global::BelleTor.PageElements.TextBlockElement Symbol
		{
			get
			{
				return symbol;
			}
		}
	}
}
