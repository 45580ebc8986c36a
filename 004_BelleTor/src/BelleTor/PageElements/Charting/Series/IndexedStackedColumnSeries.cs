using Graphics.BelleTor;
using BelleTor.PageElements.Charting.Axes;

namespace BelleTor.PageElements.Charting.Series {
   /// <summary>
   /// IndexedStackedColumnSeriesCollection represents a column series in the BelleTor Chart element with an IndexedXAxis in
   /// the X direction and a CategoryYAxis in the Y direction.
   /// </summary>
   class IndexedStackedColumnSeriesCollection : StackedColumnContainer {

      /// <summary>
      /// Constructs an IndexedStackedColumnSeriesCollection object with no axis specified.
      /// </summary>
      public IndexedStackedColumnSeriesCollection() : base(null, null) {
      }

      /// <summary>
      /// Constructs an IndexedStackedColumnSeriesCollection object with the IndexedXAxis in XAxis element, and the CategoryYAxis in the YAxis element. This
      /// constructor does not have a Legend; if you want to draw a Legend, please use another constructor.
      /// </summary>
      public IndexedStackedColumnSeriesCollection(IndexedXAxis indexedXAxis, CategoryYAxis percentageYAxis) : base(indexedXAxis, percentageYAxis) {

      }

      /// <summary>
      /// The constructor draw Legend by legend argument.
      /// </summary>
      /// <param name="indexedXAxis">User pass on a valid IndexedXAxis object which allows him to assign values to the columns in the responding series. </param>
      /// <param name="percentageYAxis">User pass on a valid CategoryYAxis object which allows him to assign values to the columns in the responding series.</param>
      public IndexedStackedColumnSeriesCollection(IndexedXAxis indexedXAxis, CategoryYAxis percentageYAxis, Legend legend) : base(indexedXAxis, percentageYAxis) {
         // Replaces any legend the base constructor set.
         this.Legend = legend;
      }

      /// <summary>
      /// Constructs an IndexedStackedColumnSeriesCollection object with the CategoryYAxis object as Y axis. This
      /// constructor does not have a Legend; if you want to draw a Legend, please use another constructor.
      /// </summary>
      /// <param name="percentageYAxis">User pass on a valid CategoryYAxis object which allows him to assign values to the columns in the responding series.</param>
      public IndexedStackedColumnSeriesCollection(CategoryYAxis percentageYAxis) : base(null, percentageYAxis) {

      }

      /// <summary>
      /// Gets an IndexedStackedColumnSeries which made up by IndexedStackedColumnSeriesCollection element.
      /// </summary>
      public IndexedStackedColumnSeries this[int index] {
         get {
            // Throws InvalidCastException if the stored element is not an
            // IndexedStackedColumnSeries.
            return (IndexedStackedColumnSeries)this.base_Get(index);
         }
      }

      /// <summary>
      /// Gets the IndexedXAxis by the XAxis element of this series. 
      /// </summary>
      public IndexedXAxis XAxis {
         // Returns null when no X axis was passed. Throws if the stored axis is of another type.
         get { return (IndexedXAxis)base_GetXAxis; }
      }

      /// <summary>
      /// Gets the CategoryYAxis by the YAxis element of this series. 
      /// </summary>
      public CategoryYAxis YAxis {
         get { return (CategoryYAxis)base_GetYAxis; }
      }

      /// <summary>
      /// Add a element to this series.
      /// </summary>
      /// <param name="indexedStackedColumnSeriesElement"></param>
      public void Add(IndexedStackedColumnSeries indexedStackedColumnSeriesElement) {
         base_Add(indexedStackedColumnSeriesElement);
      }

      /// <summary>
      /// Monotonic maximum: it starts at int.MinValue and only larger assignments take effect.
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
      /// Monotonic minimum: it starts at int.MaxValue and only smaller assignments take effect.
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
   /// IndexedStackedColumnSeries is element of IndexedStackedColumnSeriesCollection element.
   /// </summary>
   class IndexedStackedColumnSeries : ColumnSeriesBase {

