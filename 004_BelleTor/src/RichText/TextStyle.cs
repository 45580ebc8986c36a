/*
 * Parses an inline CSS-like style string into font, size, weight, colour, alignment and
 * decoration, with defaults of size 12, weight 400, normal style and left alignment. The string is
 * split on semicolons and each entry on colons. The trimmed, lowercased name is hashed by
 * NameObjectBase.ComputeKey and matched against fixed keys, and unmatched names are ignored. Flags
 * record whether alignment or font size came from the markup.
 */
using System;
using System.Globalization;
using Graphics.BelleTor;
using BelleTor.PageElements.Forms;
using PdfMerging;

namespace RichText
{
	internal class TextStyle
	{
		private string fontFamily;
		private float fontSize = 12;
		private Color2 textColor;
		private TextAlignment align = TextAlignment.Left;
		private string fontStyle = "normal";
		private string textDecoration;
		private int fontWeight = 400;
		private bool isFontSizeFromXml;
		private bool isAlignFromXml;

		internal TextStyle()
		{
		}

		internal TextStyle(string entity)
		{
			var entries = entity.Split(';');

			for (var i = 0; i < entries.Length; i++)
			{
				var pair = entries[i].Split(':');

				switch (NameObjectBase.ComputeKey(NormalizeName(pair[0]).ToLower()))
				{
					case 354751683:
						var alignValue = pair[1].Trim();

						switch (alignValue)
						{
							case "left":
								align = TextAlignment.Left;
								break;
							case "right":
								align = TextAlignment.Right;
								break;
							case "center":
								align = TextAlignment.Center;
								break;
							case "justify":
								align = TextAlignment.Justify;
								break;
						}

						// Set even for an unrecognised value, so TextLineGroup then stops applying
						// the field alignment over the left default.
						isAlignFromXml = true;
						break;

					case 644903816:
						// The last two characters are dropped as a unit suffix, e.g. "10.5pt"
						// becomes 10.5. Invariant culture makes the dot the decimal separator.
						var sizeText = pair[1].Substring(0, pair[1].Length - 2);
						fontSize = float.Parse(sizeText, CultureInfo.InvariantCulture);
						isFontSizeFromXml = true;
						break;

					case 359495176:
						fontStyle = pair[1];
						break;

					case 287864049:
						// "bold" maps to 700, "normal" to 400, and any other value is parsed as a
						// number.
						if (pair[1].Trim().Equals("bold"))
						{
							fontWeight = 700;
						}
						else if (pair[1].Trim().Equals("normal"))
						{
							fontWeight = 400;
						}
						else
						{
							fontWeight = short.Parse(pair[1]);
						}

						break;

					case 3684216:
						// Single quotes become spaces and are trimmed off the ends, so "'MyFont'"
						// gives "MyFont".
						fontFamily = pair[1].Replace('\'', ' ').Trim();
						break;

					case 638349785:
						var fontParts = pair[1].Split(' ');
						fontParts = RemoveEmptyEntries(fontParts);

						// A four-part shorthand is read as style, weight, size with a
						// two-character unit, and family, e.g. "italic bold 10pt MyFont".
						if (fontParts.Length == 4)
						{
							fontStyle = fontParts[0];

							if (fontParts[1].Equals("normal"))
							{
								fontWeight = 400;
							}
							else if (fontParts[1].Equals("bold"))
							{
								fontWeight = 700;
							}
							else
							{
								fontWeight = int.Parse(fontParts[1]);
							}


							fontSize = float.Parse(fontParts[2].Substring(0, fontParts[2].Length - 2), CultureInfo.InvariantCulture);
							fontFamily = fontParts[3];
						}
						else
						{
							for (var j = 0; j < fontParts.Length; j++)
							{
								if (fontParts[j].Equals("normal") || fontParts[j].Equals("italic"))
								{
									if (fontParts.Length == 4)
										fontStyle = fontParts[j];
								}
							}
						}

						break;

					case 599706610:
						textColor = Color2.ParseColor(pair[1]);
						break;

					case 835923249:
						textDecoration = pair[1];
						break;
				}
			}
		}

		//Eliminate spaces from array.
		private string[] RemoveEmptyEntries(string[] array)
		{
			// Counts non-empty entries first to size the result exactly, then copies them in
			// order. Splitting "italic  bold" on a space gives three parts, and the empty middle
			// one is dropped.
			string[] properColl = null;
			var counter = 0;

			var howMuchSpaces = 0;
			for (var i = 0; i < array.Length; i++)
			{
				if (array[i].Length != 0)
				{
					howMuchSpaces++;
				}
			}

			properColl = new string[howMuchSpaces];
			for (var i = 0; i < array.Length; i++)
			{
				if (array[i].Length != 0)
				{
					properColl[counter++] = array[i];
				}
			}

			return properColl;
		}

		internal string FontStyle
		{
			get { return fontStyle; }
			set { fontStyle = value; }
		}

		internal int FontWeight
		{
			get { return fontWeight; }
			set { fontWeight = value; }
		}

		internal string FontFamily
		{
			get { return fontFamily; }
		}

		internal float FontSize
		{
			get { return fontSize; }
		}

		internal Color2 TextColor
		{
			get
			{
				// A colour that was never set reads as black.
				if (textColor == null)
					return GrayColor.Black;
				return textColor;
			}
		}

		internal TextAlignment Align
		{
			get
			{
				return align;
			}
			set
			{
				align = value;
			}
		}

		internal bool IsFontSizeFromXml
		{
			get { return isFontSizeFromXml; }
		}

		internal bool IsAlignFromXml
		{
			get { return isAlignFromXml; }
		}

		internal string TextDecoration
		{
			get { return textDecoration; }
			set { textDecoration = value; }
		}

		private string NormalizeName(string realHtmlCode)
		{
			// Backslashes and line breaks become spaces only when a backslash is present; Trim
			// then removes them from the ends.
			if (realHtmlCode.Contains("\\"))
			{
				realHtmlCode = realHtmlCode.Replace('\\', ' ');
				realHtmlCode = realHtmlCode.Replace('\r', ' ');
				realHtmlCode = realHtmlCode.Replace('\n', ' ');
			}

			return realHtmlCode.Trim();
		}
	}
}
