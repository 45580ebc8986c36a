/*
 * Breaks a linked chain of report records into pages and columns so that each part fits a given
 * height. ColumnFlowLayout walks records through Head_S and Next and subtracts each record's
 * Height plus LayoutInfo.RowSpacing from the height still free. When a record does not fit, the
 * code moves it on whole, splits it into upper and lower ElementFragment pieces through
 * ZoneSplitter, or closes a column. Leftover records go out through a ref remainder list and the
 * method returns false; true means the whole chain fit. Column methods store per-column record
 * counts as ColumnReference entries on the list, and NodeChain is the cursor-based list handed to
 * ZoneSplitter to gather break candidates.
 */
using System;
using System.Collections;
using BelleTor.LayoutEngine;
using BelleTor.LayoutEngine.Layout;
using Native.Constants;
using ReportRendering;
using Units;

namespace App.Pagination
{
  /// <summary>
  /// Doubly linked list of RecordRelation nodes with a cursor. Each insertion happens next to the
  /// cursor and then moves the cursor onto the new node. ReadNext walks forward and remembers the
  /// node it returned in lastRead, which insertions use once the cursor has run off the end.
  /// </summary>
  internal class NodeChain
  {
    /// <summary>
    /// First node, or null when empty; Unlink moves it forward when the head itself is removed.
    /// </summary>
    internal RecordRelation Head;
    /// <summary>
    /// Insertion point; null on an empty chain or once ReadNext has passed the last node.
    /// </summary>
    private RecordRelation cursor;
    /// <summary>
    /// Node most recently returned by ReadNext; when cursor is null this is the node new entries
    /// attach to.
    /// </summary>
    private RecordRelation lastRead;

    /// <summary>
    /// Inserts after the cursor and moves the cursor onto the new node, so consecutive calls build
    /// a run in call order. Example: chain A,B with the cursor at A; Append(C) gives A,C,B with the
    /// cursor at C.
    /// </summary>
    internal void Append(ElementRecord record, Length2 position)
    {
      if (this.Head == null)
      {
        this.Head = this.cursor = new RecordRelation(position, record);
      }
      else
      {
        RecordRelation node = new RecordRelation(position, record);
        // A null cursor means reading ran past the end, so the node goes after the last node read.
        if (this.cursor == null)
          this.cursor = this.lastRead;
        if (this.cursor.Next == null)
        {
          this.cursor.Next = node;
          node.Previous = this.cursor;
          this.cursor = node;
        }
        else
        {
          // Splices into the middle: the new node takes over the cursor's old successor, and both
          // neighbours are repointed before the cursor moves.
          node.Next = this.cursor.Next;
          node.Previous = this.cursor;
          this.cursor.Next.Previous = node;
          this.cursor.Next = node;
          this.cursor = node;
        }
      }
    }

    /// <summary>
    /// Inserts before the cursor and moves the cursor onto the new node. Example: chain A,B with
    /// the cursor at B; Prepend(C) gives A,C,B with the cursor at C.
    /// </summary>
    internal void Prepend(ElementRecord record, Length2 position)
    {
      if (this.Head == null)
      {
        RecordRelation node = new RecordRelation(position, record);
        this.cursor = this.Head = node;
      }
      else
      {
        RecordRelation node = new RecordRelation(position, record);
        // Inserting before the head makes the new node the head.
        if (this.cursor == this.Head)
        {
          node.Next = this.cursor;
          this.cursor.Previous = node;
          this.cursor = this.Head = node;
        }
        else if (this.cursor == null)
        {
          // Past the end there is nothing to insert before, so the node is appended after lastRead
          // instead.
          node.Previous = this.lastRead;
          this.lastRead.Next = node;
          this.cursor = node;
        }
        else
        {
          // General case: the node goes between the cursor and its predecessor.
          node.Next = this.cursor;
          node.Previous = this.cursor.Previous;
          this.cursor.Previous.Next = node;
          this.cursor.Previous = node;
          this.cursor = node;
        }
      }
    }

    internal void ResetCursor()
    {
      this.cursor = this.Head;
    }

    /// <summary>
    /// Returns the node under the cursor and advances the cursor; once the end is passed it returns
    /// null and leaves lastRead unchanged.
    /// </summary>
    internal RecordRelation ReadNext()
    {
      if (this.cursor == null)
        return null;
      this.lastRead = this.cursor;
      this.cursor = this.cursor.Next;
      return this.lastRead;
    }

    /// <summary>
    /// Removes every node whose Position is at or past the given position. Two neighbouring nodes
    /// with the same Record object are handled as a pair: both go when the first matches, and a
    /// kept node's twin is skipped without being tested. The cursor is rewound at the end because
    /// it may have pointed at a removed node.
    /// </summary>
    internal void RemoveMatching(Length2 position)
    {
      for (RecordRelation node = this.Head; node != null; node = node.Next)
      {
        if (node.Position >= position)
        {
          // Unlink leaves the removed node's own Next in place, so the loop can still step forward
          // from it.
          this.Unlink(node);
          if (node.Next != null && (object) node.Record == (object) node.Next.Record)
          {
            node = node.Next;
            this.Unlink(node);
          }
        }
        else if (node.Next != null && (object) node.Record == (object) node.Next.Record)
          node = node.Next;
      }
      this.cursor = this.Head;
    }

    /// <summary>
    /// Removes the first node whose Record is the given object, plus its twin when the next node
    /// holds the same Record, then stops and rewinds the cursor.
    /// </summary>
    internal void RemoveByOwner(object owner)
    {
      for (RecordRelation node = this.Head; node != null; node = node.Next)
      {
        if ((object) node.Record == owner)
        {
          this.Unlink(node);
          if (node.Next != null && (object) node.Record == (object) node.Next.Record)
          {
            node = node.Next;
            this.Unlink(node);
            break;
          }
          break;
        }
      }
      this.cursor = this.Head;
    }

