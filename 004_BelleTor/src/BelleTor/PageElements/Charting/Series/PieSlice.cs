/*
 * Holds one slice of a pie series (its value, border, explode distance and data label) and works
 * out its geometry from the owning PieChartSeries: the total, center offsets, radius and plot
 * bounds. Each per-slice method takes a start angle, derives sweep = |value| / Total * 360 and the
 * mid angle, and returns startAngle + sweep, so the series can chain calls from slice to slice.
 * The layout passes store how far a label or an exploded edge spills past the series bounds, and
 * the position passes store label coordinates. Draw writes the wedge through ContentWriter and
 * records the mid angle and the exploded center. DrawLabel and DrawConnectorLabel reuse those
 * values, so Draw must run before them.
 */
using System;
using System.Linq;
using System.Text;
using Graphics.BelleTor;
using Core.BelleTor.IO;
using Core.BelleTor.Text;

namespace BelleTor.PageElements.Charting.Series
{
	/// <summary>
	/// Paints an element in a pie series. 
	/// </summary>
	internal class PieSlice : ChartSeries
	{
		/// <summary>
		/// Only the magnitude counts toward angles, since every sweep uses Math.Abs(sliceValue),
		/// but the value label prints the signed number.
		/// </summary>
		float sliceValue;
		/// <summary>
		/// Every Calculate, Position and Draw method reads this series, so it must be assigned
		/// before any of them is called.
		/// </summary>
		PieChartSeries pieSeries;
		PieDataLabel dataLabel;
		Color2 borderColor;
		/// <summary>
		/// offsetX/offsetY hold the exploded center computed by Draw and reused by DrawLabel.
		/// labelAdjust and explodeAdjust hold the overflows past the series bounds found by the two
		/// Calculate...Adjust methods.
		/// </summary>
		float borderWidth, explodeLength, offsetX, offsetY, labelAdjust, explodeAdjust;
		/// <summary>
		/// Mid angle of the slice in radians, written by Draw and read by DrawConnectorLabel and
		/// DrawLabel.
		/// </summary>
		double midAngle;
		float labelWidth;
		float labelHeight;
		float labelPosX;
		float labelPosY;
		/// <summary>
		/// Built by CalculateLabelAdjust or by the first draw call that needs it, then reused as
		/// is; later changes to the value or the label settings don't reach it.
		/// </summary>
		string labelText;
		/// <summary>
		/// Y of the rim point on the mid angle, set by CalculateConnectorLabelPosition and
		/// CalculateOutsideLabelPosition.
		/// </summary>
		float edgeY;

		/// <summary>
		/// Creates a PieSlice object.
		/// </summary>
		/// <param name="value1">Value associated with the PieSlice.</param>
		public PieSlice(float value1)
		{
			sliceValue = value1;
		}

		/// <summary>
		/// Creates a PieSlice object.
		/// </summary>
		/// <param name="value1">Value associated with the PieSlice.</param>
		/// <param name="name">Name of the PieSlice.</param>
		public PieSlice(float value1, string name)
		{
			SetName(name);
			sliceValue = value1;
		}

		/// <summary>
		/// Creates a PieSlice object.
		/// </summary>
		/// <param name="value1">Value associated with the PieSlice.</param>
		/// <param name="name">Name of the PieSlice.</param>
		/// <param name="color">Color of the PieSlice.</param>
		public PieSlice(float value1, string name, Color2 color)
			: base(name, color, (Legend)null)
		{
			sliceValue = value1;
		}

		/// <summary>
		/// Creates a PieSlice object.
		/// </summary>
		/// <param name="value1">Value associated with the PieSlice.</param>
		/// <param name="name">Name of the PieSlice.</param>
		/// <param name="color">Color of the PieSlice.</param>
		/// <param name="legend">Legend object describing the PieSlice.</param>
		public PieSlice(float value1, string name, Color2 color, Legend legend) : base(name, color, legend)
		{
			sliceValue = value1;
		}

		/// <summary>
		/// Creates a PieSlice object.
		/// </summary>
		/// <param name="value1">Value associated with the PieSlice.</param>
		/// <param name="scalarDataLabel">DataLabel object describing the value for the PieSlice.</param>
		public PieSlice(float value1, PieDataLabel scalarDataLabel)
		{
			// A label given here overrides the series DataLabel. Without one, the series label is
			// adopted on the first layout or draw pass.
			dataLabel = scalarDataLabel;
			sliceValue = value1;
		}

		/// <summary>
		/// Gets and sets the value for the PieSlice.
		/// </summary>
		public float Value
		{
			// A new value changes the slice angles at once, but not label text that has already
			// been cached.
			get
			{
				return sliceValue;
			}
			set
			{
				sliceValue = value;
			}
		}

