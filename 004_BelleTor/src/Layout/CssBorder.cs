/*
 * Models the four sides of a CSS box border and paints them onto a ContentCanvas as filled paths,
 * stroked rectangles or rows of dot glyphs. Each side has a colour, width, style and unit.
 * ApplyStyleEntries fills the sides from hashed style entries and gives textColor to any side left
 * without a colour, so TextColor must be set before it runs. DrawBorders then strokes the whole
 * box in one pass when all four sides match and none is shared; otherwise it draws right, top,
 * left and bottom in turn. The per-side routines read the neighbouring sides' widths, styles and
 * shared flags to shape their corners. Groove and ridge sides are painted as two half-width
 * passes, coordinated through isInset and the per-side flag fields.
 */
using Units;
using App.Html.Styling;
using HtmlElements;
using System;
using System.Globalization;
using Core.BelleTor.IO;
using Graphics.BelleTor;

namespace Layout
{
	/// <summary>
	/// Mutable per-box border state. Drawing changes it as well as reading it: ResetNoneWidths
	/// zeroes the stored width of None sides, and the side routines write isInset and the flag
	/// fields. A copy taken with Clone before drawing keeps the values as they were.
	/// </summary>
	internal class CssBorder
	{
		/// <summary>
		/// All state comes from the field initialisers: black side colours and textColor, side
		/// widths of Length2.FromSingle(2.25f), enum-default styles and isDefaultStyle true.
		/// </summary>
		internal CssBorder()
		{
		}

		/// <summary>
		/// Widths are copied through the properties, so a side whose style is None or Hidden gets
		/// zero width in the copy even when its stored width is not zero. For example, topStyle
		/// Hidden with topWidth 2.25 gives the copy a topWidth of zero. Styles, colours and every
		/// flag, including the drawing scratch flags, are carried over as they are.
		/// </summary>
		internal CssBorder(CssBorder other)
		{
			this.topColor = other.TopColor;
			this.bottomColor = other.BottomColor;
			this.leftColor = other.LeftColor;
			this.rightColor = other.RightColor;
			this.topWidth = other.TopWidth;
			this.bottomWidth = other.BottomWidth;
			this.leftWidth = other.LeftWidth;
			this.rightWidth = other.RightWidth;
			this.topStyle = other.TopStyle;
			this.bottomStyle = other.BottomStyle;
			this.leftStyle = other.LeftStyle;
			this.rightStyle = other.RightStyle;
			this.originalTopColor = other.OriginalTopColor;
			this.originalBottomColor = other.OriginalBottomColor;
			this.originalLeftColor = other.OriginalLeftColor;
			this.originalRightColor = other.OriginalRightColor;
			this.originalTopWidth = other.OriginalTopWidth;
			this.originalBottomWidth = other.OriginalBottomWidth;
			this.originalLeftWidth = other.OriginalLeftWidth;
			this.originalRightWidth = other.OriginalRightWidth;
			this.originalTopStyle = other.OriginalTopStyle;
			this.originalBottomStyle = other.OriginalBottomStyle;
			this.originalLeftStyle = other.OriginalLeftStyle;
			this.originalRightStyle = other.OriginalRightStyle;
			this.isOriginalRightBorderReplaced = other.IsOriginalRightBorderReplaced;
			this.isOriginalLeftBorderReplaced = other.IsOriginalLeftBorderReplaced;
			this.isOriginalTopBorderReplaced = other.IsOriginalTopBorderReplaced;
			this.isOriginalBottomBorderReplaced = other.IsOriginalBottomBorderReplaced;
			this.minimumSharedTopBorderWidth = other.MinimumSharedTopBorderWidth;
			this.maximumSharedTopBorderWidth = other.MaximumSharedTopBorderWidth;
			this.minimumSharedBottomBorderWidth = other.MinimumSharedBottomBorderWidth;
			this.maximumSharedBottomBorderWidth = other.MaximumSharedBottomBorderWidth;
			this.leftBorderLevel = other.LeftBorderLevel;
			this.rightBorderLevel = other.RightBorderLevel;
			this.topBorderLevel = other.TopBorderLevel;
			this.bottomBorderLevel = other.BottomBorderLevel;
			this.isRightBorder = other.IsRightBorder;
			this.isLeftBorder = other.IsLeftBorder;
			this.isTopBorder = other.isTopBorder;
			this.isBottomBorder = other.isBottomBorder;
			this.isInset = other.IsInset;
			this.topFlag = other.Tflag;
			this.flag = other.Flag;
			this.leftFlag = other.Lflag;
			this.rightFlag = other.Rflag;
			this.bottomFlag = other.Bflag;
			this.width = other.Width;
			this.listStyleType = other.ListStyleType;
			this.isRightStyle = other.IsRightStyle;
			this.isLeftStyle = other.IsLeftStyle;
			this.isTopStyle = other.IsTopStyle;
			this.isBottomStyle = other.IsBottomStyle;
			this.is3dBorderEnable = other.Is3dBorderEnable;
			this.isDefaultTopColor = other.IsDefaultTopColor;
			this.isDefaultBottomColor = other.IsDefaultBottomColor;
			this.isDefaultLeftColor = other.IsDefaultLeftColor;
			this.isDefaultRightColor = other.IsDefaultRightColor;
			this.textColor = other.TextColor;
			this.topMetricType = other.TopMetricType;
			this.bottomMetricType = other.BottomMetricType;
			this.leftMetricType = other.LeftMetricType;
			this.rightMetricType = other.RightMetricType;
			this.isDefaultStyle = other.IsDefaultStyle;
		}

		/// <summary>
		/// There is no setter, and only the initialiser and this class's copy constructor assign
		/// the field, so every instance holds ListMarkerStyle.None.
		/// </summary>
		internal ListMarkerStyle ListStyleType
		{
			get
			{
				return this.listStyleType;
			}
		}

		internal Color2 TopColor
		{
			get
			{
				return this.topColor;
			}
			set
			{
				this.topColor = value;
			}
		}

		/// <summary>
		/// Reports zero for a None or Hidden side while the field keeps its value. The drawing
		/// routines read topWidth directly, not this property. ResetNoneWidths zeroes the field
		/// only for None, so a Hidden top keeps its stored width in the corner calculations of the
		/// neighbouring sides.
		/// </summary>
		internal Length2 TopWidth
		{
			get
			{
				if (this.topStyle != BorderStyleKind.None && this.topStyle != BorderStyleKind.Hidden)
				{
					return this.topWidth;
				}
				return Length2.Zero;
			}
			set
			{
				this.topWidth = value;
			}
		}

		internal BorderStyleKind TopStyle
		{
			get
			{
				return this.topStyle;
			}
			set
			{
				this.topStyle = value;
			}
		}

		/// <summary>
		/// ApplyStyleEntries sets this together with topWidth. When the unit is LengthUnit.Auto it
		/// stores zero width instead of the entry's width, but keeps the unit.
		/// </summary>
		internal LengthUnit TopMetricType
		{
			get
			{
				return this.topMetricType;
			}
			set
			{
				this.topMetricType = value;
			}
		}

		internal Color2 BottomColor
		{
			get
			{
				return this.bottomColor;
			}
			set
			{
				this.bottomColor = value;
			}
		}

		/// <summary>
		/// Follows the same None/Hidden rule as TopWidth. DrawDottedLeft and DrawDottedRight read
		/// this property rather than the field, so for them a Hidden bottom counts as having no
		/// width.
		/// </summary>
		internal Length2 BottomWidth
		{
			get
			{
				if (this.bottomStyle != BorderStyleKind.None && this.bottomStyle != BorderStyleKind.Hidden)
				{
					return this.bottomWidth;
				}
				return Length2.Zero;
			}
			set
			{
				this.bottomWidth = value;
			}
		}

		internal BorderStyleKind BottomStyle
		{
			get
			{
				return this.bottomStyle;
			}
			set
			{
				this.bottomStyle = value;
			}
		}

		internal LengthUnit BottomMetricType
		{
			get
			{
				return this.bottomMetricType;
			}
			set
			{
				this.bottomMetricType = value;
			}
		}

		internal Color2 LeftColor
		{
			get
			{
				return this.leftColor;
			}
			set
			{
				this.leftColor = value;
			}
		}

		/// <summary>
		/// Zero for a None or Hidden left side, as with TopWidth. The top, bottom, dashed and
		/// double routines read the raw leftWidth field to place their left corners.
		/// </summary>
		internal Length2 LeftWidth
		{
			get
			{
				if (this.leftStyle != BorderStyleKind.None && this.leftStyle != BorderStyleKind.Hidden)
				{
					return this.leftWidth;
				}
				return Length2.Zero;
			}
			set
			{
				this.leftWidth = value;
			}
		}

		internal BorderStyleKind LeftStyle
		{
			get
			{
				return this.leftStyle;
			}
			set
			{
				this.leftStyle = value;
			}
		}

		internal LengthUnit LeftMetricType
		{
			get
			{
				return this.leftMetricType;
			}
			set
			{
				this.leftMetricType = value;
			}
		}

		internal Color2 RightColor
		{
			get
			{
				return this.rightColor;
			}
			set
			{
				this.rightColor = value;
			}
		}

		/// <summary>
		/// Zero for a None or Hidden right side, as with TopWidth. The corner calculations of the
		/// other sides read the raw rightWidth field.
		/// </summary>
		internal Length2 RightWidth
		{
			get
			{
				if (this.rightStyle != BorderStyleKind.None && this.rightStyle != BorderStyleKind.Hidden)
				{
					return this.rightWidth;
				}
				return Length2.Zero;
			}
			set
			{
				this.rightWidth = value;
			}
		}

		internal BorderStyleKind RightStyle
		{
			get
			{
				return this.rightStyle;
			}
			set
			{
				this.rightStyle = value;
			}
		}

		internal LengthUnit RightMetricType
		{
			get
			{
				return this.rightMetricType;
			}
			set
			{
				this.rightMetricType = value;
			}
		}

		/// <summary>
		/// Nothing in the parsing or drawing code of this class reads the Original values. They are
		/// kept for callers and carried over by the copy constructor. Colours start black, widths
		/// start at zero and styles start at the enum default.
		/// </summary>
		internal Color2 OriginalTopColor
		{
			get
			{
				return this.originalTopColor;
			}
			set
			{
				this.originalTopColor = value;
			}
		}

		internal Length2 OriginalTopWidth
		{
			get
			{
				return this.originalTopWidth;
			}
			set
			{
				this.originalTopWidth = value;
			}
		}

		internal BorderStyleKind OriginalTopStyle
		{
			get
			{
				return this.originalTopStyle;
			}
			set
			{
				this.originalTopStyle = value;
			}
		}

		internal Color2 OriginalBottomColor
		{
			get
			{
				return this.originalBottomColor;
			}
			set
			{
				this.originalBottomColor = value;
			}
		}

		internal Length2 OriginalBottomWidth
		{
			get
			{
				return this.originalBottomWidth;
			}
			set
			{
				this.originalBottomWidth = value;
			}
		}

		internal BorderStyleKind OriginalBottomStyle
		{
			get
			{
				return this.originalBottomStyle;
			}
			set
			{
				this.originalBottomStyle = value;
			}
		}

		internal Color2 OriginalLeftColor
		{
			get
			{
				return this.originalLeftColor;
			}
			set
			{
				this.originalLeftColor = value;
			}
		}

		internal Length2 OriginalLeftWidth
		{
			get
			{
				return this.originalLeftWidth;
			}
			set
			{
				this.originalLeftWidth = value;
			}
		}

		internal BorderStyleKind OriginalLeftStyle
		{
			get
			{
				return this.originalLeftStyle;
			}
			set
			{
				this.originalLeftStyle = value;
			}
		}

		internal Color2 OriginalRightColor
		{
			get
			{
				return this.originalRightColor;
			}
			set
			{
				this.originalRightColor = value;
			}
		}

		internal Length2 OriginalRightWidth
		{
			get
			{
				return this.originalRightWidth;
			}
			set
			{
				this.originalRightWidth = value;
			}
		}

		internal BorderStyleKind OriginalRightStyle
		{
			get
			{
				return this.originalRightStyle;
			}
			set
			{
				this.originalRightStyle = value;
			}
		}

		/// <summary>
		/// These are stored and copied only; no other member of this class reads or writes them.
		/// </summary>
		internal bool IsOriginalRightBorderReplaced
		{
			get
			{
				return this.isOriginalRightBorderReplaced;
			}
			set
			{
				this.isOriginalRightBorderReplaced = value;
			}
		}

		internal bool IsOriginalLeftBorderReplaced
		{
			get
			{
				return this.isOriginalLeftBorderReplaced;
			}
			set
			{
				this.isOriginalLeftBorderReplaced = value;
			}
		}

		internal bool IsOriginalTopBorderReplaced
		{
			get
			{
				return this.isOriginalTopBorderReplaced;
			}
			set
			{
				this.isOriginalTopBorderReplaced = value;
			}
		}

		internal bool IsOriginalBottomBorderReplaced
		{
			get
			{
				return this.isOriginalBottomBorderReplaced;
			}
			set
			{
				this.isOriginalBottomBorderReplaced = value;
			}
		}

		/// <summary>
		/// The minimum starts at Length2.MaxValue and the maximum at Length2.MinValue. Only the top
		/// pair has setters.
		/// </summary>
		internal Length2 MinimumSharedTopBorderWidth
		{
			get
			{
				return this.minimumSharedTopBorderWidth;
			}
			set
			{
				this.minimumSharedTopBorderWidth = value;
			}
		}

		internal Length2 MaximumSharedTopBorderWidth
		{
			get
			{
				return this.maximumSharedTopBorderWidth;
			}
			set
			{
				this.maximumSharedTopBorderWidth = value;
			}
		}

		/// <summary>
		/// The bottom pair has no setter, so apart from copying it keeps Length2.MaxValue here and
		/// Length2.MinValue in the maximum.
		/// </summary>
		internal Length2 MinimumSharedBottomBorderWidth
		{
			get
			{
				return this.minimumSharedBottomBorderWidth;
			}
		}

		internal Length2 MaximumSharedBottomBorderWidth
		{
			get
			{
				return this.maximumSharedBottomBorderWidth;
			}
		}

		/// <summary>
		/// The per-side levels are stored and copied only; none of the drawing code here reads
		/// them.
		/// </summary>
		internal int RightBorderLevel
		{
			get
			{
				return this.rightBorderLevel;
			}
			set
			{
				this.rightBorderLevel = value;
			}
		}

		internal int LeftBorderLevel
		{
			get
			{
				return this.leftBorderLevel;
			}
			set
			{
				this.leftBorderLevel = value;
			}
		}

		internal int TopBorderLevel
		{
			get
			{
				return this.topBorderLevel;
			}
			set
			{
				this.topBorderLevel = value;
			}
		}

		internal int BottomBorderLevel
		{
			get
			{
				return this.bottomBorderLevel;
			}
			set
			{
				this.bottomBorderLevel = value;
			}
		}

		/// <summary>
		/// A true value keeps the box out of the single-pass path in DrawBorders, and DrawBorders
		/// then skips the right side.
		/// </summary>
		internal bool IsRightBorder
		{
			get
			{
				return this.isRightBorder;
			}
			set
			{
				this.isRightBorder = value;
			}
		}

		/// <summary>
		/// A true value keeps the box out of the single-pass path, and DrawBorders then skips the
		/// left side.
		/// </summary>
		internal bool IsLeftBorder
		{
			get
			{
				return this.isLeftBorder;
			}
			set
			{
				this.isLeftBorder = value;
			}
		}

		/// <summary>
		/// Besides making DrawBorders skip the top side, a true value changes the neighbouring
		/// sides. The left, right, dashed, double and dotted routines then run their strips square
		/// to y instead of stepping in by the top width.
		/// </summary>
		internal bool IsTopBorder
		{
			get
			{
				return this.isTopBorder;
			}
			set
			{
				this.isTopBorder = value;
			}
		}

