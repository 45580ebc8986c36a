using Graphics.BelleTor;
using BelleTor.PageElements.Charting.Axes;

namespace BelleTor.PageElements.Charting.Series {
   /// <summary>
   /// IndexedStackedBarSeriesCollection represents a stacked bar series in the BelleTor Chart element with an IndexedXAxis in
   /// the X direction and an IndexedYAxis in the Y direction.
   /// </summary>
   class IndexedStackedBarSeriesCollection : IndexedBarSeriesCollectionBase{
     /// <summary>
      /// Constructs an IndexedStackedBarSeriesCollection object with no axis specified.
      /// </summary>
      public IndexedStackedBarSeriesCollection() : base(null, null) {
      }

      /// <summary>
      /// Constructs an IndexedStackedBarSeriesCollection object with the IndexedXAxis in XAxis element, and the IndexedYAxis in the YAxis element. This
      /// constructor does not have a Legend; if you want to draw a Legend, please use another constructor.
      /// </summary>
      public IndexedStackedBarSeriesCollection(IndexedXAxis percentageXAxis, IndexedYAxis indexedYAxis) : base(percentageXAxis, indexedYAxis) {

      }

      /// <summary>
      /// The constructor draw Legend by legend argument.
      /// </summary>
      /// <param name="percentageXAxis">User pass on a valid IndexedXAxis object which allows him to assign values to the bars in the responding series. </param>
      /// <param name="indexedYAxis">User pass on a valid IndexedYAxis object which allows him to assign values to the bars in the responding series.</param>
      public IndexedStackedBarSeriesCollection(IndexedXAxis percentageXAxis, IndexedYAxis indexedYAxis, Legend legend) : base(percentageXAxis, indexedYAxis) {
         // Assigned after base construction, so this legend takes the place of any set by the
         // base.
         this.Legend = legend;
      }

      /// <summary>
      /// Constructs an IndexedStackedBarSeriesCollection object with the IndexedXAxis in the XAxis element. This
      /// constructor does not have a Legend; if you want to draw a Legend, please use another constructor.
      /// </summary>
      public IndexedStackedBarSeriesCollection(IndexedXAxis percentageXAxis) : base(percentageXAxis, null) {

      }

      /// <summary>
      /// Gets an IndexedStackedBarSeries which made up by IndexedStackedBarSeriesCollection element.
      /// </summary>
      public IndexedStackedBarSeries this[int index] {
         get {
            // Throws InvalidCastException for items that are not IndexedStackedBarSeries.
            return (IndexedStackedBarSeries)this.base_Get(index);
         }
      }

      /// <summary>
      /// Gets the IndexedXAxis by the XAxis element of this series. 
      /// </summary>
      public IndexedXAxis XAxis {
         // The cast fails if the axis given to the base is not an IndexedXAxis. It returns null
         // when the collection was built without an X axis.
         get { return (IndexedXAxis)base_GetXAxis; }
      }

      /// <summary>
      /// Gets the IndexedYAxis by the YAxis element of this series. 
      /// </summary>
      public IndexedYAxis YAxis {
         get { return (IndexedYAxis)base_GetYAxis; }
      }

      /// <summary>
      /// Add a element to this series.
      /// </summary>
      /// <param name="indexedStackedBarSeriesElement"></param>
      public void Add(IndexedStackedBarSeries indexedStackedBarSeriesElement) {
         base_Add(indexedStackedBarSeriesElement);
      }

      /// <summary>
      /// Largest value assigned so far. The int.MinValue start means the first assignment always
      /// replaces it, and smaller values are ignored.
      /// </summary>
      float maxPosition = int.MinValue;
      internal override float MaxPosition {
         get { return this.maxPosition; }
         set{
            if(value > this.maxPosition) {
               this.maxPosition = value;
            }
         }
      }

      /// <summary>
      /// Smallest value assigned so far. It stays at int.MaxValue until the first assignment.
      /// </summary>
      float minPosition = int.MaxValue;
      internal override float MinPosition {
         get { return this.minPosition; }
         set{
            if(value < this.minPosition) {
               this.minPosition = value;
            }
         }
      }
   }
   /// <summary>
   /// IndexedStackedBarSeries is element of IndexedStackedBarSeriesCollection element.
   /// </summary>
   class IndexedStackedBarSeries : StackedBarSeriesBase{

      /// <summary>
      /// Constructs an IndexedStackedBarSeries by provided name.
      /// </summary>
      /// <param name="name">Required name of this element.</param>   
      public IndexedStackedBarSeries(string name) : this(name, null, 0, null, null) {

      }

