using Graphics.BelleTor;
using BelleTor.PageElements.Charting.Axes;
using BelleTor.PageElements.Charting.Values;

namespace BelleTor.PageElements.Charting.Series {
   /// <summary>
   /// AreaSeries2 represents a 100 percent stacked area series with an IndexedXAxis in
   /// the X direction and a NumericYAxis in the Y direction.
   /// </summary>
   class AreaSeries2 : MarkedSeries {

      /// <summary>
      /// Constructs an AreaSeries2 by provided name.
      /// </summary>
      /// <param name="name">Required name of this element.</param>
      public AreaSeries2(string name) : this(name, null, null, null, null, null) {
      }

      /// <summary>
      /// Constructs an AreaSeries2 by provided name and axes.
      /// </summary>
      public AreaSeries2(string name, IndexedXAxis xAxis, NumericYAxis yAxis) : this(name, xAxis, yAxis, null, null, null) {
      }

      /// <summary>
      /// Constructs an AreaSeries2 by provided name, axes and color.
      /// </summary>
      public AreaSeries2(string name, IndexedXAxis xAxis, NumericYAxis yAxis, Color2 color) : this(name, xAxis, yAxis, color, null, null) {
      }

      /// <summary>
      /// Constructs an AreaSeries2 by provided name, axes, color and marker.
      /// </summary>
      public AreaSeries2(string name, IndexedXAxis xAxis, NumericYAxis yAxis, Color2 color, Marker marker) : this(name, xAxis, yAxis, color, marker, null) {
      }

      /// <summary>
      /// Constructs an AreaSeries2 by provided name, axes, color and legend.
      /// </summary>
      public AreaSeries2(string name, IndexedXAxis xAxis, NumericYAxis yAxis, Color2 color, Legend legend) : this(name, xAxis, yAxis, color, null, legend) {
      }

      /// <summary>
      /// Constructs an AreaSeries2 by provided name, axes, color, marker and legend.
      /// </summary>
      public AreaSeries2(string name, IndexedXAxis xAxis, NumericYAxis yAxis, Color2 color, Marker marker, Legend legend) : base(name, xAxis, yAxis, color, marker, legend) {
         // AreaValues is a Stacked100PercentAreaSeries, which is the type the Values getter casts
         // to.
         this.AreaValues = new Stacked100PercentAreaSeries(this);
      }

      /// <summary>
      /// Gets the IndexedXAxis by the XAxis element of this series.
      /// </summary>
      public IndexedXAxis XAxis {
         // Returns null when no X axis was given, and throws if the stored axis is not an
         // IndexedXAxis.
         get { return (IndexedXAxis)base_GetXAxis; }
      }

      /// <summary>
      /// Gets the NumericYAxis by the YAxis element of this series.
      /// </summary>
      public NumericYAxis YAxis {
         get { return (NumericYAxis)base_GetYAxis; }
      }

      /// <summary>
      /// Keeps the largest value assigned, starting below any real value at int.MinValue.
      /// </summary>
      float maxPosition = int.MinValue;
      internal override float MaxPosition {
         get { return this.maxPosition; }
         set {
            if(value > this.maxPosition) {
               this.maxPosition = value;
            }
         }
      }

      /// <summary>
      /// Keeps the smallest value assigned, starting above any real value at int.MaxValue.
      /// </summary>
      float minPosition = int.MaxValue;
      internal override float MinPosition {
         get { return this.minPosition; }
         set {
            if(value < this.minPosition) {
               this.minPosition = value;
            }
         }
      }

      /// <summary>
      /// Gets the Stacked100PercentAreaSeries values of this AreaSeries2.
      /// </summary>
      public Stacked100PercentAreaSeries Values {
         get { return (Stacked100PercentAreaSeries)this.AreaValues; }
      }
   }
}