		/// <summary>
		/// Besides making DrawBorders skip the bottom side, a true value lets the side routines run
		/// their strips to the full bottom end instead of stopping short by the bottom width.
		/// </summary>
		internal bool IsBottomBorder
		{
			get
			{
				return this.isBottomBorder;
			}
			set
			{
				this.isBottomBorder = value;
			}
		}

		/// <summary>
		/// There is no setter; ApplyStyleEntries sets this true when it meets a right-side style
		/// entry.
		/// </summary>
		internal bool IsRightStyle
		{
			get
			{
				return this.isRightStyle;
			}
		}

		internal bool IsLeftStyle
		{
			get
			{
				return this.isLeftStyle;
			}
		}

		internal bool IsTopStyle
		{
			get
			{
				return this.isTopStyle;
			}
		}

		internal bool IsBottomStyle
		{
			get
			{
				return this.isBottomStyle;
			}
		}

		/// <summary>
		/// Scratch value that the side routines write just before each edge call. DrawTopEdge and
		/// DrawLeftEdge fill plain when it is true. DrawBottomEdge and DrawRightEdge fill with
		/// SetShadedFillColor when it is true. So Inset, which sets it false, shades the top and
		/// left bands and paints the bottom and right plain; Outset does the reverse.
		/// </summary>
		internal bool IsInset
		{
			get
			{
				return this.isInset;
			}
		}

		/// <summary>
		/// DrawTopEdge sets this during the first groove or ridge pass, after shifting that pass
		/// inward, so the second pass draws unshifted. DrawTopBorder clears it after both passes so
		/// the next call shifts again.
		/// </summary>
		internal bool Tflag
		{
			get
			{
				return this.topFlag;
			}
		}

		/// <summary>
		/// DrawLeftEdge reads this only when the top has no drawn width and the left and bottom
		/// widths differ. Once a groove or ridge pass sets it, nothing in this class clears it, so
		/// later passes on the same instance skip that shift.
		/// </summary>
		internal bool Flag
		{
			get
			{
				return this.flag;
			}
		}

		/// <summary>
		/// DrawLeftEdge sets this during the first groove or ridge pass so the second pass is not
		/// shifted. DrawLeftBorder clears it after the pair.
		/// </summary>
		internal bool Lflag
		{
			get
			{
				return this.leftFlag;
			}
		}

		/// <summary>
		/// DrawRightEdge sets this during the first groove or ridge pass so the second pass is not
		/// shifted. DrawRightBorder clears it after the pair.
		/// </summary>
		internal bool Rflag
		{
			get
			{
				return this.rightFlag;
			}
		}

		/// <summary>
		/// DrawBottomEdge sets this in several branches, some of them for every style, and while it
		/// is set it skips the half-width groove shift. DrawBottomBorder clears it only after a
		/// groove or ridge pair.
		/// </summary>
		internal bool Bflag
		{
			get
			{
				return this.bottomFlag;
			}
		}

		/// <summary>
		/// No member assigns this apart from the initialiser and the copy constructor, so it stays
		/// Length2.Zero.
		/// </summary>
		internal Length2 Width
		{
			get
			{
				return this.width;
			}
		}

		/// <summary>
		/// This is stored and copied only; none of the drawing code in this class reads it.
		/// </summary>
		internal bool Is3dBorderEnable
		{
			get
			{
				return this.is3dBorderEnable;
			}
			set
			{
				this.is3dBorderEnable = value;
			}
		}

		/// <summary>
		/// Becomes true once ApplyStyleEntries assigns the top colour from an entry whose text is
		/// not "none". While it stays false, the end of ApplyStyleEntries overwrites topColor with
		/// textColor.
		/// </summary>
		internal bool IsDefaultTopColor
		{
			get
			{
				return this.isDefaultTopColor;
			}
		}

		internal bool IsDefaultBottomColor
		{
			get
			{
				return this.isDefaultBottomColor;
			}
		}

		internal bool IsDefaultLeftColor
		{
			get
			{
				return this.isDefaultLeftColor;
			}
		}

		internal bool IsDefaultRightColor
		{
			get
			{
				return this.isDefaultRightColor;
			}
		}

		/// <summary>
		/// Starts true. ApplyStyleEntries clears it on any side colour, style or width entry,
		/// including a colour entry whose text is "none" and so changes no colour.
		/// </summary>
		internal bool IsDefaultStyle
		{
			get
			{
				return this.isDefaultStyle;
			}
			set
			{
				this.isDefaultStyle = value;
			}
		}

		/// <summary>
		/// Supplies the colour for "windowtext" and the fallback for sides with no colour entry.
		/// Both are read during ApplyStyleEntries, so changing this afterwards does not alter
		/// colours already resolved.
		/// </summary>
		internal Color2 TextColor
		{
			get
			{
				return this.textColor;
			}
			set
			{
				this.textColor = value;
			}
		}

		/// <summary>
		/// Rewrites "rgb(...)" text with 0–255 or percentage components as fractions for
		/// Color2.ParseColor. For example, "rgb(255, 0, 50%)" becomes "rgb(1,0,0.5)": 255/255 is 1,
		/// 0 stays 0, and 50% becomes 0.5.
		/// </summary>
		private string ConvertRgbToFractions(string value)
		{
			// Takes the text after the first '(' up to, but not including, the last character, so
			// the closing bracket must be the final character. With a trailing space, as in
			// "rgb(1,2,3) ", the last part keeps ")" and float.Parse throws. When there is no '(',
			// IndexOf gives -1 and the start index becomes 0.
			string[] parts = value.Substring(value.IndexOf('(') + 1, value.Length - (value.IndexOf('(') + 1) - 1).Split(new char[]
			{
				','
			});
			int count = parts.Length;
			// Only the first three parts are read. Text starting with "rgba(", which also passes
			// the "rgb" prefix test, therefore loses its alpha part.
			if (parts.Length > 3)
			{
				count = 3;
			}
			// Components missing from the text stay 0, so "rgb(255)" becomes "rgb(1,0,0)".
			float[] components = new float[3];
			for (int i = 0; i < count; i++)
			{
				if (parts[i].Contains("%"))
				{
					int percentIndex = parts[i].IndexOf('%');
					string number = parts[i].Substring(0, percentIndex);
					// A percentage is scaled to 0–255 and then to 0–1, which equals dividing by
					// 100. float.Parse uses the invariant culture and throws on text it cannot read.
					components[i] = float.Parse(number.Trim(), CultureInfo.InvariantCulture) * 2.55f / 255f;
				}
				else
				{
					components[i] = float.Parse(parts[i].Trim(), CultureInfo.InvariantCulture) / 255f;
				}
			}
			// ToString also uses the invariant culture, so the fractions never contain commas
			// that would mix with the list separators.
			return string.Concat(new string[]
			{
				"rgb(",
				components[0].ToString(CultureInfo.InvariantCulture),
				",",
				components[1].ToString(CultureInfo.InvariantCulture),
				",",
				components[2].ToString(CultureInfo.InvariantCulture),
				")"
			});
		}

		/// <summary>
		/// Compares the raw fields, not the style-filtered width properties. Styles are compared
		/// with ==, colours through chained Equals and widths with Length2.Equal. A null topColor,
		/// which a "transparent" entry produces, forces false, so such boxes take the per-side
		/// path.
		/// </summary>
		private bool HasUniformBorder()
		{
			return this.topStyle == this.bottomStyle && this.bottomStyle == this.leftStyle && this.leftStyle == this.rightStyle && this.topColor != null && this.topColor.Equals(this.bottomColor) && this.bottomColor.Equals(this.leftColor) && this.leftColor.Equals(this.rightColor) && Length2.Equal(this.topWidth, this.bottomWidth) && Length2.Equal(this.bottomWidth, this.leftWidth) && Length2.Equal(this.leftWidth, this.rightWidth);
		}

		/// <summary>
		/// True only when none of the four sides is marked as shared through the isTopBorder,
		/// isBottomBorder, isLeftBorder and isRightBorder fields.
		/// </summary>
		private bool HasNoSharedBorders()
		{
			return !this.isTopBorder && !this.isBottomBorder && !this.isLeftBorder && !this.isRightBorder;
		}

		/// <summary>
		/// Draws all four sides from the top side's width, colour and style, which HasUniformBorder
		/// has already matched against the other sides. Nothing is drawn when that width is zero or
		/// the colour is null.
		/// </summary>
		private void DrawUniformBorder(ContentCanvas canvas, float x, float y, float bw, float page_dy)
		{
			float lineWidth = (float)Length2.FromSingle(this.topWidth);
			if (lineWidth != 0f && this.topColor != null)
			{
				bool plainFirst = false;
				switch (this.topStyle)
				{
				case BorderStyleKind.Double:
					canvas.SetStrokeColor(this.topColor);
					this.ApplyLineStyle(canvas, this.topStyle, lineWidth);
					if (this.isLeftBorder || this.isRightBorder)
					{
						break;
					}
					// Double worked through with lineWidth 6: the third is 2. The outer rectangle
					// is inset by 1 and measures bw-2 by page_dy-2; the inner one is inset by 5
					// and measures bw-10 by page_dy-10. With the stroke width of 2 set by
					// ApplyLineStyle, the two lines cover 0..2 and 4..6 from each edge, leaving a
					// gap of 2.
					lineWidth /= 3f;
					canvas.Write_re(x + lineWidth / 2f, y + lineWidth / 2f, bw - lineWidth, page_dy - lineWidth);
					canvas.Write_re(x + lineWidth * 2f + lineWidth / 2f, y + lineWidth * 2f + lineWidth / 2f, bw - lineWidth - lineWidth * 4f, page_dy - lineWidth - lineWidth * 4f);
					canvas.Write_s_();
					break;
				case BorderStyleKind.Solid:
					canvas.SetStrokeColor(this.topColor);
					this.ApplyLineStyle(canvas, this.topStyle, lineWidth);
					// The stroke is centred on the path, so the rectangle moves in by half the
					// line width to keep the paint inside the box. With x 0, y 0, bw 100, page_dy
					// 50 and lineWidth 4, the call strokes re(2,2,96,46), which paints 0..4 and
					// 96..100 horizontally.
					x += lineWidth / 2f;
					y += lineWidth / 2f;
					bw -= lineWidth;
					page_dy -= lineWidth;
					canvas.Write_re(x, y, bw, page_dy);
					canvas.Write_S();
					break;
				case BorderStyleKind.Inset:
					// Inset draws one full-width bevel box with a shaded top-left band and a plain
					// bottom-right band; Outset passes plainFirst true, which swaps which band is
					// shaded.
					plainFirst = false;
					this.DrawBevelBox(canvas, x, y, lineWidth, bw, page_dy, plainFirst, BorderStyleKind.Inset);
					break;
				case BorderStyleKind.Outset:
					plainFirst = true;
					this.DrawBevelBox(canvas, x, y, lineWidth, bw, page_dy, plainFirst, BorderStyleKind.Outset);
					break;
				case BorderStyleKind.Groove:
				{
					// Groove draws an inner half-width bevel box, moved in by half the line width,
					// with a plain top-left band, then the outer half-width box with a shaded
					// top-left band. Ridge swaps the two. With lineWidth 4 at x 0, the inner box
					// starts at 2, has thickness 2 and measures bw-4 by page_dy-4.
					float innerX = x + lineWidth / 2f;
					float innerY = y + lineWidth / 2f;
					plainFirst = true;
					this.DrawBevelBox(canvas, innerX, innerY, lineWidth / 2f, bw - lineWidth, page_dy - lineWidth, plainFirst, BorderStyleKind.Groove);
					plainFirst = false;
					this.DrawBevelBox(canvas, x, y, lineWidth / 2f, bw, page_dy, plainFirst, BorderStyleKind.Groove);
					break;
				}
				case BorderStyleKind.Ridge:
				{
					float innerX = x + lineWidth / 2f;
					float innerY = y + lineWidth / 2f;
					plainFirst = false;
					this.DrawBevelBox(canvas, innerX, innerY, lineWidth / 2f, bw - lineWidth, page_dy - lineWidth, plainFirst, BorderStyleKind.Ridge);
					plainFirst = true;
					this.DrawBevelBox(canvas, x, y, lineWidth / 2f, bw, page_dy, plainFirst, BorderStyleKind.Ridge);
					break;
				}
				default:
					// Styles without a case here, such as Dashed and Dotted, fall back to the
					// per-side routines in the order bottom, top, left, right. Each side is
					// skipped when it is marked as shared.
					if (!this.isBottomBorder)
					{
						this.DrawBottomBorder(canvas, x, y, bw, page_dy);
					}
					if (!this.isTopBorder)
					{
						this.DrawTopBorder(canvas, x, y, bw);
					}
					if (!this.isLeftBorder)
					{
						this.DrawLeftBorder(canvas, x, y, page_dy);
					}
					if (!this.isRightBorder)
					{
						this.DrawRightBorder(canvas, x, y, bw, page_dy);
					}
					break;
				}
			}
		}

		/// <summary>
		/// Zeroes the stored width of each None side, so the corner calculations of its neighbours
		/// see no width there. Only None is handled; a Hidden side keeps its width. The change is
		/// permanent for this instance.
		/// </summary>
		private void ResetNoneWidths()
		{
			if (this.leftStyle == BorderStyleKind.None)
			{
				this.leftWidth = Length2.Zero;
			}
			if (this.rightStyle == BorderStyleKind.None)
			{
				this.rightWidth = Length2.Zero;
			}
			if (this.topStyle == BorderStyleKind.None)
			{
				this.topWidth = Length2.Zero;
			}
			if (this.bottomStyle == BorderStyleKind.None)
			{
				this.bottomWidth = Length2.Zero;
			}
		}

		/// <summary>
		/// Fills two polygons that frame a box with bands of thickness height, meeting on the
		/// corner diagonals. With x 0, y 0, height 3, bw 100 and page_dy 50, the top-left band is
		/// (0,0),(100,0),(97,3),(3,3),(3,47),(0,50). The bottom-right band is
		/// (0,50),(100,50),(100,0),(97,3),(97,47),(3,47). plainFirst chooses which band gets plain
		/// topColor; the other band gets the shaded colour.
		/// </summary>
		private void DrawBevelBox(ContentCanvas currentEditPage, float x, float y, float height, float bw, float page_dy, bool plainFirst, BorderStyleKind style)
		{
			if (plainFirst)
			{
				currentEditPage.SetFillColor(this.topColor);
			}
			else
			{
				this.SetShadedFillColor(currentEditPage, this.topColor, style);
			}
			currentEditPage.Write_m_(x, y);
			currentEditPage.Write_l_(x + bw, y);
			currentEditPage.Write_l_(x + bw - height, y + height);
			currentEditPage.Write_l_(x + height, y + height);
			currentEditPage.Write_l_(x + height, y - height + page_dy);
			currentEditPage.Write_l_(x, y + page_dy);
			currentEditPage.Write_f();
			if (plainFirst)
			{
				// This is an identity test: only the GrayColor.Black instance itself gets
				// LightGrey instead of shading. Any other colour object, even a black one, goes
				// through SetShadedFillColor.
				if (!object.ReferenceEquals(this.topColor, GrayColor.Black))
				{
					this.SetShadedFillColor(currentEditPage, this.topColor, style);
				}
				else
				{
					currentEditPage.SetFillColor(GrayColor.LightGrey);
				}
			}
			else
			{
				currentEditPage.SetFillColor(this.topColor);
			}
			currentEditPage.Write_m_(x, y + page_dy);
			currentEditPage.Write_l_(x + bw, y + page_dy);
			currentEditPage.Write_l_(x + bw, y);
			currentEditPage.Write_l_(x + bw - height, y + height);
			currentEditPage.Write_l_(x + bw - height, y - height + page_dy);
			currentEditPage.Write_l_(x + height, y - height + page_dy);
			currentEditPage.Write_f();
		}

