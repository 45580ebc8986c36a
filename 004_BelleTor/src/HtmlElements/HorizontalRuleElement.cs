/*
 * Turns an hr tag into a layout rule element. BuildLayoutElement first turns the tag's align,
 * width, size and shading attributes into one style level, then pushes the tag and applies text
 * and box styles. For a rendered rule it copies marquee settings from the parent, fills in default
 * 6-point vertical margins, turns off the 3D border flag, and gives the rule a single empty line.
 * It ends by popping one StackList level from the shared StyleContext.
 */
using Layout;
using App.Html.Styling;
using Units;

namespace HtmlElements
{
	/// <summary>
	/// This class contains the implementation for the evaluation of the <HR> tag as a PDF layout element.
	/// </summary>
	internal class HorizontalRuleElement : HtmlLayoutNode
	{
		#region Constructor
		/// <summary>
		/// This class constructor accepts a reference to the HTML horizontal tag (<HR>).
		/// </summary>
		/// <param name="hrTag">Reference to the HTML horizontal tag (<HR>) is stored in a private member variable.</param>
		internal HorizontalRuleElement(HorizontalRule hrTag) : base(null)
		{
			this.hrTag = hrTag;
		}
		#endregion

		#region Variables
		/// <summary>
		/// Member variable for containing a reference to the HTML horizontal tag (<HR>).
		/// </summary>
		private HorizontalRule hrTag;

        internal override bool IsContainer
		{
			get
			{
                return true;
			}
		}

        internal override HtmlTagBase HtmlTag
		{
			get
			{
				return hrTag;
			}
		}
		#endregion


