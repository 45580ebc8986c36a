/*
 * Computes one width per table column from per-cell width measures. ComputeColumnWidths picks the
 * target width, which is TableWidth or else AvailableWidth minus DeductableValue. FormatColumns
 * then fills the min, max, fixed and percentage arrays, spreads spanning cells over their columns
 * when marqueeEnable is set, and takes one of two formatting paths depending on whether any column
 * has a fixed or percentage width. FitColumnsToWidth may then stretch the result to fill the
 * target. These arrays are shared fields read by each later step, so the steps must run in this
 * order. percentageColumnWidths and percentageColumnCount are rebuilt only when
 * AssignedPercentageWidth is set.
 */
namespace Layout
{
	internal class TableLayout : TableLayoutBase
	{
		#region Fields and Constructors

		/// <summary>
		/// Per-column minimum: the largest unbreakable width of a single-span cell, raised to the
		/// percentage width when that is larger, and possibly widened by spanning cells.
		/// </summary>
		Units.Length2[] minColumnWidths=null;
		/// <summary>
		/// Per-column maximum content width of single-span cells, possibly widened by spanning
		/// cells.
		/// </summary>
		Units.Length2[] maxColumnWidths=null;
		Units.Length2[] columnWidths=null;
		/// <summary>
		/// Per-column fixed width from GetAssignedColumnWidth; zero means the column has no fixed
		/// width.
		/// </summary>
		Units.Length2[] assignedColumnWidths=null;
		/// <summary>
		/// Percentage widths converted to lengths; null unless AssignedPercentageWidth was set on
		/// some call.
		/// </summary>
		Units.Length2[] percentageColumnWidths=null;
		int percentageColumnCount=0;
		/// <summary>
		/// Cells indexed [row][column]; rows and cells may be null, and a row may have fewer cells
		/// than ColumnCount.
		/// </summary>
		LayoutElement[][] rows=null;
		bool marqueeEnable=false;

		internal TableLayout(LayoutElement[][] lines, bool marqueeEnable)
		{
			rows=lines;
			this.marqueeEnable=marqueeEnable;
		}

		#endregion

		#region Functions for Format Assigned column Count greater then Available Column Count

		/// <summary>
		/// Preferred table width saved by the formatting path. ComputeColumnWidths compares it with
		/// the target to decide whether to stretch the columns.
		/// </summary>
		Units.Length2 calculatedTableWidth=Units.Length2.Zero;
		/// <summary>
		/// Stretches columns only when their sum is below x; a larger sum is left alone. condition
		/// is the count of columns with a fixed or percentage width. If every column has one, or
		/// every column is a percentage column, the gap is shared proportionally. If exactly one
		/// column is free and none is a percentage column, that column takes the whole gap x −
		/// total. In all other cases the gap is shared over the free columns.
		/// </summary>
		private void FitColumnsToWidth(Units.Length2 x, int condition)
		{
			Units.Length2 totWidth=Units.Length2.Zero;
			for(int colCount=0; colCount<columnWidths.Length; ++colCount)
				totWidth=Units.Length2.Add(totWidth, columnWidths[colCount]);

			if(Units.Length2.LessThan(totWidth, x))
			{
				if(condition==ColumnCount || percentageColumnCount==ColumnCount)
				{
					DistributeProportionally(totWidth, x);
				}
				else if(condition==ColumnCount-1 && percentageColumnCount==0)
				{
					for(int colCount=0; colCount < columnWidths.Length; ++colCount)
					{
						if(Units.Length2.Equal(assignedColumnWidths[colCount], Units.Length2.Zero) && (percentageColumnWidths==null || Units.Length2.Equal(percentageColumnWidths[colCount], Units.Length2.Zero)))
						{
							columnWidths[colCount]=Units.Length2.Add(columnWidths[colCount], Units.Length2.Subtract(x, totWidth));
						}
					}
				}
				else
				{
					DistributeToUnassignedColumns(totWidth, x);
				}
			}
		}

		/// <summary>
		/// Adds to each column a share of the gap availableWidth − total, in proportion to its
		/// width (or its percentage width) over the total. Example: widths 100 and 300, total 400,
		/// available 500. The gap of 100 adds 25 and 75, giving 125 and 375.
		/// </summary>
		private void DistributeProportionally(Units.Length2 totWidthBeforeFormat, Units.Length2 availableWidth)
		{
			Units.Length2 newAvailableWidth=Units.Length2.Subtract(availableWidth, totWidthBeforeFormat);

			for(int colCount=0; colCount<columnWidths.Length; ++colCount)
			{
				float percentageWidth=0;

				if(percentageColumnWidths!=null && Units.Length2.NotEqual(percentageColumnWidths[colCount], Units.Length2.Zero))
				{
					percentageWidth=(float)Units.Length2.FromSingle(percentageColumnWidths[colCount])*(100/ (float)Units.Length2.FromSingle(totWidthBeforeFormat));
				}
				else
				{
					percentageWidth=(float)Units.Length2.FromSingle(columnWidths[colCount])*(100/ (float)Units.Length2.FromSingle(totWidthBeforeFormat));
				}
	
				columnWidths[colCount]=Units.Length2.Add(columnWidths[colCount], Units.Length2.FromSingle(((float)Units.Length2.FromSingle(newAvailableWidth)*(percentageWidth/100))));
			}
		}