    /// <summary>
    /// Detaches a node by repointing its neighbours; the node keeps its own Previous and Next. Any
    /// node other than the head needs a Previous.
    /// </summary>
    internal void Unlink(RecordRelation node)
    {
      if (node == this.Head)
      {
        if (node.Next != null)
          node.Next.Previous = null;
        this.Head = node.Next;
      }
      else
      {
        if (node.Next != null)
          node.Next.Previous = node.Previous;
        node.Previous.Next = node.Next;
      }
    }
  }
}
namespace App.Pagination
{
  /// <summary>
  /// Pairs a start length with an end length.
  /// </summary>
  internal struct RangePair
  {
    internal Length2 Start;
    internal Length2 End;

    internal RangePair(Length2 start, Length2 end)
    {
      this.Start = start;
      this.End = end;
    }
  }
}
namespace App.Pagination
{
  /// <summary>
  /// Holds the height one page or column may take, the layout settings, and whether leftovers must
  /// always go to a new list. Each split method starts from the full availableHeight and relinks
  /// the record chain it is given.
  /// </summary>
  internal class ColumnFlowLayout
  {
    /// <summary>
    /// Height per column or page; SplitByPageBreaks raises a negative value to 0.01 and stores it
    /// here.
    /// </summary>
    private Length2 availableHeight;
    private LayoutInfo layoutInfo;
    /// <summary>
    /// When true, AttachOrCreate always returns a new remainder list, even if the current list was
    /// emptied.
    /// </summary>
    private bool forceNewList;

    /// <summary>
    /// The FixedLayout is stored as the layout settings.
    /// </summary>
    internal ColumnFlowLayout(Length2 availableHeight, FixedLayout layout, bool forceNewList)
    {
      this.availableHeight = availableHeight;
      this.layoutInfo = layout;
      this.forceNewList = forceNewList;
    }

    internal ColumnFlowLayout(Length2 availableHeight, LayoutInfo layoutInfo, bool forceNewList)
    {
      this.availableHeight = availableHeight;
      this.layoutInfo = layoutInfo;
      this.forceNewList = forceNewList;
    }

    /// <summary>
    /// Lays records out row by row, with ColumnCount records per row, and makes each row as tall as
    /// its tallest record. Example: availableHeight 100, two columns, RowSpacing 5, heights
    /// 30,40,60,20. Row one is 40 tall and leaves 55. Row two is 60 tall, over 55 but under a page,
    /// so the cut goes after 40 and the remainder starts at 60.
    /// </summary>
    internal bool SplitByColumnHeight(ColumnRecordList list, ref ColumnRecordList remainder)
    {
      RecordBase current = list.Head_S;
      RecordBase lastRecord = null;
      Length2 remaining = this.availableHeight;
      while (current != null)
      {
        if (this.layoutInfo.DetailPart != null && this.layoutInfo.DetailPart.HasSubReportWithColumns)
          this.ExpandSubReports(ref current, remaining, false, false);
        // MinValue lets the first record set the row height.
        Length2 rowHeight = Length2.MinValue;
        int column = 0;
        RecordBase rowStart = current;
        // Last record of the previous row; the chain is cut here if this row has to move.
        RecordBase lastBeforeRow = lastRecord;
        for (; column < this.layoutInfo.ColumnCount && current != null; ++column)
        {
          if (rowHeight < current.Height)
            rowHeight = current.Height;
          lastRecord = current;
          current = current.Next;
          if (this.layoutInfo.DetailPart != null && this.layoutInfo.DetailPart.HasSubReportWithColumns && current != null)
            this.ExpandSubReports(ref current, remaining, false, false);
        }
        if (remaining < rowHeight)
        {
          // A row that would fit an empty page moves whole to the remainder. A row taller than any
          // page stays when earlier rows exist, and the cut goes after it instead.
          if (rowHeight < this.availableHeight)
            current = rowStart;
          else if (lastBeforeRow != null)
            lastBeforeRow = lastRecord;
          // Cutting the chain ends this list at the last row that stays on this page. If the very
          // first row fails, lastBeforeRow is null, so nothing is cut and the list keeps every
          // record.
          if (lastBeforeRow != null)
            lastBeforeRow.Next = null;
          remainder = new ColumnRecordList(current, this.layoutInfo);
          return false;
        }
        // Spacing is charged after every row, including the last.
        remaining = remaining - (rowHeight + this.layoutInfo.RowSpacing);
      }
      return true;
    }

