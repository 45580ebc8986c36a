/*
 * Holds one vertical page break position taken from either of two source break records, registers
 * itself under the record's Id, and on Arrange adds that position to the section's break list.
 */
namespace BelleTor.LayoutEngine.LayoutElements
{
	internal class PageBreakElement : ReportElement
	{
		private Units.Length2 y;

		internal PageBreakElement(ILayoutItem scope, Native.Constants.PageBreakElement2 pageBreak)
		{
			this.y = pageBreak.Y;

			scope.LayoutPart.DocumentLayout.RegisterElement(pageBreak.Id, this);
		}

		internal PageBreakElement(ILayoutItem scope, Native.Constants.PageBreakElement3 pageBreak)
		{
			this.y = pageBreak.Y;

			scope.LayoutPart.DocumentLayout.RegisterElement(pageBreak.Id, this);
		}

		internal override void Arrange(ReportRendering.ElementCollection fedSection, LayoutContext layoutWriter)
		{
			// The break list is created on first use, so the first break arranged into a section
			// creates it and later breaks append to it.
			if (fedSection.PageBreaks == null)
				fedSection.PageBreaks = new global::Layout.PageBreaks.BreakPointList();
			fedSection.PageBreaks.Add(y);
		}

		internal override bool NoSplitZoneElement
		{
			get
			{
				return false;
			}
		}

		internal override ushort ElementTypeId
		{
			get
			{
				return 0xF000;
			}
		}

		/// <summary>
		/// Gets or sets the page break position.
		/// </summary>
		/// <value>
		/// The position.
		/// </value>
		public float Y
		{
			get{return (float)Units.Length2.ToDouble(y);}
			// The float is converted to Length2 on set and back through double on get.
			set{y = Units.Length2.FromSingle(value);}
		}
	}
}
