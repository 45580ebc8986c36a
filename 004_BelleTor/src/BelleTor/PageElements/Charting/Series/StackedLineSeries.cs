/*
 * Sizes and draws a set of line series whose values are summed across the set at each position.
 * LineSeriesCollectionBase holds LineSeriesBase3 entries, derives the value range from running
 * totals per position, and renders lines in the foreground and data labels in the background;
 * several of its members call ArrangeValues on each series' values object before reading its
 * MaxPosition. LineSeriesBase3 keeps line styling and forwards drawing to its
 * StackedLineSeriesBase values object, and LineSeries3 supplies a DateStackedLineSeries and tracks
 * the earliest and latest dates assigned to it.
 */
using System;
using System.Collections;

using BelleTor.PageElements.Charting.Axes;
using BelleTor.PageElements.Charting.Values;
using Graphics.BelleTor;
using Core.BelleTor.IO;

namespace BelleTor.PageElements.Charting.Series {
   abstract class LineSeriesCollectionBase : global::ChartSeriesCollection
   {
      /// <summary>
      /// DrawBehindAxis is cleared here, so every collection built on this base starts with it off;
      /// the third base argument is fixed to false.
      /// </summary>
      internal LineSeriesCollectionBase( CategoryAxis xAxis, ValueAxis yAxis ) : base (xAxis, yAxis, false){
         this.DrawBehindAxis = false;
      }

      /// <summary>
      /// Returns the largest MaxPosition among the series' value objects, or 0 for an empty list.
      /// It runs ArrangeValues on each non-empty series first, so MaxPosition is read after
      /// arranging; empty series still take part with whatever MaxPosition they hold.
      /// </summary>
      internal int GetLongestSeriesLength(){
         int maxval = 0;
         for(int i = 0; i < this.SeriesLists.Count; i++){
                LineSeriesBase3 element = (LineSeriesBase3) this.SeriesLists[i];
            if(element.StackedLineValues.Count > 0) {
               element.StackedLineValues.ArrangeValues();
            }
            if(element.StackedLineValues.MaxPosition  > maxval) {
               maxval = element.StackedLineValues.MaxPosition;
            }
         }
         return maxval;
      }

      /// <summary>
      /// For every position 0 to maxval−1, adds the series' values in list order (missing values
      /// count as 0) and keeps the lowest running total, starting at 0 so it never goes above 0.
      /// Example: values 3, -5, 1 give running sums 3, -2, -1, so that position yields -2. MinValue
      /// becomes the lowest result over all positions.
      /// </summary>
      internal override void ComputeMinValue() {
         int maxval = GetLongestSeriesLength();
         float[] valuelines = new float[maxval];
         for(int p = 0; p < maxval; p++){
            float currMinValue = 0;
            float currValue = 0;
            for(int l = 0; l < SeriesLists.Count; l++){
                LineSeriesBase3 element = (LineSeriesBase3) SeriesLists[l];
             currValue += element.StackedLineValues.GetValueOrZero(p);
             if(currValue  < currMinValue){
                currMinValue = currValue;
             }
            }
            valuelines[p] = currMinValue;
            }

            // With no positions the array is empty and MinValue keeps its earlier value; the
            // ascending sort puts the smallest total at index 0.
            if(maxval > 0){
               Array.Sort(valuelines);
               MinValue = valuelines[0];
            }
      }
      /// <summary>
      /// Mirror of ComputeMinValue: for each position, the highest running total, never below 0.
      /// Example: values 3, -5, 1 give running sums 3, -2, -1, so the result is 3.
      /// </summary>
      internal override void ComputeMaxValue(){

         int maxval = GetLongestSeriesLength();
         float[] valuelines = new float[maxval];
         for(int p = 0; p < maxval; p++){
            float currMaxValue = 0;
            float currValue = 0;
            for(int l = 0; l < SeriesLists.Count; l++){
                LineSeriesBase3 element = (LineSeriesBase3) SeriesLists[l];
             currValue += element.StackedLineValues.GetValueOrZero(p);
             if(currValue  > currMaxValue){
                currMaxValue = currValue;
             }
            }
            valuelines[p] = currMaxValue;
            }
            // The ascending sort puts the largest total last; with no positions MaxValue is left
            // unchanged.
            if(maxval > 0){
               Array.Sort(valuelines);
               MaxValue = valuelines[maxval -1];
            }

      }