    /// <summary>
    /// Fills ColumnCount columns top to bottom and cuts a record that does not fit at one of its
    /// soft break positions. Only the list's first record decides whether soft breaks are used at
    /// all. A column closes once it holds a record and the next record does not fit; a record that
    /// does not fit an empty column is placed anyway.
    /// </summary>
    internal bool SplitColumnsWithSoftBreaks(ColumnRecordList list, ref ColumnRecordList remainder, bool splitFlag)
    {
      RecordBase current = list.Head_S;
      RecordBase lastAdded = null;
      Length2 remaining = this.availableHeight;
      Length2 breakPosition = Length2.Zero;
      int column = 0;
      int rowsInColumn = 0;
      ColumnReference[] columns = new ColumnReference[this.layoutInfo.ColumnCount];
      bool hasSoftBreaks = list.Head_S.SoftBreaks != null && list.Head_S.SoftBreaks.Count > 0;
      ZoneSplitter splitter = new ZoneSplitter(this.availableHeight);
      while (current != null)
      {
        if (this.layoutInfo.DetailPart != null && this.layoutInfo.DetailPart.HasSubReportWithColumns)
          this.ExpandSubReports(ref current, remaining, false, false);
        if (remaining < current.Height)
        {
          if (hasSoftBreaks)
          {
            // Looks for a break at or above the remaining height; the second argument tells
            // whether the column is still empty.
            breakPosition = current.SoftBreaks.NextAtOrBelow(remaining, rowsInColumn == 0);
            if (breakPosition == Length2.MinValue)
            {
              // No break fits: a record taller than a page that has not been split yet gets its
              // soft breaks restored.
              if (current.Height > this.availableHeight && !current.SplitedRecord)
                current.SoftBreaks.Restore();
            }
            else
            {
              // The upper piece takes the break height and the lower piece the rest. Example: an
              // 80-tall record with a break at 30 gives pieces of 30 and 50.
              remaining = breakPosition;
              RecordBase upper = new ElementFragment(remaining);
              RecordBase lower = new ElementFragment(current.Height - remaining);
              if (current.SoftBreaks != null)
              {
                upper.SoftBreaks = current.SoftBreaks;
                lower.SoftBreaks = current.SoftBreaks;
              }
              splitter.SplitRecords(current, upper, lower, false, remaining, splitFlag);
              upper.IndexNumber = lower.IndexNumber = current.IndexNumber;
              // A non-empty upper piece is linked after the last placed record, or becomes the
              // list head, and counts as a row; an empty one is dropped.
              if (lastAdded != null && upper.Head != null)
              {
                lastAdded.Next = upper;
                lastAdded = upper;
                ++rowsInColumn;
              }
              else if (lastAdded == null && upper.Head != null)
              {
                lastAdded = upper;
                list.Head_S = upper;
                ++rowsInColumn;
              }
              // A non-empty lower piece replaces the record so it is measured again in the next
              // column; otherwise the chain skips past the original record.
              if (lower.Head != null)
              {
                if (lastAdded != null)
                  lastAdded.Next = lower;
                lower.Next = current.Next;
                current = lower;
              }
              else
              {
                current = current.Next;
                if (lastAdded != null)
                  lastAdded.Next = current;
              }
            }
          }
          // Closes the column: its row count is stored and the height reset. The continue
          // re-examines current against the fresh column.
          if (rowsInColumn > 0)
          {
            columns[column] = new ColumnReference(rowsInColumn);
            ++column;
            rowsInColumn = 0;
            remaining = this.availableHeight;
            if (column < columns.Length)
              continue;
            // With every column full, the list ends after the last placed record and current
            // starts the remainder.
            if (lastAdded != null)
              lastAdded.Next = null;
            list.ColumnReference = columns;
            remainder = new ColumnRecordList(current, this.layoutInfo);
            if (hasSoftBreaks && current.Height > this.availableHeight && !current.SplitedRecord)
              current.SoftBreaks.Restore();
            return false;
          }
          if (this.layoutInfo.DetailPart != null && this.layoutInfo.DetailPart.HasSubReportWithColumns)
            this.ExpandSubReports(ref current, remaining, false, false);
        }
        // Places the record even when it overflows an empty column.
        ++rowsInColumn;
        remaining = remaining - (current.Height + this.layoutInfo.RowSpacing);
        lastAdded = current;
        current = current.Next;
      }
      // Records the partly filled last column if it has rows and no entry yet.
      if (column < columns.Length && columns[column] == null && rowsInColumn > 0)
        columns[column] = new ColumnReference(rowsInColumn);
      list.ColumnReference = columns;
      return true;
    }

    /// <summary>
    /// Column fill in which a record that does not fit is divided element by element. ZoneSplitter
    /// collects break candidates below the remaining height into a NodeChain and ApplyBreaks
    /// filters them. DistributeElements then moves the record's elements into upper and lower
    /// fragments. If no candidate is left in the chain, the record is not split and is tried again
    /// in the next column.
    /// </summary>
    internal bool SplitFlowingElements(ColumnRecordList list, ref ColumnRecordList remainder, bool splitFlag)
    {
      RecordBase current = list.Head_S;
      RecordBase lastAdded = null;
      Length2 remaining = this.availableHeight;
      int column = 0;
      int rowsInColumn = 0;
      ColumnReference[] columns = new ColumnReference[this.layoutInfo.ColumnCount];
      // Set when a record proved taller than a whole column; ApplyBreaks receives it on the next
      // split attempt, and placing a record clears it.
      bool pushedDown = false;
      ZoneSplitter splitter = new ZoneSplitter(this.availableHeight);
      while (current != null)
      {
        if (this.layoutInfo.DetailPart != null && this.layoutInfo.DetailPart.HasSubReportWithColumns)
          this.ExpandSubReports(ref current, remaining, false, false);
        if (remaining < current.Height)
        {
          NodeChain chain = new NodeChain();
          ArrayList pagebreaksleftoverList = new ArrayList();
          RecordBase upper = new ElementFragment(remaining);
          RecordBase lower = new ElementFragment(current.Height - remaining);
          upper.IndexNumber = lower.IndexNumber = current.IndexNumber;
          ZoneSplitter.CollectBreakCandidates(chain, remaining, current);
          splitter.ApplyBreaks(chain, remaining, pushedDown, upper, pagebreaksleftoverList, splitFlag);
          // A non-empty chain means the record was split: upper ends this column and lower, if
          // any, carries on.
          if (chain.Head != null)
          {
            ZoneSplitter.DistributeElements(chain, remaining, pagebreaksleftoverList, current, upper, lower, pushedDown, splitFlag);
            if (lastAdded != null)
              lastAdded.Next = upper;
            else
              list.Head_S = upper;
            lastAdded = upper;
            ++rowsInColumn;
            if (lower.Head != null)
            {
              lower.Next = current.Next;
              upper.Next = lower;
              current = lower;
            }
            else
            {
              current = current.Next;
              upper.Next = current;
            }
            // If the split used up the last record the loop ends, and the code after it records
            // the column.
            if (current == null)
              continue;
          }
          if (rowsInColumn > 0)
          {
            columns[column] = new ColumnReference(rowsInColumn);
            ++column;
            rowsInColumn = 0;
            remaining = this.availableHeight;
            if (column >= columns.Length)
            {
              if (lastAdded != null)
                lastAdded.Next = null;
              list.ColumnReference = columns;
              remainder = new ColumnRecordList(current, this.layoutInfo);
              return false;
            }
          }
          if (this.layoutInfo.DetailPart != null && this.layoutInfo.DetailPart.HasSubReportWithColumns)
            this.ExpandSubReports(ref current, remaining, false, false);
        }
        // A record taller than a full column is not placed. The loop resets the height and goes
        // round again with pushedDown set, so the next pass tries to split it against a whole
        // column. Example: availableHeight 100 and a 150-tall record: pass one sets pushedDown,
        // pass two splits at 100.
        if (current.Height <= this.availableHeight)
        {
          ++rowsInColumn;
          remaining = remaining - (current.Height + this.layoutInfo.RowSpacing);
          lastAdded = current;
          current = current.Next;
          pushedDown = false;
        }
        else
        {
          remaining = this.availableHeight;
          pushedDown = true;
        }
      }
      if (column < columns.Length && columns[column] == null && rowsInColumn > 0)
        columns[column] = new ColumnReference(rowsInColumn);
      list.ColumnReference = columns;
      return true;
    }

