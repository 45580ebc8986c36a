/*
 * Turns a font tag into a layout element. The constructor parses the child content at once through
 * BodyContentParser. BuildLayoutElement later turns the tag's color, size and face attributes into
 * a style level, pushes the tag itself, applies the resolved styles to a FontLayout, lays out the
 * children, and then pops one stack level. The StyleContext passed in holds the pushed levels and
 * the StackList level count that the final step reads.
 */
using System;
using Core.BelleTor.PageElements.Html;
using Layout;
using App.Html.Styling;
using Units;

namespace HtmlElements
{
	internal class FontElement : HtmlLayoutNode
	{
		#region Variables
		private FontTag fontTag;
		private BodyContentParser contents;
		/// <summary>
		/// Stays false unless a caller sets IsContainer, unlike the form and heading nodes, which
		/// start as containers.
		/// </summary>
		private bool isContainer;
		/// <summary>
		/// When a caller sets this to false, BuildLayoutElement skips ApplyBoxStyles for this
		/// element.
		/// </summary>
		private bool isValidContent = true;
		#endregion

		#region Constructor
		internal FontElement(FontTag fontTag, ElementList2 parentTag, HtmlTokenizer parser, StyleContext usagePattern) : base(null)
		{
			this.fontTag = fontTag;
			// Contents are parsed in the constructor, from the tokenizer's current position,
			// rather than on the first use of Contents.
			this.contents = new BodyContentParser(parser, parentTag, usagePattern);
			contents.ParseContents();
		}
		#endregion

		#region Properties
		internal override ElementList Contents
		{
			get
			{
				return this.contents;
			}

		}

		internal override HtmlTagBase HtmlTag
		{
			get
			{
				return this.fontTag;
			}

		}

		internal override bool IsContainer
		{
			get
			{
				return this.isContainer;
			}
			set
			{
				this.isContainer = value;
			}

		}

		internal override bool IsInlineContent
		{
			get
			{
				// Always inline, whatever display value is resolved later in BuildLayoutElement.
				return true;
			}

		}

		internal override bool IsValidContent
		{
			get
			{
				return this.isValidContent;
			}
			set
			{
				this.isValidContent = value;
			}

		}
		#endregion

