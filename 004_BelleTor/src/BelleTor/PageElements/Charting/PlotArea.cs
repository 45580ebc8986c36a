using Graphics.BelleTor;
using Core.BelleTor.Text;
using Core.BelleTor.IO;


using BelleTor.PageElements.Charting;
using BelleTor.PageElements.Charting.Axes;
using BelleTor.PageElements.Charting.Series;
using Levels;
namespace BelleTor.PageElements.Charting
{
	/// <summary>
	/// Represents the area in which plotting occurs,which includes the X and Y axes, axis labels, axis titles,
	/// PlotArea titles, series,etc.
	/// </summary>
	internal class PlotArea{
	    /// <summary>
	    /// A null background color means Draw fills nothing behind the plot area.
	    /// </summary>
	    Color2 backgroundColor;
		private BelleTor.PageElements.Charting.Series.ChartSeriesCollection series;
		private BelleTor.PageElements.Charting.Axes.XAxisCollection xAxes;
		private BelleTor.PageElements.Charting.Axes.YAxisCollection yAxes;
		ChartElement chart;
		ChartTitleCollection topTitles;
		ChartTitleCollection bottomTitles;
		private float x;
		private float y;
		private float width;
		private float height;
		private float topTitleAdjustment;
		private float topLabelsAdjustment;
		private float bottomLabelsAdjustment;
		private float bottomTitleAdjustment;
		private float leftAdjustment;
		private float rightAdjustment;
		private BelleTor.PageElements.Charting.Axes.ValueAxis yAxis;
		private BelleTor.PageElements.Charting.Axes.CategoryAxis xAxis;
		private bool clipToPlotArea = true;

		/// <summary>
		///Initializes a new instance of the PlotArea class using the specified location and size values.</summary>
		/// <param name="x">The x-coordinate of the upper-left corner of the PlotArea, from the chart's X.</param>
		/// <param name="y">The y-coordinate of the upper-left corner of the PlotArea, from the chart's Y.</param>
		/// <param name="width">The width of the PlotArea.</param>
		/// <param name="height">The height of the PlotArea.</param>
		internal PlotArea(float x,float y, float width, float height)
		{
			this.x=x;
			this.y=y;
			this.width=width;
			this.height=height;

			// Each collection is given this plot area as its owner.
			this.series = new BelleTor.PageElements.Charting.Series.ChartSeriesCollection(this);
			this.xAxes = new BelleTor.PageElements.Charting.Axes.XAxisCollection(this);
			this.yAxes = new BelleTor.PageElements.Charting.Axes.YAxisCollection(this);

			// The chart is still null here because it is only assigned in AttachChart, which then
			// passes it on to both title collections.
			this.bottomTitles = new ChartTitleCollection(this.Chart);
			this.topTitles = new ChartTitleCollection(this.Chart);

		}

		/// <summary>Gets or set the x-coordinate of the upper-left corner of the PlotArea: set from the chart's X, read on the page, so the area follows the chart.</summary>
		public float X{
			get{
				return chart.X+this.x;
			}
			set {
				this.x=value;
			}
		}

		/// <summary>Gets or set the y-coordinate of the upper-left corner of the PlotArea: set from the chart's Y, read on the page, so the area follows the chart.</summary>
		public float Y{
			get{
				return chart.Y+this.y;
			}
			set {
				this.y=value;
			}
		}

		/// <summary>Gets or set the width of the PlotArea.</summary>
		public float Width{
			get {
				return  this.width;
			}
			set {
				this.width=value;
			}
		}

		/// <summary>Gets or set the height of the PlotArea.</summary>
		public float Height{
			get{
				return  this.height;
			}
			set {
				this.height=value;
			}
		}

		/// <summary>Gets the Series associated with the PlotArea.</summary>
		public BelleTor.PageElements.Charting.Series.ChartSeriesCollection Series{
			get {
				return this.series;
			}

		}

		/// <summary>Gets the XAixes associated with the PlotArea.</summary>
		public BelleTor.PageElements.Charting.Axes.XAxisCollection XAxes{
			get {
				return this.xAxes;
			}

		}

