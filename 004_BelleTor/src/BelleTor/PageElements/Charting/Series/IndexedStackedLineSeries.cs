using BelleTor.PageElements.Charting.Axes;
using BelleTor.PageElements.Charting.Values;
using Graphics.BelleTor;

namespace BelleTor.PageElements.Charting.Series {
    /// <summary>
    /// PercentStackedLineSeriesCollection represents a line series in the BelleTor Chart element with an IndexedXAxis element in
    /// the X direction and a CategoryYAxis element in the Y direction.
    /// </summary>
    class PercentStackedLineSeriesCollection : StackedLineGroup{
        ///<summary>
        /// Constructs a PercentStackedLineSeriesCollection object with no axis specified.
        ///</summary>
        public PercentStackedLineSeriesCollection() : base(null, null) {
        }

        ///<summary>
        /// Constructs a PercentStackedLineSeriesCollection element with a CategoryYAxis element specified in the YAxis direction.
        ///</summary>
        public PercentStackedLineSeriesCollection(CategoryYAxis yAxis) : base(null, yAxis) {
        }

        ///<summary>
        /// Constructs a PercentStackedLineSeriesCollection object with an IndexedXAxis element specified in the XAxis direction
        /// and a CategoryYAxis element specified in the YAxis direction.
        ///</summary>
        public PercentStackedLineSeriesCollection(IndexedXAxis xAxis, CategoryYAxis yAxis) : base (xAxis, yAxis) {
        }

        ///<summary>
        ///The constructor draw Legend by legend argument.
        ///</summary>
        ///<param name="xAxis">User pass on a valid IndexedXAxis element which allows him to assign values to the PercentStackedLineSeries in the responding series.</param>
        ///<param name="yAxis">User pass on a valid CategoryYAxis element which allows him to assign values to the PercentStackedLineSeries in the responding series.</param>
        public PercentStackedLineSeriesCollection(IndexedXAxis xAxis, CategoryYAxis yAxis, Legend legend): base(xAxis, yAxis) {
            // Set after the base constructor, so it overrides any legend the base assigned.
            this.Legend = legend;
        }

        ///<summary>
        ///Gets a specific PercentStackedLineSeries in this series.
        ///</summary>
        public PercentStackedLineSeries this[int index] {
            get {
                // The cast throws if the element at the index is not a PercentStackedLineSeries.
                return (PercentStackedLineSeries)this.base_Get(index);
            }
        }

        ///<summary>
        ///Gets the IndexedXAxis element of this series. 
        ///</summary>
        public IndexedXAxis XAxis {
            // Null when the collection was created without an X axis.
            get {return (IndexedXAxis) base_GetXAxis;}
        }

        ///<summary>
        ///Gets the CategoryYAxis element of this series. 
        ///</summary>
        public CategoryYAxis YAxis {
            get {return (CategoryYAxis) base_GetYAxis;}
        }

        ///<summary>
        ///Adds a PercentStackedLineSeries to this series.
        ///</summary>
        public void Add(PercentStackedLineSeries element) {
            base_Add(element);
        }

        /// <summary>
        /// Starts at int.MinValue so the first assignment always replaces it. After that, only
        /// larger values are kept.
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
        /// Starts at int.MaxValue. Only smaller values replace it, so the getter returns
        /// int.MaxValue until one is set.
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
    /// PercentStackedLineSeries is element of PercentStackedLineSeriesCollection.
    /// </summary>
    class PercentStackedLineSeries : LineSeriesBase {

        /// <summary>
        /// Constructs a PercentStackedLineSeries by provided name.
        /// </summary>
        /// <param name="name">Required name of this element.</param>      
        public PercentStackedLineSeries(string name) : this(name, LineSeriesBase.DefaultLineWidth, LineSeriesBase.DefaultLineStyle, null, null, null) {
        }

        /// <summary>
        /// Constructs a PercentStackedLineSeries by provided name and color.
        /// </summary>
        /// <param name="name">Required name of this element.</param>
        /// <param name="color">Required color of this element.</param>      
        public PercentStackedLineSeries(string name, Color2 color) : this(name, LineSeriesBase.DefaultLineWidth, LineSeriesBase.DefaultLineStyle, color, null, null) {
        }