		/// <summary>
		/// Gets and sets the stroke width for the element.
		/// </summary>
		public float BorderWidth
		{
			// A border width of zero turns off both border paths in Draw and makes the fill insets
			// zero, so the wedge is filled out to the full radius.
			get
			{
				return borderWidth;
			}
			set
			{
				borderWidth = value;
			}
		}

		/// <summary>
		/// Gets and sets the stroke color for the element.
		/// </summary>
		public Color2 BorderColor
		{
			get
			{
				return borderColor;
			}
			set
			{
				borderColor = value;
			}
		}

		/// <summary>
		/// Gets and sets the explode length. <b>ExplodeLength</b> is the distance the element will move away from the pie series to accent the element. 
        /// </summary>
		public float ExplodeLength
		{
			// Only values above zero move the slice, along its mid-angle direction. Zero or
			// negative lengths leave the center where the series put it.
			get
			{
				return explodeLength;
			}
			set
			{
				explodeLength = value;
			}
		}

		/// <summary>
		/// Gets and sets the <see cref="PieDataLabel">DataLabel</see> object.
		/// </summary>
		public PieDataLabel DataLabel
		{
			// When this is null, the first layout or draw pass copies the series DataLabel into
			// the field, so afterwards the getter returns that shared object.
			get
			{
				return dataLabel;
			}
			set
			{
				dataLabel = value;
			}
		}

		internal PieChartSeries PieSeries
		{
			get
			{
				return pieSeries;
			}
			set
			{
				pieSeries = value;
			}
		}

		/// <summary>
		/// Larger of the x and y overflows of the label estimate from CalculateLabelAdjust. It
		/// keeps its previous value when no label exists.
		/// </summary>
		internal float LabelAdjust
		{
			get
			{
				return labelAdjust;
			}
		}

		/// <summary>
		/// Largest overflow, in either axis, of the sampled rim points of the exploded wedge, as
		/// set by CalculateExplodeAdjust.
		/// </summary>
		internal float ExplodeAdjust
		{
			get
			{
				return explodeAdjust;
			}
		}

		/// <summary>
		/// Estimates where this slice's label would sit and how far it spills out of the series
		/// rectangle, storing that in labelAdjust. It also builds, measures and caches the label
		/// text. Example: a value of 50 in a total of 200, starting at 0, gives a sweep of 90, a
		/// mid angle of 45° and a return value of 90 for the next slice.
		/// </summary>
		internal float CalculateLabelAdjust(float startAngle)
		{
			float sweep = ((float)Math.Abs(sliceValue) / pieSeries.Elements.Total) * 360;
			float x = pieSeries.XOffset;
			float y = pieSeries.YOffset;
			float radius = pieSeries.Radius;
			// Mid angle of the slice in radians. All label and explode geometry is measured along
			// this direction.
			double radians = ((sweep / 2 + startAngle) * Math.PI) / 180;
			float retval = startAngle + sweep;
			// Exploding moves the center by explodeLength along the mid angle, so the label
			// estimate follows the moved wedge.
			if (explodeLength > 0)
			{
				x += explodeLength * (float)Math.Cos(radians);
				y += explodeLength * (float)Math.Sin(radians);
			}
			if (dataLabel == null && pieSeries.DataLabel != null)
			{
				dataLabel = pieSeries.DataLabel;
			}
			if (dataLabel != null)
			{
				// Text order is Prefix, value, Separator, " " + percentage, Separator, " " + name,
				// Suffix, with each part present only when its flag is set; the whole string is
				// trimmed afterwards.
				StringBuilder sb = new StringBuilder();
				sb.Append(dataLabel.Prefix);
				if (dataLabel.ShowValue)
					sb.Append(sliceValue.ToString(pieSeries.ValueFormat));
				if (dataLabel.ShowPercentage)
				{
					if (dataLabel.ShowValue)
						sb.Append(dataLabel.Separator);
					// The .NET '%' custom format specifier multiplies by 100 itself, so a format
					// containing it gets the raw fraction while any other format gets the value
					// already multiplied. For 25 out of 200, "0.0%" and "0.0" both show 12.5.
					if (pieSeries.PercentageFormat.IndexOf('%') != -1)
					{
						float percentage = (Math.Abs(sliceValue) / pieSeries.Elements.Total);
						sb.Append(" " + percentage.ToString(pieSeries.PercentageFormat));
					}
					else
					{
						float percentage = (Math.Abs(sliceValue) / pieSeries.Elements.Total) * 100;
						sb.Append(" " + percentage.ToString(pieSeries.PercentageFormat));
					}
				}
				if (dataLabel.ShowSeries)
				{
					if (dataLabel.ShowValue || dataLabel.ShowPercentage)
						sb.Append(dataLabel.Separator);
					sb.Append(" " + this.Name.Trim());
				}
				sb.Append(dataLabel.Suffix);
				// ApplyDefaults runs before Font and FontSize are read, so both come filled in
				// from the chart.
				dataLabel.ApplyDefaults(pieSeries.PlotArea.Chart);

				float height = 0, width = 0;
				string drawValue = sb.ToString().Trim();
				// Width is measured as a single line, and that width is then used as the wrap
				// width when the lines are laid out to get the height.
				width = dataLabel.Font.GetTextWidth(drawValue, dataLabel.FontSize);
				height = dataLabel.Font.GetTextLines(drawValue.ToCharArray(), width, float.MaxValue, dataLabel.FontSize).GetTextHeight();

				labelWidth = width;
				labelHeight = height;
				labelText = drawValue;
				double labelX = 0, labelY = 0, xAdjust = 0, yAdjust = 0;
				// With connectors, x snaps to radius + 10 straight right or left of the center
				// (cos 0 = 1, cos π = -1), depending on which half the mid angle points into,
				// while y still follows the mid angle.
				if (pieSeries.DataLabelPosition == ChartLabelPlacement.OutsideWithConnectors)
				{
					labelX = x + (10 + radius) * Math.Cos(radians);
					if (labelX > x)
						labelX = x + (radius + 10) * (float)Math.Cos(0);
					else
						labelX = x + (radius + 10) * (float)Math.Cos(Math.PI);
					labelY = y + (10 + radius) * Math.Sin(radians);
				}
				else if (pieSeries.DataLabelPosition == ChartLabelPlacement.Outside)
				{
					labelX = x + (3 + radius) * Math.Cos(radians);
					labelY = y + (3 + radius) * Math.Sin(radians);
				}
				else
				{
					// Inside placement sits at half the radius, and the width is halved because
					// the label is taken as centered on that point.
					labelX = x + radius / 2 * Math.Cos(radians);
					labelY = y + radius / 2 * Math.Sin(radians);
					width = width / 2;
				}
				// On the higher-x side the label extends right from labelX and is checked against
				// X + Width. On the other side labelX first moves left by the width and is then
				// checked against pieSeries.X.
				if (labelX >= x)
				{
					if (labelX + width > (pieSeries.X + pieSeries.Width))
						xAdjust = (labelX + width - (pieSeries.X + pieSeries.Width));
				}
				else
				{
					labelX -= width;
					if (labelX < pieSeries.X)
						xAdjust = (pieSeries.X - labelX);
				}
				// On the side nearer pieSeries.Y the label is taken to extend height toward that
				// bound. On the other side it is pushed out by FontSize * sin(mid angle) before
				// the check against Y + Height.
				if (labelY <= y)
				{
					if (labelY - height < pieSeries.Y)
						yAdjust = pieSeries.Y - (labelY - height);
				}
				else
				{
					labelY += dataLabel.FontSize * Math.Sin(radians);
					if (labelY > (pieSeries.Y + pieSeries.Height))
						yAdjust = labelY - (pieSeries.Y + pieSeries.Height);
				}
				// Only the larger axis overflow is kept. For example, 4 past X + Width and 7 past
				// Y + Height stores 7.
				labelAdjust = (float)Math.Max(xAdjust, yAdjust);
			}
			return retval;
		}