		/// <summary>Gets the YAixes associated with the PlotArea.</summary>
		public BelleTor.PageElements.Charting.Axes.YAxisCollection YAxes{
			get {
				return this.yAxes;
			}
		}

		/// <summary>Gets the owner chart of this plot area.</summary>
		public ChartElement Chart{
			get {
				return this.chart;
			}
		}

		/// <summary>
		/// Must run before Draw, which reads chart.AutoLayout and would throw on a null chart.
		/// Besides storing the chart, it hands it to the title collections that the constructor
		/// created with a null chart.
		/// </summary>
		internal void AttachChart(ChartElement a){
			this.chart=a;
			this.topTitles.Chart=a;
			this.bottomTitles.Chart=a;
		}

		/// <summary>Gets or sets PlotArea background color.</summary>
		public Color2 BackgroundColor{
			get {
				return this.backgroundColor;
			}

			set {
				this.backgroundColor=value;
			}
		}

		/// <summary>Gets the PlotArea titles that appear at the top of the Chart.</summary>
		public ChartTitleCollection TopTitles{
			get {
				return this.topTitles;
			}
		}

		/// <summary>Gets the PlotArea titles that appear at the bottom of the Chart.</summary>
		public ChartTitleCollection BottomTitles{
			get {
				return this.bottomTitles;
			}
		}

		/// <summary>Gets or sets wheter to clip graphics within PlotArea area.</summary>
		public bool ClipToPlotArea{
			get {
				return this.clipToPlotArea;
			}
			set {
				this.clipToPlotArea=value;
			}
		}
		/// <summary>
		/// Combined space above the plot area for X-axis titles and labels. It is current only
		/// after ComputeTitleAdjustments and ComputeLabelAdjustments have run; a 12 title margin
		/// and an 8 labels margin give 20.
		/// </summary>
		internal float TopAdjustment{
			get{
				return this.topTitleAdjustment+this.topLabelsAdjustment;
			}
		}

		internal float BottomAdjustment{
			get{
				return this.bottomTitleAdjustment+this.bottomLabelsAdjustment;
			}
		}

		internal float TopLabelsAdjustment{
			get{
				return this.topLabelsAdjustment;
			}
		}

		internal float BottomLabelsAdjustment{
			get{
				return this.bottomLabelsAdjustment;
			}
		}

		internal float TopTitleAdjustment{
			get{
				return this.topTitleAdjustment;
			}
		}

		internal float BottomTitleAdjustment{
			get{
				return this.bottomTitleAdjustment;
			}
		}

		internal float LeftAdjustment{
			get{
				return this.leftAdjustment;
			}
		}

		internal float RightAdjustment{
			get{
				return this.rightAdjustment;
			}
		}

		internal BelleTor.PageElements.Charting.Axes.CategoryAxis XAxis{
			get{return this.xAxis;}
		}

		internal BelleTor.PageElements.Charting.Axes.ValueAxis YAxis{
			get{return this.yAxis;}
		}

		internal void InitializeDefaultXAxis(){
				this.xAxis=this.xAxes.DefaultXAxis;
		}

		internal void InitializeDefaultYAxis(){
			this.yAxis=this.yAxes.DefaultYAxis;
		}

		/// <summary>
		/// On each side, takes the largest labels-plus-title margin of any Y axis rather than the
		/// sum, so all axes share one margin. Axes needing 30 and 45 on the left give 45. With no Y
		/// axes, or only negative values, both margins stay 0.
		/// </summary>
		internal void ComputeHorizontalAdjustments(){
			BelleTor.PageElements.Charting.Axes.ValueAxis axis=null;
			this.leftAdjustment=0.0f;
			this.rightAdjustment=0.0f;

			float leftAdjust=0.0f;
			float rightAdjust=0.0f;

			for(int i=0;i<yAxes.Count;i++){
				axis=yAxes[i];
				leftAdjust=axis.LeftLabelsAdjust+axis.LeftTitleAdjust;

				if(this.leftAdjustment<leftAdjust){
					this.leftAdjustment=leftAdjust;
				}

				rightAdjust=axis.RightLabelsAdjust+axis.RightTitleAdjust;

				if(this.rightAdjustment<rightAdjust){
					this.rightAdjustment=rightAdjust;
				}

			}
		}

