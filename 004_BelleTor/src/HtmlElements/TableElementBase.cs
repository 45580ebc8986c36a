using System;
using System.Diagnostics;

using Styling = App.Html.Styling;

namespace HtmlElements
{
	/// <summary>
	/// Shared table logic: counting columns across row spans and column spans, limiting row spans
	/// to the rows that exist, and merging the borders of adjacent boxes.
	/// </summary>
	internal  abstract class TableElementBase : HtmlLayoutNode
	{
		private Styling.BorderDeclaration parentBorder;
		private Styling.PaddingArrayRule parentPadding;
		private bool colGroupContent;
		private int tableIndex;
		private int rowIndex;
		private int nextRowIndex;
		private int columnCount;
		private int columnIndex;
		private Layout.TableStyleSet parentTableStyle;
		
		
		/// <summary>
		/// To initialize a new instance of ContainerLayoutElement class.
		/// </summary>
		/// <returns>
		/// Returns an instance of ContainerLayoutElement class.
		/// </returns>		 				
		internal  TableElementBase() 
		{} 
		
		
		/// <summary>
		/// To initialize a new instance of ContainerLayoutElement class.
		/// </summary>
		/// <param name="tagList">
		/// tagList is the tag list instance containing the tag details for the corresponding
		/// class.
		/// </param>
		/// <returns>
		/// Returns an instance of ContainerLayoutElement class.
		/// </returns>		 
		internal TableElementBase( ElementList2 tagList )
		{
			TagList = tagList;
		}

		
		/// <summary>
		/// Gets or sets the flag which contains whether there is a 
		/// 'tr' or 'td' or 'th' tags inside in the table tag.
		/// </summary>
		/// <value>
		/// true if 'tr' or 'td' or 'th' tags are present inside the table. else false.
		/// </value>
		internal bool ColGroupContent
		{ 
			[DebuggerHidden, DebuggerStepThrough] get { return colGroupContent; } 
			[DebuggerHidden, DebuggerStepThrough] set { colGroupContent = value; } 
		}
		

		/// <summary>
		/// Gets or sets the current table index. This is used only by table tags.
		/// </summary>
		/// <value>
		/// An integer specifying the current table number in the PDF.
		/// </value>
		internal int TableIndex 
		{ 
			[DebuggerHidden, DebuggerStepThrough] get { return tableIndex; } 
			[DebuggerHidden, DebuggerStepThrough] set { tableIndex = value; } 
		}
		
		