		/// <summary>
		/// First resets fixed-width columns to their fixed width. The gap is then shared only among
		/// free columns, in proportion to their current widths. Example: free widths 50 and 150
		/// with a gap of 100 become 75 and 225. Nothing is shared when the free columns sum to
		/// zero, and the gap still uses the total measured before the reset.
		/// </summary>
		private void DistributeToUnassignedColumns(Units.Length2 totWidthBeforeFormat, Units.Length2 availableWidth)
		{
			for(int colCount=0; colCount < columnWidths.Length; ++colCount)
			{
				if(Units.Length2.NotEqual(assignedColumnWidths[colCount], Units.Length2.Zero))
					columnWidths[colCount]=assignedColumnWidths[colCount];
			}
			
			Units.Length2 refWidth=Units.Length2.Zero;
			for(int colCount=0; colCount < columnWidths.Length; ++colCount)
			{
				if(Units.Length2.Equal(assignedColumnWidths[colCount], Units.Length2.Zero) && (percentageColumnWidths==null || Units.Length2.Equal(percentageColumnWidths[colCount], Units.Length2.Zero)))
					refWidth=Units.Length2.Add(refWidth, columnWidths[colCount]);
			}

			Units.Length2 newAvailableWidth=Units.Length2.Subtract(availableWidth, totWidthBeforeFormat); ;
			if(Units.Length2.NotEqual(refWidth, Units.Length2.Zero))
			{
				for(int colCount=0; colCount<columnWidths.Length; ++colCount)
				{
					if(Units.Length2.Equal(assignedColumnWidths[colCount], Units.Length2.Zero) && (percentageColumnWidths==null || Units.Length2.Equal(percentageColumnWidths[colCount], Units.Length2.Zero)))
					{
						float percentageWidth=(float)Units.Length2.FromSingle(columnWidths[colCount])*(100/ (float)Units.Length2.FromSingle(refWidth));
						
						columnWidths[colCount]=Units.Length2.Add(columnWidths[colCount], Units.Length2.FromSingle(((float)Units.Length2.FromSingle(newAvailableWidth)*(percentageWidth/100))));
					}
				}
			}
		}

		#endregion

		#region Format function common for both a) assigned column count greater then available column count b) assigned column count less then or equal to available column count

		/// <summary>
		/// Returns the number of columns with a fixed or percentage width, which
		/// ComputeColumnWidths passes on to FitColumnsToWidth as condition. columnWidths is
		/// allocated here, zero-filled, before either path writes to it.
		/// </summary>
		private int FormatColumns(Units.Length2 x)
		{
			//Assign  min and max nonbreakable widths for columns(either where width is not assigned or width assigned is less then MNBW).
			AssignColumnLimits(x);

			//adjust the min and max nabreakable column width for colspan columns
			if(marqueeEnable)
				AdjustForColSpans();
	
			//calculate the max nonbreakable width of entire table(for table with single row).
			Units.Length2[] totMaxNonBreakableWidth=GetRowMinWidths();
			
			//calculate the max width of entire table(for table with single row).
			Units.Length2[] totMaxContentWidth=GetRowMaxWidths();

			//assign column width to equal to assigned width or min non breakable width or percentage width.
			columnWidths=new Units.Length2[ColumnCount];
			int assignedPercentageCount=CountAssignedColumns();
	
			if(assignedPercentageCount==0)
			{
				FormatWithoutAssignedWidths(x, totMaxNonBreakableWidth, totMaxContentWidth);
				return assignedPercentageCount;
			}
			
			FormatWithAssignedWidths(x, totMaxNonBreakableWidth);
			return assignedPercentageCount;
		}

		#endregion

		#region Format Function for tables that can be formatted without considering assigned column count