		#region Painting
		/// <summary>
		/// Builds the attribute level. For example, width="50%" with no size gives three entries:
		/// alignment, a percentage width and the border.
		/// </summary>
		private void ApplyAttributes(StyleContext styleInfo, global::Layout.HorizontalRuleElement element)
		{
			TextAlignStyle textAlignProperty = new TextAlignStyle();
			ColumnWidth widthProperty = null;
			HeightRule heightProperty = null;
			int propertyCount = 0;

			// Any value other than Justify, Right or Left, including None, becomes Center and is
			// written back to the tag, so Align is never None after this switch.
			switch (hrTag.Align)
			{
				case HtmlAlignKind.Justify:
					textAlignProperty.TextAlignValue = new TextAlignValue(TextAlignKind.Justify);
					break;
				case HtmlAlignKind.Right:
					textAlignProperty.TextAlignValue = new TextAlignValue(TextAlignKind.Right);
					break;
				case HtmlAlignKind.Left:
					textAlignProperty.TextAlignValue = new TextAlignValue(TextAlignKind.Left);
					break;
				default:
					hrTag.Align = HtmlAlignKind.Center;
					textAlignProperty.TextAlignValue = new TextAlignValue(TextAlignKind.Center);
					break;
			}

			// The alignment entry is always counted, since Align is never None by the time the
			// array is filled.
			propertyCount++;
			// A zero width or size means that attribute adds no entry.
			if (hrTag.Width.Value.PropertyValue != 0)
			{
				widthProperty = new ColumnWidth();
                widthProperty.WidthValue = new LengthWithAuto(UnitResolver.GetValueInPoints(hrTag.Width));
				// The value is converted to points first; the Percentage flag records that the
				// source value was a percentage.
				if (hrTag.Width.Value.PropertyUnit == LengthUnit.Percent)
				{
					widthProperty.WidthValue.Percentage = true;
				}
				propertyCount++;
			}
			if (hrTag.Size.Value.PropertyValue != 0)
			{
				heightProperty = new HeightRule();
                heightProperty.HeightValue = new LengthWithAuto(UnitResolver.GetValueInPoints(hrTag.Size));

				propertyCount++;
			}
			// Counts the border entry, which is always added.
			propertyCount++;

			StyleEntry[] prop = new StyleEntry[propertyCount];
			propertyCount = 0;
			if (hrTag.Align != HtmlAlignKind.None)
			{
				prop[propertyCount] = new StyleEntry(1982903832, textAlignProperty);
				propertyCount++;
			}
			if (widthProperty != null)
			{
				prop[propertyCount] = new StyleEntry(795562982, widthProperty);
				propertyCount++;
			}
			if (heightProperty != null)
			{
				prop[propertyCount] = new StyleEntry(791474715, heightProperty);
				propertyCount++;
			}
			BorderDeclaration borderProp = null;
			// Without noshade the border is inset, with different top and bottom colors. With
			// noshade it is solid in one color, and the layout element's NoShadeEnable is set.
			if (hrTag.NoShade == null)
			{
				borderProp = CreateBorder(true);
				prop[propertyCount] = new StyleEntry(148235845, borderProp);
			}
			else
			{
				borderProp = CreateBorder(false);
				prop[propertyCount] = new StyleEntry(148235845, borderProp);
				element.NoShadeEnable = true;
			}
			propertyCount++;
			StyleEntry2 instances = new StyleEntry2(prop);
			styleInfo.PushElement(HtmlTag.HashName, instances);
			styleInfo.LevelAdded = true;
		}
		/// <summary>
		/// Uses 6 points for top and bottom when no margin was set at all. When some margin was
		/// set, only the sides still at their default get 6 points.
		/// </summary>
		private void SetDefaultMargins(global::Layout.HorizontalRuleElement hrElement)
		{
			if (hrElement.BoxStyles.IsMargin == false)
			{
				hrElement.BoxStyles.Margin.Top = Length2.FromSingle(6);
				hrElement.BoxStyles.Margin.Bottom = Length2.FromSingle(6);
			}
			else
			{
				if (hrElement.BoxStyles.Margin.IsDefaultTop == true)
				{
					hrElement.BoxStyles.Margin.Top = Length2.FromSingle(6);
				}
				if (hrElement.BoxStyles.Margin.IsDefaultBottom == true)
				{
					hrElement.BoxStyles.Margin.Bottom = Length2.FromSingle(6);
				}
			}
		}
		/// <summary>
		/// Fills twelve slots. The first eight alternate style and width under four pairs of keys,
		/// all 0.75 points wide. The last four are colors: two take the top color and two the
		/// bottom color.
		/// </summary>
		private BorderDeclaration CreateBorder(bool isShade)
		{
			BorderDeclaration borderArray = new BorderDeclaration();

			BorderStyleValue borderType = null;
			BorderWidthValue borderWidth = null;

			BorderColorValue borderTopColor = null;
			BorderColorValue borderBottomColor = null;
			if (isShade == true)
			{
				borderType = new BorderStyleValue(BorderStyleKind.Inset);
				borderTopColor = new BorderColorValue("#9A9A9A");
				borderBottomColor = new BorderColorValue("#EEEEEE");
			}
			else
			{
				borderType = new BorderStyleValue(BorderStyleKind.Solid);
				borderTopColor = new BorderColorValue("#808080");
				borderBottomColor = new BorderColorValue("#808080");
			}
			borderWidth = new BorderWidthValue(Length2.FromSingle(.75f));
			borderArray.ArrayValues[0] = new HashedStyleEntry<BorderValueBase>(548864878, borderType);
			borderArray.ArrayValues[1] = new HashedStyleEntry<BorderValueBase>(663309508, borderWidth);
			borderArray.ArrayValues[2] = new HashedStyleEntry<BorderValueBase>(1274012590, borderType);
			borderArray.ArrayValues[3] = new HashedStyleEntry<BorderValueBase>(789921929, borderWidth);
			borderArray.ArrayValues[4] = new HashedStyleEntry<BorderValueBase>(1304279675, borderType);
			borderArray.ArrayValues[5] = new HashedStyleEntry<BorderValueBase>(1930785673, borderWidth);
			borderArray.ArrayValues[6] = new HashedStyleEntry<BorderValueBase>(758017896, borderType);
			borderArray.ArrayValues[7] = new HashedStyleEntry<BorderValueBase>(1656587748, borderWidth);
			borderArray.ArrayValues[8] = new HashedStyleEntry<BorderValueBase>(83960424, borderTopColor);
			borderArray.ArrayValues[9] = new HashedStyleEntry<BorderValueBase>(704614712, borderBottomColor);
			borderArray.ArrayValues[10] = new HashedStyleEntry<BorderValueBase>(1235296202, borderBottomColor);
			borderArray.ArrayValues[11] = new HashedStyleEntry<BorderValueBase>(10890914, borderTopColor);
			return borderArray;
		}
		/// <summary>
		/// This method transforms the contents of the HTML horizontal tag (<HR>) so it can be displayed within a PDF document.
		/// </summary>
		/// <param name = "usagePattern">A reference to the cascading style attribute information of elements transformed from the HTML tag(s).</param>
		/// <param name = "parent">A reference to the parent for the container.</param>
		internal override LayoutElement BuildLayoutElement(StyleContext usagePattern, LayoutElement parent)
		{
			global::Layout.HorizontalRuleElement hrElement = new global::Layout.HorizontalRuleElement();
			this.ApplyAttributes(usagePattern, hrElement);
			usagePattern.PushElement(this.HtmlTag);
			usagePattern.ApplyStyles(hrElement);
			TextStyle htmlElementStyles = (TextStyle)hrElement.Styles;

			hrElement.BoxStyles.Border.TextColor = htmlElementStyles.TextColor;
			usagePattern.ApplyBoxStyles(hrElement);
			bool renderElement = true;
			bool isInline = false;
			DisplayKind? fontDisplay = hrElement.BoxStyles.Display;
			if (fontDisplay.HasValue == true)
			{
				switch (fontDisplay.GetValueOrDefault())
				{
					case DisplayKind.None:
						hrElement = null;
						renderElement = false;
						usagePattern.LevelAdded = false;
						break;
					case DisplayKind.Inline:
						isInline = true;
						break;
				}
			}
			if (renderElement)
			{
				hrElement.ParentLayoutElement = parent;

				StyleResolver.AdjustFontSize(hrElement);
				StyleResolver.UpdateLineHeight(hrElement, usagePattern);

				UnitResolver.ResolveAllUnits(htmlElementStyles, hrElement.BoxStyles, isInline);
				// parent is dereferenced here, so a rendered rule needs a non-null parent. Its
				// marquee direction and sizes are copied only when marquee is enabled.
				hrElement.MarqueeEnable = parent.MarqueeEnable;
				if (hrElement.MarqueeEnable == true)
				{
					hrElement.MarqueeDirection = parent.MarqueeDirection;
					hrElement.MarqueeWidth = parent.MarqueeWidth;
					hrElement.MarqueeDefaultHeight = parent.MarqueeDefaultHeight;
				}
				// Default margins are filled in after unit resolution.
				SetDefaultMargins(hrElement);
				hrElement.BoxStyles.Border.Is3dBorderEnable = false;
				// The rule gets one line, holding a LayoutLine with no content.
				hrElement.Lines = new LineList(new LayoutLine(null));
			}
			// Runs whether or not the rule was rendered.
			if (usagePattern.StackList.LevelNumber > 0)
			{
				usagePattern.StackList.PopLevel(usagePattern.StackList.LevelNumber);
				usagePattern.StackList.LevelNumber = usagePattern.StackList.LevelNumber - 1;
			}
			return hrElement;
		}
		#endregion
	}
}