		/// <summary>
		/// Gets or sets the current row index. This is used only by row and cell tags.
		/// </summary>
		/// <value>
		/// An integer specifying the current row index in the PDF.
		/// </value>
		internal int RowIndex 
		{
			[DebuggerHidden, DebuggerStepThrough] get { return rowIndex; }
			[DebuggerHidden, DebuggerStepThrough] set { rowIndex = value; }
		}
				
				
		/// <summary>
		/// Gets or sets the current column index. This is used only by table cell tags.
		/// </summary>
		/// <value>
		/// An integer specifying the current column index in the PDF.
		/// </value>
		internal int ColumnIndex 
		{ 
			[DebuggerHidden, DebuggerStepThrough] get { return columnIndex; } 
			[DebuggerHidden, DebuggerStepThrough] set { columnIndex = value; } 
		}
		
				
		/// <summary>
		/// Gets or sets the next row index. This is used only by table tags.
		/// </summary>
		/// <value>
		/// An integer specifying the next row index in the PDF.
		/// </value>
		internal int NextRowIndex 
		{ 
			[DebuggerHidden, DebuggerStepThrough] get { return nextRowIndex; } 
			[DebuggerHidden, DebuggerStepThrough] set { nextRowIndex = value; } 
		}
		
		
		/// <summary>
		/// Gets the column count of the current table.
		/// </summary>
		/// <value>
		/// An int specifying the number of columns for the current table.
		/// </value>
		internal int ColumnCount 
		{ 
			[DebuggerHidden, DebuggerStepThrough] get { return columnCount; } 
		}
		
		
		/// <summary>
		/// Gets or sets the parent layout element's table style.
		/// </summary>
		/// <value>
		/// An TableStyle instance containing the parent layout element's table style.
		/// </value>
		internal Layout.TableStyleSet ParentTableStyle 
		{						 
			[DebuggerHidden, DebuggerStepThrough] get { return parentTableStyle; }
			[DebuggerHidden, DebuggerStepThrough] set { parentTableStyle = value; }
		}		

		
		/// <summary>
		/// Gets or sets the parent element's Border instance.
		/// </summary>
		/// <value>
		/// An Border instance containing the parent element's border details.
		/// </value>
		internal Styling.BorderDeclaration ParentBorder
		{
			[DebuggerHidden, DebuggerStepThrough] get { return parentBorder; }
			[DebuggerHidden, DebuggerStepThrough] set { parentBorder = value; }
		}
		
		
		/// <summary>
		/// Gets or sets the parent element's Padding instance.
		/// </summary>
		/// <value>
		/// An Padding instance containing the parent element's padding details.
		/// </value>
		internal Styling.PaddingArrayRule ParentPadding
		{
			[DebuggerHidden, DebuggerStepThrough] get { return parentPadding; }
			[DebuggerHidden, DebuggerStepThrough] set { parentPadding = value; }
		}
		
		
		/// <summary>
		/// Calculates the maximum column count for the specified LineList instance.
		/// </summary>
		/// <param name="lines">
		/// A LineList containing the collection of lines
		/// containing the layout elements.
		/// </param>
		/// <returns>
		/// An int specifying the maximum number of columns in the LineList instance.
		/// </returns>
		internal int CountColumns( Layout.LineList lines )
		{
			// Makes one slot row per line. A slot row stays null until a row element fills it.
			TableSlot[][] slots = new TableSlot[lines.LineCount][];

			return CountSlotColumns( lines, slots );
		}


		/// <summary>
		/// Calculates the maximum column count for the specified LineList instance.
		/// </summary>
		/// <param name="lines">
		/// A LineList containing the collection of lines
		/// containing the layout elements.
		/// </param>
		/// <param name="slots">
		/// The slot grid that is filled for each row of cells.
		/// </param>
		/// <returns>
		/// An int specifying the maximum number of columns in the LineList instance.
		/// </returns>
		private int CountSlotColumns( Layout.LineList lines, TableSlot[][] slots )
		{
			// Header, group and footer boxes report their own column counts, and only the last one
			// of each kind is kept. The number of rows is taken from the slot grid.
			Layout.LineNode node = lines.Head;
			
			int headerColumns=0;
			int groupColumns=0;
			int footerColumns=0;
			int row=0;

			while(node!=null && node.Line != null)
			{
				for(Layout.ElementNode item = node.Line.Elements.Head;
					item!=null && item.Element!= null;
					item = item.Next)
				{
					Layout.BoxLayoutElement box = (Layout.BoxLayoutElement) item.Element;

					switch(box.Id)
					{
						case 889490394:
	
							headerColumns = ((Layout.TableHeaderElement) box).ColumnCount;
							break;

						case 718642778:
	
							groupColumns = ((Layout.TableElement3) box).ColumnCount;
							break;

						case 442866842:

							footerColumns = ((Layout.TableFooterElement) box).ColumnCount;
							break;

						// This case handles a row. The first row to reach an index sizes its slot
						// row from the sum of its column spans. If an earlier rowspan already
						// created that row, the fill starts after its existing slots.
						case 1946:
						
							if(box.Lines != null)
							{
								int spanTotal = SumColSpans(box.Lines.Head.Line);

								int start = 0;

								if(slots[row]==null)
								{
									slots[row] = new TableSlot[ spanTotal ];
								}
								else
								{
									start = slots[row].Length;
								}

								FillCellSlots( box.Lines, slots, row, start );

								row++;	
							}
							break;
					}
				}
				node = node.Next;
			}
			
			int maxColumns = headerColumns;
			if(maxColumns<groupColumns)
			{
				maxColumns=groupColumns;
			}
			if(maxColumns<footerColumns)
			{
				maxColumns=footerColumns;
			}
			// Without rows the largest section count is returned. Otherwise the widest filled slot
			// row is returned, and it is never smaller than that count.
			if(row>0)
			{
				return MaxSlotCount( slots, maxColumns );
			}
			else
			{
				return maxColumns;
			}
		}
		

