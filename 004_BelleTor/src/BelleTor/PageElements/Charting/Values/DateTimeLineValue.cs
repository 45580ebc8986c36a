using Graphics.BelleTor;
using System;
using BelleTor.PageElements.Charting.Series;

namespace BelleTor.PageElements.Charting.Values
{
    internal class DateTimeLineValue : Stacked100PercentLineValueBase
    {
        #region private vars
        private DateTime _position; 

        #endregion
      
        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="DateTimeLineValue"/> class with the specified value.
        /// </summary>
        ///  <param name="value1">The value of an element in a <see cref="LineSeries"/> plot area.
        ///</param>
        /// <param name="position">
        /// The position of the <see cref="DateTimeLineValue"/> instance which has been added.
        /// </param>
        /// 
        
        public DateTimeLineValue(float value1, DateTime position)
            : base(value1)
        {
            // Position is fixed at construction and has no setter.
            this._position = position;
        }
        #endregion
        #region properties
        /// <summary>
        /// Gets the position of the <see cref="DateTimeLineValue"/> point in its <see cref="LineSeries"/> plot area.      		
        /// </summary>
        public DateTime Position
        {
            get
            {
                return this._position;
            }
        }
        /// <summary>
        /// Computed from Position through the series on every read rather than stored, so
        /// StackedLineSeries must be set before this is read.
        /// </summary>
        internal int Indexed
        {
            get
            {
                return StackedLineSeries.GetIndexedPosition(this._position);
            }
        }
        #endregion
    }
}
