/*
 * Keeps the ordered rows of one table layout and draws a slice of them, StartRow through EndRow of
 * the cursor, optionally preceded by repeated header rows. Every Add overload funnels into the
 * five-argument form, which hands the shared TableLayout to the new row and flags it for
 * recomputation, so TableData2 must be assigned first. When cell spacing is not positive and the
 * pass is not finalized, each row's cell borders are collected into vertical and horizontal
 * segment lists. Adjoining segments with matching color and style are then fused, the table's
 * outer border is folded in, and the result is stroked in batches. DrawRows serves untagged
 * output, while BeginTagging and DrawTable do the same work and also attach rows to a PDF
 * structure element.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Graphics.BelleTor;
using Core.BelleTor.IO;
using App.Tables;

namespace BelleTor.PageElements
{
    /// <summary>
    /// Indexable, enumerable list of TableRow objects bound to one TableLayout. It also carries two
    /// border-segment lists. Both lists are replaced at the start of DrawRows and DrawTable and are
    /// read by every merge step after that, so their contents only have meaning within a single
    /// drawing call.
    /// </summary>
    internal class RowCollection: IEnumerable
    {

        #region Class variables
        /// <summary>
        /// Rows in insertion order; the indexer and every row number used by the drawing methods
        /// are positions in this list.
        /// </summary>
        private List<TableRow> rows = new List<TableRow>();
        /// <summary>
        /// Layout that owns these rows, set through TableData2. Add passes it to each new row and
        /// writes flags on it, and the drawing code reads its row count, outer border widths,
        /// colors and header flag from here.
        /// </summary>
        private TableLayout tableData2;

        /// <summary>
        /// Vertical border segments of the current collecting pass. AddBorderVLinesType1 fills it,
        /// MergeVLinesType1/Type2 and DrawCluesHandling fuse entries, and NewDrawingMethod strokes
        /// it.
        /// </summary>
        private List<BorderLine> borderLinesV;
        /// <summary>
        /// Horizontal segments of the same pass. DrawCluesHandling also appends the outer left and
        /// right edges that it could not fuse, so by stroking time this list is not strictly
        /// horizontal.
        /// </summary>
        private List<BorderLine> borderLinesH;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an empty collection with no layout. TableData2 has to be assigned before Add or
        /// any drawing call, because both dereference the layout.
        /// </summary>
        internal RowCollection()
        {
        }
        #endregion



        #region Methods for adding rows to the collection

        /// <summary>
        /// Adds a new TableRow to the collection and returns it
        /// </summary>
        /// <returns>Returns a TableRow</returns>
        public TableRow Add()
        {
            // Overloads without a height pass 0.001f as the row height and null for every omitted
            // font, size or color argument; all of them end in the five-argument Add below.
            return Add(0.001f, null, null, null, null);
        }

        /// <summary>
        /// Adds a new TableRow to the collection and returns it
        /// </summary>
        /// <param name="height">The fixed height of the row</param>
        /// <returns>Returns a TableRow</returns>
        public TableRow Add(float height)
        {
            return Add(height, null, null, null, null);
        }

        /// <summary>
        /// Adds a new TableRow to the collection and returns it
        /// </summary>
        /// <param name="font">The default font of the row</param>
        /// <param name="fontSize">The default font size of the row</param>
        /// <returns>Returns a TableRow</returns>
        public TableRow Add(PdfFont font, float? fontSize)
        {
            return Add(0.001f, font, fontSize, null, null);
        }

        /// <summary>
        /// Adds a new TableRow to the collection and returns it
        /// </summary>
        /// <param name="height">The fixed height of the row</param>
        /// <param name="font">The default font of the row</param>
        /// <param name="fontSize">The default font size of the row</param>
        /// <returns>Returns a TableRow</returns>
        public TableRow Add(float height, PdfFont font, float? fontSize)
        {
            return Add(height, font, fontSize, null, null);
        }

        /// <summary>
        /// Adds a new TableRow to the collection and returns it
        /// </summary>
        /// <param name="font">The default font of the row</param>
        /// <param name="fontSize">The default font size of the row</param>
        /// <param name="textColor">The default text color of the row</param>
        /// <param name="backColor">The default background color of the row</param>
        /// <returns>Returns a TableRow</returns>
        public TableRow Add(PdfFont font, float? fontSize, Color2 textColor, Color2 backColor)
        {
            return Add(0.001f, font, fontSize, textColor, backColor);
        }

        /// <summary>
        /// Adds a new TableRow to the collection and returns it
        /// </summary>
        /// <param name="height">The fixed height of the row</param>
        /// <param name="font">The default font of the row</param>
        /// <param name="fontSize">The default font size of the row</param>
        /// <param name="textColor">The default text color of the row</param>
        /// <param name="backColor">The default background color of the row</param>
        /// <returns>Returns a TableRow</returns>
        public TableRow Add(float height, PdfFont font, float? fontSize, Color2 textColor, Color2 backColor)
        {
            // The row is built against the current layout before it is appended, so its index in
            // rows equals the Count from before the call.
            TableRow row2 = new TableRow(tableData2, height, font, fontSize, textColor, backColor);
            this.rows.Add(row2);
            // After every Add, CellPositionTableUpdate is set and CellStyles is cleared on the
            // shared layout, so anything derived from them reflects the new row. With no layout
            // assigned, this line dereferences null after the row has already been appended.
            tableData2.CellPositionTableUpdate = true;
            tableData2.CellStyles = null;
            return row2;

        }



        #endregion

        #region Methods for Drawing the Table

        /// <summary>
        /// Redraws the repeated header rows at the top of a continuation slice. Nothing is drawn on
        /// the first slice (StartRow 0) or when RepeatColumnHeaderCount is 0. Each header row goes
        /// through DrawRowBorders with its own index i, not renumbered relative to the slice.
        /// </summary>
        internal void DrawRepeatedHeaders(TableCursor2 state, bool isFinalized)
        {
            if (state.Table2.TableData2.RepeatColumnHeaderCount > 0 && state.Table2.StartRow > 0)
            {

                // start is the last header row index, and it can grow inside the loop. The for
                // condition is re-read on each pass, so a header row whose span reaches past the
                // block pulls the covered rows in too. Example: RepeatColumnHeaderCount 2 and row
                // 1 with MaxSpanned 3 give rowNumber 1+3-1=3, so rows 0 through 3 are drawn.
                int start = state.Table2.TableData2.RepeatColumnHeaderCount - 1;
                for (int i = 0; i <= start; i++)
                {
                    int rowNumber = i;
                    // Called before MaxSpanned is read on the next line; its return value is
                    // discarded.
                    state.Table2.TableData2.GetRowHeightSpan(rowNumber);
                    // Index of the last row covered by row i. MaxSpanned 1 leaves it at i, and
                    // larger spans move it further.
                    rowNumber = rowNumber + state.Table2.TableData2.Rows[rowNumber].MaxSpanned - 1;

                    if (rowNumber > start)
                    {
                        start = rowNumber;
                    }

                    this[i].DrawRowBorders(state, isFinalized, i, null);

                }

            }
        }

        /// <summary>
        /// Draws the current slice without structure tags. DrawExtraBorders uses xOfTopLeft and
        /// yOfTopLeft as the content width and height between the outer borders. In the first
        /// branch only, a non-null spannedRow.MaxSpannedRow extends the slice past EndRow, so rows
        /// covered by a span starting inside it are drawn too.
        /// </summary>
        internal void DrawRows(TableCursor2 state, bool isFinalized, float xOfTopLeft, float yOfTopLeft, LabelBlockElement spannedRow , bool isInHeader)
        {
            // Both segment lists start empty on every call, so nothing carries over from a
            // previous slice.
            borderLinesV = new List<BorderLine>();
            borderLinesH = new List<BorderLine>();
            // Stays true unless a DrawingTableRows call returns false; only then are the collected
            // segments merged and stroked at the end. Paths that draw through DrawRowBorders leave
            // it true.
            bool checkExtraLines = true;
            // The first branch covers any positive cell spacing and all non-header drawing. The
            // else branch is reached only for header content without positive spacing; there,
            // header rows and body rows both go through segment collection.
            if (state.Table2.CellSpacing > 0 || isInHeader == false)
            {
                // Same span-extending header loop as DrawRepeatedHeaders. On continuation slices
                // the header rows are drawn first with DrawRowBorders, so they contribute no
                // segments.
                if (isInHeader && state.Table2.TableData2.RepeatColumnHeaderCount > 0 && state.Table2.StartRow > 0)
                {

                    //check if there are any spanned rows in the header
                    int startt = state.Table2.TableData2.RepeatColumnHeaderCount - 1;
                    for (int i = 0; i <= startt; i++)
                    {
                        int rowNumber = i;
                        state.Table2.TableData2.GetRowHeightSpan(rowNumber);
                        rowNumber = rowNumber + state.Table2.TableData2.Rows[rowNumber].MaxSpanned - 1;

                        if (rowNumber > startt)
                        {
                            startt = rowNumber;
                        }

                        this[i].DrawRowBorders(state, isFinalized, i, null);
                    }
                }
                int? maxSpanned;
                // With positive spacing, each row draws its own borders through DrawRowBorders and
                // no shared segments are collected.
                if (state.Table2.CellSpacing > 0)
                {
                    maxSpanned = spannedRow.MaxSpannedRow;
                    if(maxSpanned == null)
                    { 
                        // When EndRow equals the layout's row count it is used as an exclusive
                        // bound; otherwise it is inclusive. Example: 10 rows, StartRow 6: EndRow
                        // 10 draws rows 6 to 9, and EndRow 8 draws rows 6 to 8.
                        if (state.Table2.EndRow == this.tableData2.Rows.Count)
                        {
                            for (int rowNumber = state.Table2.StartRow; rowNumber < state.Table2.EndRow; rowNumber++)
                            {
                                this[rowNumber].DrawRowBorders(state, isFinalized, rowNumber, null);
                            }
                        }
                        else
                        {
                            for (int rowNumber = state.Table2.StartRow; rowNumber <= state.Table2.EndRow; rowNumber++)
                            {
                                this[rowNumber].DrawRowBorders(state, isFinalized, rowNumber, null);
                            }
                        }
                    }
                    else
                    {
                        // A span running past the slice extends it by MaxSpannedRow - 1 rows.
                        // Example: StartRow 5, EndRow 8, MaxSpannedRow 3 draws rows 5 through 10.
                        for (int rowNumber = state.Table2.StartRow; rowNumber <= state.Table2.EndRow + spannedRow.MaxSpannedRow - 1; rowNumber++)
                        {
                            this[rowNumber].DrawRowBorders(state, isFinalized, rowNumber , null);
                        }
                    }
                }
                else//no cell spacing
                {
                    // Same row ranges as the spacing branch, but each row goes through
                    // DrawingTableRows so its borders become shared segments. checkExtraLines
                    // keeps only the last row's result, which is the same for every row because
                    // all calls share isFinalized.
                    maxSpanned = spannedRow.MaxSpannedRow;
                    if (maxSpanned == null)
                    {
                        if (state.Table2.EndRow == this.tableData2.Rows.Count)
                        {
                            for (int rowNumber = state.Table2.StartRow; rowNumber < state.Table2.EndRow; rowNumber++)
                            {
                                checkExtraLines = DrawingTableRows(rowNumber, state, isFinalized);
                            }
                        }
                        else
                        {
                            for (int rowNumber = state.Table2.StartRow; rowNumber <= state.Table2.EndRow; rowNumber++)
                            {
                                checkExtraLines = DrawingTableRows(rowNumber, state, isFinalized);
                            }
                        }
                    }
                    else
                    {
                        for (int rowNumber = state.Table2.StartRow; rowNumber <= state.Table2.EndRow + spannedRow.MaxSpannedRow - 1; rowNumber++)
                        {
                            checkExtraLines = DrawingTableRows(rowNumber, state, isFinalized);
                        }
                    }
                } 
            }
            else
            {
                //check if there are any spanned rows in the header
                if (isInHeader && state.Table2.TableData2.RepeatColumnHeaderCount > 0 && state.Table2.StartRow > 0)
                {
                    // Header rows in this branch go through DrawingTableRows, so their borders
                    // join the same segment lists as the body rows. Their return value is not
                    // kept; the body loop below sets checkExtraLines.
                    int startt = state.Table2.TableData2.RepeatColumnHeaderCount - 1;
                    for (int i = 0; i <= startt; i++)
                    {
                        int rowNumber = i;
                        state.Table2.TableData2.GetRowHeightSpan(rowNumber);
                        rowNumber = rowNumber + state.Table2.TableData2.Rows[rowNumber].MaxSpanned - 1;

                        if (rowNumber > startt)
                        {
                            startt = rowNumber;
                        }

                        DrawingTableRows(i, state, isFinalized);
                    }
                }
                // This loop always treats EndRow as inclusive, and spannedRow is not read in this
                // branch.
                for (int rowNumber = state.Table2.StartRow; rowNumber <= state.Table2.EndRow; rowNumber++)
                {
                    checkExtraLines = DrawingTableRows(rowNumber, state, isFinalized);
                }
            }//end else
            // Runs only when segments were collected in a non-finalized pass. The order matters:
            // side-by-side vertical lines are fused first, then horizontal end-to-end and stacked
            // pieces. The outer border is folded into the edge segments after that, and only then
            // is everything stroked.
            if(!checkExtraLines)
            {
                MergeVLinesType1();
                MergeHLinesType1();
                MergeHLinesType2();
                DrawExtraBorders(xOfTopLeft, yOfTopLeft, state);
                NewDrawingMethod(state);
            }
        }

        /// <summary>
        /// Lays out one row's top borders and, in a non-finalized pass, moves the row's cell border
        /// lines into the shared lists. Returns false exactly when isFinalized is false; the
        /// callers use that to decide whether to merge and stroke.
        /// </summary>
        bool DrawingTableRows(int rowNumber , TableCursor2 state, bool isFinalized)
        {
            bool checkExtraLines = true;
            this[rowNumber].LayoutRowTopBorders(state, isFinalized, rowNumber);
            if(!isFinalized)
            {
                // The row's CellBorders entries, walked in order by AddBorderVLinesType1, which
                // treats neighbouring entries as adjacent cells; an empty array adds nothing.
                CellBorders[] lines = this[rowNumber].LineList;
                if (lines.Length != 0)
                {
                    // MergeVLinesType2 joins segments that continue one another along Y. That is
                    // only possible once an earlier row has contributed, so it is skipped for the
                    // first row collected.
                    if (borderLinesV.Count > 0)
                    {
                        AddBorderVLinesType1(lines);
                        MergeVLinesType2();
                    }
                    else
                    {
                        AddBorderVLinesType1(lines);
                    }
                }
                checkExtraLines = false;
            }

            return checkExtraLines;
        }

        /// <summary>
        /// Tagged counterpart of DrawingTableRows. It lays the row out under the given structure
        /// element, collects the border lines the same way, and returns false when not finalized.
        /// </summary>
        bool DrawingPDFTables(int rowNumber, TableCursor2 state, bool isFinalized, StructureElement parenttag)
        {
            bool checkExtraLines = true;
            this[rowNumber].LayoutTaggedRow(state, isFinalized, rowNumber, parenttag);
            if (!isFinalized)
            {
                CellBorders[] lines = this[rowNumber].LineList;
                if (lines.Length != 0)
                {
                    if (borderLinesV.Count > 0)
                    {
                        AddBorderVLinesType1(lines);
                        MergeVLinesType2();
                    }
                    else
                    {
                        AddBorderVLinesType1(lines);
                    }
                }
                checkExtraLines = false;
            }

            return checkExtraLines;
        }

        /// <summary>
        /// Builds the outer border as four segments in a fixed order: left, right, top, bottom.
        /// DrawCluesHandling addresses them by index 0 to 3. Each line sits in the middle of its
        /// border thickness. Example: X 10, Y 20, all widths 2, xOfTopLeft 100, yOfTopLeft 50 give
        /// a left line at x 11 from y 20 to 72, a right line at x 113, a top line at y 21 from x 10
        /// to 114, and a bottom line at y 73.
        /// </summary>
        void DrawExtraBorders(float xOfTopLeft, float yOfTopLeft , TableCursor2 state)
        {

            List<BorderLine> borderLinesFinal = new List<BorderLine>();

            float topBorder = (float)this.tableData2.Border.Top.Width.Value;
            float bottomBorder = (float)this.tableData2.Border.Bottom.Width.Value;
            float leftBorder = (float)this.tableData2.Border.Left.Width.Value;
            float rightBorder = (float)this.tableData2.Border.Right.Width.Value;
            Color2 leftBorderColor = this.tableData2.Border.Left.Color;
            Color2 rightBorderColor = this.tableData2.Border.Right.Color;
            Color2 topBorderColor = this.tableData2.Border.Top.Color;
            Color2 bottomBorderColor = this.tableData2.Border.Bottom.Color;

            borderLinesFinal.Add(new  BorderLine(
                state.Table2.X + (leftBorder / 2), state.Table2.Y,
                state.Table2.X + (leftBorder / 2), state.Table2.Y + yOfTopLeft + topBorder,
                leftBorder, leftBorderColor, this.tableData2.Border.Left.LineStyle));

            borderLinesFinal.Add(new BorderLine(
                             state.Table2.X + xOfTopLeft + leftBorder + (rightBorder / 2), state.Table2.Y,
                             state.Table2.X + xOfTopLeft + leftBorder + (rightBorder / 2), state.Table2.Y + yOfTopLeft + topBorder,
                             rightBorder, rightBorderColor, this.tableData2.Border.Right.LineStyle));

            borderLinesFinal.Add(new BorderLine(
                             state.Table2.X, state.Table2.Y + (topBorder / 2),
                             state.Table2.X + xOfTopLeft + leftBorder + rightBorder, state.Table2.Y + (topBorder / 2),
                             topBorder, topBorderColor, this.tableData2.Border.Top.LineStyle));

            borderLinesFinal.Add(new BorderLine(
                             state.Table2.X, state.Table2.Y + yOfTopLeft + topBorder + (bottomBorder / 2),
                             state.Table2.X + xOfTopLeft + leftBorder + rightBorder, state.Table2.Y + yOfTopLeft + topBorder + (bottomBorder / 2),
                             bottomBorder, bottomBorderColor, this.tableData2.Border.Bottom.LineStyle));

          

            // The width and height handed on now include the right and bottom borders: 102 and 52
            // with the numbers above. DrawCluesHandling compares segment end points against tableX
            // + width and tablY + height.
            xOfTopLeft = xOfTopLeft + rightBorder;
            yOfTopLeft = yOfTopLeft + bottomBorder;

            DrawCluesHandling(borderLinesFinal, leftBorder, topBorder, yOfTopLeft, xOfTopLeft, state.Table2.Y, state.Table2.X);
        }

        /// <summary>
        /// Folds an outer border segment into a cell segment that lies flush against it on the
        /// inside, has the same color and style, and runs the full inner length, so the two are
        /// stroked as one thicker line. Borders without a partner are appended to borderLinesH.
        /// borderLinesExtra indices 0 to 3 are left, right, top, bottom, and a fused entry is set
        /// to null.
        /// </summary>
        void DrawCluesHandling(List<BorderLine> borderLinesExtra, float leftBorder, float topBorder, float height, float width, float tablY, float tableX)
        {
            float HorizontalComparant;
            float HorizontalComparer;
            float AxisShift;

            // Records whether the current border was absorbed; used first for the top edge and
            // then, after a reset, for the bottom edge.
            bool drawBottomBorder = false;

            // Moves the start of each outer line by 0.001 along its length before the comparisons.
            // Fused cell lines copy these shifted coordinates.
            borderLinesExtra[0].Y1 = borderLinesExtra[0].Y1 + 0.001f;
            borderLinesExtra[1].Y1 = borderLinesExtra[1].Y1 + 0.001f;
            borderLinesExtra[2].X1 = borderLinesExtra[2].X1 + 0.001f;
            borderLinesExtra[3].X1 = borderLinesExtra[3].X1 + 0.001f;

            // The left edge is checked only against the first vertical segment, which
            // AddBorderVLinesType1 takes from the first cell of the first collected row.
            if ((borderLinesExtra[0].LineStyle != DashPattern.None) && borderLinesV.Count > 0 && borderLinesV[0] != null)
            {
                // Compares the border's inner side with the cell line's outer side. The 0.001
                // added to both cancels out, so the test is that the two sides touch within 0.001.
                HorizontalComparant = borderLinesExtra[0].X1 + borderLinesExtra[0].Width / 2 + 0.001f;
                HorizontalComparer = borderLinesV[0].X1 - borderLinesV[0].Width / 2 + 0.001f;

                bool HorizontalComparator = Math.Abs(HorizontalComparant - HorizontalComparer) < 0.001 ? true : false;

                if ((HorizontalComparator == true) && borderLinesExtra[0].Color.Equals(borderLinesV[0].Color) &&
                    (borderLinesExtra[0].LineStyle.Equals(borderLinesV[0].LineStyle)))
                {
                    // Before the border may absorb the cell line, the line must run exactly from
                    // tablY + topBorder to tablY + height.
                    bool h1 = Math.Abs(borderLinesV[0].Y1 - (topBorder + tablY)) < 0.001 ? true : false;
                    if (h1 == true)
                    {

                        bool h2 = Math.Abs(borderLinesV[0].Y2 - (height + tablY)) < 0.001 ? true : false;
                        if (h2 == true)
                        {

                            // The fused line spans from the border's outer side to the cell line's
                            // far side; its axis is their midpoint and its width is the sum.
                            // Example: border X1 11 width 2 and cell line X1 12.5 width 1 touch at
                            // 12; the axis becomes (10 + 13) / 2 = 11.5 with width 3, covering 10
                            // to 13.
                            HorizontalComparant = borderLinesExtra[0].X1 - borderLinesExtra[0].Width / 2;
                            HorizontalComparer = borderLinesV[0].X1 + borderLinesV[0].Width / 2;
                            AxisShift = (HorizontalComparant + HorizontalComparer) / 2;

                            borderLinesV[0].Width = borderLinesV[0].Width + borderLinesExtra[0].Width;
                            borderLinesV[0].X1 = AxisShift;
                            borderLinesV[0].X2 = AxisShift;
                            borderLinesV[0].Y1 = borderLinesExtra[0].Y1;
                            borderLinesV[0].Y2 = borderLinesExtra[0].Y2;
                            borderLinesExtra[0] = null;
                        }


                    }
                }
            }

            // The right edge is tested against every vertical segment, since the last cell's right
            // line has no fixed index; the first match ends the search.
            if (borderLinesExtra[1].LineStyle != DashPattern.None)
            {
                for (int i = 0; i < borderLinesV.Count; i++)
                {
                    if (borderLinesV[i] != null)
                    {
                        // Mirror of the left test: the border's left side must meet a cell line's
                        // right side.
                        HorizontalComparant = borderLinesExtra[1].X1 - borderLinesExtra[1].Width / 2 + 0.001f;
                        HorizontalComparer = borderLinesV[i].X1 + borderLinesV[i].Width / 2 + 0.001f;

                        bool j = Math.Abs(HorizontalComparant - HorizontalComparer) < 0.001 ? true : false;

                        if ((j == true) && borderLinesExtra[1].Color.Equals(borderLinesV[i].Color) &&
                            (borderLinesExtra[1].LineStyle.Equals(borderLinesV[i].LineStyle)))
                        {

                            bool h1 = Math.Abs(borderLinesV[i].Y1 - (topBorder + tablY)) < 0.001 ? true : false;
                            if (h1 == true)
                            {
                                bool h2 = Math.Abs(borderLinesV[i].Y2 - (height + tablY)) < 0.001 ? true : false;
                                if (h2 == true)
                                {
                                    HorizontalComparant = borderLinesExtra[1].X1 + borderLinesExtra[1].Width / 2;
                                    HorizontalComparer = borderLinesV[i].X1 - borderLinesV[i].Width / 2;
                                    AxisShift = (HorizontalComparant + HorizontalComparer) / 2;

                                    borderLinesV[i].Width = borderLinesV[i].Width + borderLinesExtra[1].Width;
                                    borderLinesV[i].X1 = AxisShift;
                                    borderLinesV[i].X2 = AxisShift;
                                    borderLinesV[i].Y1 = borderLinesExtra[1].Y1;
                                    borderLinesV[i].Y2 = borderLinesExtra[1].Y2;
                                    borderLinesExtra[1] = null;
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // The top edge is compared only with the first horizontal segment, which holds the
            // first cell's top line from the first collected row. A match must span from tableX +
            // leftBorder to tableX + width.
            if ((borderLinesExtra[2].LineStyle != DashPattern.None) && borderLinesH.Count > 0 && borderLinesH[0] != null)
            {
                HorizontalComparant = borderLinesExtra[2].Y1 + borderLinesExtra[2].Width / 2 + 0.001f;
                HorizontalComparer = borderLinesH[0].Y1 - borderLinesH[0].Width / 2 + 0.001f;

                bool HorizontalComparator = Math.Abs(HorizontalComparant - HorizontalComparer) < 0.001 ? true : false;

                if ((HorizontalComparator == true) && borderLinesExtra[2].Color.Equals(borderLinesH[0].Color) &&
                    (borderLinesExtra[2].LineStyle.Equals(borderLinesH[0].LineStyle)))
                {
                    bool h1 = Math.Abs(borderLinesH[0].X1 - (leftBorder + tableX)) < 0.001 ? true : false;
                    if (h1 == true)
                    {

                        bool h2 = Math.Abs(borderLinesH[0].X2 - (width + tableX)) < 0.001 ? true : false;
                        if (h2 == true)
                        {

                            HorizontalComparant = borderLinesExtra[2].Y1 - borderLinesExtra[2].Width / 2;
                            HorizontalComparer = borderLinesH[0].Y1 + borderLinesH[0].Width / 2;
                            AxisShift = (HorizontalComparant + HorizontalComparer) / 2;

                            borderLinesH[0].Width = borderLinesH[0].Width + borderLinesExtra[2].Width;
                            borderLinesH[0].Y1 = AxisShift;
                            borderLinesH[0].Y2 = AxisShift;
                            borderLinesH[0].X1 = borderLinesExtra[2].X1;
                            borderLinesH[0].X2 = borderLinesExtra[2].X2;
                            borderLinesExtra[2] = null;
                            // Here the flag only records that the top edge was absorbed, which
                            // keeps it out of the append step below.
                            drawBottomBorder = true;
                        }
                    }
                }
            }

            // Unfused left and right edges go into borderLinesH, not borderLinesV, so they are
            // stroked in the horizontal pass. They are appended even when their style is None, and
            // NewDrawingMethod then adds no path for them.
            if (borderLinesExtra[0] != null)
                borderLinesH.Add(borderLinesExtra[0]);
            if (borderLinesExtra[1] != null)
                borderLinesH.Add(borderLinesExtra[1]);
            if (drawBottomBorder == false)
            {
                // The top edge is appended only when it was not absorbed and its style is not
                // None.
                if (borderLinesExtra[2].LineStyle != DashPattern.None)
                    borderLinesH.Add(borderLinesExtra[2]);
            }

            drawBottomBorder = false;
            // The bottom edge is searched among all horizontal segments, now including the
            // appended edges, because the last row's bottom lines are near the end of the list.
            // The touch test here uses the tighter tolerance 0.0001.
            if (borderLinesExtra[3].LineStyle != DashPattern.None)
            {
                for (int i = 0; i < borderLinesH.Count; i++)
                {
                    if (borderLinesH[i] != null)
                    {
                        HorizontalComparant = borderLinesExtra[3].Y1 - borderLinesExtra[3].Width / 2 + 0.001f;
                        HorizontalComparer = borderLinesH[i].Y1 + borderLinesH[i].Width / 2 + 0.001f;

                        bool HorizontalComparator = Math.Abs(HorizontalComparant - HorizontalComparer) < 0.0001 ? true : false;

                        if ((HorizontalComparator == true) && borderLinesExtra[3].Color.Equals(borderLinesH[i].Color) &&
                            (borderLinesExtra[3].LineStyle.Equals(borderLinesH[i].LineStyle)))
                        {
                            bool h1 = Math.Abs(borderLinesH[i].X1 - (leftBorder + tableX)) < 0.001 ? true : false;

                            if (h1 == true)
                            {
                                bool h2 = Math.Abs(borderLinesH[i].X2 - (width + tableX)) < 0.001 ? true : false;

                                if (h2 == true)
                                {
                                    HorizontalComparant = borderLinesExtra[3].Y1 + borderLinesExtra[3].Width / 2;
                                    HorizontalComparer = borderLinesH[i].Y1 - borderLinesH[i].Width / 2;
                                    AxisShift = (HorizontalComparant + HorizontalComparer) / 2;

                                    borderLinesH[i].Width = borderLinesH[i].Width + borderLinesExtra[3].Width;
                                    borderLinesH[i].Y1 = AxisShift;
                                    borderLinesH[i].Y2 = AxisShift;
                                    borderLinesH[i].X1 = borderLinesExtra[3].X1;
                                    borderLinesH[i].X2 = borderLinesExtra[3].X2;
                                    borderLinesExtra[3] = null;
                                    drawBottomBorder = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                // A drawable bottom edge with no partner is appended so it is still stroked.
                if (drawBottomBorder == false && borderLinesExtra[3].LineStyle != DashPattern.None)
                {
                    borderLinesH.Add(borderLinesExtra[3]);
                }
            }
        }

        /// <summary>
        /// Turns one row's cell borders into segments. Vertical: the first cell's left line, then
        /// for each neighbouring pair either one fused line or both lines, then the last cell's
        /// right line. Horizontal: on the first collected row, every top line and then every bottom
        /// line is added; later rows go through AddHLinesOnVLinesAxis so a top line can fuse with
        /// the bottom line above it. Reads lines[0], so it relies on the caller's non-empty check.
        /// </summary>
        void AddBorderVLinesType1(CellBorders[] lines)
        {
            borderLinesV.Add(new BorderLine(lines[0].LeftLine.X1, lines[0].LeftLine.Y1,
                 lines[0].LeftLine.X2, lines[0].LeftLine.Y2,
                 lines[0].LeftLine.Width, lines[0].LeftLine.Color, lines[0].LeftLine.LineStyle));

            for (int i = 0; i < lines.Length; i++)
            {

                if (i + 1 < lines.Length)
                {
                    // Compares the right side of cell i's right line with the left side of cell
                    // i+1's left line. Adding 0.001 to both leaves a plain touch test with
                    // tolerance 0.001.
                    float hCompare = lines[i].RightLine.X1 + (lines[i].RightLine.Width / 2) + 0.001f;
                    float hCompar = lines[i + 1].LeftLine.X1 - (lines[i + 1].LeftLine.Width / 2) + 0.001f;
                    bool axisMerge = Math.Abs(hCompare - hCompar) < 0.001 ? true : false;
                    // Fusing also needs equal style, color and end point Y2. Y1 is not compared;
                    // the fused line takes cell i's Y1 and Y2.
                    if (lines[i].RightLine.LineStyle.Equals(lines[i + 1].LeftLine.LineStyle) && lines[i].RightLine.Color.Equals(lines[i + 1].LeftLine.Color) && (lines[i].RightLine.Y2 == lines[i + 1].LeftLine.Y2) && (axisMerge))
                    {

                        // Example: a right line at X1 50 width 1 spans 49.5 to 50.5, and a left
                        // line at X1 51 width 1 spans 50.5 to 51.5. They touch, so one line at
                        // (49.5 + 51.5) / 2 = 50.5 with width 2 replaces both.
                        float aSCALC = lines[i].RightLine.X1 - (lines[i].RightLine.Width / 2);
                        float aSCALC2 = lines[i + 1].LeftLine.X1 + (lines[i + 1].LeftLine.Width / 2);
                        float axis = (aSCALC + aSCALC2) / 2;
                        borderLinesV.Add(new BorderLine(axis, lines[i].RightLine.Y1,
                                axis, lines[i].RightLine.Y2,
                                lines[i].RightLine.Width + lines[i + 1].LeftLine.Width, lines[i].RightLine.Color, lines[i].RightLine.LineStyle));
                    }
                    else
                    {
                        // If the pair does not qualify, both lines are kept as separate segments
                        // with their own geometry and style.
                        borderLinesV.Add(new BorderLine(lines[i].RightLine.X1, lines[i].RightLine.Y1,
                                lines[i].RightLine.X2, lines[i].RightLine.Y2,
                                lines[i].RightLine.Width, lines[i].RightLine.Color, lines[i].RightLine.LineStyle));
                        borderLinesV.Add(new BorderLine(lines[i + 1].LeftLine.X1, lines[i + 1].LeftLine.Y1,
                                lines[i + 1].LeftLine.X2, lines[i + 1].LeftLine.Y2,
                                lines[i + 1].LeftLine.Width, lines[i + 1].LeftLine.Color, lines[i + 1].LeftLine.LineStyle));
                    }
                }
                else
                {
                    borderLinesV.Add(new BorderLine(lines[i].RightLine.X1, lines[i].RightLine.Y1,
                                lines[i].RightLine.X2, lines[i].RightLine.Y2,
                                lines[i].RightLine.Width, lines[i].RightLine.Color, lines[i].RightLine.LineStyle));
                }
            }

            // An empty horizontal list means this is the first collected row of the pass, so there
            // is nothing above it to fuse with.
            if (borderLinesH.Count <= 0)
            {
                for (int i = 0; i < lines.Length; i++)
                {
                    borderLinesH.Add(new BorderLine(lines[i].TopLine.X1, lines[i].TopLine.Y1,
                        lines[i].TopLine.X2, lines[i].TopLine.Y2,
                        lines[i].TopLine.Width, lines[i].TopLine.Color, lines[i].TopLine.LineStyle));
                }
                for (int i = 0; i < lines.Length; i++)
                {
                    borderLinesH.Add(new BorderLine(lines[i].BottomLine.X1, lines[i].BottomLine.Y1,
                        lines[i].BottomLine.X2, lines[i].BottomLine.Y2,
                        lines[i].BottomLine.Width, lines[i].BottomLine.Color, lines[i].BottomLine.LineStyle));
                }
            }
            else
            {
                AddHLinesOnVLinesAxis(lines);
            }
            lines = null;
        }

        /// <summary>
        /// Adds a later row's horizontal lines. Zero-width segments are dropped first. Each top
        /// line then either thickens an existing segment lying directly above it, with the same
        /// style and color and identical X1 and X2, or is appended. Every non-null bottom line is
        /// appended as is.
        /// </summary>
        void AddHLinesOnVLinesAxis(CellBorders[] lines)
        {
            bool isDuplicate = false;

            float hCompare;
            float hCompar;
            float axis;
            for (int i = 0; i < borderLinesH.Count; i++)
            {
                // Removing at i and stepping i back re-examines the element that slid into
                // position i, so runs of consecutive zero-width segments are all removed.
                if (borderLinesH[i].Width == 0)
                {
                    borderLinesH[i] = null;
                    borderLinesH.RemoveAt(i);
                    i--;
                }
            }
            for (int j = 0; j < lines.Length; j++)
            {
                for (int i = 0; i < borderLinesH.Count; i++)
                {
                    if (borderLinesH[i] != null)
                    {
                        // Compares the upper side of the top line with the lower side of the
                        // existing segment, touching within 0.001.
                        hCompare = lines[j].TopLine.Y1 - (lines[j].TopLine.Width / 2) + 0.001f;
                        hCompar = borderLinesH[i].Y1 + (borderLinesH[i].Width / 2) + 0.001f;
                        bool sameAxis = Math.Abs(hCompare - hCompar) < 0.001 ? true : false;

                        if (sameAxis &&
                            lines[j].TopLine.LineStyle.Equals(borderLinesH[i].LineStyle) &&
                            lines[j].TopLine.Color.Equals(borderLinesH[i].Color) && lines[j].TopLine.X1 == borderLinesH[i].X1
                             && lines[j].TopLine.X2 == borderLinesH[i].X2 &&
                            lines[j].TopLine.Width > 0)
                        {
                            // The axis is the average of the two touching sides and the width is
                            // the sum. Example: an existing segment at Y1 100 width 1 and a top
                            // line at Y1 101 width 1 meet at 100.5, giving one segment at 100.5
                            // with width 2 that covers 99.5 to 101.5.
                            hCompare = lines[j].TopLine.Y1 - (lines[j].TopLine.Width / 2);
                            hCompar = borderLinesH[i].Y1 + (borderLinesH[i].Width / 2);
                            axis = (hCompare + hCompar) / 2;

                            borderLinesH[i].Width = lines[j].TopLine.Width + borderLinesH[i].Width;
                            borderLinesH[i].Y1 = axis;
                            borderLinesH[i].Y2 = axis;
                            // Only the first matching segment is thickened. The flag suppresses
                            // the append below and is cleared before the next cell.
                            isDuplicate = true;
                            break;
                        }

                    }

                }
                if (!isDuplicate)
                {
                    borderLinesH.Add(new BorderLine(lines[j].TopLine.X1, lines[j].TopLine.Y1,
                       lines[j].TopLine.X2, lines[j].TopLine.Y2,
                       lines[j].TopLine.Width, lines[j].TopLine.Color, lines[j].TopLine.LineStyle));
                }
                isDuplicate = false;
            }
            // Bottom lines are not fused at this point; they become the candidates that the next
            // row's top lines are matched against.
            for (int j = 0; j < lines.Length; j++)
            {
                if (lines[j].BottomLine != null)
                {
                    borderLinesH.Add(new BorderLine(lines[j].BottomLine.X1, lines[j].BottomLine.Y1,
                    lines[j].BottomLine.X2, lines[j].BottomLine.Y2,
                    lines[j].BottomLine.Width, lines[j].BottomLine.Color, lines[j].BottomLine.LineStyle));
                }
            }
        }

        /// <summary>
        /// Joins horizontal segments that continue one another. When segment i's X2 exactly equals
        /// the X1 of a later segment j on the same Y1, with the same width, color and style, i is
        /// extended to j's X2 and j is removed. Because j steps back after each removal, i can
        /// absorb several following pieces in one pass. Only segments listed after i are joined
        /// onto its right end.
        /// </summary>
        void MergeHLinesType1()
        {
            for (int i = 0; i < borderLinesH.Count; i++)
            {
                if (borderLinesH[i] != null)
                {
                    for (int j = i + 1; j < borderLinesH.Count; j++)
                    {
                        if (borderLinesH[j] != null)
                        {
                            if (borderLinesH[i].X2 == borderLinesH[j].X1 && borderLinesH[i].Y1 == borderLinesH[j].Y1
                                && borderLinesH[i].Width == borderLinesH[j].Width && borderLinesH[i].Color.Equals(borderLinesH[j].Color)
                                && borderLinesH[i].LineStyle.Equals(borderLinesH[j].LineStyle))
                            {
                                borderLinesH[i].X2 = borderLinesH[j].X2;
                                borderLinesH[j] = null;
                                borderLinesH.RemoveAt(j);
                                j--;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fuses side-by-side vertical segments. If i's right side touches a later j's left side
        /// within 0.001 and style, color and Y2 match, i moves to the midpoint of i's left side and
        /// j's right side. It is widened by j's width, and j is removed. The break limits each i to
        /// one partner per pass.
        /// </summary>
        void MergeVLinesType1()
        {
            float hcp, hcp1, axis;
            for (int i = 0; i < borderLinesV.Count; i++)
            {
                if (borderLinesV[i] != null)
                {
                    for (int j = i + 1; j < borderLinesV.Count; j++)
                    {
                        if (borderLinesV[j] != null)
                        {
                            hcp = borderLinesV[i].X1 + (borderLinesV[i].Width / 2) + 0.001f;
                            hcp1 = borderLinesV[j].X1 - (borderLinesV[j].Width / 2) + 0.001f;
                            bool axisMerge = Math.Abs(hcp - hcp1) < 0.001 ? true : false;
                            if (borderLinesV[i].LineStyle.Equals(borderLinesV[j].LineStyle) && borderLinesV[i].Color.Equals(borderLinesV[j].Color) &&
                                borderLinesV[i].Y2 == borderLinesV[j].Y2 && axisMerge)
                            {
                                hcp = borderLinesV[i].X1 - (borderLinesV[i].Width / 2);
                                hcp1 = borderLinesV[j].X1 + (borderLinesV[j].Width / 2);
                                axis = (hcp + hcp1) / 2;
                                borderLinesV[i].X1 = axis;
                                borderLinesV[i].X2 = axis;
                                borderLinesV[i].Width = borderLinesV[i].Width + borderLinesV[j].Width;
                                borderLinesV[j] = null;
                                borderLinesV.RemoveAt(j);
                                j--;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stacks horizontal segments. When i's lower side touches a later j's upper side within
        /// 0.001 and style, color, X1 and X2 match, i moves to the average of those sides with the
        /// summed width, and j is removed, at most once per i. Widths change here, so
        /// MergeHLinesType1, which needs equal widths, runs again afterwards to join the thicker
        /// pieces end to end.
        /// </summary>
        void MergeHLinesType2()
        {

            float hcp, hcp1, axis;
            for (int i = 0; i < borderLinesH.Count; i++)
            {
                if (borderLinesH[i] != null)
                {
                    for (int j = i + 1; j < borderLinesH.Count; j++)
                    {
                        if (borderLinesH[j] != null)
                        {
                            hcp = borderLinesH[i].Y1 + (borderLinesH[i].Width / 2) + 0.001f;
                            hcp1 = borderLinesH[j].Y1 - (borderLinesH[j].Width / 2) + 0.001f;
                            bool axisMerge = Math.Abs(hcp - hcp1) < 0.001 ? true : false;
                            if (borderLinesH[i].LineStyle.Equals(borderLinesH[j].LineStyle) && borderLinesH[i].Color.Equals(borderLinesH[j].Color) &&
                                borderLinesH[i].X1 == borderLinesH[j].X1 && borderLinesH[i].X2 == borderLinesH[j].X2 && axisMerge)
                            {
                                hcp = borderLinesH[i].Y1 + (borderLinesH[i].Width / 2);
                                hcp1 = borderLinesH[j].Y1 - (borderLinesH[j].Width / 2);
                                axis = (hcp + hcp1) / 2;
                                borderLinesH[i].Width = borderLinesH[i].Width + borderLinesH[j].Width;
                                borderLinesH[i].Y1 = axis;
                                borderLinesH[i].Y2 = axis;
                                borderLinesH[j] = null;
                                borderLinesH.RemoveAt(j);
                                j--;
                                break;
                            }

                        }
                    }
                }
            }
            MergeHLinesType1();

        }

        /// <summary>
        /// Joins vertical segments that continue one another in the same column. They need
        /// identical X1, i's Y2 equal to j's Y1, and equal width, color and style; i is extended to
        /// j's Y2 and j is removed. It runs after each later row is collected, so a column line
        /// grows row by row instead of staying split into per-row pieces.
        /// </summary>
        void MergeVLinesType2()
        {
            for (int i = 0; i < borderLinesV.Count; i++)
            {
                if (borderLinesV[i] != null)
                {
                    for (int j = i + 1; j < borderLinesV.Count; j++)
                    {
                        if (borderLinesV[j] != null)
                        {
                            if (borderLinesV[i].X1 == borderLinesV[j].X1 && borderLinesV[i].Y2 == borderLinesV[j].Y1)
                            {
                                if ((borderLinesV[i].Width.Equals(borderLinesV[j].Width)) && borderLinesV[i].Color.Equals(borderLinesV[j].Color) &&
                                borderLinesV[i].LineStyle.Equals(borderLinesV[j].LineStyle))
                                {

                                    borderLinesV[i].Y2 = borderLinesV[j].Y2;
                                    borderLinesV[j] = null;
                                    borderLinesV.RemoveAt(j);
                                    j--;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Tagged counterpart of DrawRepeatedHeaders. In a finalized pass on a tagged document, it
        /// first resolves the table's structure element: the table's own Tag, else its parent
        /// table's Tag, else a new Table element, which is also stored on the parent table if there
        /// is one. The element is placed under the writer's container tag, and
        /// IsColumnHeaderElementCreated is reset when headers repeat. The repeated header rows are
        /// then drawn with that element, or with null when none was resolved.
        /// </summary>
        internal void BeginTagging(TableCursor2 state, bool isFinalized)
        {
            ContentWriter writer = state.Writer;
            StructureElement tableTag = null;
            //STarted logic for the pdf tag
            if (isFinalized && writer.Document.Tag != null)
            {
                if (state.Table2.Tag == null)
                {
                    if (state.Table2.ParentTable != null && state.Table2.ParentTable.Tag != null)
                        tableTag = (StructureElement)state.Table2.ParentTable.Tag;
                    else
                    {
                        // With no parent table, the new element is held only in tableTag and is
                        // not stored on the table itself.
                        tableTag = new StructureElement(StructureTagType.Table);
                        if (state.Table2.ParentTable != null)
                            state.Table2.ParentTable.Tag = tableTag;
                    }
                }
                else
                {
                    tableTag = (StructureElement)state.Table2.Tag;
                }

                if (writer.ContainerTag != null)
                    tableTag.Parent = writer.ContainerTag;

                if (tableData2.RepeatColumnHeaderCount > 0)
                    tableData2.IsColumnHeaderElementCreated = false;
            }

            if (state.Table2.TableData2.RepeatColumnHeaderCount > 0 && state.Table2.StartRow > 0)
            {

                int start = state.Table2.TableData2.RepeatColumnHeaderCount - 1;
                for (int i = 0; i <= start; i++)
                {
                    int rowNumber = i;
                    state.Table2.TableData2.GetRowHeightSpan(rowNumber);
                    rowNumber = rowNumber + state.Table2.TableData2.Rows[rowNumber].MaxSpanned - 1;

                    if (rowNumber > start)
                    {
                        start = rowNumber;
                    }

                    this[i].DrawTaggedRowBorders(state, isFinalized, i, tableTag, null);

                }

            }
        }
        /// <summary>
        /// Tagged counterpart of DrawRows, with the same branch structure and row ranges. Spacing
        /// paths call DrawTaggedRowBorders, and no-spacing paths go through DrawingPDFTables so
        /// borders are collected, then merged and stroked. Before drawing, it resolves the
        /// structure element exactly as BeginTagging does; after drawing, it records the table's
        /// layout attributes on that element.
        /// </summary>
        internal void DrawTable(TableCursor2 state, bool isFinalized, float xOfTopLeft, float yOfTopLeft, LabelBlockElement spannedRow, bool isInHeader)
        {

            ContentWriter writer = state.Writer;
            StructureElement tableTag = null;
            //STarted logic for the pdf tag
            if (isFinalized && writer.Document.Tag != null)
            {
                if (state.Table2.Tag == null)
                {
                    if (state.Table2.ParentTable != null && state.Table2.ParentTable.Tag != null)
                        tableTag = (StructureElement)state.Table2.ParentTable.Tag;
                    else
                    {
                        tableTag = new StructureElement(StructureTagType.Table);
                        if (state.Table2.ParentTable != null)
                            state.Table2.ParentTable.Tag = tableTag;
                    }
                }
                else
                {
                    tableTag = (StructureElement)state.Table2.Tag;
                }

                if (writer.ContainerTag != null)
                    tableTag.Parent = writer.ContainerTag;

                if (tableData2.RepeatColumnHeaderCount > 0)
                    tableData2.IsColumnHeaderElementCreated = false;
            }

            // The segment lists are reset here, as in DrawRows, after tag resolution and before
            // any row is laid out.
            borderLinesV = new List<BorderLine>();
            borderLinesH = new List<BorderLine>();
            bool checkExtraLines = true;
            if (state.Table2.CellSpacing > 0 || isInHeader == false)
            {
                if (isInHeader && state.Table2.TableData2.RepeatColumnHeaderCount > 0 && state.Table2.StartRow > 0)
                {

                    //check if there are any spanned rows in the header
                    int startt = state.Table2.TableData2.RepeatColumnHeaderCount - 1;
                    for (int i = 0; i <= startt; i++)
                    {
                        int rowNumber = i;
                        state.Table2.TableData2.GetRowHeightSpan(rowNumber);
                        rowNumber = rowNumber + state.Table2.TableData2.Rows[rowNumber].MaxSpanned - 1;

                        if (rowNumber > startt)
                        {
                            startt = rowNumber;
                        }

                        this[i].DrawTaggedRowBorders(state, isFinalized, i, tableTag, null);
                    }
                }
                int? maxSpanned;
                int currentRow;
                if (state.Table2.CellSpacing > 0)
                {
                    maxSpanned = spannedRow.MaxSpannedRow;
                    if (maxSpanned == null)
                    {
                        // The conditional bound is the DrawRows rule in one expression: EndRow is
                        // exclusive when it equals the row count, otherwise EndRow + 1 is
                        // exclusive. Example: with 10 rows, EndRow 10 stops after row 9, and
                        // EndRow 7 stops after row 7.
                        for (currentRow = state.Table2.StartRow; currentRow < (state.Table2.EndRow == this.tableData2.Rows.Count ? state.Table2.EndRow : state.Table2.EndRow + 1); currentRow++)
                        {
                            // Once the row index reaches RepeatColumnHeaderCount, the header flag
                            // is set before that row is drawn. Example: with 2 header rows, rows 0
                            // and 1 are drawn with the flag false and row 2 sets it. This method
                            // only sets the flag; resetting happens in the tag-resolution block.
                            if (writer.Document.Tag != null && !tableData2.IsColumnHeaderElementCreated && isFinalized && (tableData2.RepeatColumnHeaderCount - currentRow) <= 0)
                                tableData2.IsColumnHeaderElementCreated = true;

                            this[currentRow].DrawTaggedRowBorders(state, isFinalized, currentRow, tableTag, null);

                        }
                    }
                    else
                    {
                        for (currentRow = state.Table2.StartRow; currentRow <= state.Table2.EndRow + spannedRow.MaxSpannedRow - 1; currentRow++)
                        {
                            if (writer.Document.Tag != null && !tableData2.IsColumnHeaderElementCreated && isFinalized && (tableData2.RepeatColumnHeaderCount - currentRow) <= 0)
                                tableData2.IsColumnHeaderElementCreated = true;

                            this[currentRow].DrawTaggedRowBorders(state, isFinalized, currentRow, tableTag, null);
                        }
                    }
                }
                else//no cell spacing
                {
                    maxSpanned = spannedRow.MaxSpannedRow;
                    if (maxSpanned == null)
                    {
                        for (int rowNumber = state.Table2.StartRow; rowNumber < (state.Table2.EndRow == this.tableData2.Rows.Count ? state.Table2.EndRow : state.Table2.EndRow + 1); rowNumber++)
                        {
                            if (writer.Document.Tag != null && !tableData2.IsColumnHeaderElementCreated && isFinalized && (tableData2.RepeatColumnHeaderCount - rowNumber) <= 0)
                                tableData2.IsColumnHeaderElementCreated = true;

                            checkExtraLines = DrawingPDFTables(rowNumber, state, isFinalized, tableTag);
                        }
                    }
                    else
                    {
                        for (int rowNumber = state.Table2.StartRow; rowNumber <= state.Table2.EndRow + spannedRow.MaxSpannedRow - 1; rowNumber++)
                        {
                            if (writer.Document.Tag != null && !tableData2.IsColumnHeaderElementCreated && isFinalized && (tableData2.RepeatColumnHeaderCount - rowNumber) <= 0)
                                tableData2.IsColumnHeaderElementCreated = true;

                            checkExtraLines = DrawingPDFTables(rowNumber, state, isFinalized, tableTag);
                        }
                    }
                }
            }
            else
            {
                //check if there are any spanned rows in the header
                if (isInHeader && state.Table2.TableData2.RepeatColumnHeaderCount > 0 && state.Table2.StartRow > 0)
                {
                    int startt = state.Table2.TableData2.RepeatColumnHeaderCount - 1;
                    for (int i = 0; i <= startt; i++)
                    {
                        int rowNumber = i;
                        state.Table2.TableData2.GetRowHeightSpan(rowNumber);
                        rowNumber = rowNumber + state.Table2.TableData2.Rows[rowNumber].MaxSpanned - 1;

                        if (rowNumber > startt)
                        {
                            startt = rowNumber;
                        }

                        // Unlike DrawRows, the header rows' result is assigned here, though the
                        // body loop below overwrites it.
                        checkExtraLines = DrawingPDFTables(i, state, isFinalized, tableTag);
                    }
                }
                for (int rowNumber = state.Table2.StartRow; rowNumber <= state.Table2.EndRow; rowNumber++)
                {
                    if (writer.Document.Tag != null && !tableData2.IsColumnHeaderElementCreated && isFinalized && (tableData2.RepeatColumnHeaderCount - rowNumber) <= 0)
                        tableData2.IsColumnHeaderElementCreated = true;

                    checkExtraLines = DrawingPDFTables(rowNumber, state, isFinalized, tableTag);
                }
            }//end else
            if (!checkExtraLines)
            {
                MergeVLinesType1();
                MergeHLinesType1();
                MergeHLinesType2();
                DrawExtraBorders(xOfTopLeft, yOfTopLeft, state);
                NewDrawingMethod(state);
            }

            // When the table has no Tag of its own, a fresh Layout attribute list holding the
            // table's layout rectangle is added to the resolved element. Otherwise the table's own
            // element applies its attributes against the structure tree root.
            if (isFinalized && writer.Document.Tag != null)
            {
                if (state.Table2.Tag == null)
                {
                    var attributeList = new Graphics.BelleTor.Attribute(AttributeOwner.Layout);
                    attributeList.AddLayoutRectangleAttribute(writer, state.Table2);

                    tableTag.AttributeLists.Add(attributeList);
                }
                else
                {
                    ((StructureElement)state.Table2.Tag).ApplyAttributes(writer, state.Table2, writer.Document.StructureTreeRoot);
                }

            }



        }

        /// <summary>
        /// Strokes the merged segments, vertical list first, then horizontal. Consecutive segments
        /// with the same color, width and style are gathered into one path and stroked together.
        /// When the next segment differs, the pending run is written out and a new run starts at
        /// it. Segments with style None or width 0 still set line width and style but add no path,
        /// and a run made only of them issues no stroke.
        /// </summary>
        void NewDrawingMethod(TableCursor2 state)
        {
            // arg, patt and patt2 hold the color, width and style of the previous segment; a null
            // arg means no segment has been seen yet.
            Color2 arg = null;
            float patt = 0;
            DashPattern patt2 = DashPattern.None;
            int startIndex = 0;
            int xx = 0;

            // Starts true, so the final flush always runs; inside the flush it is reused to record
            // whether any segment was actually added to the path.
            bool isDuplicate = true;

            for (int i = 0; i < borderLinesV.Count; i++)
            {
                if (borderLinesV[i] != null)
                {
                    if (arg != null)
                    {
                        // On an attribute change, the run from startIndex to i - 1 is written out.
                        // Example: colors A, A, B give one path with the two A lines when i
                        // reaches 2, and startIndex becomes 2.
                        if (!((arg.Equals(borderLinesV[i].Color)) && (patt == borderLinesV[i].Width) && (patt2 == borderLinesV[i].LineStyle)))
                        {
                            bool drawn = false;
                            for (xx = startIndex; xx < i; xx++)
                            {
                                state.Writer.SetLineWidth(borderLinesV[xx].Width);
                                state.Writer.SetLineStyle(borderLinesV[xx].LineStyle);
                                if (borderLinesV[xx].LineStyle != DashPattern.None && borderLinesV[xx].Width != 0)
                                {
                                    state.Writer.SetStrokeColor(borderLinesV[xx].Color);
                                    // Each segment is a move to its start and a line to its end;
                                    // the stroke waits until the whole run is in the path.
                                    state.Writer.Write_m_(borderLinesV[xx].X1, borderLinesV[xx].Y1);
                                    state.Writer.Write_l_(borderLinesV[xx].X2, borderLinesV[xx].Y2);
                                    drawn = true;
                                }
                            }
                            // Strokes only if a segment was added, so a run of undrawable segments
                            // emits no empty stroke.
                            if (drawn)
                                state.Writer.Write_S();
                            startIndex = i;
                        }
                    }

                    arg = borderLinesV[i].Color;
                    patt = borderLinesV[i].Width;
                    patt2 = borderLinesV[i].LineStyle;
                    isDuplicate = true;

                }

            }
            // Flushes the last run, which the loop never writes out because it only does so when
            // attributes change. With an empty list nothing is added and no stroke is issued.
            if (isDuplicate == true)
            {
                isDuplicate = false;
                for (xx = startIndex; xx < borderLinesV.Count; xx++)
                {
                    if (borderLinesV[xx] != null)
                    {
                        state.Writer.SetLineWidth(borderLinesV[xx].Width);
                        state.Writer.SetLineStyle(borderLinesV[xx].LineStyle);
                        if (borderLinesV[xx].LineStyle != DashPattern.None && borderLinesV[xx].Width != 0)
                        {
                            state.Writer.SetStrokeColor(borderLinesV[xx].Color);
                            state.Writer.Write_m_(borderLinesV[xx].X1, borderLinesV[xx].Y1);
                            state.Writer.Write_l_(borderLinesV[xx].X2, borderLinesV[xx].Y2);
                            isDuplicate = true;
                        }
                    }
                }
                if (isDuplicate)
                    state.Writer.Write_S();
            }

            // Resets the run state so the horizontal pass starts fresh with the same batching
            // rules.
            arg = null;
            patt = 0;
            patt2 = DashPattern.None;
            xx = 0;
            startIndex = 0;
            for (int i = 0; i < borderLinesH.Count; i++)
            {
                if (borderLinesH[i] != null)
                {
                    if (arg != null)
                    {
                        if (!((arg.Equals(borderLinesH[i].Color)) && (patt == borderLinesH[i].Width) && (patt2 == borderLinesH[i].LineStyle)))
                        {
                            bool drawn = false;
                            for (xx = startIndex; xx < i; xx++)
                            {
                                state.Writer.SetLineWidth(borderLinesH[xx].Width);
                                state.Writer.SetLineStyle(borderLinesH[xx].LineStyle);
                                if (borderLinesH[xx].LineStyle != DashPattern.None && borderLinesH[xx].Width != 0)
                                {
                                    state.Writer.SetStrokeColor(borderLinesH[xx].Color);
                                    state.Writer.Write_m_(borderLinesH[xx].X1, borderLinesH[xx].Y1);
                                    state.Writer.Write_l_(borderLinesH[xx].X2, borderLinesH[xx].Y2);
                                    drawn = true;
                                }
                            }
                            if (drawn)
                                state.Writer.Write_S();
                            startIndex = i;
                        }
                    }

                    arg = borderLinesH[i].Color;
                    patt = borderLinesH[i].Width;
                    patt2 = borderLinesH[i].LineStyle;
                    isDuplicate = true;

                }

            }
            if (isDuplicate == true)
            {
                isDuplicate = false;
                for (xx = startIndex; xx < borderLinesH.Count; xx++)
                {
                    if (borderLinesH[xx] != null)
                    {
                        state.Writer.SetLineWidth(borderLinesH[xx].Width);
                        state.Writer.SetLineStyle(borderLinesH[xx].LineStyle);
                        if (borderLinesH[xx].LineStyle != DashPattern.None && borderLinesH[xx].Width != 0)
                        {
                            state.Writer.SetStrokeColor(borderLinesH[xx].Color);
                            state.Writer.Write_m_(borderLinesH[xx].X1, borderLinesH[xx].Y1);
                            state.Writer.Write_l_(borderLinesH[xx].X2, borderLinesH[xx].Y2);
                            isDuplicate = true;
                        }
                    }
                }
                if (isDuplicate)
                    state.Writer.Write_S();
            }
        }

        #endregion
        #region IEnumerable Implementation

        /// <summary>
        /// Returns a specific TableRow in the collection
        /// </summary>
        public TableRow this[int index]
        {
            // Positions follow the order of Add; an index outside 0 to Count - 1 makes the
            // underlying List throw ArgumentOutOfRangeException.
            get
            {
                return this.rows[index];
            }
        }

        /// <summary>
        /// Returns a count of the Table Row in the collection
        /// </summary>
        public int Count
        {
            get
            {
                return this.rows.Count;
            }
        }

        /// <summary>
        /// The drawing methods read this layout's row count to decide whether EndRow is an
        /// exclusive or inclusive bound.
        /// </summary>
        internal TableLayout TableData2
        {
            get
            {
                return this.tableData2;
            }
            set
            {
                this.tableData2 = value;
            }
        }
        /// <summary>
        /// Returns an enumerator to enumerate the TableRow collection
        /// </summary>
        /// <returns></returns>
        public IEnumerator GetEnumerator()
        {
            // Returns the live list's enumerator, so adding a row during an enumeration makes
            // List's enumerator throw InvalidOperationException on its next step.
            return this.rows.GetEnumerator();
        }
        #endregion

    }
}