		/// <summary>
		/// Marks one slot for each grid cell that a cell covers. The cursor moves across by the
		/// column span, and rowspan slots are placed in the rows below, at the cell's starting
		/// column only.
		/// </summary>
		private void FillCellSlots( Layout.LineList lines, TableSlot[][] slots, int row, int start)
		{
			Layout.LineNode node = lines.Head;

			int column = start;

			while( node!=null && node.Line != null )
			{
				for(Layout.ElementNode item = node.Line.Elements.Head;
					item!=null && item.Element!= null;
					item = item.Next)
				{
					Layout.BoxLayoutElement box = (Layout.BoxLayoutElement) item.Element;
					switch(box.Id)
					{
						case 3034:
						case 3418:
				
							int rowSpan,colSpan;
				
							rowSpan = ((Layout.TextStyle)box.Styles).RowSpan;
							colSpan = ((Layout.TextStyle)box.Styles).ColSpan;

							TableSlot slot = new TableSlot();

							if( slots[row].Length <= column )
							{
								slots[row] = GrowSlots( slots[row] );
							}

							slots[row][column] = slot;

							if( rowSpan > 1 )
							{
								// The rowspan stops at the last allocated row, so a span that runs
								// past the table end cannot index outside the grid.
								for( int next = row+1; next < row+rowSpan && next < slots.Length; next++ )
								{
									slot = new TableSlot();

									if( slots[next] == null )
									{
										slots[next] = new TableSlot[1];
									}

									// Grows the lower row until the column fits. That row may have
									// been created with one slot by an earlier rowspan.
									while( slots[next].Length <= column )
									{
										slots[next] = GrowSlots( slots[next] );
									}

									slots[next][column] = slot;
								}
							}
				
							column++;
				
							if(colSpan>1)
							{
								// Turns colSpan into the end column, which is not filled. For
								// example, a cell at column 2 with span 3: column is 3 after the
								// increment, the end is 5, and slots 3 and 4 are filled.
								colSpan = column + colSpan - 1;
								for( ;column<colSpan;column++ )
								{
									slot = new TableSlot();
									if( slots[row].Length == column )
									{
										slots[row] = GrowSlots( slots[row] );
									}

									slots[row][column] = slot;
								}
							}
							break;
					}
				}
				node = node.Next;
			}
		}

		
		/// <summary>
		/// Calculates the column count from the specified line.
		/// </summary>
		/// <param name="line">
		/// line represents the current line from where we have to calculate the column count.
		/// </param>
		/// <returns>
		/// Returns int specifying the sum of the column spans of the elements in the specified line.
		/// </returns> 
		private int SumColSpans( Layout.LayoutLine line )
		{
			int total = 0;
			int span = 0;
			if(line != null)
			{
				for(Layout.ElementNode item = line.Elements.Head;
					item!=null && item.Element!= null;
					item = item.Next)
				{
					// No minimum is applied here, so a zero or negative span lowers the total and
					// the slot row starts smaller, growing as cells are placed.
					span = ((Layout.TextStyle)item.Element.Styles).ColSpan;
					total += span;
				}
			}
			return total;
		}

		
		private int MaxSlotCount( TableSlot[][] slots, int maxColumns )
		{
			// Counts the non-null slots in each row. Gaps left by spans jumping ahead do not count
			// toward the width.
			for( int row=0;row<slots.Length;row++ )
			{
				int count = 0;
				if(slots[row] != null)
				{
					for( int column=0;column<slots[row].Length;column++ )
					{
						if( slots[row][column] != null )
						{
							count++;
						}
					}
					if(maxColumns<count)
					{
						maxColumns = count;
					}
				}
			}
			return maxColumns;
		}


		/// <summary>
		/// Grows the array by exactly one slot for each call and copies the old slots across.
		/// </summary>
		private TableSlot[] GrowSlots( TableSlot[] slots )
		{
			TableSlot[] grown = new TableSlot[ slots.Length + 1];
			Array.Copy( slots, 0, grown, 0, slots.Length );
			slots = grown;
			return slots;
		}