		/// <summary>
		/// Uses the widest row's totals as the table's minimum and maximum. If the minimum does not
		/// fit in x, every column takes its minimum. If the maximum fits, every column takes its
		/// maximum. Otherwise each column gets its minimum plus a share of the slack x − min, in
		/// proportion to its own max − min range. Example: min 200, max 400, x 300. A column with
		/// min 50 and max 150 gets 50 + 100 × (100/200) = 100.
		/// </summary>
		private void FormatWithoutAssignedWidths(Units.Length2 x, Units.Length2[] totMaxNonBreakableWidth, Units.Length2[] totMaxContentWidth)
		{
			// Sum up the MNBL and MXL to get the total minimum nonbreakable width and total max content width.
			Units.Length2 minWidth=GetLargest(totMaxNonBreakableWidth);
			Units.Length2 maxWidth=GetLargest(totMaxContentWidth);
			
			// Save the calculated table width.
			calculatedTableWidth=maxWidth;

			// condition for entire column widths less than or equal to available width
			if(Units.Length2.GreaterThanOrEqual(minWidth, x))
			{
				for(int colCount=0; colCount < columnWidths.Length; ++colCount)
					columnWidths[colCount]=minColumnWidths[colCount];

				return;
			}
			
			// condition for expand the table if the total max content width is less than the available width
			if(Units.Length2.LessThanOrEqual(maxWidth, x))
			{
				for(int colCount=0; colCount < columnWidths.Length; ++colCount)
					columnWidths[colCount]=Units.Length2.Add(maxColumnWidths[colCount], Units.Length2.FromSingle(((float) 0.0001)));

				return;
			}
			
			// Form new columns widths by suitable formula to meet the expansion of availablewidth with (MNBW-MXW).
			if(Units.Length2.GreaterThan(maxWidth, x) && Units.Length2.LessThan(minWidth, x))
			{
				float diffAvailableWidthMnbw=(float) Units.Length2.FromSingle(Units.Length2.Subtract(x, minWidth));
				float diffMxwMnbw=(float) Units.Length2.FromSingle(Units.Length2.Subtract(maxWidth, minWidth));

				for(int colCount=0; colCount < minColumnWidths.Length; ++colCount)
				{
					float diffMxlMnbw=(float) Units.Length2.FromSingle(Units.Length2.Subtract(maxColumnWidths[colCount], minColumnWidths[colCount]));
					columnWidths[colCount]=Units.Length2.Add(Units.Length2.FromSingle(((float) Units.Length2.FromSingle(minColumnWidths[colCount])+(diffMxlMnbw*(diffAvailableWidthMnbw/diffMxwMnbw)))), Units.Length2.FromSingle(((float) 0.0001)));
				}
			}
		}
		#endregion

		#region Format Function for tables that must be formatted considering assigned column count

		/// <summary>
		/// Same three cases as above, but preferred widths come from GetCalculatedMaxWidths and
		/// base widths from GetCalculatedColumnWidths. When the preferred total exceeds x but the
		/// base total fits, each column grows from its base by its share of x − base, in proportion
		/// to its own preferred − base range. When even the base total exceeds x,
		/// FormatOverflowingColumns decides the widths.
		/// </summary>
		private void FormatWithAssignedWidths(Units.Length2 x, Units.Length2[] totMaxNonBreakableWidth)
		{
			// Sum up the MNBL and MXL to get the total minimum nonbreakable width and total max content width.
			Units.Length2 minWidth=GetLargest(totMaxNonBreakableWidth);
			
			Units.Length2[] calculatedMaxWidth=GetCalculatedMaxWidths();

			// Save the calculated table width.
			calculatedTableWidth=SumMaxWidths(calculatedMaxWidth);
			
			Units.Length2[] calculatedColWidth=GetCalculatedColumnWidths();

			Units.Length2 totalColWidth=SumColumnWidths(calculatedColWidth);

			// condition for entire column widths less than or equal to available x.
			if(Units.Length2.GreaterThanOrEqual(minWidth, x))
			{
				for(int colCount=0; colCount < columnWidths.Length; ++colCount)
					columnWidths[colCount]=minColumnWidths[colCount];

				return;
			}

			// condition for expand the table if the total max content width is less than the available x.
			if(Units.Length2.LessThanOrEqual(calculatedTableWidth, x))
			{
				for(int colCount=0; colCount < columnWidths.Length; ++colCount)
				{
					// A zero preferred width falls back to the column's content maximum.
					if(Units.Length2.NotEqual(calculatedMaxWidth[colCount], Units.Length2.Zero))
						columnWidths[colCount]=calculatedMaxWidth[colCount];
					else
						columnWidths[colCount]=maxColumnWidths[colCount];
				}

				return;
			}
			
			// Form new columns widths by suitable formula to meet the expansion of available x with (MNBW-MXW).
			if(Units.Length2.GreaterThan(calculatedTableWidth, x) && Units.Length2.LessThanOrEqual(totalColWidth, x))
			{
				float diffAvailableWidthMnbw=(float) Units.Length2.FromSingle(Units.Length2.Subtract(x, totalColWidth));
				float diffMxwMnbw=(float) Units.Length2.FromSingle(Units.Length2.Subtract(calculatedTableWidth, totalColWidth));

				for(int colCount=0; colCount < minColumnWidths.Length; ++colCount)
				{
					float diffMxlMnbw=(float) Units.Length2.FromSingle(Units.Length2.Subtract(calculatedMaxWidth[colCount], calculatedColWidth[colCount]));
					columnWidths[colCount]=Units.Length2.FromSingle(((float) Units.Length2.FromSingle(calculatedColWidth[colCount])+(diffMxlMnbw*(diffAvailableWidthMnbw/diffMxwMnbw))));
				}
			}
			else if(Units.Length2.GreaterThanOrEqual(calculatedTableWidth, totalColWidth) && Units.Length2.GreaterThan(totalColWidth, x))
			{
				FormatOverflowingColumns(x);
			}
		}