		#region Methods
		/// <summary>
		/// Turns the presentational attributes into style entries, pushed as one level keyed by the
		/// tag's hash. A color adds one entry. A size, or a face without a size, adds one font
		/// entry that groups size, family, style and weight. With no color, no size and no face,
		/// nothing is pushed and LevelAdded keeps its value.
		/// </summary>
		private void ApplyFontAttributes(StyleContext usagePattern)
		{
			StyleEntry[] properties = null;
			int propertyCount = 0;
			ColorAttribute fontColorProperty = null;
			ResourceReference fontProperty = null;
			if (fontTag.FontColor != null)
			{
				propertyCount++;
				fontColorProperty = new ColorAttribute();
				fontColorProperty.Value = new ColorValue(fontTag.FontColor);
			}
			// Size stays int.MinValue when the attribute was absent, could not be parsed, or was
			// given in px; otherwise FontTag clamps it to 1..7.
			if (fontTag.Size != int.MinValue)
			{
				fontProperty = new ResourceReference();
				// Six slots are allocated, but this branch fills four: size, family, style and
				// weight.
				HashedStyleEntry<FontValueBase>[] fontElements = new HashedStyleEntry<FontValueBase>[6];
				FontSizeValue fontSizeProperty;
				// 12 is the fallback for a SizeType outside 0..2, which FontTag never produces.
				Length2 fontSize = Length2.FromSingle(12);
				// SizeType 0 is an absolute size, 1 came from a plus sign and 2 from a minus sign.
				// For example, size="+2" gives SizeType 1 and Size 2, which GetIncreasedFontSize
				// maps to FontSizeXLarge.
				switch (fontTag.SizeType)
				{
					case 0:
						fontSize = GetAbsoluteFontSize(fontTag.Size);
						break;
					case 1:
						fontSize = GetIncreasedFontSize(fontTag.Size);
						break;
					case 2:
						fontSize = GetDecreasedFontSize(fontTag.Size);
						break;
				}
				fontSizeProperty = new FontSizeValue(fontSize);
				// The computed length is tagged as points.
				fontSizeProperty.MetricType = LengthUnit.Points;
				int propertyElementCount = 0;
				fontElements[propertyElementCount++] = new HashedStyleEntry<FontValueBase>(2163680, fontSizeProperty);
				// Only the first comma-separated face is used; the others are ignored.
				if ((fontTag.Face != null) && (fontTag.Face.Length > 0))
				{
					fontElements[propertyElementCount] = new HashedStyleEntry<FontValueBase>(675106854, new FontFamilyValue(fontTag.Face[0]));
				}
				else
				{
					// Without a face, the family falls back to a fixed name and is flagged
					// Inherited, as are the style and weight defaults below; the size and an
					// explicit face are not flagged.
					fontElements[propertyElementCount] = new HashedStyleEntry<FontValueBase>(675106854, new FontFamilyValue("LiberationSans"));
					fontElements[propertyElementCount].PropertyValue.Inherited = true;
				}
				propertyElementCount++;
				fontElements[propertyElementCount] = new HashedStyleEntry<FontValueBase>(144877216, new FontStyleValue(FontStyleKind.Normal));
				fontElements[propertyElementCount].PropertyValue.Inherited = true;
				propertyElementCount++;
				fontElements[propertyElementCount] = new HashedStyleEntry<FontValueBase>(791474706, new FontWeightValue(FontWeightKind.Normal));
				fontElements[propertyElementCount].PropertyValue.Inherited = true;

				fontProperty.IsSetProperty = false;
				fontProperty.Array = fontElements;
				propertyCount++;
			}
			else
			{
				// Face without size builds the same grouped font entry without the size slot, so
				// the family goes in at index 0.
				if ((fontTag.Face != null) && (fontTag.Face.Length > 0))
				{
					int propertyElementCount = 0;
					propertyCount++;

					fontProperty = new ResourceReference();

					HashedStyleEntry<FontValueBase>[] fontElements = new HashedStyleEntry<FontValueBase>[6];
					fontElements[propertyElementCount] = new HashedStyleEntry<FontValueBase>(675106854, new FontFamilyValue(fontTag.Face[0]));
					propertyElementCount++;
					fontElements[propertyElementCount] = new HashedStyleEntry<FontValueBase>(144877216, new FontStyleValue(FontStyleKind.Normal));
					fontElements[propertyElementCount].PropertyValue.Inherited = true;
					propertyElementCount++;
					fontElements[propertyElementCount] = new HashedStyleEntry<FontValueBase>(791474706, new FontWeightValue(FontWeightKind.Normal));
					fontElements[propertyElementCount].PropertyValue.Inherited = true;

					fontProperty.IsSetProperty = false;
					fontProperty.Array = fontElements;
				}
			}

			// The array is sized to exactly the entries counted above and filled in a fixed order,
			// color first and then font. A tag with color and face but no size gives two entries.
			if (propertyCount > 0)
			{
				properties = new StyleEntry[propertyCount];
				propertyCount = 0;
				if (fontColorProperty != null)
				{
					properties[propertyCount] = new StyleEntry(510035525, fontColorProperty);
					propertyCount++;
				}
				if (fontProperty != null)
				{
					properties[propertyCount] = new StyleEntry(6968946, fontProperty);
					propertyCount++;
				}

				StyleEntry2 instances = new StyleEntry2(properties);
				// The level is keyed by HtmlTag.HashName, and the font group entry above uses that
				// same number as its key.
				usagePattern.PushElement(HtmlTag.HashName, instances);
				usagePattern.LevelAdded = true;
			}
		}
		/// <summary>
		/// Maps the 1..7 scale to the ResourceReference size constants. 0 and 1 both give
		/// FontSizeXSmall, and 7 or any value outside 0..6 gives 36.
		/// </summary>
		private Length2 GetAbsoluteFontSize(int fontSize)
		{
			Length2 fontSizeValue = Length2.FromSingle(12);

			switch (fontSize)
			{
				case 0:
					fontSizeValue = Length2.FromSingle(ResourceReference.FontSizeXSmall);
					break;
				case 1:
					fontSizeValue = Length2.FromSingle(ResourceReference.FontSizeXSmall);
					break;
				case 2:
					fontSizeValue = Length2.FromSingle(ResourceReference.FontSizeSmall);
					break;
				case 3:
					fontSizeValue = Length2.FromSingle(ResourceReference.FontSizeMedium);
					break;
				case 4:
					fontSizeValue = Length2.FromSingle(ResourceReference.FontSizeLarge);
					break;
				case 5:
					fontSizeValue = Length2.FromSingle(ResourceReference.FontSizeXLarge);
					break;
				case 6:
					fontSizeValue = Length2.FromSingle(ResourceReference.FontSizeXxLarge);
					break;
				case 7:
					fontSizeValue = Length2.FromSingle(36);
					break;
				default:
					fontSizeValue = Length2.FromSingle(36);
					break;
			}

			return fontSizeValue;
		}
		/// <summary>
		/// Used for a size with a plus sign: +1 gives FontSizeLarge, +2 FontSizeXLarge, +3
		/// FontSizeXxLarge, and +4 through +7 give 36.
		/// </summary>
		private Length2 GetIncreasedFontSize(int fontSize)
		{
			Length2 fontSizeValue = Length2.FromSingle(12);

			switch (fontSize)
			{
				case 0:
					fontSizeValue = Length2.FromSingle(ResourceReference.FontSizeMedium);
					break;
				case 1:
					fontSizeValue = Length2.FromSingle(ResourceReference.FontSizeLarge);
					break;
				case 2:
					fontSizeValue = Length2.FromSingle(ResourceReference.FontSizeXLarge);
					break;
				case 3:
					fontSizeValue = Length2.FromSingle(ResourceReference.FontSizeXxLarge);
					break;
				case 7:
					fontSizeValue = Length2.FromSingle(36);
					break;
				default:
					fontSizeValue = Length2.FromSingle(36);
					break;
			}

			return fontSizeValue;
		}
		/// <summary>
		/// Used for a size with a minus sign: -1 gives 10, and -2 through -7 give FontSizeXSmall. 0
		/// would give 12, but FontTag never stores 0, because "-0" becomes Size 1.
		/// </summary>
		private Length2 GetDecreasedFontSize(int fontSize)
		{
			Length2 fontSizeValue = Length2.FromSingle(12);

			switch (fontSize)
			{
				case 0:
					fontSizeValue = Length2.FromSingle(12);
					break;
				case 1:
					fontSizeValue = Length2.FromSingle(10);
					break;
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
				default:
					fontSizeValue = Length2.FromSingle(ResourceReference.FontSizeXSmall);
					break;
			}

			return fontSizeValue;
		}