      /// <summary>
      /// Constructs an IndexedStackedBarSeries by provided name and color.
      /// </summary>
      /// <param name="name">Required name of this element.</param>
      /// <param name="color">Required color of this element.</param>   
      public IndexedStackedBarSeries(string name, Color2 color) : this(name, color, 0, null, null) {
      }

      /// <summary>
      /// Constructs an IndexedStackedBarSeries by provided name, color, legend.<para/>
      /// The Constructor has Legend argument, If you want draw Legend, please use this Constructor.
      /// </summary>
      /// <param name="name">Required name of this element.</param>
      /// <param name="color">Required color of this element.</param>
      /// <param name="legend">If you want to draw Legend, you can use this argument to specifier what kind of Legend will be draw, this method will overwrite the Legend gotton by the Chart.</param>  
      public IndexedStackedBarSeries(string name, Color2 color, Legend legend) : this(name, color, 0, null, legend) {
      }

      /// <summary>
      /// Constructs an IndexedStackedBarSeries by provided name,color and borderWidth.
      /// </summary>
      /// <param name="name">Required name of this element.</param>      
      /// <param name="color">Required color of this element.</param>
      /// <param name="borderWidth">Required borderWidth of this element.</param>
      public IndexedStackedBarSeries(string name, Color2 color, float borderWidth) : this(name, color, borderWidth, null, null) {
      }

      /// <summary>
      /// Constructs an IndexedStackedBarSeries by provided name,borderColor and borderWidth.
      /// </summary>
      /// <param name="name">Required name of this element.</param>      
      /// <param name="borderWidth">Required borderWidth of this element.</param>
      /// <param name="borderColor">Required borderColor of this element.</param>
      public IndexedStackedBarSeries(string name, float borderWidth, Color2 borderColor) : this(name, null, borderWidth, borderColor, null) {
      }

      /// <summary>
      /// Constructs an IndexedStackedBarSeries by provided name, color, borderColor and borderWidth.
      /// </summary>
      /// <param name="name">Required name of this element.</param>
      /// <param name="color">Required color of this element.</param>
      /// <param name="borderWidth">Required borderWidth of this element.</param>
      /// <param name="borderColor">Required borderColor of this element.</param>
      public IndexedStackedBarSeries(string name, Color2 color, float borderWidth, Color2 borderColor) : this(name, color, borderWidth, borderColor, null) {
      }


      /// <summary>
      /// Constructs an IndexedStackedBarSeries by provided name, color,borderWidth , borderColor and legend.<para/>
      /// The Constructor has Legend argument, If you want draw Legend, please use this Constructor.
      /// </summary>
      /// <param name="name">Required name of this element.</param>
      /// <param name="color">Required color of this element.</param>
      /// <param name="borderWidth">Required borderWidth of this element.</param>
      /// <param name="borderColor">Required borderColor of this element.</param>
      /// <param name="legend">If you want to draw Legend, you can use this argument to specifier what kind of Legend will be draw, this method will overwrite the Legend gotton by the Chart.</param>  

      public IndexedStackedBarSeries(string name, Color2 color, float borderWidth, Color2 borderColor, Legend legend) : base(name, color, borderWidth, borderColor, legend) {
         // Values casts StackedBarValues, so the object created here must be a
         // Values.IndexedStackedBarSeries. That class has the same short name as this one.
         this.StackedBarValues = new BelleTor.PageElements.Charting.Values.IndexedStackedBarSeries(this);
      }

      /// <summary>
      /// Gets the stacked bar values of this IndexedStackedBarSeries. 
      /// </summary>
      public BelleTor.PageElements.Charting.Values.IndexedStackedBarSeries Values {
         get { return (BelleTor.PageElements.Charting.Values.IndexedStackedBarSeries)this.StackedBarValues; }
      }

      /// <summary>
      /// Grows only: values below the current maximum are ignored, beginning from int.MinValue.
      /// </summary>
      float maxPosition = int.MinValue;
      internal override float MaxPosition {
         get { return this.maxPosition; }
         set{
            if(value > this.maxPosition) {
               this.maxPosition = value;
            }
         }
      }

      /// <summary>
      /// Shrinks only: values above the current minimum are ignored, beginning from int.MaxValue.
      /// </summary>
      float minPosition = int.MaxValue;
      internal override float MinPosition {
         get { return this.minPosition; }
         set{
            if(value < this.minPosition) {
               this.minPosition = value;
            }
         }
      }
   }
}