		/// <summary>
		/// Gives each column the larger of its unbreakable width and its percentage width. A column
		/// whose value reaches its non-zero fixed width keeps that value, and the fixed widths of
		/// the other columns are summed. x is reduced by every column's value, and the remainder
		/// (possibly negative) goes to columns still at zero, in proportion to their fixed widths.
		/// Example: x 200, column A has value 120 and fixed width 100, column B has value 50 and
		/// fixed width 150. A gets 120, x becomes 30, and B gets 50 + 30 = 80.
		/// </summary>
		private void FormatOverflowingColumns(Units.Length2 x)
		{
			Units.Length2[] selMaxWidth=new Units.Length2[columnWidths.Length];
			Units.Length2 calcTotColWidth=Units.Length2.Zero;
			int undefinedColumnW=0;

			for(int colCount=0; colCount < ColumnCount; ++colCount)
			{
				Units.Length2 maxContentWidth=GetMaxNonBreakableWidth(colCount);
		
				if(Units.Length2.GreaterThan(maxContentWidth, selMaxWidth[colCount]))
					selMaxWidth[colCount]=maxContentWidth;
			}

			if(percentageColumnWidths!=null)
			{
				for(int colCount=0; colCount < ColumnCount; ++colCount)
				{
					if(Units.Length2.LessThan(selMaxWidth[colCount], percentageColumnWidths[colCount]))
						selMaxWidth[colCount]=percentageColumnWidths[colCount];
				}
			}

			for(int colCount=0; colCount < selMaxWidth.Length; ++colCount)
			{
				if(Units.Length2.GreaterThanOrEqual(selMaxWidth[colCount], AssignedWidth[colCount]) && Units.Length2.NotEqual(AssignedWidth[colCount], Units.Length2.Zero))
				{
					columnWidths[colCount]=selMaxWidth[colCount];
					++undefinedColumnW;
				}
				else
				{
					calcTotColWidth=Units.Length2.Add(calcTotColWidth, AssignedWidth[colCount]);
				}

				x=Units.Length2.Subtract(x, selMaxWidth[colCount]);
			}

			if(undefinedColumnW<columnWidths.Length)
			{
				for(int colCount=0; colCount < columnWidths.Length; ++colCount)
				{
					if(Units.Length2.Equal(columnWidths[colCount], Units.Length2.Zero))
					{
						float percentageWidth=(float)Units.Length2.FromSingle(AssignedWidth[colCount])*(100/ (float)Units.Length2.FromSingle(calcTotColWidth));
				
						columnWidths[colCount]=Units.Length2.Add(selMaxWidth[colCount], Units.Length2.FromSingle(((float)Units.Length2.FromSingle(x)*(percentageWidth/100))));
					}
				}
			}
		}

		
		private Units.Length2 SumColumnWidths(Units.Length2[] calcCoulmnWidth)
		{
			Units.Length2 totWidth=Units.Length2.Zero; 
			for(int colCount=0; colCount < calcCoulmnWidth.Length; ++colCount)
				totWidth=Units.Length2.Add(totWidth, calcCoulmnWidth[colCount]);
			
			return totWidth;
		}

		/// <summary>
		/// Base width per column: the percentage width if there is one, else the fixed width when
		/// it exceeds the minimum, else the minimum.
		/// </summary>
		private Units.Length2[] GetCalculatedColumnWidths()
		{
			// calculate new column width
			Units.Length2[] calcColumnWidth=new Units.Length2[ColumnCount];
			for(int colCount=0; colCount<minColumnWidths.Length; ++colCount)
			{
				if(percentageColumnWidths!=null && Units.Length2.NotEqual(percentageColumnWidths[colCount], Units.Length2.Zero))
				{
					calcColumnWidth[colCount]=percentageColumnWidths[colCount];
				}
				else if(Units.Length2.NotEqual(assignedColumnWidths[colCount], Units.Length2.Zero) && Units.Length2.GreaterThan(assignedColumnWidths[colCount], minColumnWidths[colCount]))
				{
					calcColumnWidth[colCount]=assignedColumnWidths[colCount];
				}
				else
				{
					calcColumnWidth[colCount]=minColumnWidths[colCount];
				}
			}

			return calcColumnWidth;
		}