		internal float LabelWidth
		{
			get
			{
				return labelWidth;
			}
		}
		internal float LabelHeight
		{
			get
			{
				return labelHeight;
			}
		}
		internal float LabelX
		{
			get
			{
				return labelPosX;
			}
		}
		internal float LabelY
		{
			get
			{
				return labelPosY;
			}
			set
			{
				labelPosY = value;
			}
		}

		/// <summary>
		/// Puts a connector label in a column at one side of the plot. If the point at radius + 10
		/// on the mid angle falls left of the exploded center, the label ends at plotLeft;
		/// otherwise it starts at plotRight. Only x is affected, so the y explode offset is not
		/// needed and labelPosY is left alone.
		/// </summary>
		internal float PositionConnectorLabel(float startAngle, float plotLeft, float plotRight)
		{
			float sweep = ((float)Math.Abs(sliceValue) / pieSeries.Elements.Total) * 360;
			float x = pieSeries.XOffset;
			float radius = pieSeries.Radius;
			double radians = (double)(sweep / 2 + startAngle) * Math.PI / 180;
			float retval = startAngle + sweep;
			if (explodeLength > 0)
				x += explodeLength * (float)Math.Cos(radians);
			labelPosX = (float)(x + (10 + radius) * Math.Cos(radians));
			if (labelPosX < x)
			{
				labelPosX = plotLeft - labelWidth;
				return retval;
			}
			else
			{
				labelPosX = plotRight;
				return retval;
			}
		}

		internal float GetEdgeY()
		{
			return edgeY;
		}