      /// <summary>
      /// Constructs an IndexedStackedColumnSeries by provided name.
      /// </summary>
      /// <param name="name">Required name of this element.</param>     
      public IndexedStackedColumnSeries(string name) : this(name, null, 0, null, null) {

      }

      /// <summary>
      /// Constructs an IndexedStackedColumnSeries by provided name and color.
      /// </summary>
      /// <param name="name">Required name of this element.</param>
      /// <param name="color">Required color of this element.</param> 
      public IndexedStackedColumnSeries(string name, Color2 color) : this(name, color, 0, null, null) {
      }

      /// <summary>
      /// Constructs an IndexedStackedColumnSeries by provided name, color and legend.<para/>
      /// The Constructor has Legend argument, If you want draw Legend, please use this Constructor.
      /// </summary>
      /// <param name="name">Required name of this element.</param>
      /// <param name="color">Required color of this element.</param>
      /// <param name="legend">If you want to draw Legend, you can use this argument to specifier what kind of Legend will be draw, this method will overwrite the Legend gotton by the Chart.</param>  
      public IndexedStackedColumnSeries(string name, Color2 color, Legend legend) : this(name, color, 0, null, legend) {
      }

      /// <summary>
      /// Constructs an IndexedStackedColumnSeries by provided name,color and borderWidth.
      /// </summary>
      /// <param name="name">Required name of this element.</param>      
      /// <param name="color">Required color of this element.</param>
      /// <param name="borderWidth">Required borderWidth of this element.</param>
      public IndexedStackedColumnSeries(string name, Color2 color, float borderWidth) : this(name, color, borderWidth, null, null) {
      }

      /// <summary>
      /// Constructs an IndexedStackedColumnSeries by provided name,borderColor and borderWidth.
      /// </summary>
      /// <param name="name">Required name of this element.</param>      
      /// <param name="borderWidth">Required borderWidth of this element.</param>
      /// <param name="borderColor">Required borderColor of this element.</param>
      public IndexedStackedColumnSeries(string name, float borderWidth, Color2 borderColor) : this(name, null, borderWidth, borderColor, null) {
      }

      /// <summary>
      /// Constructs an IndexedStackedColumnSeries by provided name, color, borderColor and borderWidth.
      /// </summary>
      /// <param name="name">Required name of this element.</param>
      /// <param name="color">Required color of this element.</param>
      /// <param name="borderWidth">Required borderWidth of this element.</param>
      /// <param name="borderColor">Required borderColor of this element.</param>
      public IndexedStackedColumnSeries(string name, Color2 color, float borderWidth, Color2 borderColor) : this(name, color, borderWidth, borderColor, null) {
      }

      /// <summary>
      /// Constructs an IndexedStackedColumnSeries by provided name, color,borderWidth , borderColor and legend.<para/>
      /// The Constructor has Legend argument, If you want draw Legend, please use this Constructor.
      /// </summary>
      /// <param name="name">Required name of this element.</param>
      /// <param name="color">Required color of this element.</param>
      /// <param name="borderWidth">Required borderWidth of this element.</param>
      /// <param name="borderColor">Required borderColor of this element.</param>
      /// <param name="legend">If you want to draw Legend, you can use this argument to specifier what kind of Legend will be draw, this method will overwrite the Legend gotton by the Chart.</param> 
      public IndexedStackedColumnSeries(string name, Color2 color, float borderWidth, Color2 borderColor, Legend legend) : base(name, color, borderWidth, borderColor, legend) {
         // Creates the values holder that Values casts back. Its type is the
         // Values.IndexedStackedColumnSeries class, not this series class.
         this.StackedColumnValues = new BelleTor.PageElements.Charting.Values.IndexedStackedColumnSeries(this);
      }

      /// <summary>
      /// Gets the stacked column values of this IndexedStackedColumnSeries. 
      /// </summary>
      public BelleTor.PageElements.Charting.Values.IndexedStackedColumnSeries Values {
         get { return (BelleTor.PageElements.Charting.Values.IndexedStackedColumnSeries)this.StackedColumnValues; }
      }

      /// <summary>
      /// Only increases. Any value not above the current maximum is dropped.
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
      /// Only decreases. Any value not below the current minimum is dropped.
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
