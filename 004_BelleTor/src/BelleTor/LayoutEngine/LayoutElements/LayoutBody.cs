/*
 * Describes a sub-report nested in a layout scope, with header, detail and footer sections plus
 * column settings, and turns it into a rendered layout for each record. The constructor copies
 * geometry from the source element, creates the sub-report's aggregate query and adds it to the
 * document layout, builds the three sections, and registers itself by id and with its scope, which
 * puts it in the scope's sub-report list. The first Arrange call with an expandable record assigns
 * relationship ids inside the detail and groups page aggregate functions by those ids. Every
 * Arrange call then has a SubReportElement lay the sub-report out and registers that element as an
 * expander. After layout, WriteSubReports walks a sub-report list and calculates each entry's
 * aggregate functions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace BelleTor.LayoutEngine.LayoutElements
{
	/// <summary>
	/// Represents a SubReport element.
	/// </summary>
	internal class LayoutBody : ReportElement, ILayoutItem, Layout.LayoutInfo
    {
		#region Private Members
		// compile time
		private string id;
		private string dataName;
		private Units.Length2 x;
		private Units.Length2 y;
		private Units.Length2 width;
		private bool hasRelationships;
		/// <summary>
		/// Int16.MinValue marks an id not yet assigned; SetRelationships tests elements for this
		/// value before giving them the next number, so an enclosing sub-report's SetRelationships
		/// can set this object's id through RelationshipId.
		/// </summary>
		private short relationshipId = Int16.MinValue;
		private GroupHeader header;
		private DetailSection detail;
		private FooterDefinition footer;
		private DataBinding.AggregateQuery query;
        private DataBinding.AggregateFunction2 aggregateFunctions;
		private ILayoutItem scope;
		/// <summary>
		/// Created on the first read of PageAggregateFunctions; SetRelationships groups its
		/// functions by relationship id.
		/// </summary>
		private global::Layout.PageBreaks.PageScope pageAggregateFunctions = null;

		private int columnCount;
		private Units.Length2 columnSpacing;
		private Units.Length2 rowSpacing;
		private Native.Constants.NativeCodes columnLayout;
		/// <summary>
		/// Replaced on each Arrange call and exposed through LayoutWriter; null before the first
		/// one.
		/// </summary>
		private LayoutContext layoutWriter;
        /// <summary>
        /// Becomes true after the first SetRelationships run and is never reset.
        /// </summary>
        private bool relationshipsSet = false;
        /// <summary>
        /// Sub-reports registered with this one as their scope; stays null until the first Register
        /// call.
        /// </summary>
        private System.Collections.ArrayList subReportList = null;
		/// <summary>
		/// Child sections read this through ILayoutItem.AllowPageAggregateFunctions; the
		/// constructor sets it to false only while the detail is built.
		/// </summary>
		private bool allowPageAggregateFunctions = true;
		/// <summary>
		/// Ids of elements that page aggregate functions may name; SetRelationships rejects any
		/// other non-empty id. It is filled through DetailPartElementIdList.
		/// </summary>
		private System.Collections.ArrayList detailPartElementIdList = new System.Collections.ArrayList(5);
        private DataBinding.VariableReference groupByField;
		#endregion	
	
		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="LayoutBody"/> class.
		/// </summary>
		/// <param name="subReport">A SubReport object.</param>
		internal LayoutBody(ILayoutItem scope, Native.Constants.FieldElement subReport)
		{
			this.scope = scope;		
			this.id = subReport.Id; 
			this.dataName = subReport.DataName; 
			this.x = subReport.X;
			this.y = subReport.Y;
			this.width = subReport.Width;
			this.columnCount = subReport.ColumnCount;
			this.columnSpacing = subReport.ColumnSpacing;
			this.rowSpacing = subReport.RowSpacing;
			this.columnLayout = subReport.ColumnLayout;

			// The query is keyed by this sub-report's id and added to the document layout before
			// any section is built.
			this.query = new DataBinding.AggregateQuery(id);
			scope.LayoutPart.DocumentLayout.AddQuery(query);

			// The flag is true while the header is built, false for the detail and true again for
			// the footer. Section constructors that read it back through ILayoutItem therefore see
			// page aggregate functions as allowed everywhere except in the detail.
			allowPageAggregateFunctions = true;
			this.header = new GroupHeader(this, subReport.Header); 
			allowPageAggregateFunctions = false;
			this.detail = new DetailSection(subReport.Detail, this);
			allowPageAggregateFunctions = true;
			this.footer = new FooterDefinition(this, subReport.Footer); 
			// Registering with the scope places this object in the scope's sub-report list, which
			// WriteSubReports later walks to calculate aggregate functions.
			scope.LayoutPart.DocumentLayout.RegisterElement(subReport.Id, this);
			scope.Register(this);
			// A scope that disallows page aggregate functions, such as another sub-report while
			// its detail is built, gets this id passed to FixedLayout.AddDetailElementId.
			if (!scope.AllowPageAggregateFunctions)
				FixedLayout.AddDetailElementId(scope,subReport.Id);
			groupByField = subReport.GroupByField;
		}
		#endregion
	
		#region Methods

		/// <summary>
		/// Only the ExpandableRecord overload can lay a sub-report out; this overload always
		/// throws.
		/// </summary>
		internal override void Arrange(ReportRendering.ElementCollection dataElementLayout, LayoutContext layoutWriter)
		{
			throw new Exception("This layout method cannot be called in this context.");
		}

		internal override void Arrange(ReportRendering.ExpandableRecord dataElementLayout, LayoutContext layoutWriter)
		{
			// apply relationship id to the contained objects
			if (!relationshipsSet)
			{
				// Runs only on the first Arrange, because later calls reuse the relationship ids
				// left on the detail elements.
				SetRelationships();
                relationshipsSet = true;
			}

			// Stored so that the LayoutWriter property reports the context of the most recent
			// Arrange.
			this.layoutWriter = layoutWriter;

			// this object holds the computed layout for this data element.  it holds a record for each
			// detail part.
			ReportRendering.SubReportElement layout = new ReportRendering.SubReportElement(this, this.hasRelationships);
			// The sub-report's own relationship id goes to the rendered element; it is
			// Int16.MinValue if no enclosing detail assigned one.
			layout.SetRelationshipId(this.relationshipId);
			layout.LayoutSubReport(layoutWriter);

			// add the layout information to the data element (but don't empty the layout queue)
			if (layout.Records != null)
				dataElementLayout.AddElement(layout);

			// set the callback for updating layout information after all records are complete
			dataElementLayout.Expanders.AddExpander(layout);
		}

		/// <summary>
		/// Calculates the aggregate functions collected through ILayoutItem.AggregateFunctions. It
		/// does nothing if that list was never requested or is empty. WriteSubReports calls it for
		/// each registered sub-report.
		/// </summary>
		internal void ApplyLayoutWriter(LayoutContext reportWriter)
		{
			if (aggregateFunctions != null && aggregateFunctions.Count > 0)
			{
				aggregateFunctions.Calculate(reportWriter);
			}
		}
		#endregion

		#region Layout
		/// <summary>
		/// Assigns relationship ids counting from 0, with one counter shared by two passes. The
		/// first pass links detail elements to the containers whose span holds their bottom edge.
		/// The second numbers the elements targeted by page aggregate functions and groups those
		/// functions by id.
		/// </summary>
		private void SetRelationships()
		{
			short relationShipCount = 0;
			// create relationships here so that detail does not have to be
			// reprocessed each time.
			#region Set relationship ids for detail part
			if (detail.Elements != null && (detail.AutoSplit||detail.Elements.HasPageBreak))
			{
				// Only a detail that can split, by AutoSplit or a page break, gets these links.
				for (int i = 0; i < detail.Elements.Count; i++) 
				{
					if (detail.Elements[i].Container)
					{
						for (int j = 0; j < detail.Elements.Count; j++) 
						{
							// Element j belongs to container i when j's bottom lies below i's top
							// and not below i's bottom. Example: a container from 10 to 50 takes
							// elements ending at 40 or 50 but not one ending at 10. An element
							// that is both a container and a container element matches itself.
							if (detail.Elements[j].ContainerElement && Units.Length2.LessThan(detail.Elements[i].TopY, detail.Elements[j].BottomY) 
								&& Units.Length2.GreaterThanOrEqual(detail.Elements[i].BottomY, detail.Elements[j].BottomY))
							{
								// A j already numbered by an earlier container keeps its id, so
								// containers that share an element share its id.
								if (detail.Elements[j].RelationshipId == Int16.MinValue)
								{
									detail.Elements[j].RelationshipId = relationShipCount++;
									hasRelationships = true;
								}

								detail.Elements[i].Apply(detail.Elements[j].RelationshipId);

							}

						}

					}

				}

			}
			#endregion

			#region Set aggregate function On layout ahead of time. Used an algo like above, close enough don't think it needs to be exact
			// The property creates the page scope if it does not yet exist.
			global::Layout.PageBreaks.PageScope reportWriterPageAggregateFunctions = PageAggregateFunctions;

			if (reportWriterPageAggregateFunctions != null && reportWriterPageAggregateFunctions.HasAggregateFunctions())
			{
				DataBinding.AggregateFunction2.AggregateFunctionNode patternLink = reportWriterPageAggregateFunctions.AggregateFunctions.First;
				while (patternLink != null)
				{
					// Picks the element the function is attached to. A null or empty id means the
					// first detail element, an id in detailPartElementIdList is looked up in the
					// document layout, and any other id raises a LayoutException.
					string elementId = patternLink.Function.ElementId;
					ReportElement dataElement = null;
					// if there is no id, then just use the first record?
					if (elementId == null || elementId == string.Empty)
					{
						// just use the first record in reportwriter.  
						dataElement = detail.Elements[0];
					}
					else if (detailPartElementIdList.Contains(elementId))
					{
						dataElement = scope.LayoutPart.DocumentLayout.GetLayoutElementById(elementId);
					}
					else
					{
						throw new LayoutException("The " 
							+ elementId + " reportelement does not exist in the detail of " + id);
					}

					// Numbering continues from the first pass, so a target that got no id there
					// receives the next free one.
					if (dataElement.RelationshipId == Int16.MinValue)
					{
						dataElement.RelationshipId = relationShipCount++;
					}

					// Functions are grouped by the target's relationship id. Example: with A on an
					// element of id 0, and B on an unnumbered element when the counter stands at
					// 2, RelationShips ends as 0 → [A] and 2 → [B]. A third function on A's
					// element would join A's list.
					if (reportWriterPageAggregateFunctions.RelationShips.Contains(dataElement.RelationshipId))
					{
						((DataBinding.AggregateFunction2)reportWriterPageAggregateFunctions.RelationShips[dataElement.RelationshipId]).Add(patternLink.Function);
						patternLink = patternLink.Next;
					}
					else
					{
						DataBinding.AggregateFunction2 aggregateFunctionList = new DataBinding.AggregateFunction2();
							
						aggregateFunctionList.Add(patternLink.Function);

						reportWriterPageAggregateFunctions.RelationShips.Add(dataElement.RelationshipId, 
							aggregateFunctionList);

						patternLink = patternLink.Next;
					}
				}
			}
			#endregion
		}
		#endregion
		#region Properties
		// compile time
		public float Height
		{
			// Sum of the three section heights; BottomY builds on this value.
			get
			{
				return this.header.Height + this.detail.Height
					+ this.footer.Height;
			}
		}

		/// <summary>
		/// Gets or sets the distance between the layout element and the left margin.
		/// </summary>
		/// <value>The distance between the layout element and the left margin.</value>
		public float X
		{
			// X, Y and Width are stored as Length2; the setters convert through Length2.FromSingle
			// and the getters cast back to float.
			get
			{
				return (float)this.x;
			}
			set
			{
				this.x = Units.Length2.FromSingle(value);
			}
		}
		internal DataBinding.AggregateQuery Query
		{
			get
			{
				return query;
			}
		}

		/// <summary>
		/// Gets or sets the distance between the layout element and the top margin.
		/// </summary>
		/// <value>The distance between the layout element and the top margin.</value>
		public float Y
		{
			get
			{
				return (float)this.y;
			}
			set
			{
				this.y = Units.Length2.FromSingle(value);
			}
		}

		/// <summary>
		/// Gets or sets the width of the layout element.
		/// </summary>
		/// <value>The with of the layout element.</value>
		public float Width
		{
			get
			{
				return (float)this.width;
			}
			set
			{
				this.width = Units.Length2.FromSingle(value);
			}
		}
		internal string DataName
		{
			get
			{
				return this.dataName;
			}
		}

		internal override bool ContainerElement
		{
			get
			{
				// A sub-report counts as a container element, so inside another sub-report's
				// detail it can receive a relationship id from that detail's container matching.
				return true;
			}
		}		

		internal override Units.Length2 TopY
		{
			get
			{
				return this.y;
			}
		}

		internal override Units.Length2 BottomY
		{
			get
			{
				// Bottom edge is y plus the total section height; for example, y 20 with sections
				// of 10, 30 and 5 gives 65.
				return Units.Length2.Add(this.y, Units.Length2.FromSingle(Height));
			}
		}

		/// <summary>
		/// Gets or sets the sub report header.
		/// </summary>
		/// <value>The sub report header.</value>
		public GroupHeader Header
		{
			get
			{
				return this.header;
			}
			set
			{
				this.header = value;
			}
		}

		/// <summary>
		/// Gets or sets the sub report footer.
		/// </summary>
		/// <value>The sub report footer.</value>
		public FooterDefinition Footer
		{
			get
			{
				return this.footer;
			}
			set
			{
				this.footer = value;
			}
		}

		/// <summary>
		/// Gets or sets the sub report detail.
		/// </summary>
		/// <value>The sub report details.</value>
		public DetailSection Detail
		{
			get
			{
				return this.detail;
			}
			set
			{
				this.detail = value;
			}
		}
			
		DataBinding.AggregateFunction2 ILayoutItem.AggregateFunctions
		{
			get
			{
				// Created on first access, so ApplyLayoutWriter finds null only if nothing ever
				// read this property.
				if (this.aggregateFunctions == null)
				{
					this.aggregateFunctions = new DataBinding.AggregateFunction2();
				}
				return this.aggregateFunctions;
			}			
		}


		string ILayoutItem.Id
		{
			get
			{
				return this.id;
			}			
		}

		LayoutSection ILayoutItem.LayoutPart
		{
			get
			{
				// Delegates to the scope, so nested sub-reports resolve to the same layout part as
				// their scope.
				return this.scope.LayoutPart;
			}			
		}

		internal override Int16 RelationshipId
		{
			get
			{
				return this.relationshipId;
			}
			set
			{
				this.relationshipId = value;
			}
		}

		internal global::Layout.PageBreaks.PageScope PageAggregateFunctions
		{
			get
			{
				// Created on the first read and kept for later calls.
				if (this.pageAggregateFunctions == null)
				{
					this.pageAggregateFunctions = new global::Layout.PageBreaks.PageScope();
				}
				return this.pageAggregateFunctions;
			}
		}

		internal LayoutContext LayoutWriter
		{
			get
			{
				return layoutWriter;
			}
		}
		int Layout.LayoutInfo.ColumnCount
		{
			get
			{
				return columnCount;
			}
		}

		Units.Length2 Layout.LayoutInfo.ColumnSpacing
		{
			get
			{
				return columnSpacing;
			}
		}

		Units.Length2 Layout.LayoutInfo.RowSpacing
		{
			get
			{
				return rowSpacing;
			}
		}
		Native.Constants.NativeCodes Layout.LayoutInfo.ColumnLayout
		{
			get
			{
				return columnLayout;
			}
		}
		bool Layout.LayoutInfo.Splittable
		{
			get
			{
				// A sub-report is splittable exactly when its detail auto-splits.
				return this.detail.AutoSplit;
			}
		}

		internal override UInt16 ElementTypeId
		{
			get
			{
				return 65024;
			}
		}

		internal int ColumnCount
		{
			get
			{
				return columnCount;
			}
		}

		ElementCollection Layout.LayoutInfo.DetailPart
		{
			get
			{
				return this.detail.Elements;
			}
		}
		bool ILayoutItem.AllowPageAggregateFunctions
		{
			get
			{
				return this.allowPageAggregateFunctions;
			}
		}


		void ILayoutItem.Register(LayoutBody subReport)
		{
			// Nested sub-reports go into this object's own list, which is created on first use.
			LayoutBody.AddSubReport(subReport, ref subReportList);
		}

		/// <summary>
		/// ref lets the helper create the list in the caller's field, with an initial capacity of
		/// 2.
		/// </summary>
		internal static void AddSubReport(LayoutBody subReport, ref System.Collections.ArrayList subReportList)
		{
			if (subReportList == null)
			{
				subReportList = new System.Collections.ArrayList(2);
			}
			
			subReportList.Add(subReport);			
		}

		/// <summary>
		/// A null list means there is nothing to do. Entries are processed in registration order
		/// and are cast to LayoutBody, so every entry must be one.
		/// </summary>
		internal static void WriteSubReports(LayoutContext layoutWriter, System.Collections.ArrayList subReportList)
		{
			if (subReportList != null)
			{
				System.Collections.IEnumerator iterator = subReportList.GetEnumerator();

				while (iterator.MoveNext())
				{
					((LayoutBody)iterator.Current).ApplyLayoutWriter(layoutWriter);
				}
			}
		}

		internal System.Collections.ArrayList SubReportList
		{
			get
			{
				return subReportList;
			}
		}
		#endregion

		/// <summary>
		/// Returns the live list, so ids added through it are seen by later SetRelationships runs.
		/// </summary>
		internal System.Collections.ArrayList DetailPartElementIdList
		{
			get
			{
				return detailPartElementIdList;
			}
		}

		internal string Id
		{
			get
			{
				return id;
			}
		}

		internal DataBinding.VariableReference GroupByField
		{
			get
			{
				return groupByField;
			}
		}
	}
}
