/*
 * Typed collection of LineSeries3 series on a DateTimeXAxis and a NumericYAxis; storage, stacking
 * and rendering come from LineSeriesCollectionBase, while this class adds casting accessors and
 * keeps a running date range.
 */
using Graphics.BelleTor;
using System;
using BelleTor.PageElements.Charting.Axes;

namespace BelleTor.PageElements.Charting.Series {
   class LineSeriesCollection : LineSeriesCollectionBase {
      public LineSeriesCollection() : base(null, null) {
      }
      public LineSeriesCollection( DateTimeXAxis xAxis, NumericYAxis yAxis ) : base (xAxis, yAxis) { }
      public LineSeriesCollection( NumericYAxis yAxis ): base( null, yAxis ){
      }
      public LineSeriesCollection(DateTimeXAxis xAxis, NumericYAxis yAxis, Legend legend): base( xAxis, yAxis){
         this.Legend = legend;
      }

      public LineSeries3 this[ int index ] {
            get{
            return (LineSeries3) this.base_Get( index );
         }
      }

      public NumericYAxis YAxis {
         get { return (NumericYAxis) base_GetYAxis; }
      }

      public DateTimeXAxis XAxis {
         get { return (DateTimeXAxis) base_GetXAxis; }
      }

      public void Add( LineSeries3 element ){
         base_Add(element);
      }

        /// <summary>
        /// DateTime.MinValue marks an unset bound: the first assigned value is always taken, and
        /// later ones only if they are later. Assigning A and then an earlier B leaves A.
        /// </summary>
        DateTime maxDate = DateTime.MinValue;
        internal override DateTime MaxDate
        {
            get { return this.maxDate; }
            set
            {
                if (maxDate == DateTime.MinValue)
                {
                    maxDate = value;
                    return;
                }
                if (value.CompareTo(maxDate) > 0)
                {
                    maxDate = value;
                }
            }
        }

        /// <summary>
        /// Same sentinel rule as MaxDate, but keeps the earlier value; assigning DateTime.MinValue
        /// itself leaves the bound unset, so the next value replaces it.
        /// </summary>
        DateTime minDate = DateTime.MinValue;
        internal override DateTime MinDate
        {
            get { return this.minDate; }
            set
            {
                if (minDate == DateTime.MinValue)
                {
                    minDate = value;
                    return;
                }
                if (value.CompareTo(minDate) < 0)
                {
                    minDate = value;
                }
            }
        }

    }
}