    /// <summary>
    /// Same column fill as SplitFlowingElements, except that finalSplit is passed on to subreport
    /// expansion and IndexNumber is set after DistributeElements.
    /// </summary>
    internal bool SplitFlowingRows(ColumnRecordList list, ref ColumnRecordList remainder, bool splitFlag, bool finalSplit)
    {
      RecordBase current = list.Head_S;
      RecordBase lastAdded = null;
      Length2 remaining = this.availableHeight;
      int column = 0;
      int rowsInColumn = 0;
      ColumnReference[] columns = new ColumnReference[this.layoutInfo.ColumnCount];
      bool pushedDown = false;
      ZoneSplitter splitter = new ZoneSplitter(this.availableHeight);
      while (current != null)
      {
        if (this.layoutInfo.DetailPart != null && this.layoutInfo.DetailPart.HasSubReportWithColumns)
          this.ExpandSubReports(ref current, remaining, finalSplit, false);
        if (remaining < current.Height)
        {
          NodeChain chain = new NodeChain();
          ArrayList pagebreaksleftoverList = new ArrayList();
          RecordBase upper = new ElementFragment(remaining);
          RecordBase lower = new ElementFragment(current.Height - remaining);
          ZoneSplitter.CollectBreakCandidates(chain, remaining, current);
          splitter.ApplyBreaks(chain, remaining, pushedDown, upper, pagebreaksleftoverList, splitFlag);
          if (chain.Head != null)
          {
            ZoneSplitter.DistributeElements(chain, remaining, pagebreaksleftoverList, current, upper, lower, pushedDown, splitFlag);
            upper.IndexNumber = lower.IndexNumber = current.IndexNumber;
            if (lastAdded != null)
              lastAdded.Next = upper;
            else
              list.Head_S = upper;
            lastAdded = upper;
            ++rowsInColumn;
            if (lower.Head != null)
            {
              lower.Next = current.Next;
              upper.Next = lower;
              current = lower;
            }
            else
            {
              current = current.Next;
              upper.Next = current;
            }
            if (current == null)
              continue;
          }
          if (rowsInColumn > 0)
          {
            columns[column] = new ColumnReference(rowsInColumn);
            ++column;
            rowsInColumn = 0;
            remaining = this.availableHeight;
            if (column >= columns.Length)
            {
              if (lastAdded != null)
                lastAdded.Next = null;
              list.ColumnReference = columns;
              remainder = new ColumnRecordList(current, this.layoutInfo);
              return false;
            }
          }
          if (this.layoutInfo.DetailPart != null && this.layoutInfo.DetailPart.HasSubReportWithColumns)
            this.ExpandSubReports(ref current, remaining, finalSplit, false);
        }
        if (current.Height <= this.availableHeight)
        {
          ++rowsInColumn;
          remaining = remaining - (current.Height + this.layoutInfo.RowSpacing);
          lastAdded = current;
          current = current.Next;
          pushedDown = false;
        }
        else
        {
          remaining = this.availableHeight;
          pushedDown = true;
        }
      }
      if (column < columns.Length && columns[column] == null && rowsInColumn > 0)
        columns[column] = new ColumnReference(rowsInColumn);
      list.ColumnReference = columns;
      return true;
    }

