/*
 * Holds the inputs a table column-width calculator reads: column count, fixed widths, percentage
 * widths, an optional explicit table width, the available width and an amount deducted from it.
 * Derived classes implement ComputeColumnWidths to turn these into one width per column.
 */
namespace Layout
{
	internal abstract class TableLayoutBase
	{
		#region Propeties

		System.Nullable<Units.Length2> tableWidth=null;
		/// <summary>
		/// Indexed by column; zero means that column has no fixed width.
		/// </summary>
		Units.Length2[] assignedWidth=null;
		/// <summary>
		/// Entries are null for columns without a percentage; a null array means no column has one.
		/// </summary>
		App.Html.Styling.LengthWithAuto[] assignedPercentageWidth=null;
		int columnCount=0;
		Units.Length2 availableWidth=Units.Length2.Zero;
		Units.Length2 deductableValue=Units.Length2.Zero;

		internal int ColumnCount
		{
			get
			{
				return columnCount;
			}
			set
			{
				columnCount=value;
			}
		}

		internal Units.Length2[] AssignedWidth
		{
			get
			{
				return assignedWidth;
			}
			set
			{
				assignedWidth=value;
			}
		}

		internal App.Html.Styling.LengthWithAuto[] AssignedPercentageWidth
		{
			get
			{
				return assignedPercentageWidth;
			}
			set
			{
				assignedPercentageWidth=value;
			}
		}

		internal System.Nullable<Units.Length2> TableWidth
		{
			get
			{
				return tableWidth;
			}
			set
			{
				tableWidth=value;
			}
		}

		internal Units.Length2 DeductableValue
		{
			get
			{
				return deductableValue;
			}
			set
			{
				deductableValue=value;
			}
		}

		internal Units.Length2 AvailableWidth
		{
			get
			{
				return availableWidth;
			}
			set
			{
				availableWidth=value;
			}
		}

		#endregion

		#region Abstract function for get all the widths of columns

		internal abstract Units.Length2[] ComputeColumnWidths();
			
		#endregion
	}
}