		private Units.Length2 SumMaxWidths(Units.Length2[] calcMaxWidth)
		{
			// calculate available width
			Units.Length2 availableWith=Units.Length2.Zero; 
			for(int colCount=0; colCount < calcMaxWidth.Length; ++colCount)
				availableWith=Units.Length2.Add(availableWith, calcMaxWidth[colCount]);

			return availableWith;
		}

		/// <summary>
		/// Preferred width per column. A percentage column takes the larger of its percentage width
		/// and its content maximum. A fixed column takes its fixed width even when that is below
		/// its content maximum. Any other column takes its content maximum.
		/// </summary>
		private Units.Length2[] GetCalculatedMaxWidths()
		{
			Units.Length2[] calculatedMaxWidth=new Units.Length2[ColumnCount];
			for(int colCount=0; colCount < maxColumnWidths.Length; ++colCount)
			{
				if(percentageColumnWidths!=null && Units.Length2.NotEqual(percentageColumnWidths[colCount], Units.Length2.Zero))
				{
					if(Units.Length2.GreaterThan(percentageColumnWidths[colCount], maxColumnWidths[colCount]))
						calculatedMaxWidth[colCount]=percentageColumnWidths[colCount];
					else 
						calculatedMaxWidth[colCount]=maxColumnWidths[colCount];
				}
				else if(Units.Length2.NotEqual(assignedColumnWidths[colCount], Units.Length2.Zero))
				{
					calculatedMaxWidth[colCount]=assignedColumnWidths[colCount];
				}
				else
				{
					calculatedMaxWidth[colCount]=maxColumnWidths[colCount];
				}
			}
			
			return calculatedMaxWidth;
		}

		/// <summary>
		/// A column counts once even when it has both a fixed and a percentage width.
		/// </summary>
		private int CountAssignedColumns()
		{
			int assignedPercentageCount=0;

			for(int colCount=0; colCount < assignedColumnWidths.Length; ++colCount)
			{
				if(Units.Length2.NotEqual(assignedColumnWidths[colCount], Units.Length2.Zero) || (percentageColumnWidths!=null && Units.Length2.NotEqual(percentageColumnWidths[colCount], Units.Length2.Zero)))
					++assignedPercentageCount;
			}
			
			return assignedPercentageCount;
		}

		#endregion

		#region Common functions for format function

		/// <summary>
		/// Rebuilds the min, max and fixed arrays for every column. Percentages are converted only
		/// after the minimums exist, because ComputePercentageWidths reads the minimums of
		/// non-percentage columns.
		/// </summary>
		private void AssignColumnLimits(Units.Length2 available)
		{
			minColumnWidths=new Units.Length2[ColumnCount];
			maxColumnWidths=new Units.Length2[ColumnCount];
			assignedColumnWidths=new Units.Length2[ColumnCount];

			//Assign  min and max nonbreakable widths for columns(either where width is not assigned or width assigned is less then MNBW).
			for(int colCount=0; colCount<ColumnCount; ++colCount)
			{
				minColumnWidths[colCount]=GetMaxNonBreakableWidth(colCount);
				maxColumnWidths[colCount]=GetMaxContentWidth(colCount);
				assignedColumnWidths[colCount]=GetAssignedColumnWidth(colCount);
			}
			
			if(AssignedPercentageWidth!=null)
			{
				ComputePercentageWidths(available);

				for(int colCount=0; colCount<ColumnCount; ++colCount)
				{
					if(Units.Length2.LessThan(minColumnWidths[colCount], percentageColumnWidths[colCount]))
						minColumnWidths[colCount]=percentageColumnWidths[colCount];
				}
			}
		}

		/// <summary>
		/// For each row, sums the column minimums over as many columns as that row has cells, null
		/// cells included. A null row gives zero, and only the largest row total is used later.
		/// </summary>
		private Units.Length2[] GetRowMinWidths()
		{
			Units.Length2[] totMaxNonBreakableWidth=new Units.Length2[rows.Length];
			for(int rowCount=0; rowCount<rows.Length; ++rowCount)
			{	
				if(rows[rowCount]!=null)
				{
					for(int colCount=0; colCount<rows[rowCount].Length; ++colCount)
					{
						totMaxNonBreakableWidth[rowCount]=Units.Length2.Add(totMaxNonBreakableWidth[rowCount], minColumnWidths[colCount]);
					}
				}
			}
			return totMaxNonBreakableWidth;
		}