		/// <summary>
		/// Places dot glyphs along a horizontal side. Here borderWidth is the side length and
		/// page_dx is the offset from top to the baseline; zero puts the baseline one dot width
		/// below top. The caller must first set the font and text mode with PrepareDotFont; this
		/// method returns the canvas to graphics mode at the end.
		/// </summary>
		private void DrawDottedHorizontal(ContentCanvas canvas, float x, float top, float barw, float borderWidth, float page_dx)
		{
			// Dots fill about half of the span between the left and right widths. With borderWidth
			// 100, left plus right 10 and barw 5, count is floor(90/5/2) = 9 and spacing is
			// (90-45)/9 = 5. A span shorter than left plus right gives a negative count, and
			// allocating the array with it throws.
			int count = (int)Math.Floor((double)((borderWidth - (float)Length2.FromSingle(Length2.Add(this.leftWidth, this.rightWidth))) / barw / 2f));
			float spacing = (borderWidth - (float)Length2.FromSingle(Length2.Add(this.leftWidth, this.rightWidth)) - count * barw) / (float)count;
			char[] dots = new char[count];
			for (int i = 0; i < count; i++)
			{
				dots[i] = 'l';
			}
			float baseline;
			// DrawTopBorder passes 0 here, while DrawBottomBorder passes the box height, which
			// puts the baseline on the bottom edge.
			if (page_dx != 0f)
			{
				baseline = top + page_dx;
			}
			else
			{
				baseline = top + barw;
			}
			if (dots.Length != 0)
			{
				// Corner dots are placed first. When either side is Double, one dot goes near the
				// right end and one goes barw plus one spacing in from x. Otherwise a corner dot
				// appears only at an end whose neighbouring side is Dotted or None.
				if (this.leftStyle == BorderStyleKind.Double || this.rightStyle == BorderStyleKind.Double)
				{
					if (this.rightStyle == BorderStyleKind.None || this.rightStyle == BorderStyleKind.Dotted)
					{
						canvas.Write_Tm(x + borderWidth - barw, baseline);
					}
					else
					{
						canvas.Write_Tm(x + borderWidth - spacing - barw * 2f, baseline);
					}
					canvas.ShowText(dots, 0, 1, false);
				}
				else if (this.rightStyle == BorderStyleKind.Dotted || this.rightStyle == BorderStyleKind.None)
				{
					canvas.Write_Tm(x + borderWidth - barw, baseline);
					canvas.ShowText(dots, 0, 1, false);
				}
				if (this.leftStyle == BorderStyleKind.Double || this.rightStyle == BorderStyleKind.Double)
				{
					canvas.Write_Tm(x + barw + spacing, baseline);
					canvas.ShowText(dots, 0, 1, false);
				}
				else if (this.leftStyle == BorderStyleKind.Dotted || this.leftStyle == BorderStyleKind.None)
				{
					canvas.Write_Tm(x, baseline);
					canvas.ShowText(dots, 0, 1, false);
				}
				// Tc adds spacing after every glyph, so one ShowText call with all count glyphs
				// lays them out barw plus spacing apart. The run starts one spacing past the left
				// width. When count is 0 the array is empty and this block, with its infinite
				// spacing, is skipped.
				canvas.Write_Tc(spacing);
				canvas.Write_Tm(x + (float)Length2.FromSingle(this.leftWidth) + spacing, baseline);
				canvas.ShowText(dots, 0, dots.Length, false);
			}
			canvas.SetGraphicsMode();
		}

		/// <summary>
		/// Draws dot glyphs down the left side, where borderWidth is the side length.
		/// PrepareDotFont sizes the dot from barw, the left line width, and sets the left colour.
		/// </summary>
		private void DrawDottedLeft(ContentCanvas canvas, float x, float y, float barw, float borderWidth)
		{
			float top = (float)Length2.FromSingle(this.topWidth);
			float bottom = (float)Length2.FromSingle(this.bottomWidth);
			float remaining = borderWidth;
			float dotWidth = this.PrepareDotFont(canvas, barw, this.leftColor);
			char[] dot = Convert.ToChar(108).ToString().ToCharArray();
			// A bottom-corner dot is drawn when the bottom is dotted with a width, is shared, or
			// is None under a styled top, provided the side minus the top width still leaves room
			// for one glyph. Otherwise a non-shared bottom width is taken off the length available
			// for the run.
			if ((this.bottomStyle == BorderStyleKind.Dotted && Length2.NotEqual(this.BottomWidth, Length2.Zero)) || this.IsBottomBorder || (this.topStyle != BorderStyleKind.None && this.bottomStyle == BorderStyleKind.None))
			{
				if (borderWidth - top >= dotWidth)
				{
					canvas.Write_Tm(x, y + borderWidth);
					canvas.ShowText(dot, 0, 1, false);
					remaining -= dotWidth;
				}
			}
			else if (Length2.NotEqual(this.BottomWidth, Length2.Zero) && !this.isBottomBorder)
			{
				remaining -= bottom;
			}
			if (this.topStyle == BorderStyleKind.Dotted && !this.isTopBorder)
			{
				remaining -= top;
			}
			float gap = 0f;
			// Worked example with remaining 100 and dotWidth 5: ratio is 20, count 10 and fraction
			// 0. With no top or bottom width, gap is (100-50)/10 = 5 and then grows by 5/9 to
			// about 5.56, so 10 dots and 9 gaps fill exactly 100. With a top or bottom width, gap
			// is 50/11, about 4.55, which leaves space at both ends.
			float ratio = remaining / dotWidth;
			int count = (int)Math.Floor((double)(ratio / 2f));
			float fraction = ratio / 2f - (float)count;
			if (top == 0f && bottom == 0f)
			{
				gap = (remaining - count * fraction - count * dotWidth) / (float)count;
			}
			else
			{
				gap = (remaining - count * dotWidth) / (float)(count + 1);
			}
			if (top == 0f && bottom == 0f)
			{
				gap += gap / (float)(count - 1);
			}
			int drawn = 0;
			float start = 0f;
			if (Length2.Equal(this.BottomWidth, Length2.Zero) && Length2.NotEqual(this.topWidth, Length2.Zero) && this.isTopBorder)
			{
				y += gap / (float)count;
			}
			// The run starts at y when there is no top width or the top is shared. Otherwise it
			// starts past the top width plus one gap.
			if (Length2.Equal(this.topWidth, Length2.Zero))
			{
				start = y;
			}
			else if (this.isTopBorder)
			{
				start = y;
			}
			else
			{
				start = y + top + gap;
			}
			if (y == 0f && this.isTopBorder && this.bottomStyle != BorderStyleKind.Dotted)
			{
				gap += gap / (float)count;
			}
			// Float division by zero does not throw, so a count of 0 leaves an infinite or NaN
			// gap. This guard keeps the loop from using it.
			if (count != 0)
			{
				float position = start;
				// The loop places one glyph per step, advancing by dotWidth plus gap, and stops
				// after count dots or once past the end of the side.
				while (position <= y + borderWidth)
				{
					drawn++;
					canvas.Write_Tm(x, position + dotWidth);
					canvas.ShowText(dot, 0, dot.Length, false);
					position = position + dotWidth + gap;
					if (Length2.Equal(this.BottomWidth, Length2.Zero) && Length2.NotEqual(this.topWidth, Length2.Zero))
					{
						position += gap / (float)count;
					}
					if ((this.topStyle != BorderStyleKind.Dotted && drawn > count) || drawn >= count)
					{
						break;
					}
				}
			}
			canvas.SetGraphicsMode();
		}

		/// <summary>
		/// Mirrors DrawDottedLeft on the right side. borderWidth is the box width and page_dy the
		/// side length. dotX puts each glyph so that it ends on the box's right edge.
		/// </summary>
		private void DrawDottedRight(ContentCanvas canvas, float x, float y, float barw, float borderWidth, float page_dy)
		{
			float top = (float)Length2.FromSingle(this.topWidth);
			float bottom = (float)Length2.FromSingle(this.bottomWidth);
			float remaining = page_dy;
			char[] dot = Convert.ToChar(108).ToString().ToCharArray();
			float dotWidth = this.PrepareDotFont(canvas, barw, this.rightColor);
			float dotX = x + borderWidth - dotWidth;
			if ((this.bottomStyle == BorderStyleKind.Dotted && Length2.NotEqual(this.BottomWidth, Length2.Zero)) || this.IsBottomBorder || (this.topStyle != BorderStyleKind.None && this.bottomStyle == BorderStyleKind.None))
			{
				if (page_dy - top >= dotWidth)
				{
					canvas.Write_Tm(dotX, y + page_dy);
					canvas.ShowText(dot, 0, 1, false);
					remaining -= dotWidth;
				}
			}
			else if (Length2.NotEqual(this.BottomWidth, Length2.Zero) && !this.isBottomBorder)
			{
				remaining -= bottom;
			}
			if (this.topStyle == BorderStyleKind.Dotted && !this.isTopBorder)
			{
				remaining -= top;
			}
			float gap = 0f;
			float ratio = remaining / dotWidth;
			int count = (int)Math.Floor((double)(ratio / 2f));
			float fraction = ratio / 2f - (float)count;
			if (top == 0f && bottom == 0f)
			{
				gap = (remaining - count * fraction - count * dotWidth) / (float)count;
			}
			else
			{
				gap = (remaining - count * dotWidth) / (float)(count + 1);
			}
			if (top == 0f && bottom == 0f)
			{
				gap += gap / (float)(count - 1);
			}
			int drawn = 0;
			float start;
			if (Length2.Equal(this.BottomWidth, Length2.Zero) && Length2.NotEqual(this.topWidth, Length2.Zero) && this.isTopBorder)
			{
				y += gap / (float)count;
			}
			if (Length2.Equal(this.topWidth, Length2.Zero))
			{
				start = y;
			}
			else if (this.isTopBorder)
			{
				start = y;
			}
			else
			{
				start = y + top + gap;
			}
			if (y == 0f && this.isTopBorder && this.bottomStyle != BorderStyleKind.Dotted)
			{
				gap += gap / (float)count;
			}
			if (count != 0)
			{
				float position = start;
				while (position <= y + page_dy)
				{
					drawn++;
					canvas.Write_Tm(dotX, position + dotWidth);
					canvas.ShowText(dot, 0, dot.Length, false);
					position = position + dotWidth + gap;
					if (Length2.Equal(this.BottomWidth, Length2.Zero) && Length2.NotEqual(this.topWidth, Length2.Zero) && this.isTopBorder)
					{
						position += gap / (float)count;
					}
					if ((this.topStyle != BorderStyleKind.Dotted && drawn > count) || drawn >= count)
					{
						break;
					}
				}
			}
			canvas.SetGraphicsMode();
		}

		/// <summary>
		/// Sets ZapfDingbats, a standard PDF font, at a size equal to width, so the dot scales with
		/// the side's width. It switches the canvas to text mode and sets both stroke and fill
		/// colour. It returns the glyph's width at that size, which callers use as both dot size
		/// and pitch; they must call SetGraphicsMode when done.
		/// </summary>
		private float PrepareDotFont(ContentCanvas canvas, float width, Color2 color)
		{
			PdfFont fontstyle = PdfFont.ZapfDingbats;
			char[] dot = Convert.ToChar(108).ToString().ToCharArray();
			float size = width;
			canvas.SetFont(fontstyle, size);
			canvas.SetTextMode();
			canvas.SetStrokeColor(color);
			canvas.SetFillColor(color);
			return fontstyle.GetTextWidth(dot, size);
		}

		/// <summary>
		/// Draws the top band of a box whose width is page_dx, choosing a routine by style.
		/// </summary>
		private void DrawTopBorder(ContentCanvas canvas, float x, float y, float page_dx)
		{
			float lineWidth = (float)Length2.FromSingle(this.topWidth);
			// Line width and dash pattern are set before the guard, so they change on the canvas
			// even when the side is not drawn.
			this.ApplyLineStyle(canvas, this.topStyle, lineWidth);
			if (lineWidth != 0f && this.topColor != null && this.topStyle != BorderStyleKind.None)
			{
				canvas.SetStrokeColor(this.topColor);
				switch (this.topStyle)
				{
				case BorderStyleKind.Dashed:
					this.DrawDashedTop(canvas, x, y, lineWidth, page_dx);
					break;
				case BorderStyleKind.Double:
					this.DrawDoubleTop(canvas, x, y, lineWidth, page_dx);
					break;
				case BorderStyleKind.Inset:
					// Inset sets isInset false, so DrawTopEdge shades the band; Outset sets it
					// true, which gives a plain fill.
					this.isInset = false;
					canvas.SetFillColor(RgbColor.Black);
					this.DrawTopEdge(canvas, x, y, lineWidth, page_dx, this.topStyle);
					break;
				case BorderStyleKind.Outset:
					this.isInset = true;
					this.DrawTopEdge(canvas, x, y, lineWidth, page_dx, this.topStyle);
					canvas.SetFillColor(RgbColor.Black);
					break;
				case BorderStyleKind.Groove:
				case BorderStyleKind.Ridge:
					canvas.SetFillColor(RgbColor.Black);
					// For a groove, the first pass has isInset true and a clear topFlag, so it
					// draws a plain inner half moved down by half the width. The second pass is
					// shaded and unshifted and covers the outer half. Ridge swaps the fills.
					// Clearing topFlag afterwards lets the next call shift again.
					this.isInset = (this.topStyle == BorderStyleKind.Groove);
					this.DrawTopEdge(canvas, x, y, lineWidth / 2f, page_dx, this.topStyle);
					this.isInset = (this.topStyle != BorderStyleKind.Groove);
					this.DrawTopEdge(canvas, x, y, lineWidth / 2f, page_dx, this.topStyle);
					this.topFlag = false;
					break;
				case BorderStyleKind.Solid:
					this.DrawTopEdge(canvas, x, y, lineWidth, page_dx, BorderStyleKind.Solid);
					break;
				case BorderStyleKind.Dotted:
				{
					// The dot glyph is sized from the top line width, and its measured width
					// becomes the barw passed to DrawDottedHorizontal.
					float dotWidth = this.PrepareDotFont(canvas, lineWidth, this.topColor);
					this.DrawDottedHorizontal(canvas, x, y, dotWidth, page_dx, 0f);
					break;
				}
				default:
					// Remaining styles, such as Hidden, stroke one line along the middle of the
					// band, keeping whatever dash pattern was last set on the canvas.
					canvas.Write_m_(x, y + lineWidth / 2f);
					canvas.Write_l_(x + page_dx, y + lineWidth / 2f);
					canvas.Write_S();
					break;
				}
			}
		}