      /// <summary>
      /// Arranges values and builds path operations for every non-empty series before any line is
      /// drawn, then has each series draw its lines in list order, passing its index and the whole
      /// list so DrawLines can reach the other series.
      /// </summary>
      internal override void RenderForeground(ContentWriter writer) {
         int maxval = 0;
         for(int i = 0; i < this.SeriesLists.Count; i++){
            LineSeriesBase3 element = (LineSeriesBase3) this.SeriesLists[i];
            if(element.StackedLineValues.Count > 0){
               element.StackedLineValues.ArrangeValues();
               element.StackedLineValues.BuildPathOps();
            }
            if(element.StackedLineValues.MaxPosition  > maxval) {
               maxval = element.StackedLineValues.MaxPosition;
            }
         }

         for(int i = 0; i < this.SeriesLists.Count; i++){
            if(i != 0){
               ((LineSeriesBase3)this.SeriesLists[i]).DrawStackedValuesAt(writer, i, this.SeriesLists);
            }
            else{

               ((LineSeriesBase3)this.SeriesLists[i]).DrawStackedValuesAt(writer, i, this.SeriesLists);
            }
         }
      }

      /// <summary>
      /// Draws the data labels of each non-null, non-empty series; series with no values are
      /// skipped.
      /// </summary>
      internal override void RenderBackground(ContentWriter writer) {
         int maxval = 0;
         for(int i = 0; i < this.SeriesLists.Count; i++){
               LineSeriesBase3 element = (LineSeriesBase3)this.SeriesLists[i];
            if(element.StackedLineValues.MaxPosition  > maxval) {
               maxval = element.StackedLineValues.MaxPosition;
            }
         }

         for(int i = 0; i < this.SeriesLists.Count; i++){
            LineSeriesBase3 element = (LineSeriesBase3)this.SeriesLists[i];
            if(element != null && element.StackedLineValues.Count > 0){
               element.DrawStackedValues(writer);
            }
         }
      }

      /// <summary>
      /// Read-only override: arranges the values of every LineSeriesBase3 entry and returns the
      /// largest MaxPosition, or 0 when there is none; entries of other types are skipped. Unlike
      /// GetLongestSeriesLength, empty series are arranged too.
      /// </summary>
      internal override float MaxPosition{
         get{
            float maxValue = 0;
            for(int i=0;i < this.SeriesLists.Count;i++){
               if(SeriesLists[i] is LineSeriesBase3){
                  ((LineSeriesBase3)SeriesLists[i]).StackedLineValues.ArrangeValues();
                  if(maxValue < ((LineSeriesBase3)SeriesLists[i]).StackedLineValues.MaxPosition){
                     maxValue  = ((LineSeriesBase3)SeriesLists[i]).StackedLineValues.MaxPosition;
                  }
               }
            }
            return maxValue;
         }
      }
   }

   /// <summary>
   /// Concrete line series whose values live in a DateStackedLineSeries; every constructor chains
   /// to the six-argument one, filling width 1.0 and a solid dash pattern where none is given.
   /// </summary>
   class LineSeries3 : LineSeriesBase3 {
      public LineSeries3( string name ) : this(name, LineSeriesBase3.DefaultLineWidth, LineSeriesBase3.DefaultLineStyle, null, null, null) {
      }
      public LineSeries3(string name, Color2 color) : this(name, LineSeriesBase3.DefaultLineWidth, LineSeriesBase3.DefaultLineStyle, color, null, null) {
      }
      public LineSeries3(string name, Color2 color, float lineWidth) : this(name, lineWidth, LineSeriesBase3.DefaultLineStyle,  color, null, null) {
      }
      public LineSeries3(string name, Color2 color, float lineWidth, DashPattern style) : this(name, lineWidth, style, color, null, null) {
      }
      public LineSeries3(string name, Color2 color, float lineWidth, DashPattern style,  Legend legend) : this(name, lineWidth, style, color, null, legend) {
      }
      public LineSeries3(string name, Color2 color, float lineWidth, DashPattern style, Marker marker) : this(name, lineWidth, style, color, marker, null) {
      }
      public LineSeries3(string name, float lineWidth, DashPattern style, Color2 color, Marker marker, Legend legend) : base(name, color, style, lineWidth, marker, legend) {
         // The values object is bound to this series, and Values casts it back to
         // DateStackedLineSeries.
         this.StackedLineValues = new DateStackedLineSeries(this);
      }