		/// <summary>
		/// Same as GetRowMinWidths but over column maximums.
		/// </summary>
		private Units.Length2[] GetRowMaxWidths()
		{
			Units.Length2[] totMaxContentWidth=new Units.Length2[rows.Length];
			for(int rowCount=0; rowCount<rows.Length; ++rowCount)
			{	
				if(rows[rowCount]!=null)
				{
					for(int colCount=0; colCount<rows[rowCount].Length; ++colCount)
					{
						totMaxContentWidth[rowCount]=Units.Length2.Add(totMaxContentWidth[rowCount], maxColumnWidths[colCount]);
					}
				}
			}
			
			return totMaxContentWidth;
		}

		/// <summary>
		/// Returns the largest entry; an empty array or one with no positive entry gives zero.
		/// </summary>
		private Units.Length2 GetLargest (Units.Length2[] totMaxWidth)
		{
			Units.Length2 maxWidth=Units.Length2.Zero;
			for(int rowCount=0; rowCount<totMaxWidth.Length; ++rowCount)
			{
				if(Units.Length2.LessThan(maxWidth, totMaxWidth[rowCount]))
				{
					maxWidth=totMaxWidth[rowCount];
				}
			}
			return maxWidth;
		}

		/// <summary>
		/// Largest maximum content width among non-null cells of this column whose ColSpan is 1;
		/// spanning cells are left out here.
		/// </summary>
		private Units.Length2 GetMaxContentWidth(int ColCount)
		{
			Units.Length2 maxContentWidth=Units.Length2.Zero;
			for(int rowCount=0; rowCount<rows.Length; ++rowCount)
			{
				if(rows[rowCount]!=null && (ColCount<rows[rowCount].Length) && (rows[rowCount][ColCount]!=null) && ((rows[rowCount][ColCount].Styles as TextStyle).ColSpan==1) && Units.Length2.GreaterThan(rows[rowCount][ColCount].MaximumContentWidth, maxContentWidth))
				{
					maxContentWidth=rows[rowCount][ColCount].MaximumContentWidth;
				}
			}
			
			return maxContentWidth;
		}

		/// <summary>
		/// Returns the cell's unbreakable width, raised to the fixed width if that is larger, or
		/// zero when the column has no fixed width. The GreaterThanOrEqual test picks cells not wider than the
		/// current value.
		/// </summary>
		private Units.Length2 GetAssignedColumnWidth(int ColCount)
		{
			Units.Length2 maxNonBreakableWidth=Units.Length2.Zero;
			for(int rowCount=0; rowCount<rows.Length; ++rowCount)
			{
				// A cell counts when its unbreakable width is at least the running value, and that
				// value may already have been raised to the fixed width. Each counting cell sets
				// the value to the larger of its width and the fixed width, or to zero when the
				// column has no fixed width. Example: fixed width 80 with cells of 50 and then 90
				// gives 80 after the first cell and 90 after the second.
				if(rows[rowCount]!=null && ColCount<rows[rowCount].Length && (rows[rowCount][ColCount]!=null) && ((rows[rowCount][ColCount].Styles as TextStyle).ColSpan==1) && Units.Length2.GreaterThanOrEqual(rows[rowCount][ColCount].MaxNonBreakableContentWidth, maxNonBreakableWidth))
				{
					maxNonBreakableWidth=rows[rowCount][ColCount].MaxNonBreakableContentWidth; 
					if(Units.Length2.NotEqual(AssignedWidth[ColCount], Units.Length2.Zero))
					{
						if(Units.Length2.LessThan(maxNonBreakableWidth, AssignedWidth[ColCount]))
							maxNonBreakableWidth=AssignedWidth[ColCount];
					}
					else
					{
						maxNonBreakableWidth=Units.Length2.Zero;
					}
				}
			}

			return maxNonBreakableWidth;
		}

		/// <summary>
		/// Largest unbreakable width among non-null, single-span cells of this column.
		/// </summary>
		private Units.Length2 GetMaxNonBreakableWidth(int ColCount)
		{
			Units.Length2 maxContentWidth=Units.Length2.Zero;
			int titleColSpan=0;
			for(int rowCount=0; rowCount<rows.Length; ++rowCount)
			{
				if(rows[rowCount]!=null && ColCount<rows[rowCount].Length && (rows[rowCount][ColCount]!=null) && ((rows[rowCount][ColCount].Styles as TextStyle).ColSpan==1))
				{
					titleColSpan=(rows[rowCount][ColCount].Styles as TextStyle).ColSpan;
					if(titleColSpan==1 || (titleColSpan!=ColumnCount && rowCount==0))
					{
						if(Units.Length2.GreaterThan(rows[rowCount][ColCount].MaxNonBreakableContentWidth, maxContentWidth))
						{
							maxContentWidth=rows[rowCount][ColCount].MaxNonBreakableContentWidth;
						}
					}
				}
			}

			return maxContentWidth;
		}

