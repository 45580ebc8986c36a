/*
 * Collects the bounding box of a path's points and curve extremes, then uses it to place the axis
 * of fill and stroke gradient brushes at each brush's angle. Points arrive through AddPoint,
 * SetCurrentPoint and AddBezierBounds. An Apply method sets each brush's axis from the box and
 * resets the box, which marks the gradients as pending. DrawPendingGradients then creates the
 * patterns and draws them once.
 */
using System;
using Graphics.BelleTor;
using Core.BelleTor.IO;

namespace App.Pdf.Writing
{
internal class GradientBoundsTracker
{
	private GradientBrush fillGradient;

	private GradientBrush strokeGradient;

	private float currentX;

	private float currentY;

	/// <summary>
	/// Set by ResetBounds and cleared by DrawPendingGradients, so drawing happens once per Apply
	/// call.
	/// </summary>
	private bool boundsPending;

	/// <summary>
	/// Starting each maximum at MinValue and each minimum at MaxValue lets the first point set all
	/// four.
	/// </summary>
	private float maxX = float.MinValue;

	private float minX = float.MaxValue;

	private float minY = float.MaxValue;

	private float maxY = float.MinValue;

	internal GradientBoundsTracker(GradientBrush fillAutoGradient, GradientBrush strokeAutoGradient)
	{
		fillGradient = fillAutoGradient;
		strokeGradient = strokeAutoGradient;
	}

	/// <summary>
	/// When one brush serves both fill and stroke, its pattern is created once and drawn twice.
	/// Otherwise each non-null brush gets its own pattern, with fill drawn first.
	/// </summary>
	internal void DrawPendingGradients(ContentWriter writer)
	{
		if (!boundsPending)
		{
			return;
		}
		if (fillGradient != null)
		{
			fillGradient.CreatePattern();
			fillGradient.DrawFill(writer);
			if (fillGradient == strokeGradient)
			{
				strokeGradient.DrawStroke(writer);
			}
			else if (strokeGradient != null)
			{
				strokeGradient.CreatePattern();
				strokeGradient.DrawStroke(writer);
			}
		}
		else if (strokeGradient != null)
		{
			strokeGradient.CreatePattern();
			strokeGradient.DrawStroke(writer);
		}
		boundsPending = false;
	}

	private void ExpandBounds(float x, float y)
	{
		if (x > maxX)
		{
			maxX = x;
		}
		if (x < minX)
		{
			minX = x;
		}
		if (y > maxY)
		{
			maxY = y;
		}
		if (y < minY)
		{
			minY = y;
		}
	}

	internal void AddPoint(float x, float y)
	{
		ExpandBounds(x, y);
		SetCurrentPoint(x, y);
	}

	internal void ResetBounds()
	{
		maxX = float.MinValue;
		minX = float.MaxValue;
		minY = float.MaxValue;
		maxY = float.MinValue;
		boundsPending = true;
	}

	internal GradientBrush FillAutoGradient
	{
		set
		{
			fillGradient = value;
		}
	}

	internal GradientBrush StrokeAutoGradient
	{
		set
		{
			strokeGradient = value;
		}
	}

	/// <summary>
	/// Drops the fill brush and returns this only when a stroke brush exists; otherwise it returns
	/// null and changes nothing.
	/// </summary>
	internal GradientBoundsTracker UseStrokeGradientOnly()
	{
		if (strokeGradient != null)
		{
			fillGradient = null;
			return this;
		}
		return null;
	}

	internal GradientBoundsTracker UseFillGradientOnly()
	{
		if (fillGradient != null)
		{
			strokeGradient = null;
			return this;
		}
		return null;
	}

	internal void ApplyFillGradient()
	{
		if (fillGradient != null)
		{
			ApplyGradientBounds(fillGradient);
		}
		ResetBounds();
	}

	internal void ApplyStrokeGradient()
	{
		if (strokeGradient != null)
		{
			ApplyGradientBounds(strokeGradient);
		}
		ResetBounds();
	}

	/// <summary>
	/// A brush shared by fill and stroke gets its axis set only once.
	/// </summary>
	internal void ApplyBothGradients()
	{
		if (fillGradient != null)
		{
			ApplyGradientBounds(fillGradient);
			if (strokeGradient != null && fillGradient != strokeGradient)
			{
				ApplyGradientBounds(strokeGradient);
			}
		}
		else if (strokeGradient != null)
		{
			ApplyGradientBounds(strokeGradient);
		}
		ResetBounds();
	}

	internal void SetCurrentPoint(float x, float y)
	{
		currentX = x;
		currentY = y;
	}