		/// <summary>
		/// Draws the bottom band. Here page_dx is the box width and borderWidth the box height, so
		/// the band sits against y plus borderWidth.
		/// </summary>
		private void DrawBottomBorder(ContentCanvas canvas, float x, float y, float page_dx, float borderWidth)
		{
			float lineWidth = (float)Length2.FromSingle(this.bottomWidth);
			this.ApplyLineStyle(canvas, this.bottomStyle, lineWidth);
			if (lineWidth != 0f && this.bottomColor != null && this.bottomStyle != BorderStyleKind.None)
			{
				canvas.SetStrokeColor(this.bottomColor);
				switch (this.bottomStyle)
				{
				case BorderStyleKind.Dashed:
					this.DrawDashedBottom(canvas, x, y, lineWidth, page_dx, borderWidth);
					break;
				case BorderStyleKind.Double:
					this.DrawDoubleBottom(canvas, x, y, lineWidth, page_dx, borderWidth);
					break;
				case BorderStyleKind.Inset:
					// Inset sets isInset false, giving a plain bottom fill; Outset sets it true,
					// which makes DrawBottomEdge shade the band.
					this.isInset = false;
					this.DrawBottomEdge(canvas, x, y, lineWidth, page_dx, borderWidth, this.bottomStyle);
					canvas.SetFillColor(RgbColor.Black);
					break;
				case BorderStyleKind.Outset:
					this.isInset = true;
					canvas.SetFillColor(RgbColor.Black);
					this.DrawBottomEdge(canvas, x, y, lineWidth, page_dx, borderWidth, this.bottomStyle);
					canvas.SetFillColor(RgbColor.Black);
					break;
				case BorderStyleKind.Groove:
				case BorderStyleKind.Ridge:
				{
					// The inner pass's bottom edge lands at y + lineWidth/2 + (borderWidth -
					// lineWidth), which is lineWidth/2 above the box bottom. For example,
					// lineWidth 4 and height 50 put it at y+48, just above the outer half-band at
					// 48..50.
					float innerY = y + lineWidth / 2f;
					canvas.SetFillColor(RgbColor.Black);
					this.isInset = (this.bottomStyle == BorderStyleKind.Groove);
					this.DrawBottomEdge(canvas, x, innerY, lineWidth / 2f, page_dx, borderWidth - lineWidth, this.bottomStyle);
					this.isInset = (this.bottomStyle != BorderStyleKind.Groove);
					this.DrawBottomEdge(canvas, x, y, lineWidth / 2f, page_dx, borderWidth, this.bottomStyle);
					this.bottomFlag = false;
					break;
				}
				case BorderStyleKind.Solid:
					this.DrawBottomEdge(canvas, x, y, lineWidth, page_dx, borderWidth, BorderStyleKind.Solid);
					break;
				case BorderStyleKind.Dotted:
				{
					float dotWidth = this.PrepareDotFont(canvas, lineWidth, this.bottomColor);
					this.DrawDottedHorizontal(canvas, x, y, dotWidth, page_dx, borderWidth);
					break;
				}
				default:
					canvas.Write_m_(x, y + borderWidth - lineWidth / 2f);
					canvas.Write_l_(x + page_dx, y + borderWidth - lineWidth / 2f);
					canvas.Write_S();
					break;
				}
			}
		}

		/// <summary>
		/// Draws the left band. Here borderWidth is the side length, which DrawBorders passes as
		/// page_dy.
		/// </summary>
		private void DrawLeftBorder(ContentCanvas canvas, float x, float y, float borderWidth)
		{
			float lineWidth = (float)Length2.FromSingle(this.leftWidth);
			this.ApplyLineStyle(canvas, this.leftStyle, lineWidth);
			if (lineWidth != 0f && this.leftColor != null && this.leftStyle != BorderStyleKind.None)
			{
				canvas.SetStrokeColor(this.leftColor);
				switch (this.leftStyle)
				{
				case BorderStyleKind.Dashed:
					this.DrawDashedLeft(canvas, x, y, lineWidth, borderWidth);
					break;
				case BorderStyleKind.Double:
					this.DrawDoubleLeft(canvas, x, y, lineWidth, borderWidth);
					break;
				case BorderStyleKind.Inset:
					this.isInset = false;
					this.DrawLeftEdge(canvas, x, y, lineWidth, borderWidth, this.leftStyle);
					break;
				case BorderStyleKind.Outset:
					this.isInset = true;
					this.DrawLeftEdge(canvas, x, y, lineWidth, borderWidth, this.leftStyle);
					break;
				case BorderStyleKind.Groove:
				case BorderStyleKind.Ridge:
					// Both passes start at the same x. The first, with leftFlag clear, moves
					// itself right by the half width inside DrawLeftEdge and is filled plain for a
					// groove. The second covers the outer half with the shaded colour. Ridge swaps
					// the fills.
					this.isInset = (this.leftStyle == BorderStyleKind.Groove);
					canvas.SetFillColor(RgbColor.Black);
					this.DrawLeftEdge(canvas, x, y, lineWidth / 2f, borderWidth, this.leftStyle);
					this.isInset = (this.leftStyle != BorderStyleKind.Groove);
					this.DrawLeftEdge(canvas, x, y, lineWidth / 2f, borderWidth, this.leftStyle);
					this.leftFlag = false;
					break;
				case BorderStyleKind.Solid:
					this.DrawLeftEdge(canvas, x, y, lineWidth, borderWidth, BorderStyleKind.Solid);
					break;
				case BorderStyleKind.Dotted:
					// DrawDottedLeft prepares its own dot font and colour from the left line
					// width.
					this.DrawDottedLeft(canvas, x, y, lineWidth, borderWidth);
					break;
				default:
					canvas.Write_m_(x + lineWidth / 2f, y);
					canvas.Write_l_(x + lineWidth / 2f, y + borderWidth);
					canvas.Write_S();
					break;
				}
			}
		}

		/// <summary>
		/// Draws the right band. Here page_dx is the box width and page_dy the side length.
		/// </summary>
		private void DrawRightBorder(ContentCanvas canvas, float x, float y, float page_dx, float page_dy)
		{
			float lineWidth = (float)Length2.FromSingle(this.rightWidth);
			this.ApplyLineStyle(canvas, this.rightStyle, lineWidth);
			if (lineWidth != 0f && this.rightColor != null && this.rightStyle != BorderStyleKind.None)
			{
				canvas.SetStrokeColor(this.rightColor);
				switch (this.rightStyle)
				{
				case BorderStyleKind.Dashed:
					this.DrawDashedRight(canvas, x, y, lineWidth, page_dx, page_dy);
					break;
				case BorderStyleKind.Double:
					this.DrawDoubleRight(canvas, x, y, lineWidth, page_dx, page_dy);
					break;
				case BorderStyleKind.Inset:
					this.isInset = false;
					this.DrawRightEdge(canvas, x, y, lineWidth, page_dx, page_dy, this.rightStyle);
					canvas.SetFillColor(RgbColor.Black);
					break;
				case BorderStyleKind.Outset:
					this.isInset = true;
					this.DrawRightEdge(canvas, x, y, lineWidth, page_dx, page_dy, this.rightStyle);
					break;
				case BorderStyleKind.Groove:
				case BorderStyleKind.Ridge:
					canvas.SetFillColor(RgbColor.Black);
					this.isInset = (this.rightStyle == BorderStyleKind.Groove);
					// The first pass gets a width reduced by lineWidth, while DrawRightEdge shifts
					// x right by the half width. Its outer edge therefore lands at x + page_dx -
					// lineWidth/2, just inside the second, full-width pass. For a groove the inner
					// pass is shaded and the outer plain.
					this.DrawRightEdge(canvas, x, y, lineWidth / 2f, page_dx - lineWidth, page_dy, this.rightStyle);
					this.isInset = (this.rightStyle != BorderStyleKind.Groove);
					this.DrawRightEdge(canvas, x, y, lineWidth / 2f, page_dx, page_dy, this.rightStyle);
					this.rightFlag = false;
					break;
				case BorderStyleKind.Solid:
					this.DrawRightEdge(canvas, x, y, lineWidth, page_dx, page_dy, BorderStyleKind.Solid);
					break;
				case BorderStyleKind.Dotted:
					this.DrawDottedRight(canvas, x, y, lineWidth, page_dx, page_dy);
					break;
				default:
					canvas.Write_m_(x + page_dx - lineWidth / 2f, y);
					canvas.Write_l_(x + page_dx - lineWidth / 2f, y + page_dy);
					canvas.Write_S();
					break;
				}
			}
		}