    /// <summary>
    /// Column fill without splitting: a record that does not fit closes the column if the column
    /// already has rows, and is otherwise placed anyway. Each placed record's height plus
    /// RowSpacing is added to the caller's totalHeight. Example: heights 40 and 50 with spacing 5,
    /// starting from 0, give 100.
    /// </summary>
    internal bool SplitAccumulatingHeights(ColumnRecordList list, ref ColumnRecordList remainder, ref Length2 totalHeight)
    {
      RecordBase current = list.Head_S;
      RecordBase lastAdded = null;
      Length2 remaining = this.availableHeight;
      int column = 0;
      int rowsInColumn = 0;
      ColumnReference[] columns = new ColumnReference[this.layoutInfo.ColumnCount];
      for (; current != null; current = current.Next)
      {
        if (this.layoutInfo.DetailPart != null && this.layoutInfo.DetailPart.HasSubReportWithColumns)
          this.ExpandSubReports(ref current, remaining, false, false);
        if (remaining < current.Height && rowsInColumn > 0)
        {
          columns[column] = new ColumnReference(rowsInColumn);
          ++column;
          rowsInColumn = 0;
          remaining = this.availableHeight;
          // With every column full, the current record is neither counted nor added to
          // totalHeight; it starts the remainder.
          if (column >= columns.Length)
          {
            if (lastAdded != null)
              lastAdded.Next = null;
            list.ColumnReference = columns;
            remainder = new ColumnRecordList(current, this.layoutInfo);
            return false;
          }
        }
        ++rowsInColumn;
        remaining = remaining - (current.Height + this.layoutInfo.RowSpacing);
        totalHeight = totalHeight + (current.Height + this.layoutInfo.RowSpacing);
        lastAdded = current;
      }
      if (column < columns.Length && columns[column] == null && rowsInColumn > 0)
        columns[column] = new ColumnReference(rowsInColumn);
      list.ColumnReference = columns;
      return true;
    }

    /// <summary>
    /// Distributes records so the column heights even out instead of filling each column to the
    /// page. For each column it aims at totalHeight divided by the columns left and simulates the
    /// fill. While the trial runs out of columns, the target grows by the unused space shared among
    /// those columns, until it would exceed availableHeight. Example: 300 over three columns aims
    /// at 100; leaving 120 unused, the next try is 100 + 120/3 = 140.
    /// </summary>
    internal void BalanceColumns(ColumnRecordList list, Length2 totalHeight)
    {
      Length2 columnHeight;
      Length2 overflow;
      Length2 remaining = this.availableHeight;
      int column = 0;
      int targetColumn = 0;
      int rowsInColumn = 0;
      ColumnReference[] columns = new ColumnReference[this.layoutInfo.ColumnCount];
      RecordBase columnStart = list.Head_S;
      RecordBase nextColumnStart = null;
      RecordBase current = list.Head_S;
      for (; column < this.layoutInfo.ColumnCount && columnStart != null; columnStart = nextColumnStart, ++column)
      {
        columnHeight = totalHeight / (this.layoutInfo.ColumnCount - column);
        remaining = columnHeight;
        // MaxValue marks the first trial, which keeps the initial target.
        overflow = Length2.MaxValue;
        while (overflow > Length2.Zero)
        {
          if (overflow != Length2.MaxValue)
          {
            columnHeight = columnHeight + overflow / (this.layoutInfo.ColumnCount - column);
            if (columnHeight > this.availableHeight)
              break;
            remaining = columnHeight;
          }
          targetColumn = column;
          rowsInColumn = 0;
          current = columnStart;
          overflow = Length2.Zero;
          // totalHeight is reused to sum the records from the second trial column on, so the next
          // column divides only what follows.
          totalHeight = Length2.Zero;
          nextColumnStart = null;
          for (; current != null; current = current.Next)
          {
            if (remaining < current.Height && rowsInColumn > 0)
            {
              columns[targetColumn] = new ColumnReference(rowsInColumn);
              // The first break of the trial fixes where the next real column starts.
              if (targetColumn == column)
                nextColumnStart = current;
              ++targetColumn;
              rowsInColumn = 0;
              // Unused height of each closed trial column accumulates as overflow.
              if (remaining > Length2.Zero)
                overflow = overflow + remaining;
              remaining = columnHeight;
              if (targetColumn >= columns.Length)
                break;
            }
            ++rowsInColumn;
            remaining = remaining - (current.Height + this.layoutInfo.RowSpacing);
            if (nextColumnStart != null)
              totalHeight = totalHeight + (current.Height + this.layoutInfo.RowSpacing);
          }
          // Every record fit, so this target is accepted.
          if (current == null)
            break;
          // On the last column, when records remain but nothing was left unused, the next record's
          // height plus spacing becomes the overflow so the target still grows.
          if (overflow <= Length2.Zero && column + 1 == this.layoutInfo.ColumnCount && current != null)
            overflow = current.Height + this.layoutInfo.RowSpacing;
        }
      }
      // Records the column where the last trial stopped.
      if (targetColumn < columns.Length && rowsInColumn > 0)
        columns[targetColumn] = new ColumnReference(rowsInColumn);
      list.ColumnReference = columns;
    }

