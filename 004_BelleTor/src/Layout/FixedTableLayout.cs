namespace Layout
{
	/// <summary>
	/// Column widths of a table with table-layout: fixed. They come from the widths given to the
	/// columns and the cells of the first row (AssignedWidth, AssignedPercentageWidth), not from
	/// the content: the width the table has left after the given widths is shared equally by the
	/// columns without one.
	/// </summary>
	internal class FixedTableLayout : TableLayoutBase
	{
		private int assignedColumnCount;

		/// <summary>
		/// How many columns have a width given.
		/// </summary>
		internal int AssignedColumnCount
		{
			get
			{
				return assignedColumnCount;
			}
			set
			{
				assignedColumnCount=value;
			}
		}

		internal override Units.Length2[] ComputeColumnWidths()
		{
			Units.Length2 tableWidth;
			if(TableWidth==null)
			{
				tableWidth=Units.Length2.Subtract(AvailableWidth, DeductableValue);
			}
			else
			{
				tableWidth=TableWidth.Value;
			}

			Units.Length2[] columnWidths=new Units.Length2[ColumnCount];
			Units.Length2 givenWidth=Units.Length2.Zero;
			int freeColumns=0;
			for(int i=0;i<ColumnCount;i++)
			{
				if(AssignedPercentageWidth!=null && i<AssignedPercentageWidth.Length && AssignedPercentageWidth[i]!=null)
				{
					columnWidths[i]=Units.Length2.FromSingle(((float)Units.Length2.FromSingle(AssignedPercentageWidth[i].Length))*(((float)Units.Length2.FromSingle(tableWidth))/100F));
				}
				else if(AssignedWidth!=null && i<AssignedWidth.Length && Units.Length2.GreaterThan(AssignedWidth[i], Units.Length2.Zero))
				{
					columnWidths[i]=AssignedWidth[i];
				}
				else
				{
					freeColumns++;
					continue;
				}
				givenWidth=Units.Length2.Add(givenWidth, columnWidths[i]);
			}

			// What the given widths leave is shared by the other columns; given widths wider than
			// the table widen it rather than shrink.
			Units.Length2 rest=Units.Length2.Subtract(tableWidth, givenWidth);
			if(freeColumns>0 && Units.Length2.GreaterThan(rest, Units.Length2.Zero))
			{
				Units.Length2 share=Units.Length2.FromSingle((float)Units.Length2.FromSingle(rest)/freeColumns);
				for(int i=0;i<ColumnCount;i++)
				{
					if(columnWidths[i]==Units.Length2.Zero)
					{
						columnWidths[i]=share;
					}
				}
			}
			return columnWidths;
		}
	}
}
