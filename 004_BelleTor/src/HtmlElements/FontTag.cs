/*
 * Parses the attributes of a font start tag into color, face list and size fields. It reads
 * attribute names until the tag ends and then skips to its close. Attribute names arrive as
 * integer hashes. ID, class list and inline style are taken from their first occurrence, and
 * attributes the switch does not know go to ReadAttribute.
 */
using System;
using App.Html.Styling;

namespace HtmlElements
{
	internal class FontTag : HtmlTagBase
	{
		#region Member variables
		#region For colors
		private string fontColor;

		internal string FontColor
		{
			get
			{
				return this.fontColor;
			}

		}
		#endregion
		#region For face
		private string[] faces;

		internal string[] Face
		{
			get
			{
				return this.faces;
			}

		}
		#endregion
		#region For Size

		/// <summary>
		/// 0 for an absolute size, 1 when the size value holds a plus sign, 2 when it holds a minus
		/// sign.
		/// </summary>
		private int sizeType = 0;

        internal int SizeType
		{
			get
			{
				return this.sizeType;
			}

		}
		/// <summary>
		/// int.MinValue marks that there is no usable size; otherwise the value is always in 1..7.
		/// </summary>
		private int size = int.MinValue;

		internal int Size
		{
			get
			{
				return this.size;
			}

		}
		#endregion
		#endregion

		#region Constructor
		internal FontTag(HtmlTokenizer parser, StyleContext usagePattern)
		{
			while (!parser.IsTagEnd())
			{
				switch (parser.ReadAttributeName())
				{
					case 3407:
						if (ID == null)
						{
							ID = parser.ReadIdentifierValue();
						}
						break;

					case 545266181:
						if (ClassRule == null)
						{
							ClassRule = parser.ReadClassList();
						}
						break;

					case 144877216:
						if (InlineStyle == null)
						{
							string inlineStyle = parser.ReadAttributeValueUntilQuote();
							if (inlineStyle != null)
							{
								this.InlineStyle = new StyleEntry2(usagePattern.ParseInline(inlineStyle.ToCharArray(), 0, inlineStyle.Length));
							}
						}
						break;

					case 510035525:
						// There is no guard, so a repeated color attribute overwrites the earlier
						// value.
						fontColor = parser.ReadAttributeValue();
						break;

					case 2117746:
						// Only the first non-empty face value is kept. An empty value leaves faces
						// null, so a later face attribute can still set it.
						if (faces == null)
						{
							string strFaces = parser.ReadAttributeValue();
							if (strFaces != null && strFaces.Length > 0)
							{
								char[] faceSeperator = { ',' };
								faces = strFaces.Split(faceSeperator);
							}
						}
						break;

					case 2163680:
						if (size == int.MinValue)
						{
							string strSize = parser.ReadAttributeValue();
							// Values that contain px are ignored. "12pt" loses its last two
							// characters, parses as 12 and is clamped to 7. "2.5" is cut at the
							// dot to 2. "abc" fails to parse and leaves Size at int.MinValue.
							if (strSize != null && !strSize.Contains("px"))
							{
								if (strSize.Contains("pt"))
								{
									strSize = strSize.Remove(strSize.Length - 2);
								}
								if (strSize.Contains("+"))
								{
									this.sizeType = 1;
								}
								else if (strSize.Contains("-"))
								{
									this.sizeType = 2;
								}
								if (strSize.Contains("."))
								{
									strSize = strSize.Substring(0, strSize.IndexOf('.'));
								}
								int number;
								if (int.TryParse(strSize.Trim(new char[] { '+', '-', ' ' }), out number))
								{
									if (number <= 0)
									{
										this.size = 1;
									}
									else if (number == int.MaxValue)
									{
										// Exactly 2147483647 maps to 3; larger values fail
										// TryParse and leave Size unset.
										this.size = 3;
									}
									else
									{
										if (number > 7)
										{
											this.size = 7;
										}
										else
										{
											this.size = number;
										}
									}
								}
							}
						}
						break;

					default:
						ReadAttribute(parser);
						break;
				}
			}
			parser.SkipToTagClose();
		}
		#endregion

		#region Properties
		internal override int HashName
		{
			get
			{
				return 6968946;
			}
		}

		internal override string Name
		{
			get
			{
				return "font";
			}
		}
		#endregion
	}
}