		/// <summary>
		/// The attribute level and the tag are pushed before ApplyStyles, so both are on the
		/// context when the styles for this box are resolved.
		/// </summary>
		internal override LayoutElement BuildLayoutElement(StyleContext usagePattern, LayoutElement parent)
		{

			FontLayout boxElement = new FontLayout();

			this.ApplyFontAttributes(usagePattern);
			usagePattern.PushElement(this.HtmlTag);

			usagePattern.ApplyStyles(boxElement);

			TextStyle htmlElementStyles = (TextStyle)boxElement.Styles;
			// Copies the resolved text color into the border settings before the box styles are
			// applied.
			boxElement.BoxStyles.Border.TextColor = htmlElementStyles.TextColor;

			if (isValidContent == true)
				usagePattern.ApplyBoxStyles(boxElement);
			bool renderElement = true;
			bool isInline = false;
			DisplayKind? fontDisplay = boxElement.BoxStyles.Display;
			// display:none drops the element: null is returned and LevelAdded is cleared, but the
			// stack pop below still runs. Inline display only changes how units are resolved.
			if (fontDisplay.HasValue==true)
			{
				switch (fontDisplay.GetValueOrDefault())
				{
					case DisplayKind.None:
						boxElement = null;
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
				// Font size is adjusted first, then line height is updated, then units are
				// resolved, all on this box's own styles.
				boxElement.ParentLayoutElement = parent;
				StyleResolver.AdjustFontSize(boxElement);
				StyleResolver.UpdateLineHeight(boxElement, usagePattern);
				UnitResolver.ResolveAllUnits(htmlElementStyles, boxElement.BoxStyles, isInline);
				if (boxElement.BoxStyles.Background.ImageUrl != null)
				{
					// The image is loaded relative to the context's BaseHtmlPath.
					boxElement.BackgroundImageResource = ImageCache.LoadImage(usagePattern, boxElement.BoxStyles.Background.ImageUrl, usagePattern.BaseHtmlPath);
				}

				this.LayoutElement(boxElement, usagePattern);

				
			}
			// When any level exists, pops one StackList level together with the element stack at
			// that level, whether or not the element was rendered.
			if (usagePattern.StackList.LevelNumber > 0)
			{
				usagePattern.ElementStackList.Pop(usagePattern.StackList.LevelNumber, usagePattern);
				usagePattern.StackList.PopLevel(usagePattern.StackList.LevelNumber);
				usagePattern.StackList.LevelNumber = usagePattern.StackList.LevelNumber - 1;
			}
			return boxElement;

		}
		#endregion
	}
}