	/// <summary>
	/// The curve starts at the current point, which this method does not move. The x and y extremes
	/// are found separately, so the two points added are corners of the curve's box, not points on
	/// the curve.
	/// </summary>
	internal void AddBezierBounds(float x1, float y1, float x2, float y2, float x3, float y3)
	{
		ExpandBounds(FindCurveMaximum(currentX, x1, x2, x3), FindCurveMaximum(currentY, y1, y2, y3));
		ExpandBounds(FindCurveMinimum(currentX, x1, x2, x3), FindCurveMinimum(currentY, y1, y2, y3));
	}

	/// <summary>
	/// Samples t in steps of 0.05 for the largest value, then checks the end point p3 directly,
	/// since the float loop may stop short of t = 1. It then refines eight times around the best t,
	/// halving the step from 0.025. At t = 0 or t = 1 only the inward neighbour is tried, and an
	/// interior t whose neighbours would reach 0 or 1 is left unchanged.
	/// </summary>
	private float FindCurveMaximum(float p0, float p1, float p2, float p3)
	{
		float iteration = 0f;
		float bestT = 0f;
		float best = float.MinValue;
		for (float t = 0f; t <= 1f; t += 0.05f)
		{
			float value = EvaluateBezier(t, p0, p1, p2, p3);
			if (best < value)
			{
				bestT = t;
				best = value;
			}
		}
		if (best < p3)
		{
			best = p3;
			bestT = 1f;
		}
		float step = 0.025f;
		for (; iteration < 8f; iteration++)
		{
			float lowerT = bestT - step;
			float upperT = bestT + step;
			if (bestT == 0f)
			{
				float upperValue = EvaluateBezier(upperT, p0, p1, p2, p3);
				if (best < upperValue)
				{
					best = upperValue;
					bestT = upperT;
				}
			}
			else if (bestT == 1f)
			{
				float lowerValue = EvaluateBezier(lowerT, p0, p1, p2, p3);
				if (best < lowerValue)
				{
					best = lowerValue;
					bestT = lowerT;
				}
			}
			else if (upperT < 1f && lowerT > 0f)
			{
				float upperValue = EvaluateBezier(upperT, p0, p1, p2, p3);
				float lowerValue = EvaluateBezier(lowerT, p0, p1, p2, p3);
				float candidate = Math.Max(upperValue, lowerValue);
				if (best < candidate)
				{
					best = candidate;
					if (candidate == upperValue)
					{
						bestT = upperT;
					}
					else if (candidate == lowerValue)
					{
						bestT = lowerT;
					}
				}
			}
			step /= 2f;
		}
		return best;
	}

	/// <summary>
	/// Mirror of FindCurveMaximum that keeps the smallest value instead.
	/// </summary>
	private float FindCurveMinimum(float p0, float p1, float p2, float p3)
	{
		float iteration = 0f;
		float bestT = 0f;
		float best = float.MaxValue;
		for (float t = 0f; t <= 1f; t += 0.05f)
		{
			float value = EvaluateBezier(t, p0, p1, p2, p3);
			if (best > value)
			{
				bestT = t;
				best = value;
			}
		}
		if (best > p3)
		{
			best = p3;
			bestT = 1f;
		}
		float step = 0.025f;
		for (; iteration < 8f; iteration++)
		{
			float lowerT = bestT - step;
			float upperT = bestT + step;
			if (bestT == 0f)
			{
				float upperValue = EvaluateBezier(upperT, p0, p1, p2, p3);
				if (best > upperValue)
				{
					best = upperValue;
					bestT = upperT;
				}
			}
			else if (bestT == 1f)
			{
				float lowerValue = EvaluateBezier(lowerT, p0, p1, p2, p3);
				if (best > lowerValue)
				{
					best = lowerValue;
					bestT = lowerT;
				}
			}
			else if (upperT < 1f && lowerT > 0f)
			{
				float upperValue = EvaluateBezier(upperT, p0, p1, p2, p3);
				float lowerValue = EvaluateBezier(lowerT, p0, p1, p2, p3);
				float candidate = Math.Min(upperValue, lowerValue);
				if (best > candidate)
				{
					best = candidate;
					if (candidate == upperValue)
					{
						bestT = upperT;
					}
					else if (candidate == lowerValue)
					{
						bestT = lowerT;
					}
				}
			}
			step /= 2f;
		}
		return best;
	}

	/// <summary>
	/// Cubic Bézier in Bernstein form. Example: t = 0.5 with control values 0, 0, 1, 1 gives 0.375
	/// + 0.125 = 0.5.
	/// </summary>
	private float EvaluateBezier(float t, float p0, float p1, float p2, float p3)
	{
		return (1f - t) * (1f - t) * (1f - t) * p0 + 3f * t * ((1f - t) * (1f - t)) * p1 + 3f * (t * t) * (1f - t) * p2 + t * t * t * p3;
	}