    /// <summary>
    /// Balances columns like BalanceColumns but may split records, and each trial works on
    /// ColumnRecordList.CloneFrom of the remaining records. Accepted columns go into columnset and
    /// are appended at the end; a target above availableHeight sets list to null. When a subreport
    /// cannot fit, or a column is taller than the one before, the layout restarts at column 0. The
    /// measured total is then scaled by a factor raised in 0.025 steps.
    /// </summary>
    internal void BalanceColumnHeights(ref ColumnRecordList list, bool splitFlag)
    {
      Length2 columnHeight = Length2.Zero;
      Length2 overflow;
      Length2 remaining = this.availableHeight;
      int column = 0;
      int targetColumn = 0;
      int rowsInColumn = 0;
      ColumnReference[] columns = new ColumnReference[this.layoutInfo.ColumnCount];
      ColumnRecordList[] columnset = new ColumnRecordList[this.layoutInfo.ColumnCount];
      RecordBase columnStart = list.Head_S;
      RecordBase nextColumnStart = null;
      RecordBase columnEnd = null;
      RecordBase current = list.Head_S;
      RecordBase lastAdded = null;
      // Height of the previous accepted column, or the preset height after a restart; a later
      // column taller than this forces a restart.
      Length2 top = Length2.MaxValue;
      // Makes the next trial keep the height set during a restart instead of measuring again.
      bool heightPreset = false;
      double factor = 1.0;
      ColumnRecordList underlyingSet = list;
      ZoneSplitter splitter = new ZoneSplitter(this.availableHeight);
      while (column < this.layoutInfo.ColumnCount && columnStart != null)
      {
        overflow = Length2.MaxValue;
        while (overflow > Length2.Zero)
        {
          list = ColumnRecordList.CloneFrom(columnStart, underlyingSet, this.layoutInfo);
          if (overflow != Length2.MaxValue)
          {
            columnHeight = columnHeight + overflow / (this.layoutInfo.ColumnCount - column);
            if (columnHeight > this.availableHeight)
              break;
            remaining = columnHeight;
          }
          else if (!heightPreset)
          {
            // Example: a measured total of 300 over three columns with factor 1.05 gives a target
            // of 105.
            columnHeight = (Length2) ((double) this.MeasureTotalHeight(list, true) / (double) (this.layoutInfo.ColumnCount - column) * factor);
            remaining = columnHeight;
          }
          heightPreset = false;
          columnStart = list.Head_S;
          targetColumn = column;
          rowsInColumn = 0;
          current = columnStart;
          overflow = Length2.Zero;
          nextColumnStart = null;
          lastAdded = null;
          while (current != null)
          {
            // A subreport that cannot split into the given height restarts everything with a
            // larger factor, capped at availableHeight.
            if (this.layoutInfo.DetailPart != null && this.layoutInfo.DetailPart.HasSubReportWithColumns && !this.ExpandSubReports(ref current, remaining, true, true))
            {
              columnStart = underlyingSet.Head_S;
              lastAdded = null;
              column = 0;
              rowsInColumn = 0;
              nextColumnStart = null;
              columnEnd = null;
              overflow = Length2.MaxValue;
              factor += 0.025000000372529;
              columnHeight = (Length2) ((double) this.MeasureTotalHeight(underlyingSet, true) / (double) (this.layoutInfo.ColumnCount - column) * factor);
              remaining = columnHeight;
              heightPreset = true;
              if (columnHeight > this.availableHeight)
                columnHeight = this.availableHeight;
              top = columnHeight;
              break;
            }
            if (remaining < current.Height)
            {
              NodeChain chain = new NodeChain();
              ArrayList pagebreaksleftoverList = new ArrayList();
              RecordBase upper = new ElementFragment(remaining);
              RecordBase lower = new ElementFragment(current.Height - remaining);
              upper.IndexNumber = lower.IndexNumber = current.IndexNumber;
              ZoneSplitter.CollectBreakCandidates(chain, remaining, current);
              // Splits here are always made with pushedDown set.
              splitter.ApplyBreaks(chain, remaining, true, upper, pagebreaksleftoverList, splitFlag);
              if (chain.Head != null)
              {
                ZoneSplitter.DistributeElements(chain, remaining, pagebreaksleftoverList, current, upper, lower, true, splitFlag);
                if (lastAdded != null)
                  lastAdded.Next = upper;
                else
                  list.Head_S = upper;
                lastAdded = upper;
                // The upper fragment's height is charged against the column.
                remaining = remaining - upper.Height;
                ++rowsInColumn;
                if (lower.Head != null)
                {
                  lower.Next = current.Next;
                  upper.Next = lower;
                  current = lower;
                }
                else
                {
                  current = current.Next;
                  upper.Next = current;
                }
                if (current == null)
                  continue;
              }
              if (rowsInColumn > 0)
              {
                columns[targetColumn] = new ColumnReference(rowsInColumn);
                // Only the first break ends the real column: columnEnd is its last record and
                // nextColumnStart the first record of the next column.
                if (targetColumn == column)
                {
                  columnEnd = lastAdded;
                  nextColumnStart = current;
                }
                ++targetColumn;
                rowsInColumn = 0;
                if (remaining > Length2.Zero)
                  overflow = overflow + remaining;
                // Later trial columns are filled to the full availableHeight.
                remaining = this.availableHeight;
                if (targetColumn >= columns.Length)
                  break;
              }
            }
            ++rowsInColumn;
            remaining = remaining - (current.Height + this.layoutInfo.RowSpacing);
            lastAdded = current;
            current = current.Next;
          }
          if (current == null)
            break;
        }
        // No target within the page worked, so the caller receives a null list.
        if (columnHeight > this.availableHeight)
        {
          list = null;
          return;
        }
        // Restarts when this column came out taller than the previous one, a case limited to
        // factor below 1.26 when subreports with columns exist. Also restarts when the last column
        // still leaves records behind.
        if (this.layoutInfo.DetailPart != null && (top < columnHeight && (!this.layoutInfo.DetailPart.HasSubReportWithColumns || factor < 1.2599999904632568) || column == this.layoutInfo.ColumnCount - 1 && current != null))
        {
          columnStart = underlyingSet.Head_S;
          lastAdded = null;
          column = 0;
          rowsInColumn = 0;
          nextColumnStart = null;
          columnEnd = null;
          factor += 0.025000000372529;
          columnHeight = (Length2) ((double) this.MeasureTotalHeight(underlyingSet, true) / (double) (this.layoutInfo.ColumnCount - column) * factor);
          remaining = columnHeight;
          heightPreset = true;
          if (columnHeight > this.availableHeight)
            columnHeight = this.availableHeight;
          top = columnHeight;
          continue;
        }
        // Accepts the column, cuts it off after columnEnd and keeps its records as a separate
        // list.
        top = columnHeight;
        columnStart = nextColumnStart;
        if (columnEnd != null)
          columnEnd.Next = null;
        columnset[column] = ColumnRecordList.CloneFromHead(list.Head_S, this.layoutInfo);
        ++column;
      }
      if (targetColumn < columns.Length && rowsInColumn > 0)
        columns[targetColumn] = new ColumnReference(rowsInColumn);
      list.ColumnReference = columns;
      // The list's own chain is cleared and replaced by the collected columns.
      list.Head_S = null;
      list.AppendColumns(columnset);
    }