		/// <summary>
		/// Anchors a connector label at radius + 10 on the mid angle and records edgeY. Labels on
		/// the lower-x side are shifted left by their width so that they end at the anchor.
		/// </summary>
		internal float CalculateConnectorLabelPosition(float startAngle)
		{
			float sweep = ((float)Math.Abs(sliceValue) / pieSeries.Elements.Total) * 360;
			float x = pieSeries.XOffset;
			float y = pieSeries.YOffset;
			float radius = pieSeries.Radius;
			double radians = (double)(sweep / 2 + startAngle) * Math.PI / 180;
			float retval = startAngle + sweep;
			if (explodeLength > 0)
			{
				x += explodeLength * (float)Math.Cos(radians);
				y += explodeLength * (float)Math.Sin(radians);
			}
			edgeY = (float)(y + radius * Math.Sin(radians));
			labelPosX = (float)(x + (10 + radius) * Math.Cos(radians));
			labelPosY = (float)(y + (10 + radius) * Math.Sin(radians));
			if (labelPosX < x)
				labelPosX -= labelWidth;
			// Labels past the center in y are pushed out by height * sin, labels level with it by
			// half that, and then every label moves back by its height. At 90° this gives y + r +
			// 10; at 270° it gives y − r − 10 − h.
			if (labelPosY > y)
				labelPosY += (float)(labelHeight * Math.Sin(radians));
			else if (labelPosY == y)
				labelPosY += (float)(labelHeight * Math.Sin(radians)) / 2;
			labelPosY -= labelHeight;
			return retval;
		}

		/// <summary>
		/// Places an outside label 10 units horizontally from the rim point on the mid angle, on
		/// the left and less its width when that point is left of the center, and centers it
		/// vertically on the rim point. It also records edgeY and returns the next start angle.
		/// </summary>
		internal float CalculateOutsideLabelPosition(float startAngle)
		{
			float sweep = ((float)Math.Abs(sliceValue) / pieSeries.Elements.Total) * 360;
			float x = pieSeries.XOffset;
			float y = pieSeries.YOffset;
			float radius = pieSeries.Radius;
			double radians = (double)(sweep / 2 + startAngle) * Math.PI / 180;
			float retval = startAngle + sweep;
			if (explodeLength > 0)
			{
				x += explodeLength * (float)Math.Cos(radians);
				y += explodeLength * (float)Math.Sin(radians);
			}
			edgeY = (float)(y + radius * Math.Sin(radians));
			labelPosX = (float)(x + (radius) * Math.Cos(radians));
			labelPosY = (float)(y + (radius) * Math.Sin(radians));
			if (labelPosX < x)
			{
				labelPosX -= 10;
				labelPosX -= labelWidth;
			}
			else
			{
				labelPosX += 10;
			}
			labelPosY -= (labelHeight / 2);
			return retval;
		}

		/// <summary>
		/// Measures how far the exploded wedge pokes out of the series rectangle. It tests rim
		/// points at the start angle, the end angle and a quarter of the way through the sweep;
		/// each point gives an x and a y overflow, zero when inside. Sorting the eight values and
		/// taking the last stores the largest in explodeAdjust.
		/// </summary>
		internal float CalculateExplodeAdjust(float startAngle)
		{
			float sweep = ((float)Math.Abs(sliceValue) / pieSeries.Elements.Total) * 360;
			float x = pieSeries.XOffset;
			float y = pieSeries.YOffset;
			float radius = pieSeries.Radius;
			double radians = (double)(sweep / 2 + startAngle) * Math.PI / 180;
			float retval = startAngle + sweep;
			double startRadius = (double)startAngle * Math.PI / 180;
			double endRadius = (double)retval * Math.PI / 180;
			double startSin = Math.Sin(startRadius);
			double endSin = Math.Sin(endRadius);
			double startCos = Math.Cos(startRadius);
			double endCos = Math.Cos(endRadius);

			if (explodeLength > 0)
			{
				x += explodeLength * (float)Math.Cos(radians);
				y += explodeLength * (float)Math.Sin(radians);
			}
			double pointX = x + radius * startCos;
			double pointY = y + radius * startSin;
			double pointX2 = x + radius * endCos;
			double pointY2 = y + radius * endSin;
			double radians2 = (double)(sweep / 4 + startAngle) * Math.PI / 180;
			// Multiplying sweep by 0 leaves radians3 at the start angle, so centerX2/centerY2
			// repeat pointX/pointY.
			double radians3 = (double)(sweep * 0 + startAngle) * Math.PI / 180;
			double middleSin = Math.Sin(radians2);
			double middleCos = Math.Cos(radians2);
			double middleSin2 = Math.Sin(radians3);
			double middleCos2 = Math.Cos(radians3);
			double centerX = x + radius * middleCos;
			double centerY = y + radius * middleSin;
			double centerX2 = x + radius * middleCos2;
			double centerY2 = y + radius * middleSin2;
			double a1 = 0;
			double a2 = 0;
			if (pointX > pieSeries.X + pieSeries.Width)
				a1 = (pointX - (pieSeries.X + pieSeries.Width));
			else if (pointX < pieSeries.X)
				a1 = (pieSeries.X - pointX);
			if (pointY < pieSeries.Y)
				a2 = (pieSeries.Y - pointY);
			else if (pointY > pieSeries.Y + pieSeries.Height)
				a2 = (pointY - (pieSeries.Y + pieSeries.Height));
			double a3 = 0;
			double a4 = 0;
			if (pointX2 > pieSeries.X + pieSeries.Width)
				a3 = (pointX2 - (pieSeries.X + pieSeries.Width));
			else if (pointX2 < pieSeries.X)
				a3 = (pieSeries.X - pointX2);
			if (pointY2 < pieSeries.Y)
				a4 = (pieSeries.Y - pointY2);
			else if (pointY2 > pieSeries.Y + pieSeries.Height)
				a4 = (pointY2 - (pieSeries.Y + pieSeries.Height));
			double a5 = 0;
			double a6 = 0;
			if (centerX > pieSeries.X + pieSeries.Width)
				a5 = (centerX - (pieSeries.X + pieSeries.Width));
			else if (centerX < pieSeries.X)
				a5 = (pieSeries.X - centerX);
			if (centerY < pieSeries.Y)
				a6 = (pieSeries.Y - centerY);
			else if (centerY > pieSeries.Y + pieSeries.Height)
				a6 = (centerY - (pieSeries.Y + pieSeries.Height));
			double a7 = 0;
			double a8 = 0;
			if (centerX2 > pieSeries.X + pieSeries.Width)
				a7 = (centerX2 - (pieSeries.X + pieSeries.Width));
			else if (centerX2 < pieSeries.X)
				a7 = (pieSeries.X - centerX2);
			if (centerY2 < pieSeries.Y)
				a8 = (pieSeries.Y - centerY2);
			else if (centerY2 > pieSeries.Y + pieSeries.Height)
				a8 = (centerY2 - (pieSeries.Y + pieSeries.Height));
			double[] a = { a1, a3, a5, a7, a2, a4, a6, a8 };
			Array.Sort(a);
			explodeAdjust = (float)a[a.Length - 1];
			return retval;
		}