		/// <summary>
		/// Only the first line of the row is checked. Any span larger than maxRows is cut down to
		/// maxRows.
		/// </summary>
		private void ClampRowSpans( int maxRows, Layout.LineList lines )
		{
			if(lines != null && lines.Head != null)
			{
				Layout.LayoutLine line=lines.Head.Line;
				
				if(line!=null)
				{
					for(Layout.ElementNode item = line.Elements.Head;
						item!=null && item.Element!=null;
						item = item.Next)
					{
						if(((Layout.TextStyle)item.Element.Styles).RowSpan > maxRows)
						{
							((Layout.TextStyle)item.Element.Styles).RowSpan = maxRows;
						}
					}
				}
			}
		}
		

		/// <summary>
		/// Limits each row's spans to the rows left, counted from that row to the end of the list.
		/// For example, with 4 lines the first row is limited to 4, the second to 3, and so on.
		/// Header, group and footer sections are handled recursively with their own row counts.
		/// </summary>
		internal void ClampNestedRowSpans( Layout.LineList lines )
		{
			if(lines!=null)
			{
				Layout.LineNode node = lines.Head;

				int remainingRows = lines.LineCount;

				while(node != null && node.Line != null)
				{
					for(Layout.ElementNode item = node.Line.Elements.Head; item!=null && item.Element != null;item = item.Next)
					{
						Layout.BoxLayoutElement box = (Layout.BoxLayoutElement)item.Element;

						switch(box.Id)
						{
							case 442866842:
							case 718642778:
							case 889490394:
		
								ClampNestedRowSpans(box.Lines);

								break;

							case 1946:

								ClampRowSpans( remainingRows, box.Lines );
								remainingRows--;
								break;
						}
					}
					node = node.Next;
				}
			}
		}


		/// <summary>
		/// Left and right are always merged. Top and bottom are merged only when the caller asks
		/// for them.
		/// </summary>
		internal void CollapseBorders( Layout.LayoutElement element, Layout.LayoutElement other, bool collapseTop, bool collapseBottom )
		{
			CollapseLeftBorder( element, other);
			
			CollapseRightBorder( element, other);
			
			if(collapseTop == true)
			{
				CollapseTopBorder(element,other);
			}
			
			if (collapseBottom == true)
			{
				CollapseBottomBorder(element,other);
			}
		}
		

		internal void CollapseAllBorders( Layout.LayoutElement element, Layout.LayoutElement other)
		{
			CollapseLeftBorder(element,other);
			CollapseRightBorder(element,other);
			CollapseTopBorder(element,other);
			CollapseBottomBorder(element,other);
		}
		
		
		/// <summary>
		/// Cells on the outer edge merge with the table border on that side. Top is always merged.
		/// The bottom test holds only for a rowspan of 1, whatever the row index.
		/// </summary>
		internal void CollapseTableBorders( Layout.BoxLayoutElement table, int columnCount )
		{
			if(table.Lines!=null)
			{
				Layout.LineNode node = table.Lines.Head;
			
				Layout.ElementNode item = null;
			
				while(node!=null && node.Line != null)
				{
					item = node.Line.Elements.Head;
				
					int index = 0;

					while(item!=null && item.Element != null)
					{
						Layout.TableCellElement cell = (Layout.TableCellElement)item.Element;
						
						if(cell.ColumnIndex == 0)
						{
							CollapseLeftBorder( cell, table );
						}
						
						CollapseTopBorder(cell,table);
						
						// The cell reaches the right edge when it starts in the last column or
						// when its column span ends there.
						if((cell.ColumnIndex == columnCount - 1)
							||((cell.ColumnIndex + ((Layout.TextStyle)cell.Styles).ColSpan - 1) == (columnCount - 1)))
						{
							CollapseRightBorder(cell,table);
						}

						if(cell.RowIndex == (cell.RowIndex + ((Layout.TextStyle)cell.Styles).RowSpan - 1))
						{
							CollapseBottomBorder(cell,table);
						}

						item = item.Next;
						
						index++;
					}
					node = node.Next;
				}
			}
		}
		
						
		/// <summary>
		/// A TablePermanent style on the other box wins outright: the element's width is set to
		/// zero and it takes that style. Otherwise the other border is copied when the widths
		/// compare true under LessThan, or under Equal together with a lower style enum value on the
		/// element. When neither box has a style, the width becomes zero.
		/// </summary>
		private void CollapseLeftBorder(Layout.LayoutElement element,Layout.LayoutElement other) 
		{ 
			if(other.BoxStyles.Border.LeftStyle == Styling.BorderStyleKind.Hidden) 
			{ 
				element.BoxStyles.Border.LeftWidth = Units.Length2.Zero;
				element.BoxStyles.Border.LeftStyle = Styling.BorderStyleKind.Hidden;
				return; 
			}
 
			if(element.BoxStyles.Border.LeftStyle != Styling.BorderStyleKind.None) 
			{ 
				if(Units.Length2.LessThan(element.BoxStyles.Border.LeftWidth, other.BoxStyles.Border.LeftWidth)) 
				{ 
					CopyLeftBorder(element,other);
				} 
				else if((Units.Length2.Equal(element.BoxStyles.Border.LeftWidth, other.BoxStyles.Border.LeftWidth)
					&& (element.BoxStyles.Border.LeftStyle < other.BoxStyles.Border.LeftStyle))) 
				{
					CopyLeftBorder(element,other);
				} 
			} 
			else 
			{ 
				if(other.BoxStyles.Border.LeftStyle != Styling.BorderStyleKind.None) 
				{ 
					CopyLeftBorder(element,other);
				} 
				else 
				{ 
					//Both the current element and the previous element's style is set to none, 
					//so set the width of the current element to 0 
					element.BoxStyles.Border.LeftWidth = Units.Length2.Zero; 
				} 
			} 
		} 