      /// <summary>
      /// DateTime.MinValue means no date yet: the first assignment is kept, and after that only
      /// later dates replace it.
      /// </summary>
      DateTime maxDate = DateTime.MinValue;
      internal override DateTime MaxDate { get { return this.maxDate; } 
            set {
                  if(maxDate == DateTime.MinValue){
                     maxDate = value;
                     return;
                  }
                  if(value.CompareTo( maxDate) > 0){
                     maxDate = value;
                  }
            }
      }
      /// <summary>
      /// Same unset rule; after the first value, only earlier dates replace it.
      /// </summary>
      DateTime minDate = DateTime.MinValue;
      internal override DateTime MinDate { get { return this.minDate; }
            set{
               if(minDate == DateTime.MinValue){
                  minDate = value;
                  return;
               }
               if(value.CompareTo(minDate) < 0){
                  minDate = value;
               }
            }
      }
      public DateStackedLineSeries Values {
         get { return (DateStackedLineSeries) this.StackedLineValues; }
      }
   }

   /// <summary>
   /// Holds line styling and a StackedLineSeriesBase values object that a subclass must assign; the
   /// collection calls the two draw methods, which forward to that object.
   /// </summary>
   abstract class LineSeriesBase3: ChartSeriesBase {
      StackedLineSeriesBase stackedLineValue;
      float width;
      DashPattern lineStyle;
      Marker marker;
      LineCapStyle lineCap;
      LineJoinStyle lineJoin;
      DataLabel dataLabel;
      /// <summary>
      /// LineCapStyle, LineJoinStyle and DataLabel are not set here and keep their default values until
      /// assigned.
      /// </summary>
      internal LineSeriesBase3(string name, Color2 color, DashPattern style, float lineWidth, Marker marker, Legend legend)
         : base(name,color, legend){
         this.lineStyle = style;
         this.width = lineWidth;
         this.marker = marker;
      }
      static float defaultLineWidth = 1.0f;
      static DashPattern defaultLineStyle = DashPattern.Solid;

      internal static float DefaultLineWidth {
         get { return defaultLineWidth; }
      }
      internal static DashPattern DefaultLineStyle {
         get { return defaultLineStyle; }
      }

      public Marker Marker {
         get { return this.marker; }
         set { this.marker = value;}
      }

      public DataLabel DataLabel {
         get { return dataLabel; }
         set { dataLabel = value; }
      }
      public LineCapStyle LineCapStyle {
         get{ return this.lineCap; }
         set{ this.lineCap = value; }
      }

      public  LineJoinStyle LineJoinStyle{
         get{ return this.lineJoin; }
         set{this.lineJoin = value; }
      }

      public float Width{
         get{ return this.width; }
         set{ this.width = value; }
      }

      public DashPattern LineStyle{
         get{ return this.lineStyle; }
         set{ this.lineStyle = value; }
      }

      /// <summary>
      /// Subclass constructors must assign this, since the draw methods and the collection's range
      /// and render code read it directly.
      /// </summary>
      internal StackedLineSeriesBase StackedLineValues {
         get { return stackedLineValue; }
         set { stackedLineValue = value; }
      }
      internal void DrawStackedValues( ContentWriter writer ){
         stackedLineValue.DrawDataLabels( writer );
      }
      internal void DrawStackedValuesAt( ContentWriter writer, int pos, System.Collections.ArrayList serieslist ){
         this.stackedLineValue.DrawLines( writer, pos, serieslist );
      }
   }
}