		/// <summary>
		/// Fills an end piece at each end of the left side, then dashes of length 2*barwidth spread
		/// evenly between them.
		/// </summary>
		private void DrawDashedLeft(ContentCanvas canvas, float x, float y, float barwidth, float borderWidth)
		{
			float offset = 0f;
			float remaining = borderWidth;
			float top = (float)Length2.FromSingle(this.topWidth);
			float bottom = (float)Length2.FromSingle(this.bottomWidth);
			float inner = borderWidth - top - bottom;
			canvas.SetFillColor(this.leftColor);
			canvas.Write_m_(x, y);
			// The top end piece depends on the top side. A dotted top gives a plain block 2*top
			// long. A long enough side gives a piece stepping in from the top width down to
			// top+barwidth; a short side gives half of that. A shared top starts the piece square
			// at y.
			if (Length2.NotEqual(this.topWidth, Length2.Zero))
			{
				if (this.topStyle == BorderStyleKind.Dotted)
				{
					canvas.Write_l_(x + barwidth, y);
					canvas.Write_l_(x + barwidth, y + top * 2f);
					canvas.Write_l_(x, y + top * 2f);
					offset += top + barwidth;
				}
				else if (inner > top + bottom)
				{
					if (this.isTopBorder)
					{
						canvas.Write_l_(x + barwidth, y);
					}
					else
					{
						canvas.Write_l_(x + barwidth, y + top);
					}
					canvas.Write_l_(x + barwidth, y + (top + barwidth));
					canvas.Write_l_(x, y + (top + barwidth));
					offset += top + barwidth;
				}
				else
				{
					if (this.isTopBorder)
					{
						canvas.Write_l_(x + barwidth, y);
					}
					else
					{
						canvas.Write_l_(x + barwidth, y + top);
					}
					canvas.Write_l_(x + barwidth, y + (top + barwidth) / 2f);
					canvas.Write_l_(x, y + (top + barwidth) / 2f);
					offset += top + barwidth;
				}
				remaining -= top + barwidth;
			}
			else
			{
				// With no top width, the top end is simply a dash starting at the corner.
				canvas.Write_re(x, y, barwidth, barwidth * 2f);
				remaining -= barwidth * 2f;
				offset += barwidth * 2f;
			}
			canvas.Write_f();
			if (Length2.NotEqual(this.bottomWidth, Length2.Zero))
			{
				if (this.bottomStyle == BorderStyleKind.Dotted)
				{
					canvas.Write_m_(x, y + borderWidth - (bottom + barwidth));
					canvas.Write_l_(x, y + borderWidth);
					canvas.Write_l_(x + barwidth, y + borderWidth);
					canvas.Write_l_(x + barwidth, y + (borderWidth - (bottom + barwidth)));
				}
				else if (inner > top + bottom)
				{
					canvas.Write_m_(x, y + borderWidth - (bottom + barwidth));
					canvas.Write_l_(x, y + borderWidth);
					if (this.isBottomBorder)
					{
						canvas.Write_l_(x + barwidth, y + borderWidth);
					}
					else
					{
						canvas.Write_l_(x + barwidth, y + borderWidth - bottom);
					}
					canvas.Write_l_(x + barwidth, y + borderWidth - (bottom + barwidth));
				}
				else
				{
					canvas.Write_m_(x, y + borderWidth - (bottom + barwidth) / 2f);
					canvas.Write_l_(x, y + borderWidth);
					if (this.isBottomBorder)
					{
						canvas.Write_l_(x + barwidth, y + borderWidth);
					}
					else
					{
						canvas.Write_l_(x + barwidth, y + borderWidth - bottom);
					}
					canvas.Write_l_(x + barwidth, y + borderWidth - (bottom + barwidth) / 2f);
				}
				remaining -= bottom + barwidth;
			}
			else
			{
				canvas.Write_m_(x, y);
				canvas.Write_re(x, y + borderWidth - barwidth * 2f, barwidth, barwidth * 2f);
				remaining -= barwidth * 2f;
			}
			canvas.Write_f();
			// Worked example with borderWidth 100, barwidth 2 and no top or bottom width. The two
			// end dashes of 4 leave remaining 92, so count is floor(92/4/2) = 11, used is 44 and
			// gap is 48/12 = 4. Dashes then start at 8 and repeat every 8; the last starts at 88
			// and ends at 92, four short of the end dash at 96.
			float count = remaining / (barwidth * 2f);
			count = (int)Math.Floor(count / 2f);
			float used = count * (barwidth * 2f);
			float gap = (remaining - used) / (count + 1f);
			float position = offset + gap;
			float drawn = 0f;
			// When count is 0, drawn is already 0 >= 0 on the first check, so the loop exits
			// without drawing.
			while (position < borderWidth)
			{
				if (count != 0f)
				{
					drawn += 1f;
					canvas.Write_m_(x, y + position);
					canvas.Write_re(x, y + position, barwidth, barwidth * 2f);
					canvas.Write_f();
					position = position + barwidth * 2f + gap;
				}
				if (drawn >= count)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Mirrors DrawDashedLeft against the right edge. Here borderWidth is the box width and
		/// page_dy the side length; every strip spans x+borderWidth-barwidth to x+borderWidth.
		/// </summary>
		private void DrawDashedRight(ContentCanvas canvas, float x, float y, float barwidth, float borderWidth, float page_dy)
		{
			float offset = 0f;
			float remaining = page_dy;
			float top = (float)Length2.FromSingle(this.topWidth);
			float bottom = (float)Length2.FromSingle(this.bottomWidth);
			float inner = page_dy - top - bottom;
			canvas.SetFillColor(this.rightColor);
			if (Length2.NotEqual(this.topWidth, Length2.Zero))
			{
				canvas.Write_m_(x + borderWidth, y);
				if (this.topStyle == BorderStyleKind.Dotted)
				{
					if (this.isTopBorder)
					{
						canvas.Write_l_(x + borderWidth, y + top * 2f);
					}
					else
					{
						canvas.Write_l_(x + borderWidth, y + top * 2f);
					}
					canvas.Write_l_(x + borderWidth - barwidth, y + top * 2f);
					canvas.Write_l_(x + borderWidth - barwidth, y);
					offset += top + barwidth;
				}
				else if (inner > top + bottom)
				{
					if (this.isTopBorder)
					{
						canvas.Write_l_(x + borderWidth - barwidth, y);
					}
					else
					{
						canvas.Write_l_(x + borderWidth - barwidth, y + top);
					}
					canvas.Write_l_(x + borderWidth - barwidth, y + (top + barwidth));
					canvas.Write_l_(x + borderWidth, y + (top + barwidth));
					canvas.Write_l_(x + borderWidth, y);
					offset += top + barwidth;
				}
				else
				{
					if (this.isTopBorder)
					{
						canvas.Write_l_(x + borderWidth - barwidth, y);
					}
					else
					{
						canvas.Write_l_(x + borderWidth - barwidth, y + top);
					}
					canvas.Write_l_(x + borderWidth - barwidth, y + (top + barwidth) / 2f);
					canvas.Write_l_(x + borderWidth, y + (top + barwidth) / 2f);
					canvas.Write_l_(x + borderWidth, y);
					offset += (top + barwidth) / 2f;
				}
				remaining -= top + barwidth;
			}
			else
			{
				canvas.Write_m_(x, y);
				canvas.Write_re(x + borderWidth - barwidth, y, barwidth, barwidth * 2f);
				remaining -= barwidth * 2f;
				offset += barwidth * 2f;
			}
			canvas.Write_f();
			if (Length2.NotEqual(this.bottomWidth, Length2.Zero))
			{
				if (this.bottomStyle == BorderStyleKind.Dotted)
				{
					canvas.Write_m_(x + borderWidth, y + page_dy - bottom * 2f);
					canvas.Write_l_(x + borderWidth - barwidth, y + page_dy - bottom * 2f);
					canvas.Write_l_(x + borderWidth - barwidth, y + page_dy);
					canvas.Write_l_(x + borderWidth, y + page_dy);
				}
				else if (inner > top + bottom)
				{
					canvas.Write_m_(x + borderWidth - barwidth, y + page_dy - (bottom + barwidth));
					if (this.isBottomBorder)
					{
						canvas.Write_l_(x + borderWidth - barwidth, y + page_dy);
					}
					else
					{
						canvas.Write_l_(x + borderWidth - barwidth, y + page_dy - bottom);
					}
					canvas.Write_l_(x + borderWidth, y + page_dy);
					canvas.Write_l_(x + borderWidth, y + page_dy - (bottom + barwidth));
				}
				else
				{
					canvas.Write_m_(x + borderWidth - barwidth, y + page_dy - (bottom + barwidth) / 2f);
					if (this.isBottomBorder)
					{
						canvas.Write_l_(x + borderWidth - barwidth, y + page_dy);
					}
					else
					{
						canvas.Write_l_(x + borderWidth - barwidth, y + page_dy - bottom);
					}
					canvas.Write_l_(x + borderWidth, y + page_dy);
					canvas.Write_l_(x + borderWidth, y + page_dy - (bottom + barwidth) / 2f);
				}
				remaining -= bottom + barwidth;
			}
			else
			{
				canvas.Write_m_(x + borderWidth - barwidth, y);
				canvas.Write_re(x + borderWidth - barwidth, y + page_dy - barwidth * 2f, barwidth, barwidth * 2f);
				remaining -= barwidth * 2f;
			}
			canvas.Write_f();
			// Spacing follows the same rule as DrawDashedLeft: about half the remaining length is
			// dashes, and the rest is split into count+1 equal gaps.
			float count = remaining / (barwidth * 2f);
			count = (int)Math.Floor(count / 2f);
			float used = count * (barwidth * 2f);
			float gap = (remaining - used) / (count + 1f);
			float position = offset + gap;
			float drawn = 0f;
			while (position < page_dy)
			{
				if (count != 0f)
				{
					drawn += 1f;
					canvas.Write_m_(x + borderWidth - barwidth, y + position);
					canvas.Write_re(x + borderWidth - barwidth, y + position, barwidth, barwidth * 2f);
					canvas.Write_f();
					position = position + barwidth * 2f + gap;
				}
				if (drawn >= count)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Draws a dashed top band of height barwidth across a box of width borderWidth, with an
		/// end piece at each corner.
		/// </summary>
		private void DrawDashedTop(ContentCanvas canvas, float x, float y, float barwidth, float borderWidth)
		{
			float left = (float)Length2.FromSingle(this.leftWidth);
			float right = (float)Length2.FromSingle(this.rightWidth);
			float remaining = borderWidth;
			float offset = 0f;
			canvas.SetFillColor(this.topColor);
			canvas.Write_m_(x, y);
			// With a non-dotted left width, the end piece is a quadrilateral slanting from the
			// outer corner to x+left+barwidth so that it meets the left band. Otherwise the end is
			// a plain dash 2*barwidth long.
			if (Length2.NotEqual(this.leftWidth, Length2.Zero) && this.leftStyle != BorderStyleKind.Dotted)
			{
				canvas.Write_l_(x + left, y + barwidth);
				canvas.Write_l_(x + left + barwidth, y + barwidth);
				canvas.Write_l_(x + left + barwidth, y);
				remaining -= left + barwidth;
				offset += left + barwidth;
			}
			else
			{
				canvas.Write_l_(x, y + barwidth);
				canvas.Write_l_(x + barwidth * 2f, y + barwidth);
				canvas.Write_l_(x + barwidth * 2f, y);
				remaining -= barwidth * 2f;
				offset += barwidth * 2f;
			}
			canvas.Write_f();
			if (Length2.NotEqual(this.rightWidth, Length2.Zero) && this.rightStyle != BorderStyleKind.Dotted)
			{
				canvas.Write_m_(x + borderWidth, y);
				canvas.Write_l_(x + borderWidth - right, y + barwidth);
				canvas.Write_l_(x + borderWidth - (right + barwidth), y + barwidth);
				canvas.Write_l_(x + borderWidth - (right + barwidth), y);
				canvas.Write_l_(x + borderWidth, y);
				remaining -= right + barwidth;
			}
			else
			{
				canvas.Write_m_(x + borderWidth, y);
				canvas.Write_l_(x + borderWidth, y + barwidth);
				canvas.Write_l_(x + borderWidth - barwidth * 2f, y + barwidth);
				canvas.Write_l_(x + borderWidth - barwidth * 2f, y);
				remaining -= barwidth * 2f;
			}
			canvas.Write_f();
			// Worked example with borderWidth 100, barwidth 2 and no side widths: remaining is 92,
			// giving 11 dashes and a gap of 4. The loop places them at 8, 16 and so on up to 88,
			// and stops once position reaches 92. All the rectangles are filled by the single fill
			// after the loop.
			float count = remaining / (barwidth * 2f);
			count = (int)Math.Floor(count / 2f);
			float used = count * (barwidth * 2f);
			float gap = (remaining - used) / (count + 1f);
			float position = offset + gap;
			while (position < remaining)
			{
				canvas.Write_m_(x + position, y);
				canvas.Write_re(x + position, y, barwidth * 2f, barwidth);
				position += barwidth * 2f + gap;
			}
			canvas.Write_f();
		}

		/// <summary>
		/// Mirrors DrawDashedTop at the bottom edge. The band runs from y+page_dy-barwidth to
		/// y+page_dy, and each dash is filled as soon as it is added.
		/// </summary>
		private void DrawDashedBottom(ContentCanvas canvas, float x, float y, float barwidth, float borderWidth, float page_dy)
		{
			float left = (float)Length2.FromSingle(this.leftWidth);
			float right = (float)Length2.FromSingle(this.rightWidth);
			float remaining = borderWidth;
			float offset = 0f;
			canvas.SetFillColor(this.bottomColor);
			if (Length2.NotEqual(this.leftWidth, Length2.Zero) && this.leftStyle != BorderStyleKind.Dotted)
			{
				canvas.Write_m_(x, y + page_dy);
				canvas.Write_l_(x + left, y + page_dy - barwidth);
				canvas.Write_l_(x + left + barwidth, y + page_dy - barwidth);
				canvas.Write_l_(x + left + barwidth, y + page_dy);
				remaining -= left + barwidth;
				offset += left + barwidth;
			}
			else
			{
				canvas.Write_m_(x, y + page_dy);
				canvas.Write_l_(x, y + page_dy - barwidth);
				canvas.Write_l_(x + barwidth * 2f, y + page_dy - barwidth);
				canvas.Write_l_(x + barwidth * 2f, y + page_dy);
				remaining -= barwidth * 2f;
				offset += barwidth * 2f;
			}
			canvas.Write_f();
			if (Length2.NotEqual(this.rightWidth, Length2.Zero) && this.rightStyle != BorderStyleKind.Dotted)
			{
				canvas.Write_m_(x + borderWidth, y + page_dy);
				canvas.Write_l_(x + borderWidth - right, y + page_dy - barwidth);
				canvas.Write_l_(x + borderWidth - (right + barwidth), y + page_dy - barwidth);
				canvas.Write_l_(x + borderWidth - (right + barwidth), y + page_dy);
				canvas.Write_l_(x + borderWidth, y + page_dy);
				remaining -= right + barwidth;
			}
			else
			{
				canvas.Write_m_(x + borderWidth, y + page_dy);
				canvas.Write_l_(x + borderWidth, y + page_dy - barwidth);
				canvas.Write_l_(x + borderWidth - barwidth * 2f, y + page_dy - barwidth);
				canvas.Write_l_(x + borderWidth - barwidth * 2f, y + page_dy);
				remaining -= barwidth * 2f;
			}
			canvas.Write_f();
			float count = remaining / (barwidth * 2f);
			count = (int)Math.Floor(count / 2f);
			float used = count * (barwidth * 2f);
			float gap = (remaining - used) / (count + 1f);
			float position = offset + gap;
			while (position < remaining)
			{
				canvas.Write_m_(x + position, y + page_dy - barwidth);
				canvas.Write_re(x + position, y + page_dy - barwidth, barwidth * 2f, barwidth);
				canvas.Write_f();
				position += barwidth * 2f + gap;
			}
		}

		/// <summary>
		/// Draws two strips, each a third of barwidth wide: the outer one from x to x+third and the
		/// inner one from x+2*third to x+barwidth. Their ends step in by thirds of the top and
		/// bottom widths so they meet the strips of a double top or bottom on the diagonal. A
		/// shared side contributes a zero third, so the strips run to that corner.
		/// </summary>
		private void DrawDoubleLeft(ContentCanvas canvas, float x, float y, float barwidth, float borderWidth)
		{
			float third = barwidth / 3f;
			float topThird = 0f;
			float bottomThird = 0f;
			if (!this.isBottomBorder)
			{
				bottomThird = (float)Length2.FromSingle(this.bottomWidth) / 3f;
			}
			if (!this.isTopBorder)
			{
				topThird = (float)Length2.FromSingle(this.topWidth) / 3f;
			}
			canvas.SetFillColor(this.leftColor);
			canvas.Write_m_(x, y);
			if (Length2.NotEqual(this.topWidth, Length2.Zero))
			{
				if (this.topStyle == BorderStyleKind.Dotted)
				{
					canvas.Write_l_(x + third, y);
				}
				else
				{
					canvas.Write_l_(x + third, y + topThird);
				}
			}
			else
			{
				canvas.Write_l_(x + third, y);
			}
			if (Length2.NotEqual(this.bottomWidth, Length2.Zero))
			{
				if (this.bottomStyle == BorderStyleKind.Dotted)
				{
					canvas.Write_l_(x + third, y + borderWidth);
				}
				else if (this.isBottomBorder)
				{
					canvas.Write_l_(x + third, y + borderWidth);
				}
				else
				{
					canvas.Write_l_(x + third, y + borderWidth - bottomThird);
				}
			}
			else
			{
				canvas.Write_l_(x + third, y + borderWidth);
			}
			canvas.Write_l_(x, y + borderWidth);
			canvas.Write_f();
			// Worked example with barwidth 6, top and bottom widths 6 (not shared) and side length
			// 50; the third is 2. The outer strip is (x,y),(x+2,y+2),(x+2,y+48),(x,y+50). The
			// inner strip is (x+4,y+4),(x+6,y+6),(x+6,y+44),(x+4,y+46).
			canvas.Write_m_(x + third * 2f, y + topThird * 2f);
			if (Length2.NotEqual(this.topWidth, Length2.Zero))
			{
				if (this.topStyle == BorderStyleKind.Dotted)
				{
					canvas.Write_l_(x + third * 2f, y);
					canvas.Write_l_(x + third * 3f, y);
				}
				else
				{
					canvas.Write_l_(x + third * 3f, y + topThird * 3f);
				}
			}
			else
			{
				canvas.Write_l_(x + third * 3f, y + topThird * 2f);
			}
			if (Length2.NotEqual(this.bottomWidth, Length2.Zero))
			{
				if (this.bottomStyle == BorderStyleKind.Dotted)
				{
					canvas.Write_l_(x + third * 3f, y + borderWidth);
				}
				else
				{
					borderWidth -= bottomThird * 2f;
					canvas.Write_l_(x + third * 3f, y + borderWidth - bottomThird);
				}
			}
			else
			{
				canvas.Write_l_(x + third * 3f, y + borderWidth);
			}
			canvas.Write_l_(x + third * 2f, y + borderWidth);
			canvas.Write_f();
		}

		/// <summary>
		/// Mirrors DrawDoubleLeft against the right edge, with borderWidth as the box width and
		/// page_dy as the side length. The outer strip's top end is always square at y.
		/// </summary>
		private void DrawDoubleRight(ContentCanvas canvas, float x, float y, float barwidth, float borderWidth, float page_dy)
		{
			float third = barwidth / 3f;
			float topThird = 0f;
			float bottomThird = 0f;
			if (!this.isBottomBorder)
			{
				bottomThird = (float)Length2.FromSingle(this.bottomWidth) / 3f;
			}
			if (!this.isTopBorder)
			{
				topThird = (float)Length2.FromSingle(this.topWidth) / 3f;
			}
			canvas.SetFillColor(this.rightColor);
			canvas.Write_m_(x + borderWidth, y);
			if (Length2.NotEqual(this.topWidth, Length2.Zero))
			{
				canvas.Write_l_(x + borderWidth - third, y);
			}
			else
			{
				canvas.Write_l_(x + borderWidth - third, y);
			}
			if (Length2.NotEqual(this.bottomWidth, Length2.Zero))
			{
				if (this.bottomStyle == BorderStyleKind.Dotted)
				{
					canvas.Write_l_(x + borderWidth - third, y + page_dy);
				}
				else
				{
					canvas.Write_l_(x + borderWidth - third, y + page_dy - bottomThird);
				}
			}
			else
			{
				canvas.Write_l_(x + borderWidth - third, y + page_dy);
			}
			canvas.Write_l_(x + borderWidth, y + page_dy);
			canvas.Write_f();
			if (this.topStyle == BorderStyleKind.Dotted)
			{
				canvas.Write_m_(x + borderWidth - barwidth + third, y);
			}
			else
			{
				canvas.Write_m_(x + borderWidth - barwidth + third, y + topThird * 2f);
			}
			if (Length2.NotEqual(this.topWidth, Length2.Zero))
			{
				if (this.topStyle == BorderStyleKind.Dotted)
				{
					canvas.Write_l_(x + borderWidth - barwidth, y);
				}
				else
				{
					canvas.Write_l_(x + borderWidth - barwidth, y + topThird * 3f);
				}
			}
			else
			{
				canvas.Write_l_(x + borderWidth - barwidth, y);
			}
			if (Length2.NotEqual(this.bottomWidth, Length2.Zero))
			{
				if (this.bottomStyle == BorderStyleKind.Dotted)
				{
					canvas.Write_l_(x + borderWidth - barwidth, y + page_dy);
				}
				else
				{
					page_dy -= bottomThird * 2f;
					canvas.Write_l_(x + borderWidth - barwidth, y + page_dy - bottomThird);
				}
			}
			else
			{
				canvas.Write_l_(x + borderWidth - barwidth, y + page_dy);
			}
			canvas.Write_l_(x + borderWidth - barwidth + third, y + page_dy);
			canvas.Write_f();
		}

		/// <summary>
		/// Draws the two bottom strips. A dotted neighbour's third is set to zero so the strips end
		/// square at that corner instead of slanting.
		/// </summary>
		private void DrawDoubleBottom(ContentCanvas canvas, float x, float y, float barwidth, float page_dx, float borderWidth)
		{
			float third = barwidth / 3f;
			float leftThird = (float)Length2.FromSingle(this.leftWidth) / 3f;
			float rightThird = (float)Length2.FromSingle(this.rightWidth) / 3f;
			canvas.SetFillColor(this.bottomColor);
			canvas.Write_m_(x, y + borderWidth);
			if (this.leftStyle == BorderStyleKind.Dotted)
			{
				leftThird = 0f;
			}
			if (this.rightStyle == BorderStyleKind.Dotted)
			{
				rightThird = 0f;
			}
			if (Length2.NotEqual(this.leftWidth, Length2.Zero))
			{
				canvas.Write_l_(x + leftThird, y + borderWidth - third);
			}
			else
			{
				canvas.Write_l_(x, y + borderWidth - third);
			}
			canvas.Write_l_(x + page_dx - rightThird, y + borderWidth - third);
			canvas.Write_l_(x + page_dx, y + borderWidth);
			canvas.Write_f();
			// Worked example with barwidth 6, left and right widths 6, box width 100 and height
			// 50; the third is 2. The outer strip is (x,y+50),(x+2,y+48),(x+98,y+48),(x+100,y+50).
			// The inner strip is (x+4,y+46),(x+6,y+44),(x+94,y+44),(x+96,y+46).
			canvas.Write_m_(x + leftThird * 2f, y + borderWidth - barwidth + third);
			if (Length2.NotEqual(this.leftWidth, Length2.Zero))
			{
				canvas.Write_l_(x + leftThird * 3f, y + borderWidth - barwidth);
			}
			else
			{
				canvas.Write_l_(x, y + borderWidth - barwidth);
			}
			if (Length2.NotEqual(this.rightWidth, Length2.Zero))
			{
				page_dx -= rightThird * 2f;
				canvas.Write_l_(x + page_dx - rightThird, y + borderWidth - barwidth);
			}
			else
			{
				canvas.Write_l_(x + page_dx, y + borderWidth - barwidth);
			}
			canvas.Write_l_(x + page_dx, y + borderWidth - barwidth + third);
			canvas.Write_f();
		}

		/// <summary>
		/// Draws the two top strips with the same layout as DrawDoubleBottom: the outer strip spans
		/// y to y+third and the inner one y+2*third to y+barwidth. Dotted neighbours end the strips
		/// square.
		/// </summary>
		private void DrawDoubleTop(ContentCanvas canvas, float x, float y, float barwidth, float pageWidth)
		{
			float rightThird = (float)Length2.FromSingle(this.rightWidth) / 3f;
			float third = barwidth / 3f;
			float leftThird = (float)Length2.FromSingle(this.leftWidth) / 3f;
			canvas.SetFillColor(this.topColor);
			canvas.Write_m_(x, y);
			if (this.leftStyle == BorderStyleKind.Dotted)
			{
				leftThird = 0f;
			}
			if (this.rightStyle == BorderStyleKind.Dotted)
			{
				rightThird = 0f;
			}
			if (Length2.NotEqual(this.leftWidth, Length2.Zero))
			{
				canvas.Write_l_(x + leftThird - 1f, y + third);
			}
			else
			{
				canvas.Write_l_(x, y + third);
			}
			if (Length2.NotEqual(this.rightWidth, Length2.Zero))
			{
				canvas.Write_l_(x + pageWidth - rightThird + 1.2f, y + third);
			}
			else
			{
				canvas.Write_l_(x + pageWidth, y + third);
			}
			canvas.Write_l_(x + pageWidth, y);
			canvas.Write_f();
			canvas.Write_m_(x + leftThird * 2f, y + third * 2f);
			if (Length2.NotEqual(this.leftWidth, Length2.Zero))
			{
				canvas.Write_l_(x + leftThird * 3f, y + third * 3f);
			}
			else
			{
				canvas.Write_l_(x, y + third * 3f);
			}
			if (Length2.NotEqual(this.rightWidth, Length2.Zero))
			{
				pageWidth -= rightThird * 2f;
				canvas.Write_l_(x + pageWidth - rightThird, y + third * 3f);
			}
			else
			{
				canvas.Write_l_(x + pageWidth, y + third * 3f);
			}
			canvas.Write_l_(x + pageWidth, y + third * 2f);
			canvas.Write_f();
		}

		/// <summary>
		/// Fills one polygon for the top band, with thickness barwidth across a box of width
		/// borderWidth. Its ends follow the left and right widths so the band meets the side bands
		/// on their diagonals.
		/// </summary>
		private void DrawTopEdge(ContentCanvas canvas, float x, float y, float barwidth, float borderWidth, BorderStyleKind type)
		{
			float left = (float)Length2.FromSingle(this.leftWidth);
			float right = (float)Length2.FromSingle(this.rightWidth);
			float top = (float)Length2.FromSingle(this.topWidth);
			// Solid, or isInset true, gives the plain top colour. Otherwise the band is shaded,
			// except that the GrayColor.Black instance gets LightGrey.
			if (this.topStyle == BorderStyleKind.Solid || this.isInset)
			{
				canvas.SetFillColor(this.topColor);
			}
			else if (!object.ReferenceEquals(this.topColor, GrayColor.Black))
			{
				this.SetShadedFillColor(canvas, this.topColor, type);
			}
			else
			{
				canvas.SetFillColor(GrayColor.LightGrey);
			}
			if (Length2.NotEqual(this.leftWidth, Length2.Zero) && this.leftStyle != BorderStyleKind.None)
			{
				// With equal left and top widths, the left end is a 45-degree mitre to
				// (x+barwidth, y+barwidth).
				if (Length2.Equal(this.leftWidth, this.topWidth))
				{
					if (!this.topFlag)
					{
						// On the first groove or ridge pass, the band moves down by barwidth and
						// in from the left, and it shortens so that it stops inside the right
						// band. Setting topFlag stops the second pass from doing this again.
						if (this.topStyle == BorderStyleKind.Groove || this.topStyle == BorderStyleKind.Ridge)
						{
							if (this.leftStyle == BorderStyleKind.Dotted)
							{
								y += barwidth;
								if (this.rightStyle != BorderStyleKind.Dotted)
								{
									if (Length2.NotEqual(this.topWidth, Length2.Zero) && right != 0f)
									{
										borderWidth -= right / 2f;
									}
									else
									{
										borderWidth -= barwidth;
									}
								}
								this.topFlag = true;
							}
							else
							{
								y += barwidth;
								x += barwidth;
								if (Length2.NotEqual(this.topWidth, Length2.Zero) && right != 0f)
								{
									if (this.rightStyle == BorderStyleKind.Dotted)
									{
										borderWidth -= left / 2f;
									}
									else
									{
										borderWidth -= left;
									}
								}
								else
								{
									borderWidth -= barwidth;
								}
								this.topFlag = true;
							}
						}
					}
					if (this.leftStyle == BorderStyleKind.Dotted || this.rightStyle == BorderStyleKind.Dotted)
					{
						canvas.Write_m_(x, y);
						if (this.leftStyle == BorderStyleKind.Double)
						{
							canvas.Write_l_(x + barwidth, y + barwidth);
						}
						else
						{
							canvas.Write_l_(x, y + barwidth);
						}
						if (Length2.NotEqual(this.rightWidth, Length2.Zero))
						{
							if (this.topStyle == BorderStyleKind.Groove || this.topStyle == BorderStyleKind.Ridge)
							{
								if (this.rightStyle == BorderStyleKind.Dotted)
								{
									canvas.Write_l_(x + borderWidth, y + barwidth);
								}
								else
								{
									canvas.Write_l_(x + borderWidth - right / 2f, y + barwidth);
								}
							}
							else if (this.rightStyle == BorderStyleKind.Dotted)
							{
								canvas.Write_l_(x + borderWidth, y + barwidth);
							}
							else
							{
								canvas.Write_l_(x + borderWidth - right, y + barwidth);
							}
						}
						else
						{
							canvas.Write_l_(x + borderWidth, y + barwidth);
						}
					}
					else
					{
						canvas.Write_m_(x, y);
						canvas.Write_l_(x + barwidth, y + barwidth);
						if (Length2.NotEqual(this.rightWidth, Length2.Zero))
						{
							if (this.topStyle == BorderStyleKind.Groove || this.topStyle == BorderStyleKind.Ridge)
							{
								canvas.Write_l_(x + borderWidth - right / 2f, y + barwidth);
							}
							else
							{
								canvas.Write_l_(x + borderWidth - right, y + barwidth);
							}
						}
						else
						{
							canvas.Write_l_(x + borderWidth, y + barwidth);
						}
					}
				}
				else
				{
					if (!this.topFlag)
					{
						if (this.topStyle == BorderStyleKind.Groove || this.topStyle == BorderStyleKind.Ridge)
						{
							x += left / 2f;
							y += top / 2f;
							if (Length2.NotEqual(this.rightWidth, Length2.Zero))
							{
								borderWidth -= left / 2f + right / 2f;
							}
							else
							{
								borderWidth -= left / 2f;
							}
							this.topFlag = true;
						}
					}
					// With unequal widths the mitre goes to (x+left, y+top). For example, a solid
					// top 2 with left 4, right 4 and width 100 gives
					// (x,y),(x+4,y+2),(x+96,y+2),(x+100,y), a trapezoid.
					canvas.Write_m_(x, y);
					if (this.topStyle == BorderStyleKind.Groove || this.topStyle == BorderStyleKind.Ridge)
					{
						canvas.Write_l_(x + left / 2f, y + top / 2f);
					}
					else
					{
						canvas.Write_l_(x + left, y + top);
					}
					if (Length2.NotEqual(this.rightWidth, Length2.Zero) && this.rightStyle != BorderStyleKind.None)
					{
						if (this.topStyle == BorderStyleKind.Groove || this.topStyle == BorderStyleKind.Ridge)
						{
							canvas.Write_l_(x + borderWidth - right / 2f, y + top / 2f);
						}
						else if (this.rightStyle == BorderStyleKind.Dotted)
						{
							canvas.Write_l_(x + borderWidth, y + top);
						}
						else
						{
							canvas.Write_l_(x + borderWidth - right, y + top);
						}
					}
					else
					{
						canvas.Write_l_(x + borderWidth, y + top / 2f);
					}
				}
				// Every branch with a left width closes the path back to the top-right corner
				// before the fill.
				canvas.Write_l_(x + borderWidth, y);
			}
			else if (Length2.NotEqual(this.rightWidth, Length2.Zero) && this.rightStyle != BorderStyleKind.None)
			{
				// There is a right width but no drawn left width, so the left end is square and
				// only the right end slants.
				if (Length2.Equal(this.topWidth, this.rightWidth))
				{
					if (!this.topFlag)
					{
						if (this.topStyle == BorderStyleKind.Groove || this.topStyle == BorderStyleKind.Ridge)
						{
							y += barwidth;
							borderWidth -= right / 2f;
							this.topFlag = true;
						}
					}
					if (this.leftStyle == BorderStyleKind.Dotted || this.rightStyle == BorderStyleKind.Dotted)
					{
						canvas.Write_m_(x, y);
						canvas.Write_l_(x + borderWidth, y);
						canvas.Write_l_(x + borderWidth, y + barwidth);
						canvas.Write_l_(x, y + barwidth);
					}
					else
					{
						canvas.Write_m_(x, y);
						canvas.Write_l_(x + borderWidth, y);
						canvas.Write_l_(x + borderWidth - barwidth, y + barwidth);
						canvas.Write_l_(x, y + barwidth);
					}
				}
				else
				{
					if (this.topStyle == BorderStyleKind.Groove || this.topStyle == BorderStyleKind.Ridge)
					{
						top /= 2f;
						right /= 2f;
						if (!this.topFlag)
						{
							y += top;
							borderWidth -= right;
							this.topFlag = true;
						}
					}
					canvas.Write_m_(x, y);
					canvas.Write_l_(x + borderWidth, y);
					canvas.Write_l_(x + borderWidth - right, y + top);
					canvas.Write_l_(x, y + top);
				}
			}
			else
			{
				// With neither side width, the band is a full-width rectangle. On the first groove
				// or ridge pass it moves down by barwidth.
				if (!this.topFlag && (this.topStyle == BorderStyleKind.Groove || this.topStyle == BorderStyleKind.Ridge))
				{
					y += barwidth;
					this.topFlag = true;
				}
				canvas.Write_m_(x, y);
				canvas.Write_l_(x + borderWidth, y);
				canvas.Write_l_(x + borderWidth, y + barwidth);
				canvas.Write_l_(x, y + barwidth);
			}
			canvas.Write_f();
		}

		/// <summary>
		/// Fills the bottom band, with thickness barwidth across width borderWidth, against
		/// y+page_dy.
		/// </summary>
		private void DrawBottomEdge(ContentCanvas canvas, float x, float y, float barwidth, float borderWidth, float page_dy, BorderStyleKind type)
		{
			float left = (float)Length2.FromSingle(this.leftWidth);
			float right = (float)Length2.FromSingle(this.rightWidth);
			float depth = barwidth;
			// Dotted neighbours count as zero width, so the bottom band runs square into dotted
			// sides.
			if (this.leftStyle == BorderStyleKind.Dotted)
			{
				left = 0f;
			}
			if (this.rightStyle == BorderStyleKind.Dotted)
			{
				right = 0f;
			}
			if (this.isInset)
			{
				if (!object.ReferenceEquals(this.bottomColor, GrayColor.Black))
				{
					this.SetShadedFillColor(canvas, this.bottomColor, type);
				}
				else
				{
					canvas.SetFillColor(GrayColor.LightGrey);
				}
			}
			else
			{
				canvas.SetFillColor(this.bottomColor);
			}
			// Worked example with a solid bottom, left and right widths 4, barwidth 2, width 100
			// and height 50: the path is (x,y+50),(x+100,y+50),(x+96,y+48),(x+4,y+48).
			if (Length2.NotEqual(this.leftWidth, Length2.Zero) && Length2.NotEqual(this.rightWidth, Length2.Zero))
			{
				if (!this.bottomFlag)
				{
					if (this.bottomStyle == BorderStyleKind.Groove || this.bottomStyle == BorderStyleKind.Ridge)
					{
						x += left / 2f;
						borderWidth -= left / 2f + right / 2f;
					}
					this.bottomFlag = true;
				}
				canvas.Write_m_(x, y + page_dy);
				canvas.Write_l_(x + borderWidth, y + page_dy);
				if (this.bottomStyle == BorderStyleKind.Groove || this.bottomStyle == BorderStyleKind.Ridge)
				{
					canvas.Write_l_(x + borderWidth - right / 2f, y + page_dy - barwidth);
					canvas.Write_l_(x + left / 2f, y + page_dy - barwidth);
				}
				else if (this.leftStyle == BorderStyleKind.Dotted)
				{
					canvas.Write_l_(x + borderWidth - right, y + page_dy - barwidth);
					canvas.Write_l_(x, y + page_dy - barwidth);
				}
				else
				{
					canvas.Write_l_(x + borderWidth - right, y + page_dy - barwidth);
					canvas.Write_l_(x + left, y + page_dy - barwidth);
				}
			}
			else if (Length2.NotEqual(this.rightWidth, Length2.Zero))
			{
				if (Length2.Equal(this.bottomWidth, this.rightWidth))
				{
					if (!this.bottomFlag)
					{
						if (this.bottomStyle == BorderStyleKind.Groove || this.bottomStyle == BorderStyleKind.Ridge)
						{
							borderWidth -= barwidth;
						}
						this.bottomFlag = true;
					}
					canvas.Write_m_(x, y + page_dy);
					if (Length2.NotEqual(this.leftWidth, Length2.Zero))
					{
						if (this.bottomStyle == BorderStyleKind.Groove || this.bottomStyle == BorderStyleKind.Ridge)
						{
							canvas.Write_l_(x + left / 2f, y + page_dy - barwidth);
						}
						else
						{
							canvas.Write_l_(x + left, y + page_dy - barwidth);
						}
					}
					else
					{
						canvas.Write_l_(x, y + page_dy - barwidth);
					}
					canvas.Write_l_(x + borderWidth - barwidth, y + page_dy - barwidth);
					canvas.Write_l_(x + borderWidth, y + page_dy);
					canvas.Write_l_(x, y + page_dy);
				}
				else
				{
					if (this.bottomStyle == BorderStyleKind.Groove || this.bottomStyle == BorderStyleKind.Ridge)
					{
						right /= 2f;
						if (!this.bottomFlag)
						{
							borderWidth -= right;
							this.bottomFlag = true;
						}
					}
					canvas.Write_m_(x, y + page_dy);
					canvas.Write_l_(x + borderWidth, y + page_dy);
					canvas.Write_l_(x + borderWidth - right, y + page_dy - depth);
					if (Length2.NotEqual(this.leftWidth, Length2.Zero))
					{
						if (this.bottomStyle == BorderStyleKind.Groove || this.bottomStyle == BorderStyleKind.Ridge)
						{
							canvas.Write_l_(x + left / 2f, y + page_dy - depth);
						}
						else
						{
							canvas.Write_l_(x + left, y + page_dy - depth);
						}
					}
					else
					{
						canvas.Write_l_(x, y + page_dy - depth);
					}
				}
			}
			else if (Length2.NotEqual(this.leftWidth, Length2.Zero))
			{
				// With only a left width, the left end slants 45 degrees when the bottom and left
				// widths match; otherwise it steps to the left width.
				if (this.bottomStyle == BorderStyleKind.Groove || this.bottomStyle == BorderStyleKind.Ridge)
				{
					left /= 2f;
					if (!this.bottomFlag)
					{
						x += barwidth;
						borderWidth -= barwidth;
						this.bottomFlag = true;
					}
				}
				canvas.Write_m_(x, y + page_dy);
				if (Length2.Equal(this.bottomWidth, this.leftWidth))
				{
					canvas.Write_l_(x + barwidth, y + page_dy - barwidth);
					canvas.Write_l_(x + borderWidth, y + page_dy - barwidth);
					canvas.Write_l_(x + borderWidth, y + page_dy);
				}
				else
				{
					canvas.Write_l_(x + borderWidth, y + page_dy);
					canvas.Write_l_(x + borderWidth, y + page_dy - depth);
					canvas.Write_l_(x + left, y + page_dy - depth);
				}
			}
			else
			{
				canvas.Write_m_(x, y + page_dy - barwidth);
				canvas.Write_l_(x + borderWidth, y + page_dy - barwidth);
				canvas.Write_l_(x + borderWidth, y + page_dy);
				canvas.Write_l_(x, y + page_dy);
			}
			canvas.Write_f();
		}

		/// <summary>
		/// Fills the left band. Here height is the band's thickness and page_dx the side length.
		/// </summary>
		private void DrawLeftEdge(ContentCanvas canvas, float x, float y, float height, float page_dx, BorderStyleKind type)
		{
			float bottom = (float)Length2.FromSingle(this.bottomWidth);
			float top = (float)Length2.FromSingle(this.topWidth);
			// A dotted top or bottom sets the bottom inset to zero, so the band runs to the bottom
			// end.
			if (this.topStyle == BorderStyleKind.Dotted || this.bottomStyle == BorderStyleKind.Dotted)
			{
				bottom = 0f;
			}
			if (this.leftStyle == BorderStyleKind.Solid || this.isInset)
			{
				canvas.SetFillColor(this.leftColor);
			}
			else if (!object.ReferenceEquals(this.leftColor, GrayColor.Black))
			{
				this.SetShadedFillColor(canvas, this.leftColor, type);
			}
			else
			{
				canvas.SetFillColor(GrayColor.LightGrey);
			}
			if (Length2.NotEqual(this.bottomWidth, Length2.Zero) && this.bottomStyle != BorderStyleKind.None && (this.leftStyle == BorderStyleKind.Groove || this.leftStyle == BorderStyleKind.Ridge))
			{
				bottom /= 2f;
			}
			// Worked example with a solid left of 4, top and bottom widths 2 (not shared) and side
			// length 50: topInset is 2, and the path is (x,y),(x+4,y+2),(x+4,y+48),(x,y+50).
			if (Length2.NotEqual(this.topWidth, Length2.Zero) && this.topStyle != BorderStyleKind.None)
			{
				float topInset = 0f;
				if (this.leftStyle == BorderStyleKind.Groove || this.leftStyle == BorderStyleKind.Ridge)
				{
					// The first groove or ridge pass moves right by height and shortens by the
					// bottom inset. When the top is neither dotted nor shared, it also moves down
					// by topInset.
					if (!this.leftFlag)
					{
						x += height;
						page_dx -= bottom;
						this.leftFlag = true;
						if (Length2.Equal(this.leftWidth, this.topWidth))
						{
							topInset = height;
						}
						else
						{
							topInset = top / 2f;
						}
						if (this.topStyle != BorderStyleKind.Dotted && !this.isTopBorder)
						{
							y += topInset;
							if (!this.isBottomBorder || bottom == 0f)
							{
								page_dx -= topInset;
							}
						}
						if (this.isTopBorder && this.isBottomBorder && bottom != 0f)
						{
							page_dx += topInset;
						}
						if (!this.isBottomBorder && this.topStyle == BorderStyleKind.Dotted && this.bottomStyle == BorderStyleKind.Double)
						{
							page_dx -= height;
						}
					}
					else if (Length2.Equal(this.leftWidth, this.topWidth))
					{
						topInset = height;
					}
					else
					{
						topInset = top / 2f;
					}
				}
				else
				{
					topInset = top;
				}
				if (this.topStyle == BorderStyleKind.Dotted)
				{
					canvas.Write_m_(x, y);
					canvas.Write_l_(x + height, y);
					if (this.isBottomBorder || this.bottomStyle == BorderStyleKind.Dotted || this.bottomStyle == BorderStyleKind.Solid)
					{
						canvas.Write_l_(x + height, y + page_dx);
					}
					else
					{
						canvas.Write_l_(x + height, y + page_dx - height);
					}
					canvas.Write_l_(x, y + page_dx);
				}
				else
				{
					canvas.Write_m_(x, y);
					if (this.isTopBorder)
					{
						canvas.Write_l_(x + height, y);
					}
					else
					{
						canvas.Write_l_(x + height, y + topInset);
					}
					if (this.isBottomBorder)
					{
						canvas.Write_l_(x + height, y + page_dx);
					}
					else
					{
						canvas.Write_l_(x + height, y + page_dx - bottom);
					}
					canvas.Write_l_(x, y + page_dx);
				}
			}
			else
			{
				// With no drawn top width, the band starts square at y. Its bottom end steps up by
				// the bottom width, or by height when the bottom and left widths match, unless the
				// bottom is shared.
				float bottomInset = 0f;
				if (Length2.NotEqual(this.bottomWidth, Length2.Zero) && this.bottomStyle != BorderStyleKind.None)
				{
					if (Length2.Equal(this.leftWidth, this.bottomWidth))
					{
						if (this.leftStyle == BorderStyleKind.Groove || this.leftStyle == BorderStyleKind.Ridge)
						{
							if (!this.leftFlag)
							{
								x += height;
								this.leftFlag = true;
							}
						}
						bottomInset = height;
					}
					else
					{
						if (this.leftStyle == BorderStyleKind.Groove || this.leftStyle == BorderStyleKind.Ridge)
						{
							if (!this.flag)
							{
								x += height;
								this.flag = true;
							}
						}
						bottomInset = bottom;
					}
				}
				else if (!this.leftFlag)
				{
					if (this.leftStyle == BorderStyleKind.Groove || this.leftStyle == BorderStyleKind.Ridge)
					{
						x += height;
						this.leftFlag = true;
					}
				}
				canvas.Write_m_(x, y);
				canvas.Write_l_(x, y + page_dx);
				if (this.isBottomBorder)
				{
					canvas.Write_l_(x + height, y + page_dx);
				}
				else
				{
					canvas.Write_l_(x + height, y + page_dx - bottomInset);
				}
				canvas.Write_l_(x + height, y);
			}
			canvas.Write_f();
		}

		/// <summary>
		/// Fills the right band. Here height is its thickness, page_dx the box width and page_dy
		/// the side length. inner starts as the right width and becomes height for groove and
		/// ridge; it sets the slant at the bottom end when the widths differ.
		/// </summary>
		private void DrawRightEdge(ContentCanvas canvas, float x, float y, float height, float page_dx, float page_dy, BorderStyleKind type)
		{
			float top = (float)Length2.FromSingle(this.topWidth);
			float bottom = (float)Length2.FromSingle(this.bottomWidth);
			float inner = (float)Length2.FromSingle(this.rightWidth);
			if (this.topStyle == BorderStyleKind.Dotted || this.bottomStyle == BorderStyleKind.Dotted)
			{
				bottom = 0f;
			}
			if (this.isInset)
			{
				if (!object.ReferenceEquals(this.rightColor, GrayColor.Black))
				{
					this.SetShadedFillColor(canvas, this.rightColor, type);
				}
				else
				{
					canvas.SetFillColor(GrayColor.LightGrey);
				}
			}
			else
			{
				canvas.SetFillColor(this.rightColor);
			}
			if (Length2.NotEqual(this.topWidth, Length2.Zero) && (this.rightStyle == BorderStyleKind.Groove || this.rightStyle == BorderStyleKind.Ridge))
			{
				top /= 2f;
			}
			if (Length2.NotEqual(this.bottomWidth, Length2.Zero))
			{
				if (Length2.Equal(this.rightWidth, this.bottomWidth))
				{
					if (!this.rightFlag)
					{
						if (this.rightStyle == BorderStyleKind.Groove || this.rightStyle == BorderStyleKind.Ridge)
						{
							x += height;
							if (Length2.NotEqual(this.topWidth, Length2.Zero))
							{
								if (this.topStyle != BorderStyleKind.Dotted)
								{
									if (this.isBottomBorder)
									{
										if (this.isBottomBorder && !this.isTopBorder)
										{
											y += top;
											page_dy -= top;
										}
									}
									else
									{
										if (!this.isTopBorder)
										{
											y += top;
										}
										if (this.isTopBorder)
										{
											page_dy -= bottom / 2f;
										}
										else
										{
											page_dy -= top + bottom / 2f;
										}
									}
								}
								if (!this.isBottomBorder && this.topStyle == BorderStyleKind.Dotted && this.bottomStyle == BorderStyleKind.Double)
								{
									page_dy -= height;
								}
							}
							else
							{
								page_dy -= height;
							}
							this.rightFlag = true;
						}
					}
					if (this.topStyle == BorderStyleKind.Dotted)
					{
						canvas.Write_m_(x + page_dx, y);
						canvas.Write_l_(x + page_dx - height, y);
						if (this.isBottomBorder || this.bottomStyle == BorderStyleKind.Dotted || this.bottomStyle == BorderStyleKind.Solid)
						{
							canvas.Write_l_(x + page_dx - height, y + page_dy);
						}
						else
						{
							canvas.Write_l_(x + page_dx - height, y + page_dy - height);
						}
						canvas.Write_l_(x + page_dx, y + page_dy);
					}
					else
					{
						canvas.Write_m_(x + page_dx, y);
						canvas.Write_l_(x + page_dx, y + page_dy);
						if (this.topStyle == BorderStyleKind.Dotted || this.bottomStyle == BorderStyleKind.Dotted)
						{
							canvas.Write_l_(x + page_dx - height, y + page_dy);
						}
						else if (this.isBottomBorder)
						{
							canvas.Write_l_(x + page_dx - height, y + page_dy);
						}
						else
						{
							canvas.Write_l_(x + page_dx - height, y + page_dy - height);
						}
						if (this.topStyle == BorderStyleKind.Double || this.bottomStyle == BorderStyleKind.Double || this.topStyle == BorderStyleKind.Dotted || this.bottomStyle == BorderStyleKind.Dotted)
						{
							if (this.isTopBorder)
							{
								canvas.Write_l_(x + page_dx - height, y);
							}
							else
							{
								canvas.Write_l_(x + page_dx - height, y + height);
							}
						}
						else
						{
							canvas.Write_l_(x + page_dx - height, y);
						}
					}
				}
				else
				{
					if (this.rightStyle == BorderStyleKind.Groove || this.rightStyle == BorderStyleKind.Ridge)
					{
						bottom /= 2f;
						inner = height;
						if (!this.rightFlag)
						{
							x += height;
							if (Length2.NotEqual(this.topWidth, Length2.Zero))
							{
								y += top / 2f;
								page_dy -= top + bottom;
							}
							else
							{
								page_dy -= bottom;
							}
							this.rightFlag = true;
						}
					}
					// Worked example with a solid right of 4, top and bottom widths 2, width 100
					// and height 50: the path is (x+100,y),(x+100,y+50),(x+96,y+48),(x+96,y+2).
					canvas.Write_m_(x + page_dx, y);
					canvas.Write_l_(x + page_dx, y + page_dy);
					canvas.Write_l_(x + page_dx - inner, y + page_dy - bottom);
					if (Length2.NotEqual(this.topWidth, Length2.Zero))
					{
						if (this.rightStyle == BorderStyleKind.Groove || this.rightStyle == BorderStyleKind.Ridge)
						{
							canvas.Write_l_(x + page_dx - height, y + top / 2f);
						}
						else
						{
							canvas.Write_l_(x + page_dx - height, y + top);
						}
					}
					else
					{
						canvas.Write_l_(x + page_dx - inner, y);
					}
				}
			}
			else if (Length2.NotEqual(this.topWidth, Length2.Zero) && this.topStyle != BorderStyleKind.None)
			{
				float topInset = 0f;
				if (Length2.Equal(this.topWidth, this.rightWidth))
				{
					if (this.rightStyle == BorderStyleKind.Groove || this.rightStyle == BorderStyleKind.Ridge)
					{
						if (!this.rightFlag)
						{
							x += height;
							if (!this.isTopBorder)
							{
								y += height;
								page_dy -= height;
							}
							this.rightFlag = true;
						}
					}
					topInset = height;
				}
				else
				{
					if (this.rightStyle == BorderStyleKind.Groove || this.rightStyle == BorderStyleKind.Ridge)
					{
						if (!this.rightFlag)
						{
							y += top;
							x += height;
							page_dy -= top;
							this.rightFlag = true;
						}
					}
					topInset = top;
				}
				// With a top width but no bottom width, a dotted top or bottom gives a plain
				// rectangle. Otherwise the top end steps down by topInset unless the top is
				// shared.
				if (this.topStyle == BorderStyleKind.Dotted || this.bottomStyle == BorderStyleKind.Dotted)
				{
					canvas.Write_m_(x + page_dx, y);
					canvas.Write_l_(x + page_dx - height, y);
					canvas.Write_l_(x + page_dx - height, y + page_dy);
					canvas.Write_l_(x + page_dx, y + page_dy);
				}
				else
				{
					canvas.Write_m_(x + page_dx, y);
					if (this.isTopBorder)
					{
						canvas.Write_l_(x + page_dx - height, y);
					}
					else
					{
						canvas.Write_l_(x + page_dx - height, y + topInset);
					}
					canvas.Write_l_(x + page_dx - height, y + page_dy);
					canvas.Write_l_(x + page_dx, y + page_dy);
				}
			}
			else
			{
				// With neither a top nor a bottom width, the band is a plain rectangle; the first
				// groove or ridge pass moves it right by height.
				if (!this.rightFlag)
				{
					if (this.rightStyle == BorderStyleKind.Groove || this.rightStyle == BorderStyleKind.Ridge)
					{
						x += height;
						this.rightFlag = true;
					}
				}
				canvas.Write_m_(x + page_dx - height, y);
				canvas.Write_l_(x + page_dx, y);
				canvas.Write_l_(x + page_dx, y + page_dy);
				canvas.Write_l_(x + page_dx - height, y + page_dy);
			}
			canvas.Write_f();
		}

		/// <summary>
		/// Sets the stroke width and dash pattern used by the stroked paths. Double strokes at a
		/// third of the width, matching the thirds used by the double routines.
		/// </summary>
		private void ApplyLineStyle(ContentCanvas canvas, BorderStyleKind type, float width)
		{
			if (type == BorderStyleKind.Double)
			{
				width /= 3f;
			}
			canvas.SetLineWidth(width);
			switch (type)
			{
			case BorderStyleKind.Inset:
			case BorderStyleKind.Groove:
			case BorderStyleKind.Outset:
			case BorderStyleKind.Ridge:
			case BorderStyleKind.Solid:
			case BorderStyleKind.Double:
				canvas.SetLineStyle(DashPattern.Solid);
				return;
			case BorderStyleKind.Dashed:
			{
				float[] pattern = new float[2];
				// The dash is on for 2*(round(width)+1) and off for three quarters of that: width
				// 2 gives 6 on and 4.5 off. Math.Round rounds halves to even, so 2.5 also gives 6.
				pattern[0] = 2f * ((int)Math.Round((double)width) + 1);
				pattern[1] = pattern[0] * 3f / 4f;
				canvas.SetLineStyle(new DashPattern(pattern));
				return;
			}
			case BorderStyleKind.Dotted:
				canvas.SetLineStyle(DashPattern.Dots);
				return;
			// Other styles, such as None and Hidden, change only the line width and keep the dash
			// pattern already set on the canvas.
			default:
				return;
			}
		}

		/// <summary>
		/// Darkens an RgbColor to give the shadow side of a bevel. A colour of any other Color2
		/// type writes nothing, so the fill colour set earlier stays in force.
		/// </summary>
		private void SetShadedFillColor(ContentCanvas canvas, Color2 color, BorderStyleKind type)
		{
			if (color is RgbColor)
			{
				RgbColor rgbColor = (RgbColor)color;
				float red = rgbColor.R;
				float green = rgbColor.G;
				float blue = rgbColor.B;
				// Solid does not darken: it fills with bottomColor whatever colour was passed.
				if (type == BorderStyleKind.Solid)
				{
					canvas.SetFillColor(this.bottomColor);
					return;
				}
				// A grey, with all three components equal, that is darker than 0.33 goes straight
				// to black.
				if (red - green == 0f && green - blue == 0f && green - red == 0f && (double)red < 0.33)
				{
					red = 0f;
					green = 0f;
					blue = 0f;
					rgbColor = new RgbColor(red, green, blue);
					canvas.Write_rg_(rgbColor);
					return;
				}
				if (red - green >= 0f || green - blue >= 0f || green - red >= 0f)
				{
					float max = this.MaxComponent(red, green, blue);
					// The brightest component drops by 0.333 and the others scale with it, which
					// keeps their ratios. For example, (0.9, 0.45, 0) gives scaled about 0.567 and
					// the result (0.567, 0.2835, 0).
					if (max > 0.33)
					{
						float scaled = max - 0.333f;
						red = rgbColor.R / max * scaled;
						green = rgbColor.G / max * scaled;
						blue = rgbColor.B / max * scaled;
						if (red <= 1f && green <= 1f && blue <= 1f)
						{
							rgbColor = new RgbColor(red, green, blue);
							canvas.Write_rg_(rgbColor);
						}
						canvas.WriteFillRgb(red, green, blue);
						return;
					}
					// Colours whose brightest component is 0.33 or less become black.
					red = 0f;
					green = 0f;
					blue = 0f;
					if (red <= 1f && green <= 1f && blue <= 1f)
					{
						rgbColor = new RgbColor(red, green, blue);
						canvas.Write_rg_(rgbColor);
					}
					canvas.WriteFillRgb(red, green, blue);
				}
			}
		}

		/// <summary>
		/// Returns the largest of the three; ties are resolved toward R, then G, which gives the
		/// same value.
		/// </summary>
		private float MaxComponent(float R, float G, float B)
		{
			if (R >= G && R >= B)
			{
				return R;
			}
			if (G >= R && G >= B)
			{
				return G;
			}
			return B;
		}

		/// <summary>
		/// Returns a new instance built by the copy constructor, so the per-side rules described
		/// there apply.
		/// </summary>
		internal CssBorder Clone()
		{
			return new CssBorder(this);
		}

		/// <summary>
		/// Turns a colour text into a Color2. A null result, from "transparent", makes the side
		/// routines skip that side and keeps the box out of the single-pass path when it is the top
		/// colour.
		/// </summary>
		private Color2 ResolveBorderColor(string text)
		{
			switch (text.ToLower())
			{
			case "transparent":
				return null;
			case "windowtext":
				// Returns textColor as it stands at this moment; a later change to TextColor does
				// not update colours already resolved.
				return this.textColor;
			default:
				// The prefix test is case-sensitive: only "rgb" and "RGB" are converted to
				// fractions, and other casings go to ParseColor unchanged.
				if (text.StartsWith("rgb") || text.StartsWith("RGB"))
				{
					return Color2.ParseColor(this.ConvertRgbToFractions(text));
				}
				return Color2.ParseColor(text);
			}
		}

		/// <summary>
		/// Applies side colour, style and width entries in array order, so a later entry for the
		/// same side replaces an earlier one. A null array throws when Length is read.
		/// </summary>
		internal void ApplyStyleEntries(HashedStyleEntry<BorderValueBase>[] proprtyCollection)
		{
			string text = null;
			for (int i = 0; i < proprtyCollection.Length; i++)
			{
				// Dispatches on each entry's HashName to one side's colour, style or width. Values
				// with no case are ignored.
				switch (proprtyCollection[i].HashName)
				{
				case 83960424:
					text = proprtyCollection[i].PropertyValue.CssBorderColor.Color;
					// A colour text of "none" leaves the colour and its flag untouched. Unless an
					// earlier entry set that side, it then takes textColor at the end.
					if (text != "none")
					{
						this.topColor = this.ResolveBorderColor(text);
						this.isDefaultTopColor = true;
					}
					this.isDefaultStyle = false;
					break;
				case 548864878:
					this.topStyle = proprtyCollection[i].PropertyValue.CssBorderStyle.Border;
					this.isTopStyle = true;
					this.isDefaultStyle = false;
					break;
				case 663309508:
					this.topWidth = proprtyCollection[i].PropertyValue.CssBorderWidth.Width;
					this.topMetricType = proprtyCollection[i].PropertyValue.CssBorderWidth.MetricType;
					// An Auto unit stores zero width but keeps the unit. The same rule holds for
					// all four sides.
					if (this.topMetricType == LengthUnit.Auto)
					{
						this.topWidth = Length2.Zero;
					}
					this.isDefaultStyle = false;
					break;
				case 1235296202:
					text = proprtyCollection[i].PropertyValue.CssBorderColor.Color;
					if (text != "none")
					{
						this.bottomColor = this.ResolveBorderColor(text);
						this.isDefaultBottomColor = true;
					}
					this.isDefaultStyle = false;
					break;
				case 1304279675:
					this.bottomStyle = proprtyCollection[i].PropertyValue.CssBorderStyle.Border;
					this.isBottomStyle = true;
					this.isDefaultStyle = false;
					break;
				case 1930785673:
					this.bottomWidth = proprtyCollection[i].PropertyValue.CssBorderWidth.Width;
					this.bottomMetricType = proprtyCollection[i].PropertyValue.CssBorderWidth.MetricType;
					if (this.bottomMetricType == LengthUnit.Auto)
					{
						this.bottomWidth = Length2.Zero;
					}
					this.isDefaultStyle = false;
					break;
				case 10890914:
					text = proprtyCollection[i].PropertyValue.CssBorderColor.Color;
					if (text != "none")
					{
						this.leftColor = this.ResolveBorderColor(text);
						this.isDefaultLeftColor = true;
					}
					this.isDefaultStyle = false;
					break;
				case 758017896:
					this.leftStyle = proprtyCollection[i].PropertyValue.CssBorderStyle.Border;
					this.isLeftStyle = true;
					this.isDefaultStyle = false;
					break;
				case 1656587748:
					this.leftWidth = proprtyCollection[i].PropertyValue.CssBorderWidth.Width;
					this.leftMetricType = proprtyCollection[i].PropertyValue.CssBorderWidth.MetricType;
					if (this.leftMetricType == LengthUnit.Auto)
					{
						this.leftWidth = Length2.Zero;
					}
					this.isDefaultStyle = false;
					break;
				case 704614712:
					text = proprtyCollection[i].PropertyValue.CssBorderColor.Color;
					if (text != "none")
					{
						this.rightColor = this.ResolveBorderColor(text);
						this.isDefaultRightColor = true;
					}
					this.isDefaultStyle = false;
					break;
				case 1274012590:
					this.rightStyle = proprtyCollection[i].PropertyValue.CssBorderStyle.Border;
					this.isRightStyle = true;
					this.isDefaultStyle = false;
					break;
				case 789921929:
					this.rightWidth = proprtyCollection[i].PropertyValue.CssBorderWidth.Width;
					this.rightMetricType = proprtyCollection[i].PropertyValue.CssBorderWidth.MetricType;
					if (this.rightMetricType == LengthUnit.Auto)
					{
						this.rightWidth = Length2.Zero;
					}
					this.isDefaultStyle = false;
					break;
				// A HashName of zero with a non-null, non-inherited value ends the scan by moving
				// i past the end, so entries after it are not applied. A null or inherited value
				// is passed over.
				case 0:
					if (proprtyCollection[i].PropertyValue != null && !proprtyCollection[i].PropertyValue.Inherited)
					{
						i = proprtyCollection.Length;
					}
					break;
				}
			}
			// Sides that received no colour from an entry take textColor here. This overwrites
			// even a colour set earlier through the property setters.
			if (!this.isDefaultRightColor)
			{
				this.rightColor = this.textColor;
			}
			if (!this.isDefaultLeftColor)
			{
				this.leftColor = this.textColor;
			}
			if (!this.isDefaultTopColor)
			{
				this.topColor = this.textColor;
			}
			if (!this.IsDefaultBottomColor)
			{
				this.bottomColor = this.textColor;
			}
		}

		/// <summary>
		/// Draws the four sides for a box at x, y with width bw and height page_dy.
		/// </summary>
		internal void DrawBorders(ContentCanvas currentEditPage, Length2 x, Length2 y, Length2 bw, Length2 page_dy)
		{
			// Nothing is drawn unless at least one side is neither None nor Hidden. In that case
			// the fill colour is also left as it was.
			if ((this.topStyle != BorderStyleKind.None && this.topStyle != BorderStyleKind.Hidden) || (this.bottomStyle != BorderStyleKind.None && this.bottomStyle != BorderStyleKind.Hidden) || (this.leftStyle != BorderStyleKind.None && this.leftStyle != BorderStyleKind.Hidden) || (this.rightStyle != BorderStyleKind.None && this.rightStyle != BorderStyleKind.Hidden))
			{
				currentEditPage.SetGraphicsMode();
				// The single-pass path is taken only when all four sides share style, colour and
				// width, no side is shared with a neighbour, and the Length2.GreaterThan test on bw
				// against zero holds. Otherwise each side is drawn on its own.
				if (this.HasUniformBorder() && this.HasNoSharedBorders() && Length2.GreaterThan(bw, Length2.Zero))
				{
					this.DrawUniformBorder(currentEditPage, (float)Length2.FromSingle(x), (float)Length2.FromSingle(y), (float)Length2.FromSingle(bw), (float)Length2.FromSingle(page_dy));
				}
				else
				{
					// Before drawing the sides, None widths are zeroed so the corner calculations
					// ignore them. Sides go right, top, left, bottom, and later fills paint over
					// earlier ones where the corners overlap. Each side needs bw above zero, a
					// style other than None, and must not be shared.
					this.ResetNoneWidths();
					if (!this.isRightBorder && Length2.GreaterThan(bw, Length2.Zero) && this.rightStyle != BorderStyleKind.None)
					{
						this.DrawRightBorder(currentEditPage, (float)Length2.FromSingle(x), (float)Length2.FromSingle(y), (float)Length2.FromSingle(bw), (float)Length2.FromSingle(page_dy));
					}
					if (!this.isTopBorder && Length2.GreaterThan(bw, Length2.Zero) && this.topStyle != BorderStyleKind.None)
					{
						this.DrawTopBorder(currentEditPage, (float)Length2.FromSingle(x), (float)Length2.FromSingle(y), (float)Length2.FromSingle(bw));
					}
					if (!this.isLeftBorder && Length2.GreaterThan(bw, Length2.Zero) && this.leftStyle != BorderStyleKind.None)
					{
						this.DrawLeftBorder(currentEditPage, (float)Length2.FromSingle(x), (float)Length2.FromSingle(y), (float)Length2.FromSingle(page_dy));
					}
					if (!this.isBottomBorder && Length2.GreaterThan(bw, Length2.Zero) && this.bottomStyle != BorderStyleKind.None)
					{
						this.DrawBottomBorder(currentEditPage, (float)Length2.FromSingle(x), (float)Length2.FromSingle(y), (float)Length2.FromSingle(bw), (float)Length2.FromSingle(page_dy));
					}
				}
				// The fill colour is reset to black afterwards, so later drawing on the canvas
				// does not inherit a border colour.
				currentEditPage.SetFillColor(RgbColor.Black);
			}
		}

		/// <summary>
		/// Side colours start black until ApplyStyleEntries replaces them with a resolved colour or
		/// with textColor.
		/// </summary>
		private Color2 topColor = RgbColor.Black;

		private Color2 bottomColor = RgbColor.Black;

		private Color2 leftColor = RgbColor.Black;

		private Color2 rightColor = RgbColor.Black;

		/// <summary>
		/// Sides default to width Length2.FromSingle(2.25) in black. ApplyStyleEntries replaces these
		/// only for sides that have entries, except colours, which always fall back to textColor.
		/// </summary>
		private Length2 topWidth = Length2.FromSingle(2.25f);

		private Length2 bottomWidth = Length2.FromSingle(2.25f);

		private Length2 leftWidth = Length2.FromSingle(2.25f);

		private Length2 rightWidth = Length2.FromSingle(2.25f);

		/// <summary>
		/// Styles start at the enum's default value and change only through a style entry or the
		/// setters.
		/// </summary>
		private BorderStyleKind topStyle;

		private BorderStyleKind bottomStyle;

		private BorderStyleKind leftStyle;

		private BorderStyleKind rightStyle;

		/// <summary>
		/// These Original values are initial storage only, as described at their properties.
		/// </summary>
		private Color2 originalTopColor = RgbColor.Black;

		private Color2 originalBottomColor = RgbColor.Black;

		private Color2 originalLeftColor = RgbColor.Black;

		private Color2 originalRightColor = RgbColor.Black;

		private Length2 originalTopWidth = Length2.Zero;

		private Length2 originalBottomWidth = Length2.Zero;

		private Length2 originalLeftWidth = Length2.Zero;

		private Length2 originalRightWidth = Length2.Zero;

		private BorderStyleKind originalTopStyle;

		private BorderStyleKind originalBottomStyle;

		private BorderStyleKind originalLeftStyle;

		private BorderStyleKind originalRightStyle;

		private bool isOriginalRightBorderReplaced;

		private bool isOriginalLeftBorderReplaced;

		private bool isOriginalTopBorderReplaced;

		private bool isOriginalBottomBorderReplaced;

		private Length2 minimumSharedTopBorderWidth = Length2.MaxValue;

		private Length2 maximumSharedTopBorderWidth = Length2.MinValue;

		private Length2 minimumSharedBottomBorderWidth = Length2.MaxValue;

		private Length2 maximumSharedBottomBorderWidth = Length2.MinValue;

		private int leftBorderLevel;

		private int rightBorderLevel;

		private int topBorderLevel;

		private int bottomBorderLevel;

		private bool isRightBorder;

		private bool isLeftBorder;

		private bool isTopBorder;

		private bool isBottomBorder;

		/// <summary>
		/// Scratch value set by the side routines; see IsInset.
		/// </summary>
		private bool isInset;

		private bool topFlag;

		private bool flag;

		private bool leftFlag;

		private bool rightFlag;

		private bool bottomFlag;

		private Length2 width = Length2.Zero;

		private ListMarkerStyle listStyleType = ListMarkerStyle.None;

		private bool isRightStyle;

		private bool isLeftStyle;

		private bool isTopStyle;

		private bool isBottomStyle;

		private bool is3dBorderEnable;

		private bool isDefaultTopColor;

		private bool isDefaultBottomColor;

		private bool isDefaultLeftColor;

		private bool isDefaultRightColor;

		/// <summary>
		/// Defaults to black, so without a colour entry or a TextColor assignment every side
		/// becomes black after ApplyStyleEntries.
		/// </summary>
		private Color2 textColor = RgbColor.Black;

		private LengthUnit topMetricType;

		private LengthUnit bottomMetricType;

		private LengthUnit leftMetricType;

		private LengthUnit rightMetricType;

		/// <summary>
		/// Starts true and is cleared by the first recognised side entry in ApplyStyleEntries.
		/// </summary>
		private bool isDefaultStyle = true;
	}
}