		private void CollapseRightBorder(Layout.LayoutElement element,Layout.LayoutElement other) 
		{ 
			if(other.BoxStyles.Border.RightStyle == Styling.BorderStyleKind.Hidden) 
			{ 
				element.BoxStyles.Border.RightWidth = Units.Length2.Zero;
				element.BoxStyles.Border.RightStyle = Styling.BorderStyleKind.Hidden;
				return; 
			}
			
			if(element.BoxStyles.Border.RightStyle != Styling.BorderStyleKind.None) 
			{ 
				if(Units.Length2.LessThan(element.BoxStyles.Border.RightWidth, other.BoxStyles.Border.RightWidth)) 
				{ 
					CopyRightBorder(element,other);
				} 
				else if((Units.Length2.Equal(element.BoxStyles.Border.RightWidth, other.BoxStyles.Border.RightWidth) 
					&& (element.BoxStyles.Border.RightStyle < other.BoxStyles.Border.RightStyle))) 
				{
					CopyRightBorder(element,other);
				} 
			} 
			else 
			{ 
				if(other.BoxStyles.Border.RightStyle != Styling.BorderStyleKind.None) 
				{ 
					CopyRightBorder(element,other);
				} 
				else 
				{ 
					//Both the current element and the previous element's style is set to none, 
					//so set the width of the current element to 0 
					element.BoxStyles.Border.RightWidth = Units.Length2.Zero; 
				}  
			} 
		} 

		private void CollapseTopBorder(Layout.LayoutElement element,Layout.LayoutElement other) 
		{ 
			if(other.BoxStyles.Border.TopStyle == Styling.BorderStyleKind.Hidden) 
			{ 
				element.BoxStyles.Border.TopWidth = Units.Length2.Zero;
				element.BoxStyles.Border.TopStyle = Styling.BorderStyleKind.Hidden;
				return; 
			}
			
			if(element.BoxStyles.Border.TopStyle != Styling.BorderStyleKind.None) 
			{ 
				if(Units.Length2.LessThan(element.BoxStyles.Border.TopWidth, other.BoxStyles.Border.TopWidth)) 
				{ 
					CopyTopBorder(element,other);
				} 
				else if((Units.Length2.Equal(element.BoxStyles.Border.TopWidth, other.BoxStyles.Border.TopWidth) 
					&& (element.BoxStyles.Border.TopStyle < other.BoxStyles.Border.TopStyle))) 
				{
					CopyTopBorder(element,other);
				} 
			} 
			else 
			{ 
				if(other.BoxStyles.Border.TopStyle != Styling.BorderStyleKind.None) 
				{ 
					CopyTopBorder(element,other);
				} 
				else 
				{ 
					//Both the current element and the previous element's style is set to none, 
					//so set the width of the current element to 0 
					element.BoxStyles.Border.TopWidth = Units.Length2.Zero; 
				}  
			} 
		} 

