using Graphics.BelleTor;
using BelleTor.PageElements.Charting.Axes;


namespace BelleTor.PageElements.Charting.Series {
   /// <summary>
   /// BarSeries3 represents a bar series in the BelleTor Chart element with a NumericXAxis in
   /// the X direction and an IndexedYAxis in the Y direction.
   /// </summary>
   class BarSeries3 : BarSeries{
      
      /// <summary>
      /// Constructs a BarSeries3 by provided name.
      /// </summary>
      /// <param name="name">Required name of this element.</param>   
      public BarSeries3(string name) : this(name, null, null, null, 0, null, null) {

      }
      
      /// <summary>
      /// Constructs a BarSeries3 by provided name and color.
      /// </summary>
      /// <param name="name">Required name of this element.</param>
      /// <param name="color">Required color of this element.</param>   
      public BarSeries3(string name, Color2 color) : this(name, null, null, color, 0, null, null) {
      }

      /// <summary>
      /// Constructs a BarSeries3 by provided name and axes.
      /// </summary>
      public BarSeries3(string name, NumericXAxis numericXAxis, IndexedYAxis indexedYAxis) : this(name, numericXAxis, indexedYAxis, null, 0, null, null) {
      }

      /// <summary>
      /// Constructs a BarSeries3 by provided name and NumericXAxis.
      /// </summary>
      public BarSeries3(string name, NumericXAxis numericXAxis) : this(name, numericXAxis, null, null, 0, null, null) {
      }

      /// <summary>
      /// Constructs a BarSeries3 by provided name and IndexedYAxis.
      /// </summary>
      public BarSeries3(string name, IndexedYAxis indexedYAxis) : this(name, null, indexedYAxis, null, 0, null, null) {
      }

      /// <summary>
      /// Constructs a BarSeries3 by provided name, axes and color.
      /// </summary>
      public BarSeries3(string name, NumericXAxis numericXAxis, IndexedYAxis indexedYAxis, Color2 color) : this(name, numericXAxis, indexedYAxis, color, 0, null, null) {
      }

      /// <summary>
      /// Constructs a BarSeries3 by provided name, axes, color and legend.
      /// </summary>
      /// <param name="legend">If you want to draw Legend, you can use this argument to specifier what kind of Legend will be draw, this method will overwrite the Legend gotton by the Chart.</param> 
      public BarSeries3(string name, NumericXAxis numericXAxis, IndexedYAxis indexedYAxis, Color2 color, Legend legend) : this(name, numericXAxis, indexedYAxis, color, 0, null, legend) {
      }

      /// <summary>
      /// Constructs a BarSeries3 by provided name, axes, color and borderWidth.
      /// </summary>
      /// <param name="name">Required name of this element.</param>      
      /// <param name="color">Required color of this element.</param>
      /// <param name="borderWidth">Required borderWidth of this element.</param>
      public BarSeries3(string name, NumericXAxis numericXAxis, IndexedYAxis indexedYAxis, Color2 color, float borderWidth) : this(name, numericXAxis, indexedYAxis, color, borderWidth, null, null) {
      }

      /// <summary>
      /// Constructs a BarSeries3 by provided name, axes, borderWidth and borderColor.
      /// </summary>
      /// <param name="name">Required name of this element.</param>      
      /// <param name="borderWidth">Required borderWidth of this element.</param>
      /// <param name="borderColor">Required borderColor of this element.</param>
      public BarSeries3(string name, NumericXAxis numericXAxis, IndexedYAxis indexedYAxis, float borderWidth, Color2 borderColor) : this(name, numericXAxis, indexedYAxis, null, borderWidth, borderColor, null) {
      }

      /// <summary>
      /// Constructs a BarSeries3 by provided name, axes, color, borderWidth and borderColor.
      /// </summary>
      /// <param name="name">Required name of this element.</param>
      /// <param name="color">Required color of this element.</param>
      /// <param name="borderWidth">Required borderWidth of this element.</param>
      /// <param name="borderColor">Required borderColor of this element.</param>
      public BarSeries3(string name, NumericXAxis numericXAxis, IndexedYAxis indexedYAxis, Color2 color, float borderWidth, Color2 borderColor) : this(name, numericXAxis, indexedYAxis, color, borderWidth, borderColor, null) {
      }


      /// <summary>
      /// Constructs a BarSeries3 by provided name, axes, color, borderWidth, borderColor and legend.<para/>
      /// The Constructor has Legend argument, If you want draw Legend, please use this Constructor.
      /// </summary>
      /// <param name="name">Required name of this element.</param>
      /// <param name="color">Required color of this element.</param>
      /// <param name="borderWidth">Required borderWidth of this element.</param>
      /// <param name="borderColor">Required borderColor of this element.</param>
      /// <param name="legend">If you want to draw Legend, you can use this argument to specifier what kind of Legend will be draw, this method will overwrite the Legend gotton by the Chart.</param> 
      public BarSeries3(string name, NumericXAxis numericXAxis, IndexedYAxis indexedYAxis, Color2 color, float borderWidth, Color2 borderColor, Legend legend) : base(name, numericXAxis, indexedYAxis, color, borderWidth, borderColor, legend) {
         // BarValues holds a Values.IndexedBarSeries, and the Values getter casts back to that
         // type.
         this.BarValues = new BelleTor.PageElements.Charting.Values.IndexedBarSeries(this);
      }
      /// <summary>
      /// Gets the bar values of this BarSeries3. 
      /// </summary>
      public BelleTor.PageElements.Charting.Values.IndexedBarSeries Values {
         get { return (BelleTor.PageElements.Charting.Values.IndexedBarSeries)this.BarValues; }
      }

      /// <summary>
      /// Gets the NumericXAxis by the XAxis element of this series. 
      /// </summary>
      public NumericXAxis XAxis {
         // Null when constructed without a NumericXAxis. The cast throws if the stored axis is of
         // another type.
         get { return (NumericXAxis)base_GetXAxis; }
      }

      /// <summary>
      /// Gets the IndexedYAxis by the YAxis element of this series. 
      /// </summary>
      public IndexedYAxis YAxis {
         get { return (IndexedYAxis)base_GetYAxis; }
      }

      /// <summary>
      /// Starts at int.MinValue. The setter ignores any value that is not above the current one.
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
      /// Starts at int.MaxValue. The setter ignores any value that is not below the current one.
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

   }
}
