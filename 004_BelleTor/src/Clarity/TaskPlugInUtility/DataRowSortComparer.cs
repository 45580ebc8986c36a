/*
 * Orders DataRows by a list of column names in priority order. It returns the first nonzero column
 * result, so later columns only break ties. Double and int columns are compared numerically when
 * both cells are non-null; every other case goes through the natural string comparer.
 */
using System.Collections.Generic;
using System.Data;

namespace Clarity.TaskPlugInUtility
{
    internal class DataRowSortComparer : IComparer<DataRow>
    {
        private IList<string> _sortColumns;
        private NaturalStringComparer _natural = new NaturalStringComparer();

        public DataRowSortComparer(IList<string> colNames)
        {
            _sortColumns = colNames;
        }

        public int Compare(DataRow x, DataRow y)
        {
            // An empty column list makes every pair of rows compare equal.
            foreach (var s in _sortColumns)
            {
                // The column type comes from x's table, so both rows must share the same schema; a
                // DBNull cell in a double or int column is compared in the text branch below.
                if (x.Table.Columns[s].DataType == typeof(double) && !x.IsNull(s) && !y.IsNull(s))
                {
                    double a = (double)x[s];
                    double b = (double)y[s];
                    // The result is only a sign. If either value is NaN, both tests fail and the
                    // comparison moves on to the next column.
                    if (a - b < 0)
                    {
                        return -1;
                    }
                    else if (a - b > 0)
                    {
                        return 1;
                    }
                }
                else if (x.Table.Columns[s].DataType == typeof(int) && !x.IsNull(s) && !y.IsNull(s))
                {
                    int a = (int)x[s];
                    int b = (int)y[s];
                    // The raw difference is returned: 3 against 7 gives -4, and callers rely only
                    // on its sign.
                    int c = a - b;
                    if (c != 0)
                    {
                        return c;
                    }
                }
                else
                {
                    // Strings, dates, and numeric cells where either side is DBNull are compared
                    // as text here, so a DBNull cell sorts as an empty string.
                    int c = _natural.Compare(x[s], y[s]);
                    if (c != 0)
                    {
                        return c;
                    }
                }
            }

            return 0;
        }
    }
}