        /// <summary>
        /// Constructs a PercentStackedLineSeries by provided name, color and lineWidth.
        /// </summary>
        /// <param name="name">Required name of this element.</param>
        /// <param name="color">Required color of this element.</param>     
        /// <param name="lineWidth">Required lineWidth of the line.</param>
        public PercentStackedLineSeries(string name, Color2 color, float lineWidth) : this(name, lineWidth, LineSeriesBase.DefaultLineStyle, color, null, null) {
        }

        /// <summary>
        /// Constructs a PercentStackedLineSeries by provided name, color, lineWidth and style.
        /// </summary>
        /// <param name="name">Required name of this element.</param>
        /// <param name="color">Required color of this element.</param>     
        /// <param name="lineWidth">Required lineWidth of the line.</param>
        /// <param name="style">The style of line.</param>
        public PercentStackedLineSeries(string name, Color2 color, float lineWidth, DashPattern style) : this(name, lineWidth, style, color, null, null) {
        }

        /// <summary>
        /// Constructs a PercentStackedLineSeries by provided name, color, lineWidth, style and legend.<para/>
        /// The Constructor has Legend argument, If you want draw Legend, please use this Constructor.
        /// </summary>
        /// <param name="name">Required name of this element.</param>
        /// <param name="color">Required color of this element.</param>
        /// <param name="lineWidth">Required lineWidth of the line.</param>
        /// <param name="style">The style of line.</param>
        /// <param name="legend">If you want to draw Legend, you can use this argument to specifier what kind of Legend will be draw, this method will overwrite the Legend gotton by the Chart.</param>  
        public PercentStackedLineSeries(string name, Color2 color, float lineWidth, DashPattern style, Legend legend) : this(name, lineWidth, style, color, null, legend) {
        }

        /// <summary>
        /// Constructs a PercentStackedLineSeries by provided name, color, lineWidth, style and marker.
        /// </summary>
        /// <param name="name">Required name of this element.</param>
        /// <param name="color">Required color of this element.</param>
        /// <param name="marker">If specified marker is not null, it will draw a marker get by the Marker to every line series position like as :<para/>
        /// <br></br><img src="../ExampleImages/IndexedStackedLineSeriesElementConstructor.gif"/>
        /// </param>  
        public PercentStackedLineSeries(string name, Color2 color, float lineWidth, DashPattern style, Marker marker) : this(name, lineWidth, style, color, marker, null) {
        }

        /// <summary>
        /// Constructs a PercentStackedLineSeries by provided name, lineWidth, style, color, marker and legend.<para/>
        /// The Constructor has Legend argument, If you want draw Legend, please use this Constructor.
        /// </summary>
        /// <param name="name">Required name of this element.</param>
        /// <param name="color">Required color of this element.</param>
        /// <param name="marker">If specified marker is not null, it will draw a marker get by the Marker to every line series position,the image as same as other constructor who have Marker argument.</param>
        /// <param name="lineWidth">Required lineWidth of the line.</param>
        /// <param name="style">Required style of the line.</param>
        /// <param name="legend">If you want to draw Legend, you can use this argument to specifier what kind of Legend will be draw, this method will overwrite the Legend gotton by the Chart.</param>  
        public PercentStackedLineSeries(string name, float lineWidth, DashPattern style, Color2 color, Marker marker, Legend legend) : base(name, color, style, lineWidth, marker, legend) {
            // The values are a Stacked100PercentLineSeries, which is what Values casts to.
            this.StackedLineValues = new Stacked100PercentLineSeries(this);            
        }

        /// <summary>
        /// Per-series maximum. Assignments can only raise it.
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
        /// Per-series minimum. Assignments can only lower it.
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
        /// Gets the Stacked100PercentLineSeries values of this PercentStackedLineSeries. 
        /// </summary>
        public Stacked100PercentLineSeries Values {
            get { return (Stacked100PercentLineSeries)this.StackedLineValues; }
        }
    }
}
