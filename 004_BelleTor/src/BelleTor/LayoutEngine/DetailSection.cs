using Units;

namespace BelleTor.LayoutEngine
{
	/// <summary>
	/// The detail of a report or sub-report: the elements laid out once for each record, in a
	/// band of the given height. AutoSplit lets a record's band be divided over pages.
	/// </summary>
	internal class DetailSection
	{
		private string id;
		private Length2 height;
		private bool autoSplit;
		private ElementCollection elements;

		internal DetailSection(Native.Constants.HeaderFooterPart detail, ILayoutItem scope)
		{
			this.id = detail.Id;
			this.height = detail.Height;
			this.autoSplit = detail.AutoSplit;
			this.elements = new ElementCollection(scope, detail.Elements);
			scope.LayoutPart.DocumentLayout.RegisterId(this.id, this);
		}

		internal string Id
		{
			get { return this.id; }
		}

		/// <summary>
		/// The band's height in points.
		/// </summary>
		public float Height
		{
			get { return (float)this.height.ToPoints(); }
		}

		internal bool AutoSplit
		{
			get { return this.autoSplit; }
		}

		internal ElementCollection Elements
		{
			get { return this.elements; }
		}

		internal bool HasElements
		{
			get { return this.elements != null && this.elements.Count > 0; }
		}

		/// <summary>
		/// Lays the elements out for the current record into a new record of the band's height.
		/// </summary>
		internal ReportRendering.ExpandableRecord CreateRecord(LayoutContext context)
		{
			ReportRendering.ExpandableRecord record = new ReportRendering.ExpandableRecord(this.height);
			record.RegisterInto(this, context);
			return record;
		}
	}
}