		/// <summary>
		/// Draws the wedge starting at angle value and returns the end angle reached by its arc
		/// segments. The border is drawn first, then the fill in the slice Color on top, inset by
		/// the border width; each path is built from DrawArc calls that begin at an apex and follow
		/// the rim.
		/// </summary>
		internal float Draw(ContentWriter gs, float value)
		{
			double x, y;
			float dynamicSweep = 0;
			float sweep = ((float)Math.Abs(sliceValue) / pieSeries.Elements.Total) * 360;
			float xOffset = pieSeries.XOffset;
			float yOffset = pieSeries.YOffset;
			float radius = pieSeries.Radius;
			// Angular insets in degrees: the arc at radius r − w (or r − w/2) is shortened by
			// asin(w / (r − w)) at each end so that it stays inside the border line. With r = 100
			// and w = 2 they come to about 1.17° and 0.58°. An Asin argument above 1 gives NaN,
			// which fails every comparison, so the paths that check it are skipped.
			double startAdjust = Math.Asin((double)(((borderWidth / (radius - borderWidth))))) * 180 / Math.PI;
			double sweepAdjust = Math.Asin((double)(((borderWidth / 2) / (radius - (borderWidth / 2))))) * 180 / Math.PI;
			double radians = (double)(sweep / 2 + value) * Math.PI / 180;
			this.midAngle = radians;
			if (explodeLength > 0)
			{
				xOffset += explodeLength * (float)Math.Cos(radians);
				yOffset += explodeLength * (float)Math.Sin(radians);
			}
			this.offsetX = xOffset;
			this.offsetY = yOffset;
			double borderX1 = xOffset;
			double borderY1 = yOffset;
			double borderX2 = xOffset;
			double borderY2 = yOffset;
			// The apex moves along the bisector to the point that lies a given distance from both
			// straight edges: w/2 for the stroked border path and w for the fill. The move is
			// applied only while it stays within a fifth of the radius.
			double ts = GetBorderOffset(borderWidth / 2, sweep);
			if (sweepAdjust <= sweep / 2 && ts <= (radius / 5))
			{
				borderX2 += ts * Math.Cos(radians);
				borderY2 += ts * Math.Sin(radians);
			}
			double startTs = GetBorderOffset(borderWidth, sweep);
			if (startAdjust <= (sweep / 2) && startTs <= (radius / 5))
			{
				borderX1 += startTs * Math.Cos(radians);
				borderY1 += startTs * Math.Sin(radians);
			}
			gs.SetGraphicsMode();
			// Sweeps up to 90° use one curve. Larger sweeps are split into count + 1 equal
			// segments; for example, 200° with no border gives count 2 and three segments of about
			// 66.67°.
			if (sweep > 90)
			{
				float recvalue = value;
				// Stroked border: a path at radius r − w/2, with both ends pulled in by
				// sweepAdjust, stroked at width w.
				if (borderWidth > 0 && sweepAdjust <= sweep / 2 && ts <= (radius / 5))
				{
					gs.SetLineWidth(borderWidth);
					gs.SetStrokeColor(borderColor);
					gs.SetLineStyle(DashPattern.Solid);
					gs.SetLineCap(LineCapStyle.Butt);
					gs.SetLineJoin(LineJoinStyle.Miter);
					gs.SetMiterLimit(2);
					// Subtracting the insets can drop count to 0; for example, 92° with a 1.5°
					// inset gives (92 − 3) / 90 = 0. Raising it to 1 keeps two segments, so the
					// first segment and the last one each carry an inset.
					int count = (int)((sweep - (2 * sweepAdjust)) / 90);
					if (count == 0)
						count = 1;
					float iValue = sweep / (count + 1);
					for (int i = 0; i <= count; i++)
					{
						dynamicSweep = iValue + value;
						if (i == 0)
						{
							x = (value + sweepAdjust) * Math.PI / 180;
							y = dynamicSweep * Math.PI / 180;
						}
						else if (i == count)
						{
							x = value * Math.PI / 180;
							y = (dynamicSweep - sweepAdjust) * Math.PI / 180;
						}
						else
						{
							x = value * Math.PI / 180;
							y = dynamicSweep * Math.PI / 180;
						}
						DrawArc(gs, radius - (borderWidth / 2), xOffset, yOffset, x, y, i, borderX2, borderY2);
						value += iValue;
					}
					gs.Write_s_();
				}
				else if (borderWidth > 0)
				{
					value = recvalue;
					int count = (int)((sweep) / 90);
					float iValue = sweep / (count + 1);
					gs.SetFillColor(borderColor);
					for (int i = 0; i <= count; i++)
					{
						dynamicSweep = iValue + value;
						x = value * Math.PI / 180;
						y = dynamicSweep * Math.PI / 180;
						DrawArc(gs, radius, xOffset, yOffset, x, y, i, borderX2, borderY2);
						value += iValue;
					}
					gs.Write_f();
				}
				// The fill is skipped when either inset exceeds half the sweep, so a very thin
				// slice with a border shows only the border.
				if (startAdjust <= (sweep / 2) && sweepAdjust <= (sweep / 2))
				{
					value = recvalue;
					int count = (int)((sweep - (2 * startAdjust)) / 90);
					if (count == 0)
						count = 1;
					float iValue = sweep / (count + 1);
					gs.SetFillColor(Color);
					for (int i = 0; i <= count; i++)
					{
						dynamicSweep = iValue + value;
						if (i == 0)
						{
							x = (value + startAdjust) * Math.PI / 180;
							y = dynamicSweep * Math.PI / 180;
						}
						else if (i == count)
						{
							x = value * Math.PI / 180;
							y = (dynamicSweep - startAdjust) * Math.PI / 180;
						}
						else
						{
							x = value * Math.PI / 180;
							y = dynamicSweep * Math.PI / 180;
						}
						DrawArc(gs, radius - borderWidth, xOffset, yOffset, x, y, i, borderX1, borderY1);
						value += iValue;
					}
					gs.Write_f();
				}
			}
			else
			{
				// For a zero sweep, GetBorderOffset divides by sin 0 and gives infinity or NaN,
				// and together with the sweep > 0 checks this keeps a zero slice from drawing
				// anything.
				dynamicSweep = sweep + value;
				if (borderWidth > 0 && sweepAdjust <= sweep / 2 && ts <= radius / 5)
				{
					gs.SetLineWidth(borderWidth);
					gs.SetStrokeColor(borderColor);
					gs.SetLineStyle(DashPattern.Solid);
					gs.SetLineCap(LineCapStyle.Butt);
					gs.SetLineJoin(LineJoinStyle.Miter);
					gs.SetMiterLimit(100);
					x = (value + sweepAdjust) * Math.PI / 180;
					y = (dynamicSweep - sweepAdjust) * Math.PI / 180;
					DrawArc(gs, radius - (borderWidth / 2), xOffset, yOffset, x, y, 0, borderX2, borderY2);
					gs.Write_s_();
				}
				else if (borderWidth > 0 && sweep > 0)
				{
					gs.SetFillColor(borderColor);
					x = value * Math.PI / 180;
					y = dynamicSweep * Math.PI / 180;
					DrawArc(gs, radius, xOffset, yOffset, x, y, 0, borderX2, borderY2);
					gs.Write_f();
				}
				if (startAdjust <= sweep / 2 && sweep > 0 && sweepAdjust <= sweep / 2)
				{
					gs.SetFillColor(Color);
					x = (value + startAdjust) * Math.PI / 180;
					y = (dynamicSweep - startAdjust) * Math.PI / 180;
					DrawArc(gs, radius - borderWidth, xOffset, yOffset, x, y, 0, borderX1, borderY1);
					gs.Write_f();
				}
			}
			return dynamicSweep;
		}

