/*
 * Holds an element's CSS font state: style, variant, weight, size or size percentage, line height
 * and its kind, and the font-family string, with flags that record which properties still hold
 * defaults. ApplyCssProperties overwrites fields from an array of hashed style entries. The copy
 * constructor, reached through CloneSettings, copies all fields, so a child can start from its
 * parent's state and then apply its own properties. Defaults are weight Normal, size zero,
 * "LiberationSans" and points.
 */
using Core.BelleTor.PageElements.Html;
using Units;
using App.Html.Styling;

namespace Layout
{
	internal class FontStyleState 
	{
		private Core.BelleTor.PageElements.Html.FontStyleKind style;
		private FontVariantKind variant;
		private FontWeightKind weight = FontWeightKind.Normal;
		private Length2 fontSize = Length2.Zero;
		private Length2 percentageValue;
		private ResultCode fontPercentage;
		private ResultCode heightPercentage;
		private Length2 lineHeight;		
		private string fontNames = "LiberationSans";
		/// <summary>
		/// ApplyCssProperties never clears this flag; only the setter changes it.
		/// </summary>
		private bool isDefaultValue = true;
		private bool isDefaultFontName = true;
		private bool isDefaultFontSize = true;
		private bool isDefaultFontWeight = true;
		private bool isDefaultFontStyle = true;
		private LengthUnit fontSizeMetricType = LengthUnit.Points; // default font-size unit
		internal FontStyleState()
		{
		}
		/// <summary>
		/// Copies every field, so changes to the copy do not affect the source state.
		/// </summary>
		internal FontStyleState(FontStyleState fontInformation)
		{
			this.style = fontInformation.style;
			this.variant = fontInformation.variant;
			this.weight = fontInformation.weight;
			this.fontSize = fontInformation.fontSize;
			this.lineHeight = fontInformation.lineHeight;
			this.percentageValue = fontInformation.percentageValue;
			this.fontNames = fontInformation.fontNames;
			this.isDefaultValue = fontInformation.isDefaultValue;
			this.isDefaultFontName = fontInformation.isDefaultFontName;
			this.isDefaultFontSize = fontInformation.isDefaultFontSize;
			this.isDefaultFontWeight = fontInformation.isDefaultFontWeight;
			this.isDefaultFontStyle = fontInformation.isDefaultFontStyle;
			this.fontPercentage = fontInformation.fontPercentage;
			this.heightPercentage = fontInformation.heightPercentage;
			this.fontSizeMetricType = fontInformation.fontSizeMetricType;
			this.heightPercentage = fontInformation.heightPercentage;
		}		
		internal bool IsDefaultValue
		{
			get{return this.isDefaultValue;}
			set{this.isDefaultValue = value;}
		}
		internal bool IsDefaultFontName
		{
			get{return this.isDefaultFontName;}
			set{this.isDefaultFontName = value;}
		}
		internal bool IsDefaultFontWeight
		{
			get{return this.isDefaultFontWeight;}
		}
		internal bool IsDefaultFontSize
		{
			get{return this.isDefaultFontSize;}
		}
		internal bool IsDefaultFontStyle
		{
			get{return this.isDefaultFontStyle;}
		}
		internal Core.BelleTor.PageElements.Html.FontStyleKind Style
		{
			get{ return this.style; }
			set{ this.style = value; }
		}
		internal FontVariantKind Variant
		{			
			get{ return this.variant; }
		}
		internal FontWeightKind Weight
		{
			get{ return this.weight; }
			set{ this.weight = value; }
		}
		internal Length2 FontSize
		{
			get{ return this.fontSize; }
			set{ this.fontSize = value; }
		}
		internal LengthUnit FontSizeMetricType
		{
			get{ return this.fontSizeMetricType; }
			set{ this.fontSizeMetricType = value; }
		}
		internal ResultCode FontPercentage
		{
			get{ return this.fontPercentage; }
			set{ this.fontPercentage = value; }
		}
		
		internal ResultCode HeightPercentage
		{
			get{ return this.heightPercentage; }
		}
		
		internal Length2 LineHeight
		{
			get{ return this.lineHeight; }
		}

		internal string FontNames
		{
			get{ return this.fontNames; }
			set{ this.fontNames = value; }
		}
		
		internal Length2 PercentageValue
		{
			get{ return this.percentageValue; }			
		}
		
		/// <summary>
		/// Entries are applied in array order, so a later entry with the same hash overwrites an
		/// earlier one, and unknown hashes are ignored. Only font-style, font-weight, font-family
		/// and the CssFontSize branch clear their default flags; variant and line height never do.
		/// </summary>
		internal void ApplyCssProperties(HashedStyleEntry<FontValueBase>[] styleCategories)
		{			
			for(int index = 0; index < styleCategories.Length; index++)
			{
				switch(styleCategories[index].HashName)
				{
					case 144877216 : // font-style
						this.style = styleCategories[index].PropertyValue.CssFontStyle.Style;
						this.isDefaultFontStyle = false;
						break;
					case 20835613 : // font-variant
						this.variant = styleCategories[index].PropertyValue.CssFontVariant.FontVariant;
						break;
					case 791474706 : // font-weight
						this.weight = styleCategories[index].PropertyValue.CssFontWeight.FontWeight;
						this.isDefaultFontWeight = false;
						break;
					// The unit is recorded on every pass. For a percentage, the kind and the
					// percentage value are stored and fontSize keeps its previous value. Otherwise
					// the absolute size is stored and fontPercentage is reset to its default.
					case 2163680 :
						FontSizeValue fontSizeValue = styleCategories[index].PropertyValue.CssFontSize;
						this.fontSizeMetricType = fontSizeValue.MetricType;
						if(fontSizeValue.Percentage)
						{
							this.fontPercentage = ResultCode.Percentage;
							this.percentageValue = fontSizeValue.PercentageValue;				
						}
						else
						{
							this.fontSize = fontSizeValue.Size;
							this.fontPercentage = default(ResultCode);
						}
						this.isDefaultFontSize = false;
						break;
					case 1652275116 : //line-height
						LineHeightValue lineHeightValue = styleCategories[index].PropertyValue.CssFontLineHeight;
						// The kind is Percentage, then Number, otherwise Normal. Value is stored
						// in every case, including Normal.
						if (lineHeightValue.Percentage)
						{							
							this.heightPercentage = ResultCode.Percentage;				
						}
						else if (lineHeightValue.Number)
						{							
							this.heightPercentage = ResultCode.Number;				
						}
						else
						{
							this.heightPercentage = ResultCode.Normal;
						}
						this.lineHeight = styleCategories[index].PropertyValue.CssFontLineHeight.Value;
						break;
					case 675106854 : // font-family
						this.fontNames = styleCategories[index].PropertyValue.CssFontFamily.FontNames;
						this.isDefaultFontName = false;
						break;
					// A zero-hash entry whose value is present and not inherited ends the loop, so
					// the entries after it are not applied. A null or inherited value lets the
					// loop continue.
					case 0 :
						if(styleCategories[index].PropertyValue != null)
						{
							if(!styleCategories[index].PropertyValue.Inherited)
							{
								// Setting index to the array length makes the loop condition fail
								// after the increment.
								index = styleCategories.Length;
							}
						}
						break;
				}
			}		
		}
				
		internal FontStyleState CloneSettings()
		{
			return new FontStyleState(this);
		}
	}
}
