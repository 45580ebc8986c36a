/*
 * Computes a table's column widths from the table width, the column count and the per-column
 * assigned widths inherited from TableLayoutBase. AssignedColumnCount has to be set before
 * ComputeColumnWidths is called. That method allocates a new array on each call and picks one of
 * three strategies: no assigned columns, all columns assigned, or some assigned.
 */
using System.Drawing.Imaging;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;
using Core.BelleTor.PageElements.Html;
using Units;

namespace Layout
{
	internal class ColumnWidthResolver2:TableLayoutBase
	{
		private int assignedColumnCount;
		private Length2[] columnWidths = null;
		internal ColumnWidthResolver2()
		{
		}
		/// <summary>
		/// Example: a TableWidth of 300 with 3 columns gives every column 100.
		/// </summary>
		private void SplitEvenly()
		{
			//Even point split (Table Width/No of columns).
			Length2 evenWidth = Length2.Divide(this.TableWidth.Value, this.ColumnCount);
			for(int i = 0; i < this.ColumnCount; i++)
			{				
				this.columnWidths[i] = evenWidth;
			}
		}		
		/// <summary>
		/// Each column keeps its assigned width plus a share of the leftover width in proportion to
		/// its own width. Example: assigned widths 100 and 50 in a 300 table give a total of 150
		/// and a remainder of 150. The shares are 66.67% and 33.33%, so the final widths are 200
		/// and 100. A negative remainder shrinks the columns in the same proportion.
		/// </summary>
		private void DistributeByAssignedShare()
		{
			Length2 assignedTotal = Length2.Zero;
			for(int i = 0; i < this.assignedColumnCount; i++)
			{
				this.columnWidths[i] = this.AssignedWidth[i];
				assignedTotal = Length2.Add(assignedTotal, this.AssignedWidth[i]);
			}
			Length2 remaining = Length2.Subtract(this.TableWidth.Value, assignedTotal);
			for(int j = 0; j < this.columnWidths.Length; j++)
			{				
				float share = (float)(Length2.ToDouble(this.columnWidths[j])) * (100 / (float)(Length2.ToDouble(assignedTotal)));	
				this.columnWidths[j] = Length2.Add(this.columnWidths[j], Length2.FromSingle((float)Length2.ToDouble(remaining) * (share /100.0f)));
			}
		}
		/// <summary>
		/// Example: 4 columns, AssignedWidth [100, 0, 50, 0] and assignedColumnCount 2 leave 300 −
		/// 150 = 150. That is split as 75 each, giving [100, 75, 50, 75].
		/// </summary>
		private void FillUnassignedColumns()
		{
			Length2 assignedTotal = Length2.Zero;
			for(int i = 0; i < this.AssignedWidth.Length; i++)
			{
				this.columnWidths[i] = this.AssignedWidth[i];
				assignedTotal = Length2.Add(assignedTotal, this.AssignedWidth[i]);
			}
			Length2 remainingPerColumn = Length2.Divide(Length2.Subtract(this.TableWidth.Value, assignedTotal), this.ColumnCount - this.assignedColumnCount);
			// When the leftover per column is zero or negative, the unassigned columns stay at
			// zero width.
			if(Length2.GreaterThan(remainingPerColumn,Length2.Zero))
			{
				for(int j = 0; j < this.columnWidths.Length; j++)
				{
					if(Length2.Equal(this.columnWidths[j],Length2.Zero))
					{
						this.columnWidths[j] = remainingPerColumn;
					}
				}
			}
		}
		internal override Length2[] ComputeColumnWidths()
		{
			this.columnWidths = new Length2[ColumnCount];
			if(assignedColumnCount==0)
			{
				SplitEvenly();
			}
			else if(assignedColumnCount==ColumnCount)
			{
				DistributeByAssignedShare();
			}
			else
			{
				FillUnassignedColumns();
			}
			return this.columnWidths;
		}

		internal int AssignedColumnCount
		{
			set{this.assignedColumnCount=value;}
		}
	}
}