		/// <summary>
		/// Appends one cubic Bezier that approximates the circular arc from sA to eA (in radians).
		/// The control points lie along the tangents at k = 4/3 * tan((eA − sA) / 4) times the
		/// radius; for a 90° arc k ≈ 0.5523. Only counter 0 moves to the apex (pointX, pointY) and
		/// draws a line to the arc start. Later segments continue from the previous curve's end, so
		/// callers must pass consecutive angles.
		/// </summary>
		internal void DrawArc(ContentWriter gs, float radius, float centerX, float centerY, double sA, double eA, int counter, double pointX, double pointY)
		{
			double value = (double)4 / 3 * Math.Tan((eA - sA) / 4);
			double startSin = Math.Sin(sA);
			double endSin = Math.Sin(eA);
			double startCos = Math.Cos(sA);
			double endCos = Math.Cos(eA);
			double pX = centerX + radius * startCos;
			double pY = centerY + radius * startSin;
			double pX2 = centerX + radius * endCos;
			double pY2 = centerY + radius * endSin;
			double cX = centerX + radius * (startCos - value * startSin);
			double cY = centerY + radius * (startSin + value * startCos);
			double cX2 = centerX + radius * (endCos + value * endSin);
			double cY2 = centerY + radius * (endSin - value * endCos);
			if (counter == 0)
			{
				gs.Write_m_((float)pointX, (float)pointY);
				gs.Write_l_((float)pX, (float)pY);
			}
			gs.Write_c((float)cX, (float)cY, (float)cX2, (float)cY2, (float)pX2, (float)pY2);
		}
		/// <summary>
		/// Draws the label text at labelPosX/labelPosY from an earlier position pass, plus a black
		/// connector from the rim to the label, and returns sweep plus this slice's sweep. It reads
		/// midAngle, so Draw must have run for this slice first.
		/// </summary>
		internal float DrawConnectorLabel(ContentWriter gs, float sweep)
		{
			float retValue = sweep;
			float dynamicSweep = ((float)Math.Abs(sliceValue) / pieSeries.Elements.Total) * 360;
			if (dataLabel == null && pieSeries.DataLabel != null)
			{
				dataLabel = pieSeries.DataLabel;
			}
			float x = pieSeries.XOffset;
			float y = pieSeries.YOffset;
			if (explodeLength > 0)
			{
				x += explodeLength * (float)Math.Cos(midAngle);
				y += explodeLength * (float)Math.Sin(midAngle);
			}
			if (dataLabel != null)
			{
				// Text cached by CalculateLabelAdjust is reused; it is built here only if no
				// layout pass has run.
				if (labelText == null)
				{
					StringBuilder sb = new StringBuilder();
					sb.Append(dataLabel.Prefix);
					if (dataLabel.ShowValue)
						sb.Append(sliceValue.ToString(pieSeries.ValueFormat));
					if (dataLabel.ShowPercentage)
					{
						if (dataLabel.ShowValue)
							sb.Append(dataLabel.Separator);
						if (pieSeries.PercentageFormat.IndexOf('%') != -1)
						{
							float percentage = (Math.Abs(sliceValue) / pieSeries.Elements.Total);
							sb.Append(" " + percentage.ToString(pieSeries.PercentageFormat));
						}
						else
						{
							float percentage = (Math.Abs(sliceValue) / pieSeries.Elements.Total) * 100;
							sb.Append(" " + percentage.ToString(pieSeries.PercentageFormat));
						}
					}
					if (dataLabel.ShowSeries)
					{
						if (dataLabel.ShowValue || dataLabel.ShowPercentage)
							sb.Append(dataLabel.Separator);
						sb.Append(" " + this.Name.Trim());
					}
					sb.Append(dataLabel.Suffix);
					labelText = sb.ToString().Trim();
				}
				dataLabel.ApplyDefaults(pieSeries.PlotArea.Chart);
				float width = dataLabel.Font.GetTextWidth(labelText, dataLabel.FontSize);
				TextLayout2 lines = dataLabel.Font.GetTextLines(labelText.ToCharArray(), width, float.MaxValue, dataLabel.FontSize);
				lines.Draw(gs, labelPosX, labelPosY, TextAlignment.Left, dataLabel.Color, null, 0f, false, false, false);
				// Rim point on the mid angle around the exploded center, where the connector
				// starts.
				float xPoint = (float)(x + pieSeries.Radius * Math.Cos(midAngle));
				float yPoint = (float)(y + pieSeries.Radius * Math.Sin(midAngle));
				gs.SetGraphicsMode();
				gs.SetStrokeColor(Graphics.BelleTor.RgbColor.Black);
				float xArg = 0;
				float xd = pieSeries.XOffset;
				// yd is the slope of the line from the unexploded series center to the rim point.
				// xArg is where that line reaches hh, the vertical middle of the label. When xArg
				// lies between the rim point and the label, the connector bends there, running out
				// along the radius and then across; otherwise it goes straight to the label.
				float yd = (pieSeries.YOffset - yPoint) / (xd - xPoint);
				// On the lower-x side, the stored labelPosX moves to the label's right edge so
				// that the connector ends at the text and not at its origin.
				if (xPoint < x)
					labelPosX += labelWidth;
				gs.Write_m_(xPoint, yPoint);
				float hh = labelPosY + (labelHeight / 2);
				xArg = (float)Math.Abs(((hh - yPoint) / yd) + xPoint);
				if (xPoint < x)
				{
					if (xArg > labelPosX && xArg < xPoint)
						gs.Write_l_(xArg, hh);
				}
				if (xPoint > x)
				{
					if (xArg > xPoint && xArg < labelPosX)
						gs.Write_l_(xArg, hh);
				}
				gs.Write_l_(labelPosX, hh);
				gs.Write_S();
			}
			return retValue + dynamicSweep;
		}