		/// <summary>
		/// Converts each percentage to a length of availableWidth. If these lengths plus the
		/// minimums of the non-percentage columns exceed availableWidth, they are cut to the room
		/// left. A single percentage column takes all of that room. With several, each but the last
		/// takes its percentage of the remaining room, and the last takes what is left. Example:
		/// available 500, other minimums 300, columns at 30% and 20% (150 + 100 exceeds the room of
		/// 200): the first gets 60 and the second gets the remaining 140.
		/// </summary>
		private void ComputePercentageWidths(Units.Length2 availableWidth)
		{
			percentageColumnWidths=new Units.Length2[ColumnCount];
			Units.Length2 totAvailableWidth=Units.Length2.Zero;

			for(int colCount=0; colCount<ColumnCount; ++colCount)
			{
				if(AssignedPercentageWidth[colCount]==null)
					totAvailableWidth=Units.Length2.Add(totAvailableWidth, minColumnWidths[colCount]);
			}
		
			Units.Length2 diffWidth=Units.Length2.Subtract(availableWidth, totAvailableWidth);
			Units.Length2 totPercentageWidth=Units.Length2.Zero;
			int countAssignedPercentageWidth=0;
			int percentageIndex=-1;

			for(int colCount=0; colCount<ColumnCount; ++colCount)
			{
				if(AssignedPercentageWidth[colCount]!=null)
				{
					percentageColumnWidths[colCount]=Units.Length2.FromSingle(((float)Units.Length2.FromSingle(AssignedPercentageWidth[colCount].Length))*(((float)Units.Length2.FromSingle(availableWidth))/100F));
					totPercentageWidth=Units.Length2.Add(totPercentageWidth, percentageColumnWidths[colCount]);
					++countAssignedPercentageWidth;
					percentageIndex=colCount;
				}
			}

			percentageColumnCount=countAssignedPercentageWidth;
			if(Units.Length2.GreaterThan(Units.Length2.Add(totPercentageWidth, totAvailableWidth), availableWidth))
			{
				if(countAssignedPercentageWidth==1)
				{
					percentageColumnWidths[percentageIndex]=diffWidth;
				}
				else
				{
					int counter=1;
					for(int colCount=0; colCount<ColumnCount; ++colCount)
					{
						if(AssignedPercentageWidth[colCount]!=null)
						{
							if(counter==countAssignedPercentageWidth)
							{
								percentageColumnWidths[colCount]=diffWidth;
							}
							else
							{
								percentageColumnWidths[colCount]=Units.Length2.FromSingle(((float)Units.Length2.FromSingle(AssignedPercentageWidth[colCount].Length))*(((float)Units.Length2.FromSingle(diffWidth))/100F));
							}
					
							diffWidth=Units.Length2.Subtract(diffWidth, percentageColumnWidths[colCount]);
							++counter;
						}
					}
				}					
			}
		}

		/// <summary>
		/// Walks each row and jumps over the columns a spanning cell covers. Each spanning cell is
		/// passed on together with the number of its spanned columns that have a fixed width,
		/// counted only up to the end of the array.
		/// </summary>
		private void AdjustForColSpans()
		{
			for(int rowCount=0; rowCount<rows.Length; ++rowCount)
			{
				if(rows[rowCount]!=null)
				{
					int colCount=0;
					while(colCount < ColumnCount && colCount < rows[rowCount].Length)
					{
						LayoutElement element=rows[rowCount][colCount];
						if(element!=null)
						{
							int colSpan=(element.Styles as TextStyle).ColSpan;
							if(colSpan>1)
							{
								int undefinedWidthColSpan=0;
								for(int index=colCount; index<(colCount+colSpan) && index<assignedColumnWidths.Length; ++index)
									if(Units.Length2.NotEqual(assignedColumnWidths[index], Units.Length2.Zero))
										++undefinedWidthColSpan;

								AdjustColSpanElement(element, colSpan, colCount, undefinedWidthColSpan);
								colCount=colCount+colSpan;
							}
							else
							{
								++colCount;
							}
						}
						else
						{
							++colCount;
						}
					}
				}
			}
		}