    /// <summary>
    /// Stores a new region after the last used slot and doubles the array when it is full. Example:
    /// a four-slot array with index 3 grows to eight slots, and the list lands in slot 4.
    /// </summary>
    internal static void AppendRegion(ref RecordList[] regions, ref int index, RecordBase head, LayoutInfo layoutInfo)
    {
      ++index;
      if (regions.Length <= index)
      {
        RecordList[] grown = new RecordList[regions.Length * 2];
        Array.Copy(regions, grown, regions.Length);
        regions = grown;
      }
      regions[index] = new RecordList(head, layoutInfo);
    }

    /// <summary>
    /// Splits a single-column list at the page height and cuts a record that does not fit into
    /// upper and lower fragments. After a cut, the rest either becomes this list's new head or goes
    /// to a new remainder list, in which case the method returns false. It becomes the head only
    /// when the list was left empty and forceNewList is off.
    /// </summary>
    internal bool SplitByPageBreaks(RecordList list, ref RecordList remainder, bool splitFlag)
    {
      RecordBase current = list.Head_S;
      RecordBase lastAdded = null;
      Length2 remaining = this.availableHeight;
      bool useSpecialSplit = false;
      int retries = 0;
      if (this.availableHeight < Length2.Zero)
        remaining = this.availableHeight = new Length2(0.01f);
      ZoneSplitter splitter = new ZoneSplitter(remaining);
      while (current != null)
      {
        if (this.layoutInfo.DetailPart != null && this.layoutInfo.DetailPart.HasSubReportWithColumns)
          this.ExpandSubReports(ref current, remaining, false, false);
        if (remaining < current.Height)
        {
          RecordBase upper = new ElementFragment(remaining);
          RecordBase lower = new ElementFragment(current.Height - remaining);
          if (current.PageBreaks != null)
          {
            upper.PageBreaks = current.PageBreaks;
            lower.PageBreaks = current.PageBreaks;
          }
          splitter.SplitRecords(current, upper, lower, useSpecialSplit, remaining, splitFlag);
          upper.IndexNumber = lower.IndexNumber = current.IndexNumber;
          if (lastAdded == null)
          {
            if (upper.Head != null)
            {
              list.Head_S = upper;
              lastAdded = upper;
              retries = 0;
            }
            else
            {
              // Nothing of the record fit: the list is emptied, and the empty upper piece becomes
              // lastAdded so later links do not reach records already cut off.
              list.Head_S = null;
              lastAdded = upper;
            }
          }
          else if (upper.Head != null)
          {
            lastAdded.Next = upper;
            retries = 0;
          }
          else
            lastAdded.Next = null;
          if (lower.Head != null)
          {
            // A lower piece still taller than a page is split in the special mode on the next
            // pass.
            useSpecialSplit = lower.Height > this.availableHeight;
            lower.Next = current.Next;
            current = lower;
          }
          else
          {
            current = current.Next;
            retries = 0;
          }
          remaining = this.availableHeight;
          if (current == null)
            continue;
          remainder = ColumnFlowLayout.AttachOrCreate(this.forceNewList, current, list, this.layoutInfo);
          // An oversized lower piece reattached to this list gets up to two more passes.
          // PushDownSplitDone is cleared unless it refers to this upper piece, and clearing
          // lastAdded makes the next piece the head.
          if (useSpecialSplit && remainder == null && retries < 2)
          {
            if (upper.Head != null && (object) splitter.PushDownSplitDoneReference != (object) upper)
              splitter.PushDownSplitDone = null;
            lastAdded = null;
            ++retries;
            continue;
          }
          retries = 0;
          if (remainder != null)
            return false;
        }
        // Reached when the record fits or after a split continued on this list; the record is
        // placed.
        splitter.PushDownSplitDone = null;
        lastAdded = current;
        remaining = remaining - (current.Height + this.layoutInfo.RowSpacing);
        current = current.Next;
      }
      return true;
    }

    /// <summary>
    /// Lets each subreport element whose columns can be restored split itself into columns; these
    /// are elements with type code 239, cast to SubReportElement. It registers each one with the
    /// record's expanders and applies the expansions if any split succeeded. Returns true when the
    /// record has no such subreport, or when the last one tried succeeded.
    /// </summary>
    private bool ExpandSubReports(ref RecordBase record, Length2 height, bool finalSplit, bool useGivenHeight)
    {
      ElementRecord element = record.Head;
      ((ExpandableRecord) (object) record).ResetExpanders();
      bool resolved = false;
      bool expanded = false;
      bool found = false;
      // With useGivenHeight, the caller's height is the target; otherwise the full
      // availableHeight.
      Length2 targetHeight = useGivenHeight ? height : this.availableHeight;
      for (; element != null; element = element.Next)
      {
        if ((int) element.PageElement.PageElementType == 239 && ((SubReportElement) (object) element.PageElement).TryRestoreColumns(useGivenHeight))
        {
          // Unsplittable or balanced layouts offer the element its own height; otherwise it gets
          // the height left below its top.
          if (!this.layoutInfo.Splittable || this.layoutInfo.ColumnLayout == NativeCodes.Balanced)
            resolved = ((SubReportElement) (object) element.PageElement).TrySplitIntoColumns(element.PageElement.Bottom - element.PageElement.Top, targetHeight, finalSplit);
          else
            resolved = ((SubReportElement) (object) element.PageElement).TrySplitIntoColumns(height - element.PageElement.Top, targetHeight, finalSplit);
          expanded |= resolved;
          found = true;
          ((ExpandableRecord) (object) record).Expanders.AddExpander((SubReportElement) (object) element.PageElement);
        }
      }
      if (expanded)
        ((ExpandableRecord) (object) record).ApplyExpansions();
      return !found || resolved;
    }