		/// <summary>
		/// Draws the label for Outside and inside placements, using the center and midAngle that
		/// Draw stored. Outside labels sit at radius + 3 on the mid angle, move left by their width
		/// on the lower-x side and are centered on the anchor in y. Other placements anchor at
		/// about 0.667 of the radius, centered in x and offset by the full height.
		/// </summary>
		internal void DrawLabel(ContentWriter gs)
		{
			double x = 0, labelY = 0;
			if (dataLabel == null && pieSeries.DataLabel != null)
			{
				dataLabel = pieSeries.DataLabel;
			}
			if (dataLabel != null)
			{
				float height, width;
				if (labelText == null)
				{
					StringBuilder sb = new StringBuilder();
					sb.Append(dataLabel.Prefix);
					if (dataLabel.ShowValue)
						sb.Append(sliceValue.ToString(pieSeries.ValueFormat));
					if (dataLabel.ShowPercentage)
					{
						if (dataLabel.ShowValue)
							sb.Append(dataLabel.Separator);
						if (pieSeries.PercentageFormat.IndexOf('%') != -1)
						{
							float percentage = (Math.Abs(sliceValue) / pieSeries.Elements.Total);
							sb.Append(" " + percentage.ToString(pieSeries.PercentageFormat));
						}
						else
						{
							float percentage = (Math.Abs(sliceValue) / pieSeries.Elements.Total) * 100;
							sb.Append(" " + percentage.ToString(pieSeries.PercentageFormat));
						}
					}
					if (dataLabel.ShowSeries)
					{
						if (dataLabel.ShowValue || dataLabel.ShowPercentage)
							sb.Append(dataLabel.Separator);
						sb.Append(" " + this.Name.Trim());
					}
					sb.Append(dataLabel.Suffix);
					labelText = sb.ToString().Trim();
				}
				dataLabel.ApplyDefaults(pieSeries.PlotArea.Chart);
				width = dataLabel.Font.GetTextWidth(labelText, dataLabel.FontSize);
				TextLayout2 lines = dataLabel.Font.GetTextLines(labelText.ToCharArray(), width, float.MaxValue, dataLabel.FontSize);
				height = lines.GetTextHeight();
				if (pieSeries.DataLabelPosition == ChartLabelPlacement.Outside)
				{
					x = offsetX + (3 + pieSeries.Radius) * Math.Cos(midAngle);
					labelY = offsetY + (3 + pieSeries.Radius) * Math.Sin(midAngle);
					if (x < offsetX)
						x -= width;
				}
				else
				{
					// Radius / 10 * 6.67 is about two thirds of the radius; for example, r = 90
					// gives 60.03.
					x = offsetX + (pieSeries.Radius / 10 * 6.67) * Math.Cos(midAngle);
					labelY = offsetY + (pieSeries.Radius / 10 * 6.67) * Math.Sin(midAngle);
					x -= width / 2;
				}
				if (pieSeries.DataLabelPosition == ChartLabelPlacement.Outside)
				{
					if (labelY > offsetY)
						labelY += height * Math.Sin(midAngle);
					else if (labelY == offsetY)
						labelY += height * Math.Sin(midAngle) / 2;
				}
				if (pieSeries.DataLabelPosition == ChartLabelPlacement.Outside)
					lines.Draw(gs, (float)x, (float)labelY - (height / 2), TextAlignment.Left, dataLabel.Color, null, 0f, false, false, false);
				else
					lines.Draw(gs, (float)x, (float)labelY - height, TextAlignment.Left, dataLabel.Color, null, 0f, false, false, false);
			}
		}
		/// <summary>
		/// Returns a / sin(b / 2), with b in degrees: the distance along the bisector of a wedge of
		/// sweep b at which a point lies a from both edges. For a = 1 and b = 60 this gives 1 / sin
		/// 30° = 2.
		/// </summary>
		private double GetBorderOffset(float a, float b)
		{
			return (double)a / Math.Sin((b * Math.PI / 180) / 2);
		}

	}
}