		/// <summary>
		/// When a spanning cell's unbreakable or content width exceeds the sum over its columns,
		/// the excess is divided and added to those columns. If none or all of the spanned columns
		/// are fixed, the divisor is colSpan and columns without a percentage get the share.
		/// Otherwise the divisor is the number of free columns, and only those columns get it.
		/// Example: span 3 with one fixed column and an excess of 60: each of the two free columns
		/// gets 30.
		/// </summary>
		private void AdjustColSpanElement(LayoutElement element, int colSpan, int colCount, int undefinedWidthColSpan)
		{
			Units.Length2 maxNonBreakableWidth=element.MaxNonBreakableContentWidth;
			Units.Length2 maxContentWidth=element.MaximumContentWidth;
			Units.Length2 totMnbw=Units.Length2.Zero;
			Units.Length2 totMxw=Units.Length2.Zero;
			
			int divisionFactor=colSpan;
			bool colSpanWithoutAssignedWidth=true;
			if(undefinedWidthColSpan!=colSpan)
			{
				divisionFactor=colSpan-undefinedWidthColSpan;
				if(undefinedWidthColSpan!=0)
					colSpanWithoutAssignedWidth=false;
			}

			for(int colC=colCount; colC<colCount+colSpan && colC<minColumnWidths.Length; ++colC)
			{
				totMnbw=Units.Length2.Add(totMnbw, minColumnWidths[colC]);
				totMxw=Units.Length2.Add(totMxw, maxColumnWidths[colC]);
			}

			if(Units.Length2.LessThan(totMnbw, maxNonBreakableWidth))
			{
				Units.Length2 diffNbw=Units.Length2.Divide((Units.Length2.Subtract(maxNonBreakableWidth, totMnbw)), divisionFactor);
				SpreadNonBreakableWidth(colSpanWithoutAssignedWidth, diffNbw, colSpan, colCount);
			}

			if(Units.Length2.LessThan(totMxw, maxContentWidth))
			{
				Units.Length2 diffMw=Units.Length2.Divide(Units.Length2.Subtract(maxContentWidth, totMxw), divisionFactor);
				SpreadContentWidth(colSpanWithoutAssignedWidth, diffMw, colSpan, colCount);
			}
		}
		
		private void SpreadNonBreakableWidth(bool colSpanWithoutAssignedWidth, Units.Length2 diffNbw, int colSpan, int colCount)
		{
			if(colSpanWithoutAssignedWidth)
			{
				for(int colC=colCount; colC<colCount+colSpan; ++colC)
				{
					if(AssignedPercentageWidth[colC]==null)
						minColumnWidths[colC]=Units.Length2.Add(minColumnWidths[colC], diffNbw);
				}
			}
			else
			{
				for(int colC=colCount; colC<colCount+colSpan; ++colC)
				{
					if(Units.Length2.Equal(assignedColumnWidths[colC], Units.Length2.Zero))
						minColumnWidths[colC]=Units.Length2.Add(minColumnWidths[colC], diffNbw);
				}
			}
		}

		private void SpreadContentWidth(bool colSpanWithoutAssignedWidth, Units.Length2 diffMw, int colSpan, int colCount)
		{
			if(colSpanWithoutAssignedWidth)
			{
				for(int colC=colCount; colC<colCount+colSpan; ++colC)
				{
					if(AssignedPercentageWidth[colC]==null)
						maxColumnWidths[colC]=Units.Length2.Add(maxColumnWidths[colC], diffMw);
				}
			}
			else
			{
				for(int colC=colCount; colC<colCount+colSpan; ++colC)
				{
					if(Units.Length2.Equal(assignedColumnWidths[colC], Units.Length2.Zero))
						maxColumnWidths[colC]=Units.Length2.Add(maxColumnWidths[colC], diffMw);
				}
			}
		}
		#endregion

		#region Calculate at runtime

		/// <summary>
		/// FormatColumns allocates a fresh columnWidths array on each call, and that array,
		/// possibly stretched, is what this method returns.
		/// </summary>
		internal override Units.Length2[] ComputeColumnWidths()
		{
			Units.Length2 availableWidth=Units.Length2.Zero;

			if(TableWidth==null)
			{
				availableWidth = AvailableWidth;
				// DeductableValue is subtracted only from AvailableWidth; an explicit TableWidth
				// is used unchanged.
				availableWidth=Units.Length2.Subtract(availableWidth, DeductableValue);
			}
			else
			{
				availableWidth=TableWidth.Value;
			}
			
			int assignedPercentageCount=FormatColumns(availableWidth);
				
			Units.Length2 totFormatedColumnWidth=Units.Length2.Zero;


			foreach(Units.Length2 width in columnWidths)
				totFormatedColumnWidth=Units.Length2.Add(totFormatedColumnWidth, width);

			
			// Stretching is attempted whenever an explicit TableWidth is set. Without one, it is
			// attempted only when the preferred width is non-zero and below the target and the
			// formatted columns fall short of the preferred width.
			if(TableWidth!=null || (Units.Length2.NotEqual(calculatedTableWidth, Units.Length2.Zero) && Units.Length2.LessThan(calculatedTableWidth, availableWidth) && Units.Length2.LessThan(totFormatedColumnWidth, calculatedTableWidth)))
				FitColumnsToWidth(availableWidth, assignedPercentageCount);

			return columnWidths;
		}
	
		#endregion
	}
}