		/// <summary>
		/// Same maximum rule as ComputeHorizontalAdjustments, applied to the X axes' title margins
		/// above and below.
		/// </summary>
		internal void ComputeTitleAdjustments(){

			this.topTitleAdjustment=0.0f;
			this.bottomTitleAdjustment=0.0f;
			float topAdjust=0.0f;
			float bottomAdjust=0.0f;

			for(int i=0;i<xAxes.Count;i++){
				BelleTor.PageElements.Charting.Axes.CategoryAxis axis=xAxes[i];
				topAdjust=axis.TopTitleAdjust;

				if(this.topTitleAdjustment<topAdjust){
					this.topTitleAdjustment=topAdjust;
				}

				bottomAdjust=axis.BottomTitleAdjust;

				if(this.bottomTitleAdjustment<bottomAdjust){
					this.bottomTitleAdjustment=bottomAdjust;
				}
			}
		}

		/// <summary>
		/// Same maximum rule, applied to the X axes' label margins above and below.
		/// </summary>
		internal void ComputeLabelAdjustments(){
			this.topLabelsAdjustment=0.0f;
			this.bottomLabelsAdjustment=0.0f;

			float topAdjust=0.0f;
			float bottomAdjust=0.0f;

			for(int i=0;i<xAxes.Count;i++){
				BelleTor.PageElements.Charting.Axes.CategoryAxis axis=xAxes[i];
				topAdjust=axis.TopLabelsAdjust;

				if(this.topLabelsAdjustment<topAdjust){
					this.topLabelsAdjustment=topAdjust;
				}

				bottomAdjust=axis.BottomLabelsAdjust;

				if(this.bottomLabelsAdjustment<bottomAdjust){
					this.bottomLabelsAdjustment=bottomAdjust;
				}
			}
		}

		/// <summary>Draws the PlotArea on a specified location.</summary>
		/// <param name="writer">A ContentWriter that represents the output stream.</param>
		public void Draw(Core.BelleTor.IO.ContentWriter writer){

			// The background is filled first so axes, series and titles are painted over it.
			if(this.backgroundColor!=null){
				writer.SetGraphicsMode();
				writer.SetFillColor(this.backgroundColor);
				writer.Write_re(X,Y,this.width,this.height);
				writer.Write_f();
			}
			if(!chart.AutoLayout){ // In case, when autolayout is false, it never forced to be called before the first invokation.
				this.series.DetachAxes();
				this.InitializeDefaultYAxis();
				this.InitializeDefaultXAxis();
			}

			// Axis layout is prepared before the margins below are computed from the axes' adjust
			// values, and the margins are computed before the titles that are placed with them.
			this.yAxes.PrepareLayout();
			this.xAxes.PrepareLayout();

			this.ComputeHorizontalAdjustments();
			this.ComputeTitleAdjustments();
			this.ComputeLabelAdjustments();

			DrawPlotAreaTitles(writer);

			// Paint order decides overlap: the axis back layers go under the series and the front
			// layers over them.
			this.yAxes.DrawBackLayer(writer);
			this.xAxes.DrawBackLayer(writer);
			this.series.Draw(writer);
			this.yAxes.DrawFrontLayer(writer);
			this.xAxes.DrawFrontLayer(writer);

		}

		private void DrawPlotAreaTitles(Core.BelleTor.IO.ContentWriter writer){
			if(this.topTitles!=null){
				// Titles are offset by the full title-plus-labels margin so they sit outside the
				// axis labels and axis titles.
				this.topTitles.DrawTitlesReversed(writer,this,TitlePlacement.Top,this.TopAdjustment);
			}
			if(this.bottomTitles!=null){
				this.bottomTitles.DrawTitles(writer,this,TitlePlacement.Bottom,this.BottomAdjustment);
			}
		}

	}
}