		private void CollapseBottomBorder(Layout.LayoutElement element,Layout.LayoutElement other) 
		{ 
			if(other.BoxStyles.Border.BottomStyle == Styling.BorderStyleKind.Hidden) 
			{ 
				element.BoxStyles.Border.BottomWidth = Units.Length2.Zero;
				element.BoxStyles.Border.BottomStyle = Styling.BorderStyleKind.Hidden;
				return; 
			}
			
			if(element.BoxStyles.Border.BottomStyle != Styling.BorderStyleKind.None) 
			{ 
				if(Units.Length2.LessThan(element.BoxStyles.Border.BottomWidth, other.BoxStyles.Border.BottomWidth)) 
				{ 
					CopyBottomBorder(element,other);
				} 
				else if((Units.Length2.Equal(element.BoxStyles.Border.BottomWidth, other.BoxStyles.Border.BottomWidth) 
					&& (element.BoxStyles.Border.BottomStyle < other.BoxStyles.Border.BottomStyle))) 
				{
					CopyBottomBorder(element,other);
				} 
			} 
			else 
			{ 
				if(other.BoxStyles.Border.BottomStyle != Styling.BorderStyleKind.None) 
				{ 
					CopyBottomBorder(element,other);
				} 
				else 
				{ 
					//Both the current element and the previous element's style is set to none, 
					//so set the width of the current element to 0 
					element.BoxStyles.Border.BottomWidth = Units.Length2.Zero; 
				}  
			}  
		}  
		
		
		/// <summary>
		/// Copies the width, style and colour. The border level is set one above the source's
		/// level.
		/// </summary>
		private void CopyLeftBorder(Layout.LayoutElement element,Layout.LayoutElement other)
		{
			element.BoxStyles.Border.LeftWidth  = other.BoxStyles.Border.LeftWidth;
			element.BoxStyles.Border.LeftStyle  = other.BoxStyles.Border.LeftStyle;
			element.BoxStyles.Border.LeftColor  = other.BoxStyles.Border.LeftColor;
			element.BoxStyles.Border.LeftBorderLevel = other.BoxStyles.Border.LeftBorderLevel+1;
		}	

		
		private void CopyRightBorder(Layout.LayoutElement element,Layout.LayoutElement other)
		{
			element.BoxStyles.Border.RightWidth  = other.BoxStyles.Border.RightWidth;
			element.BoxStyles.Border.RightStyle  = other.BoxStyles.Border.RightStyle;
			element.BoxStyles.Border.RightColor  = other.BoxStyles.Border.RightColor;
			element.BoxStyles.Border.RightBorderLevel = other.BoxStyles.Border.RightBorderLevel+1;
		}	

		
		private void CopyTopBorder(Layout.LayoutElement element,Layout.LayoutElement other)
		{
			element.BoxStyles.Border.TopWidth  = other.BoxStyles.Border.TopWidth;
			element.BoxStyles.Border.TopStyle  = other.BoxStyles.Border.TopStyle;
			element.BoxStyles.Border.TopColor  = other.BoxStyles.Border.TopColor;
			element.BoxStyles.Border.TopBorderLevel = other.BoxStyles.Border.TopBorderLevel+1;
		}	
		
		
		private void CopyBottomBorder(Layout.LayoutElement element,Layout.LayoutElement other)
		{
			element.BoxStyles.Border.BottomWidth  = other.BoxStyles.Border.BottomWidth;
			element.BoxStyles.Border.BottomStyle  = other.BoxStyles.Border.BottomStyle;
			element.BoxStyles.Border.BottomColor  = other.BoxStyles.Border.BottomColor;
			element.BoxStyles.Border.BottomBorderLevel = other.BoxStyles.Border.BottomBorderLevel+1;
		}			
	}
}
