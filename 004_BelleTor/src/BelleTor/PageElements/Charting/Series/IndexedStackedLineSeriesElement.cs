using Graphics.BelleTor;
using BelleTor.PageElements.Charting.Values;

namespace BelleTor.PageElements.Charting.Series
{
   /// <summary>
   /// Line series of a stack placed by index along the X axis. Its values are held in an
   /// IndexedStackedLineSeries.
   /// </summary>
   class IndexedStackedLineSeriesElement : LineSeriesBase3 {
      public IndexedStackedLineSeriesElement(string name, Color2 color) : this(name, LineSeriesBase3.DefaultLineWidth, LineSeriesBase3.DefaultLineStyle, color, null, null) {
      }
      public IndexedStackedLineSeriesElement(string name, float lineWidth, DashPattern style, Color2 color, Marker marker, Legend legend) : base(name, color, style, lineWidth, marker, legend) {
         this.StackedLineValues = new IndexedStackedLineSeries(this);
      }

      /// <summary>Assignments can only raise it; int.MinValue until a position is set.</summary>
      float maxPosition = int.MinValue;
      internal override float MaxPosition {
         get { return this.maxPosition; }
         set {
            if(value > this.maxPosition) {
               this.maxPosition = value;
            }
         }
      }

      /// <summary>Assignments can only lower it; int.MaxValue until a position is set.</summary>
      float minPosition = int.MaxValue;
      internal override float MinPosition {
         get { return this.minPosition; }
         set {
            if(value < this.minPosition) {
               this.minPosition = value;
            }
         }
      }

      public IndexedStackedLineSeries Values {
         get { return (IndexedStackedLineSeries) this.StackedLineValues; }
      }
   }
}