    /// <summary>
    /// Splits a single-column list at the page height and honours soft break positions when the
    /// list's first record has any. A record that does not fit is cut at the nearest soft break at
    /// or above the remaining height. If there is no such break, the record moves whole.
    /// </summary>
    internal bool SplitPageWithSoftBreaks(RecordList list, ref RecordList remainder, bool splitFlag)
    {
      RecordBase current = list.Head_S;
      RecordBase lastAdded = null;
      Length2 remaining = this.availableHeight;
      bool hasSoftBreaks = list.Head_S != null && list.Head_S.SoftBreaks != null && list.Head_S.SoftBreaks.Count > 0;
      ZoneSplitter splitter = new ZoneSplitter(this.availableHeight);
      while (current != null)
      {
        if (this.layoutInfo.DetailPart != null && this.layoutInfo.DetailPart.HasSubReportWithColumns)
          this.ExpandSubReports(ref current, remaining, false, false);
        if (remaining < current.Height)
        {
          if (hasSoftBreaks)
          {
            // The second argument says whether nothing has been placed on this page yet.
            remaining = current.SoftBreaks.NextAtOrBelow(remaining, lastAdded == null);
            if (remaining == Length2.MinValue)
            {
              if (lastAdded == null)
                list.Head_S = null;
              else
                lastAdded.Next = null;
              remainder = ColumnFlowLayout.AttachOrCreate(this.forceNewList, current, list, this.layoutInfo);
              // A record taller than a page that moved to a new list gets its soft breaks
              // restored.
              if (current.Height > this.availableHeight && remainder != null)
                current.SoftBreaks.Restore();
            }
            else
            {
              RecordBase upper = new ElementFragment(remaining);
              RecordBase lower = new ElementFragment(current.Height - remaining);
              if (current.SoftBreaks != null)
              {
                upper.SoftBreaks = current.SoftBreaks;
                lower.SoftBreaks = current.SoftBreaks;
              }
              splitter.SplitRecords(current, upper, lower, false, remaining, splitFlag);
              upper.IndexNumber = lower.IndexNumber = current.IndexNumber;
              if (lastAdded == null)
              {
                if (upper.Head != null)
                {
                  list.Head_S = upper;
                  lastAdded = upper;
                }
                else
                {
                  list.Head_S = null;
                  lastAdded = upper;
                }
              }
              else if (upper.Head != null)
              {
                lastAdded.Next = upper;
                lastAdded = upper;
              }
              else
                lastAdded.Next = null;
              if (lower.Head != null)
              {
                lower.Next = current.Next;
                current = lower;
              }
              else
                current = current.Next;
              // The split used up the last record, so everything fits.
              if (current == null)
                return true;
              remainder = ColumnFlowLayout.AttachOrCreate(this.forceNewList, current, list, this.layoutInfo);
            }
          }
          else
          {
            if (lastAdded == null)
              list.Head_S = null;
            else
              lastAdded.Next = null;
            remainder = ColumnFlowLayout.AttachOrCreate(this.forceNewList, current, list, this.layoutInfo);
          }
          if (remainder != null)
            return false;
          // Reached only when current became this list's head; it is kept and the next record is
          // examined.
          lastAdded = current;
          current = current.Next;
          // A following record taller than a page is cut off. The list now has a head, so
          // AttachOrCreate returns a new list and the method returns false.
          if (current != null && current.Height > this.availableHeight)
          {
            lastAdded.Next = null;
            remainder = ColumnFlowLayout.AttachOrCreate(this.forceNewList, current, list, this.layoutInfo);
            if (remainder != null)
              return false;
          }
          remaining = this.availableHeight;
        }
        else
        {
          lastAdded = current;
          remaining = remaining - (current.Height + this.layoutInfo.RowSpacing);
          current = current.Next;
        }
      }
      return true;
    }

    /// <summary>
    /// If the list is empty and forceNewList is off, makes head the list's first record and returns
    /// null; otherwise returns a new RecordList starting at head.
    /// </summary>
    private static RecordList AttachOrCreate(bool forceNewList, RecordBase head, RecordList list, LayoutInfo layoutInfo)
    {
      if (list.Head_S == null && !forceNewList)
      {
        list.Head_S = head;
        return null;
      }
      return new RecordList(head, layoutInfo);
    }

    /// <summary>
    /// Sums each record's Height plus RowSpacing, so spacing is counted after the last record too;
    /// with expandSubReports, subreports are split first. Example: heights 20, 30, 40 with spacing
    /// 5 give 105.
    /// </summary>
    private Length2 MeasureTotalHeight(ColumnRecordList list, bool expandSubReports)
    {
      Length2 total = Length2.Zero;
      for (RecordBase current = list.Head_S; current != null; current = current.Next)
      {
        if (this.layoutInfo.DetailPart != null && expandSubReports && this.layoutInfo.DetailPart.HasSubReportWithColumns)
          this.ExpandSubReports(ref current, this.availableHeight, false, false);
        total = total + (current.Height + this.layoutInfo.RowSpacing);
      }
      return total;
    }
  }
}