	private void ApplyGradientBounds(GradientBrush gradient)
	{
		double width = 0.0;
		double height = 0.0;
		double startX = 0.0;
		double endX = 0.0;
		double startY = 0.0;
		double endY = 0.0;
		double left = 0.0;
		double top = 0.0;
		double right = 0.0;
		double bottom = 0.0;
		width = maxX - minX;
		height = maxY - minY;
		// A flat box gives no usable angle, so the axis runs from the minimum corner to the
		// maximum corner.
		if (width == 0.0 || height == 0.0)
		{
			startX = minX;
			endX = maxX;
			startY = minY;
			endY = maxY;
			gradient.SetAxis((float)startX, (float)startY, (float)endX, (float)endY);
			return;
		}
		float angle = gradient.Angle;
		// Brings the angle into the range 0 to 360: 450 becomes 90, -90 becomes 270, and -450
		// becomes -90 and then 270.
		if (angle < -360f || angle > 360f)
		{
			angle %= 360f;
		}
		if (angle < 0f)
		{
			angle += 360f;
		}
		left = minX;
		top = minY;
		right = left + width;
		bottom = top + height;
		double centerX = left + width / 2.0;
		double centerY = top + height / 2.0;
		// Angle of the box diagonal in degrees. A gradient angle steeper than this ends on the top
		// and bottom edges; a shallower one ends on the side edges.
		double diagonalAngle = Math.Atan(height / width) * 57.29577951308232;
		// Example: a box from 0 to 100 by 0 to 50 at 45 degrees exceeds the 26.57-degree diagonal,
		// so offsetX = 50 / tan 45 / 2 = 25 and the axis runs from (75, 0) to (25, 50).
		if (angle > 0f && angle < 90f)
		{
			double radians = (double)angle * 0.017453292519943295;
			if ((double)angle > diagonalAngle)
			{
				double offsetX = Math.Abs(height / Math.Tan(radians)) / 2.0;
				startX = centerX + offsetX;
				startY = top;
				endX = centerX - offsetX;
				endY = bottom;
			}
			else
			{
				startX = right;
				double offsetY = Math.Abs(width * Math.Tan(radians)) / 2.0;
				startY = centerY - offsetY;
				endX = left;
				endY = centerY + offsetY;
			}
		}
		if (angle > 180f && angle < 270f)
		{
			float relativeAngle = angle - 180f;
			double radians = (double)relativeAngle * 0.017453292519943295;
			if ((double)relativeAngle > diagonalAngle)
			{
				double offsetX = Math.Abs(height / Math.Tan(radians)) / 2.0;
				startX = centerX - offsetX;
				startY = bottom;
				endX = centerX + offsetX;
				endY = top;
			}
			else
			{
				startX = left;
				double offsetY = Math.Abs(width * Math.Tan(radians)) / 2.0;
				startY = centerY + offsetY;
				endX = right;
				endY = centerY - offsetY;
			}
		}
		if (angle > 270f && angle < 360f)
		{
			float relativeAngle = 360f - angle;
			double radians = (double)relativeAngle * 0.017453292519943295;
			if ((double)relativeAngle > diagonalAngle)
			{
				double offsetX = Math.Abs(height / Math.Tan(radians)) / 2.0;
				startX = centerX + offsetX;
				startY = bottom;
				endX = centerX - offsetX;
				endY = top;
			}
			else
			{
				startX = right;
				double offsetY = Math.Abs(width * Math.Tan(radians)) / 2.0;
				startY = centerY + offsetY;
				endX = left;
				endY = centerY - offsetY;
			}
		}
		if (angle > 90f && angle < 180f)
		{
			float relativeAngle = 180f - angle;
			double radians = (double)relativeAngle * 0.017453292519943295;
			if ((double)relativeAngle > diagonalAngle)
			{
				startY = top;
				double offsetX = Math.Abs(height / Math.Tan(radians)) / 2.0;
				endY = bottom;
				startX = centerX - offsetX;
				endX = centerX + offsetX;
			}
			else
			{
				double offsetY = Math.Abs(width * Math.Tan(radians)) / 2.0;
				startX = left;
				startY = centerY - offsetY;
				endX = right;
				endY = centerY + offsetY;
			}
		}
		// Angles that lie exactly on an axis match none of the ranges above. At 180 degrees the
		// axis runs from left to right along the bottom edge.
		if (angle == 0f || angle == 360f)
		{
			startX = right;
			endX = left;
			startY = centerY;
			endY = centerY;
		}
		else if (angle == 90f)
		{
			startX = centerX;
			endX = centerX;
			startY = top;
			endY = bottom;
		}
		else if (angle == 180f)
		{
			startX = left;
			endX = right;
			startY = bottom;
			endY = bottom;
		}
		else if (angle == 270f)
		{
			startX = centerX;
			endX = centerX;
			startY = bottom;
			endY = top;
		}
		gradient.SetAxis((float)startX, (float)startY, (float)endX, (float)endY);
	}
}
}
