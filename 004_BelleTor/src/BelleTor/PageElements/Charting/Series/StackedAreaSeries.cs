using Graphics.BelleTor;
using BelleTor.PageElements.Charting.Axes;

namespace BelleTor.PageElements.Charting.Series {
   /// <summary>
   /// StackedAreaSeriesCollection represents a stacked area series in the BelleTor Chart element with an IndexedXAxis in
   /// the X direction and a CategoryYAxis in the Y direction.
   /// </summary>
   class StackedAreaSeriesCollection : StackedSeriesBase {

      /// <summary>
      /// Constructs a StackedAreaSeriesCollection object with no axis specified.
      /// </summary>
      public StackedAreaSeriesCollection() : base(null, null) {
      }

      /// <summary>
      /// Constructs a StackedAreaSeriesCollection object with the IndexedXAxis in XAxis element, and the CategoryYAxis in the YAxis element. This
      /// constructor does not have a Legend; if you want to draw a Legend, please use another constructor.
      /// </summary>
      public StackedAreaSeriesCollection(IndexedXAxis xAxis, CategoryYAxis yAxis) : base(xAxis, yAxis) {

      }

      /// <summary>
      /// Constructs a StackedAreaSeriesCollection object with the CategoryYAxis in the YAxis element. This
      /// constructor does not have a Legend; if you want to draw a Legend, please use another constructor.
      /// </summary>
      public StackedAreaSeriesCollection(CategoryYAxis yAxis) : base(null, yAxis) {

      }

      /// <summary>
      /// The constructor draw Legend by legend argument.
      /// </summary>
      public StackedAreaSeriesCollection(IndexedXAxis xAxis, CategoryYAxis yAxis, Legend legend) : base(xAxis, yAxis) {
         // Legend is set after the base constructor, so it replaces whatever the base assigned.
         this.Legend = legend;
      }

      /// <summary>
      /// Gets a StackedAreaSeries3 which made up by StackedAreaSeriesCollection element.
      /// </summary>
      public StackedAreaSeries3 this[int index] {
         get {
            // The cast throws InvalidCastException if the stored item is not a StackedAreaSeries3.
            return (StackedAreaSeries3)this.base_Get(index);
         }
      }

      /// <summary>
      /// Gets the CategoryYAxis by the YAxis element of this series. 
      /// </summary>
      public CategoryYAxis YAxis {
         get { return (CategoryYAxis)base_GetYAxis; }
      }

      /// <summary>
      /// Gets the IndexedXAxis by the XAxis element of this series. 
      /// </summary>
      public IndexedXAxis XAxis {
         get { return (IndexedXAxis)base_GetXAxis; }
      }

      /// <summary>
      /// Add a element to this series.
      /// </summary>
      /// <param name="element"></param>
      public void Add(StackedAreaSeries3 element) {
         base_Add(element);
      }

      /// <summary>
      /// Starts at int.MinValue so that the first value assigned always wins. After that, the
      /// setter keeps only larger values, so it can never be lowered.
      /// </summary>
      float maxPosition = int.MinValue;
      internal override float MaxPosition{
         get { return this.maxPosition; }
         set {
            if(value > this.maxPosition) {
               this.maxPosition = value;
            }
         }
      }

      /// <summary>
      /// Starts at int.MaxValue and keeps only smaller values. Before any value is set, reading it
      /// returns that sentinel.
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

   /// <summary>
   /// StackedAreaSeries3 is element of StackedAreaSeriesCollection element.
   /// </summary>
   class StackedAreaSeries3 : StackedAreaSeriesBase {

      /// <summary>
      /// Constructs a StackedAreaSeries3 by provided name.
      /// </summary>
      /// <param name="name">Required name of this element.</param>   
      public StackedAreaSeries3(string name) : this(name, null, null, null) {

      }

      /// <summary>
      /// Constructs a StackedAreaSeries3 by provided name and color.
      /// </summary>
      /// <param name="name">Required name of this element.</param>
      /// <param name="color">Required color of this element.</param>
      public StackedAreaSeries3(string name, Color2 color) : this(name, color, null, null) {
      }

      /// <summary>
      /// Constructs a StackedAreaSeries3 by provided name, color and Marker.<para/>
      /// </summary>
      /// <param name="name">Required name of this element.</param>
      /// <param name="color">Required color of this element.</param>
      /// <param name="marker">If specified marker is not null, it will draw a marker get by the Marker to every area position like as :<para/>
      /// <br></br><img src="../ExampleImages/StackedAreaSeriesElementConstructor.gif"/>
      /// </param>   
      public StackedAreaSeries3(string name, Color2 color, Marker marker) : this(name, color, marker, null) {
      }

      /// <summary>
      /// Constructs a StackedAreaSeries3 by provided name, color and legend.
      /// </summary>
      /// <param name="name">Required name of this element.</param>
      /// <param name="color">Required color of this element.</param>
      /// <param name="legend">If you want to draw Legend, you can use this argument to specifier what kind of Legend will be draw, this method will overwrite the Legend gotton by the Chart.</param>  
      public StackedAreaSeries3(string name, Color2 color, Legend legend) : this(name, color, null, legend) {
      }

      /// <summary>
      /// Constructs a StackedAreaSeries3 by provided name, color, marker and legend.<para/>
      /// The Constructor has Legend argument, If you want draw Legend, please use this Constructor.
      /// </summary>
      /// <param name="name">Required name of this element.</param>
      /// <param name="color">Required color of this element.</param>
      /// <param name="marker">If specified marker is not null, it will draw a marker get by the Marker to every area position,the image as same as other constructor who have Marker argument.</param>
      /// <param name="legend">If you want to draw Legend, you can use this argument to specifier what kind of Legend will be draw, this method will overwrite the Legend gotton by the Chart.</param>  
      public StackedAreaSeries3(string name, Color2 color, Marker marker, Legend legend) :
         base(name, color, marker, legend) {
         // Values and the stacking code read StackedAreaValues, so it is created with a back
         // reference to this series.
         this.StackedAreaValues = new BelleTor.PageElements.Charting.Values.StackedAreaSeries2(this);
      }

      /// <summary>
      /// Gets the StackedAreaSeries2 values of this StackedAreaSeries3. 
      /// </summary>
      public BelleTor.PageElements.Charting.Values.StackedAreaSeries2 Values {
         get { return (BelleTor.PageElements.Charting.Values.StackedAreaSeries2)this.StackedAreaValues; }
      }
      /// <summary>
      /// Per-series maximum. Assignments only ever raise it, beginning from int.MinValue.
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
      /// Per-series minimum. Assignments only ever lower it, beginning from int.MaxValue.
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
