/*
 * Turns a character buffer from a layout attribute into expression nodes, fonts and colors by
 * moving one cursor, start, through the array. ParseExpression loops over tokens, sending operator
 * characters to ParseOperator and everything else to ParseOperand, which dispatches on the next
 * character to literal, field, collection, attribute or function nodes whose constructors receive
 * this parser. ParseSubExpression copies a slice, normalizes it with ExpressionFormatter and
 * parses it with a child parser that inherits the aggregate settings and hands back the shared
 * AggregateFunction2 collector. ParseFont and ParseColor read attribute values from the same
 * cursor.
 */
namespace App.Pagination
{
	using System;
	using System.Collections;
	using DataBinding;
	using Expressions;
	using FormulaFunctions;
	using Aggregates;
	using Attributes;
	using Layout.PageBreaks;
	using Native.Constants;
	using Graphics.BelleTor;
	using BelleTor.LayoutEngine;
	using WebFonts;

	/// <summary>
	/// Holds one cursor over a char array, and most scans index expr[start] directly, so input is
	/// expected to contain the terminator each scan looks for ('#', '"', ']' or a character outside
	/// the scanned set).
	/// </summary>
	internal class ExpressionParser
	{
		/// <summary>
		/// Characters being parsed; Data returns this same array and CharAt indexes it directly.
		/// </summary>
		private char[] expr;
		/// <summary>
		/// Cursor: index of the next unread character. Every Parse and Skip method advances it, and
		/// Position lets callers read or set it.
		/// </summary>
		private int start;
		/// <summary>
		/// Bound of the parse. ParseExpression loops while start &lt;= end, while HasMore, IsAtEnd
		/// and RemainingText compare against it as one past the last character; ParseSubExpression
		/// builds its child with end = length - 1.
		/// </summary>
		private int end;
		/// <summary>
		/// Aggregate collector, null until ParseFunction meets the first aggregate name;
		/// ParseSubExpression passes it to the child and reads it back so one collector spans
		/// nested parses.
		/// </summary>
		private AggregateFunction2 reportExpressions;
		/// <summary>
		/// Set to true only on child parsers created by ParseSubExpression; read through
		/// ContainsOperator.
		/// </summary>
		private bool containsOperator;
		/// <summary>
		/// Copied from ReportOptions in the first constructor, null in the second, and inherited by
		/// child parsers.
		/// </summary>
		private string defaultAggregateScopeAndReportDefaultId;
		/// <summary>
		/// Gate checked by ParseFunction before any aggregate name is matched; when false, every
		/// name that reaches that point throws.
		/// </summary>
		private bool collectionAggregateFunctions;
		private bool allowPageAggregateFunctions;

		/// <summary>
		/// Report-level constructor: aggregate functions are enabled and both aggregate settings
		/// come from the options.
		/// </summary>
		internal ExpressionParser(ReportOptions options, char[] Expression, int start, int end)
		{
			this.defaultAggregateScopeAndReportDefaultId = options.AggregateScopeAndReportDefaultId;
			this.collectionAggregateFunctions = true;
            this.allowPageAggregateFunctions = options.AllowPageAggregateFunctions;

			this.expr = Expression;
            this.start = start;
            this.end = end;
		}

		/// <summary>
		/// Options-free form: aggregates start disabled, the default scope is null and page
		/// aggregates stay false; ParseSubExpression uses it and then copies its own settings over.
		/// </summary>
		internal ExpressionParser(char[] Expression, int start, int end)
		{
			this.defaultAggregateScopeAndReportDefaultId = null;
			this.collectionAggregateFunctions = false;

			this.expr = Expression;
			this.start = start;
            this.end = end;
		}

        internal string DefaultScopeAndReportDefaultId
		{
			get { return defaultAggregateScopeAndReportDefaultId; }
	    }
	
		/// <summary>
		/// Reads the character under the cursor without advancing it.
		/// </summary>
		internal char Current
		{
			get { return expr[this.start]; }
		}

		/// <summary>
		/// Returns the live array, not a copy, so writes through it are seen by this parser.
		/// </summary>
		internal char[] Data
		{
			get { return this.expr;	}
		}

		/// <summary>
		/// Setting it moves the cursor with no range check; ParseLiteralText advances through it
		/// one step at a time.
		/// </summary>
		internal int Position
		{
			get { return this.start;   }
			set { this.start = value; }
		}

		/// <summary>
		/// Write-only switch for the aggregate gate that ParseFunction checks.
		/// </summary>
		internal bool AllowAggregateFunctions
		{
			set { this.collectionAggregateFunctions = value; }
		}

		/// <summary>
		/// Null until an aggregate function has been parsed by this parser or by a child from
		/// ParseSubExpression.
		/// </summary>
		internal AggregateFunction2 AggregateFunctions
		{
			get { return reportExpressions;	}
		}

		/// <summary>
		/// ASCII digits only, tested at the cursor.
		/// </summary>
		private bool IsDigit()
		{
			return( expr[this.start] >= '0' && expr[this.start] <= '9');
		}

		/// <summary>
		/// Letters only, tested at the cursor; unlike the static IsAlpha(char), digits return
		/// false, so HashAlphaNumeric() stops at the first digit.
		/// </summary>
		private bool IsAlpha()
		{
			if (expr[this.start] >= 'a' && expr[this.start] <= 'z')
			{
				return true;
			}
			else if (expr[this.start] >= 'A' && expr[this.start] <= 'Z')
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Consumes a run of letters and folds it into an int: each letter adds its code mod 64 as
		/// six bits, and after every fifth letter the 30-bit group is XORed into the result and
		/// reset. Because 'A' gives 1 and 'a' gives 33, letter case changes the hash. Example "ab":
		/// 33 shifted six bits is 2112, OR 34 gives 2146, and the two-letter partial group is XORed
		/// in, returning 2146.
		/// </summary>
		private int HashAlphaNumeric()
		{
			int returnValue = 0;
			int hashValue = 0;
			int charPosition = 0;

			while (IsAlpha())
			{
				hashValue <<= 6;
				hashValue |= (int) expr[start++] % 0x40;

				// charPosition values 4, 9, 14 and so on close a group of five letters.
				if ((charPosition % 5) == 4)
				{
					returnValue ^= hashValue;
					hashValue = 0;
				}
				charPosition++;
			}

			// When the count is a multiple of five the last group was already folded in and
			// hashValue is zero.
			if ((charPosition % 5 ) != 0)
			{
				returnValue ^= hashValue;
			}

			return returnValue;
		}

		/// <summary>
		/// Reads a font name and returns a font. With a ':' suffix the font is built from a
		/// three-digit weight (optionally followed by "italic") or from one of the style words.
		/// Without a suffix, named fonts, then the resource provider, then base fonts are tried
		/// before falling back to the installed fonts (FontRegistry) at weight 400.
		/// </summary>
		internal PdfFont ParseFont(DlexDocument layoutEngine)
		{			
			// get the name
			int i = start;
			// Weight -1 means no numeric weight was read, so the lookup uses 700 when bold is set
			// and 400 otherwise.
			int weight = -1;
			bool bold = false;
			bool italic = false;

			// A font name must open with a letter; digits, spaces, '-' and '_' are accepted only
			// after it.
			if (!Char.IsLetter(expr[start]))
			{
				throw new LayoutParseException("Invalid font specified at position " + start);
			}

			start++;
			
			// Scanning stops at a quote or at the first character outside that set, such as ':' or
			// ','.
			while (expr[start] != '"' &&
				((expr[start] >= '0' && expr[start] <= '9') ||
				(expr[start] >= 'a' && expr[start] <= 'z') ||
                (expr[start] >= 'A' && expr[start] <= 'Z') ||
				expr[start] == ' ' || expr[start] == '-' || expr[start] == '_'))
				{
					this.start++;
				}

            // fontName excludes any ':' suffix, so the lookups get the bare family name.
            string fontName = new string(expr, i, start - i);

			PdfFont font = null;

			// Suffix forms are three digits with an optional "italic" ("Arial:700italic" gives
			// weight 700, italic) or one of the words bold, italic, regular and bolditalic. An
			// unrecognised word is not consumed and resolves as weight 400, Normal.
			if (expr[start] == ':')
			{
				start++;
				if (Char.IsNumber(expr[start]) && Char.IsNumber(expr[start+1]) && Char.IsNumber(expr[start+2]))
				{
					// Subtracting 48 ('0') yields each digit's value: "600" gives 6*100 + 0*10 + 0
					// = 600.
					weight = (expr[start] - 48) *100 + (expr[start+1] - 48) * 10 + expr[start+2] - 48;
					start +=3;
					if (expr[start] == 'i' && expr[start + 1] == 't' && expr[start + 2] == 'a' && expr[start + 3] == 'l' && expr[start + 4] == 'i' && expr[start + 5] == 'c')
					{
						italic = true;
						start +=6;
					}
				}
				else if (expr[start] == 'b' && expr[start + 1] == 'o' && expr[start + 2] == 'l' && expr[start + 3] == 'd' && !(expr[start + 4] == 'i' && expr[start + 5] == 't' && expr[start + 6] == 'a' && expr[start + 7] == 'l' && expr[start + 8] == 'i' && expr[start + 9] == 'c'))
				{
					// Reached only for "bold" not followed by "italic"; "bolditalic" falls through
					// to the last branch, which sets both flags.
					bold = true;
					start +=4;
				}
				else if (expr[start] == 'i' && expr[start + 1] == 't' && expr[start + 2] == 'a' && expr[start + 3] == 'l' && expr[start + 4] == 'i' && expr[start + 5] == 'c')
				{
					italic = true;
					start +=6;
				}
				else if (expr[start] == 'r' && expr[start + 1] == 'e' && expr[start + 2] == 'g' && expr[start + 3] == 'u' && expr[start + 4] == 'l' && expr[start + 5] == 'a' && expr[start + 6] == 'r')
				{
					// "regular" only consumes the word; both flags stay false, giving 400, Normal.
					start +=7;
				}
				else if (expr[start] == 'b' && expr[start + 1] == 'o' && expr[start + 2] == 'l' && expr[start + 3] == 'd' && expr[start + 4] == 'i' && expr[start + 5] == 't' && expr[start + 6] == 'a' && expr[start + 7] == 'l' && expr[start + 8] == 'i' && expr[start + 9] == 'c')
				{
					bold = true;
					italic = true;
					start +=10;
				}

				// The suffix path goes straight to FontRegistry and skips the named, resource and
				// base font lookups.
				if (weight < 0)
				{
					font = TextLayout.FontRegistry.ResolveFont(fontName, (bold == true) ? 700 : 400, italic ? "Italic" : "Normal", false);
				}
				else
				{
					font = TextLayout.FontRegistry.ResolveFont(fontName, weight, italic ? "Italic" : "Normal", false);
				}
			}
			else
			{
				// get predefined font
				font = layoutEngine.Fonts.GetNamedFont(fontName);
				if (font != null)
				{
					return font;
				}

				// ask the resource provider for the font
				font = layoutEngine.ResourceProvider.GetFont(fontName);

				if (font != null)
				{
					return font;
				}

				// get base font				
				font = layoutEngine.Fonts.GetBaseFont(fontName);

				if (font != null)
				{
					return font;
				}

				// Without a suffix, weight is -1 and bold is false at this point, so the request
				// is weight 400, style Normal.
				if (weight < 0)
				{
					font = TextLayout.FontRegistry.ResolveFont(fontName, (bold == true) ? 700 : 400, italic ? "Italic" : "Normal", false);
				}
				else
				{
					font = TextLayout.FontRegistry.ResolveFont(fontName, weight, italic ? "Italic" : "Normal", false);
				}
			}

			if (font == null)
			{
				// The message spans from the name start to the cursor, so it includes any suffix
				// that was consumed.
				string fontDescription = new string(expr, i, start - i);
				throw new LayoutParseException("Invalid font specified. " + fontDescription + " is an invalid font.");
			}

			return font;
		}

		/// <summary>
		/// Reads a color component written as 1 or as a zero-led fraction. A leading '1' returns
		/// 1.0 after skipping the digits and dots that follow; otherwise zeros are skipped and the
		/// digits after '.' build sum and division, so "0.25" gives 25 / 100 = 0.25 and "0" gives 0
		/// / 1 = 0.
		/// </summary>
		private float ParseFloat()
		{
			if(expr[start] == '1')
			{
				start++;
				
				while(IsDigit() || expr[start] == '.')
				{
					start++;
				}
				return 1.0f;
			}
			else
			{
				int sum = 0;
				int division = 1;

				while(expr[start]=='0')
				{
					start++;
				}

				if (expr[start] == '.')
				{
					start++;
					while(IsDigit())
					{
						sum *= 10;
						sum += (int) expr[start++] - 48;
						division *= 10;
					}
				}

				return (float) sum/ division;
			}
		}

		/// <summary>
		/// Consumes two hex digits, high nibble first: "8C" gives 8*16 + 12 = 140.
		/// </summary>
		private byte ParseHex()
		{
			return (byte)((HexValue(expr[start++]) << 4) | HexValue(expr[start++]));
		}

		/// <summary>
		/// '0'-'9' map by subtracting 48, 'A'-'F' by subtracting 55 ('A' gives 10) and lowercase
		/// letters by subtracting 87 ('a' gives 10).
		/// </summary>
		private static int HexValue(char h)
		{
			if (h <= '9')
			{
				return h - 0x30;
			}

			if (h <= 'F')
			{
				return h - 55;
			}

			return h - 0x57;
		}

		/// <summary>
		/// Tries "#rrggbb", then rgb(, cmyk( and gray( by checking the '(' position before the
		/// keyword, and otherwise hashes a color name. Each start++ after a ParseFloat skips a
		/// separator or the closing parenthesis, so "rgb(1,0.5,0)" yields 1, 0.5 and 0 and leaves
		/// the cursor after ')'.
		/// </summary>
		internal Color2 ParseColor()
		{
			if (expr[this.start] == '#')
			{
				this.start++;
				// C# evaluates arguments left to right, so the three ParseHex calls read red,
				// green and blue in text order.
				return new RgbColor(ParseHex(), ParseHex(), ParseHex());
			}

			if (expr[this.start + 3] == '(')
			{
				if (expr[this.start] == 'r' && expr[this.start + 1] == 'g' && expr[this.start + 2] == 'b')
				{
					this.start += 4;
					float r = this.ParseFloat();
					this.start++;
					float g = this.ParseFloat();
					this.start++;
					float b = this.ParseFloat();
					this.start++;
					return new RgbColor(r, g, b);
				}
			}

			if (expr[this.start + 4] == '(')
			{
				if (expr[this.start] == 'c' && expr[this.start + 1] == 'm' && expr[this.start + 2] == 'y' && expr[this.start + 3] == 'k')
				{
					this.start += 5;
					float c = this.ParseFloat();
					this.start++;
					float m = this.ParseFloat();
					this.start++;
					float y = this.ParseFloat();
					this.start++;
					float k = this.ParseFloat();
					this.start++;
					return new CmykColor(c, m, y, k);
				}
			}

			if (expr[this.start + 4] == '(')
			{
				if (expr[this.start] == 'g' && expr[this.start + 1] == 'r' && expr[this.start + 2] == 'a' && expr[this.start + 3] == 'y')
				{
					this.start += 5;
					float gray = this.ParseFloat();
					this.start++;
					return new GrayColor(gray);
				}
			}

			// Anything not matching a functional form is taken as a color name.
			return this.ParseKnownColor();
		}

		/// <summary>
		/// Compares the six-bit hash of the letter run at the cursor with one case per named color.
		/// The hash keeps letter case, so different capitalisations of a name give different values
		/// and only one spelling of each name matches.
		/// </summary>
		private Color2 ParseKnownColor()
		{
			switch (this.HashAlphaNumeric())
			{
				case 565728640:
					return RgbColor.AliceBlue;

				case 338574717:
					return RgbColor.AntiqueWhite;

				case 8854881:
					return RgbColor.Aqua;

				case 902088:
					return RgbColor.Aquamarine;

				case 569072805:
					return RgbColor.Azure;

				case 580295141:
					return RgbColor.Beige;

				case 581385296:
					return RgbColor.Bisque;

				case 582097131:
					return RgbColor.Black;

				case 177381483:
					return RgbColor.BlanchedAlmond;

				case 9096549:
					return RgbColor.Blue;

				case 185438242:
					return RgbColor.BlueViolet;

				case 583728622:
					return RgbColor.Brown;

				case 579457245:
					return RgbColor.BurlyWood;

				case 596411409:
					return RgbColor.CadetBlue;

				case 288702545:
					return RgbColor.Chartreuse;

				case 588309962:
					return RgbColor.Chocolate;

				case 599730284:
					return RgbColor.Coral;

				case 252354481:
					return RgbColor.CornflowerBlue;

				case 599634072:
					return RgbColor.Cornsilk;

				case 600477853:
					return RgbColor.Crimson;

				case 9410670:
					return RgbColor.Cyan;

				case 612755367:
					return RgbColor.DarkBlue;

				case 612676269:
					return RgbColor.DarkCyan;

				case 187975757:
					return RgbColor.DarkGoldenRod;

				case 612631230:
					return RgbColor.DarkGray;

				case 609055657:
					return RgbColor.DarkGreen;

				case 606416930:
					return RgbColor.DarkKhaki;

				case 85553496:
					return RgbColor.DarkMagenta;

				case 149560038:
					return RgbColor.DarkOliveGreen;

				case 369214218:
					return RgbColor.DarkOrange;

				case 369729707:
					return RgbColor.DarkOrchid;

				case 612836278:
					return RgbColor.DarkRed;

				case 87421245:
					return RgbColor.DarkSalmon;

				case 16998168:
					return RgbColor.DarkSeaGreen;

				case 134393588:
					return RgbColor.DarkSlateBlue;

				case 134433773:
					return RgbColor.DarkSlateGray;

				case 290368350:
					return RgbColor.DarkTurquoise;

				case 221897634:
					return RgbColor.DarkViolet;

				case 613730235:
					return RgbColor.DeepPink;

				case 259159811:
					return RgbColor.DeepSkyBlue;

				case 614914443:
					return RgbColor.DimGray;

				case 380929152:
					return RgbColor.DodgerBlue;

				case 647348545:
					return RgbColor.Feldspar;

				case 644723113:
					return RgbColor.FireBrick;

				case 183269104:
					return RgbColor.FloralWhite;

				case 312475704:
					return RgbColor.ForestGreen;

				case 651571282:
					return RgbColor.Fuchsia;

				case 655124252:
					return RgbColor.Gainsboro;

				case 805331409:
					return RgbColor.GhostWhite;

				case 10418980:
					return RgbColor.Gold;

				case 654828225:
					return RgbColor.GoldenRod;

				case 10430585:
					return RgbColor.Gray;

				case 667572590:
					return RgbColor.Green;

				case 1046254198:
					return RgbColor.GreenYellow;

				case 683581454:
					return RgbColor.HoneyDew;

				case 683626370:
					return RgbColor.HotPink;

				case 688087813:
					return RgbColor.IndianRed;

				case 700074568:
					return RgbColor.Indigo;

				case 702217401:
					return RgbColor.Ivory;

				case 732044009:
					return RgbColor.Khaki;

				case 746922012:
					return RgbColor.Lavender;

				case 135468330:
					return RgbColor.LavenderBlush;

				case 743252713:
					return RgbColor.LawnGreen;

				case 791955878:
					return RgbColor.LemonChiffon;

				case 749516625:
					return RgbColor.LightBlue;

				case 790188632:
					return RgbColor.LightCoral;

				case 749331034:
					return RgbColor.LightCyan;

				case 551584255:
					return RgbColor.LightGoldenRodYellow;

				case 750342989:
					return RgbColor.LightGrey;

				case 728507226:
					return RgbColor.LightGreen;

				case 753197471:
					return RgbColor.LightPink;

				case 1059107189:
					return RgbColor.LightSalmon;

				case 1060254376:
					return RgbColor.LightSeaGreen;

				case 1057613821:
					return RgbColor.LightSkyBlue;

				case 1058974324:
					return RgbColor.LightSlateBlue;

				case 1057705832:
					return RgbColor.LightSlateGray;

				case 1065283133:
					return RgbColor.LightSteelBlue;

				case 892383532:
					return RgbColor.LightYellow;

				case 11705189:
					return RgbColor.Lime;

				case 745308201:
					return RgbColor.LimeGreen;

				case 749136238:
					return RgbColor.Linen;

				case 763786319:
					return RgbColor.Magenta;

				case 763833281:
					return RgbColor.Maroon;

				case 219577695:
					return RgbColor.MediumAquaMarine;

				case 10258192:
					return RgbColor.MediumBlue;

				case 11102457:
					return RgbColor.MediumOrchid;

				case 13966816:
					return RgbColor.MediumPurple;

				case 1198940:
					return RgbColor.MediumSeaGreen;

				case 634539876:
					return RgbColor.MediumSlateBlue;

				case 776286999:
					return RgbColor.MediumSpringGreen;

				case 897288737:
					return RgbColor.MediumTurquoise;

				case 622721277:
					return RgbColor.MediumVioletRed;

				case 168101472:
					return RgbColor.MidnightBlue;

				case 762099054:
					return RgbColor.MintCream;

				case 770556380:
					return RgbColor.MistyRose;

				case 767361679:
					return RgbColor.Moccasin;

				case 31056443:
					return RgbColor.NavajoWhite;

				case 12197305:
					return RgbColor.Navy;

				case 800213956:
					return RgbColor.OldLace;

				case 800234917:
					return RgbColor.Olive;

				case 799126983:
					return RgbColor.OliveDrab;

				case 801774466:
					return RgbColor.Orange;

				case 794768067:
					return RgbColor.OrangeRed;

				case 801782285:
					return RgbColor.Orchid;

				case 523611085:
					return RgbColor.PaleGoldenRod;

				case 810324009:
					return RgbColor.PaleGreen;

				case 89082078:
					return RgbColor.PaleTurquoise;

				case 423176518:
					return RgbColor.PaleVioletRed;

				case 299467273:
					return RgbColor.PapayaWhip;

				case 819282254:
					return RgbColor.PeachPuff;

				case 12737717:
					return RgbColor.Peru;

				case 12753835:
					return RgbColor.Pink;

				case 12766573:
					return RgbColor.Plum;

				case 45462592:
					return RgbColor.PowderBlue;

				case 819407881:
					return RgbColor.Purple;

				case 207204:
					return RgbColor.Red;

				case 846578604:
					return RgbColor.RosyBrown;

				case 850744585:
					return RgbColor.RoyalBlue;

				case 378364661:
					return RgbColor.SaddleBrown;

				case 864471873:
					return RgbColor.Salmon;

				case 827069655:
					return RgbColor.SandyBrown;

				case 865355932:
					return RgbColor.SeaGreen;

				case 865357764:
					return RgbColor.SeaShell;

				case 866540431:
					return RgbColor.Sienna;

				case 866569623:
					return RgbColor.Silver;

				case 867147209:
					return RgbColor.SkyBlue;

				case 867749952:
					return RgbColor.SlateBlue;

				case 866989404:
					return RgbColor.SlateGray;

				case 13560823:
					return RgbColor.Snow;

				case 349963045:
					return RgbColor.SpringGreen;

				case 869831689:
					return RgbColor.SteelBlue;

				case 215150:
					return RgbColor.Tan;

				case 13785196:
					return RgbColor.Teal;

				case 883070929:
					return RgbColor.Thistle;

				case 884922459:
					return RgbColor.Tomato;

				case 879341712:
					return RgbColor.Turquoise;

				case 916912913:
					return RgbColor.Violet;

				case 913822273:
					return RgbColor.VioletRed;

				case 933386356:
					return RgbColor.Wheat;

				case 933403941:
					return RgbColor.White;

				case 605317056:
					return RgbColor.WhiteSmoke;

				case 966183704:
					return RgbColor.Yellow;

				case 243917412:
					return RgbColor.YellowGreen;

				// An empty letter run hashes to 0, which matches no case and ends here.
				default:
					throw new LayoutParseException("Invalid named color attribute value specified.");
			}
		}

		/// <summary>
		/// Picks a node by the character at the cursor: a quote starts literal text, '[' a
		/// bracketed field name, a digit or a '-' followed by a digit a numeric node, and otherwise
		/// a name of letters, digits and '_' whose next character selects a function call, dotted
		/// column, indexed attribute or plain field.
		/// </summary>
		internal Expression ParseOperand()
		{
			switch (expr[this.start])
			{
				case '"':
                    return new LiteralText(this);
				case '#':
					throw new FieldNameException("A pound sign (#) cannot be present in a field name. Pound signs can only be used to specify field names in a recordArea or formattedRecordArea.");
				default:
				{
					// Bracketed names may contain any character but ']'; the brackets are dropped,
					// so "[Unit Price]" becomes the field name "Unit Price".
					if (expr[start] == '[')
					{
						this.start++;

						int startCollection = start;

						while (expr[start] != ']')
						{
							start++;
						}

						int collectionLen = start - startCollection;
						start++;

						return new NamedFieldValue(new string(expr, startCollection, collectionLen));
					}

					// Checked before the name scan because the static IsAlpha accepts digits and
					// would otherwise read a number as a name.
					if (IsAtDigitValue() || IsNegativeNumberStart())
					{
						return new UnquotedFieldNode(this);
					}

					int nameStart = start;

					// The static IsAlpha accepts letters and digits and ArrayGroup adds '_', so
					// "Order_2" is read whole.
					while (this.start < this.end &&
						   (IsAlpha(expr[start]) || ArrayGroup(expr[start])))
					{
						start++;
					}

					int nameLen = start - nameStart;

					// When the scan stops at end the name is taken as a plain field without
					// peeking further.
					if (start == end)
					{
						return new NamedFieldValue(new string(expr, nameStart, nameLen));
					}

					// Peek at the next character
					switch (expr[start])
					{
						case '(':  // Function
							return ParseFunction(nameStart, nameLen);

						case '.':  // Collection.Column 
							return ParseColumnOfCollection(nameStart, nameLen);

						case '[':
							return ParseIndexedColumnOfCollection(nameStart, nameLen);

						default:
							return new NamedFieldValue(new string(expr, nameStart, nameLen));
					}
				}
			}
		}

		/// <summary>
		/// Looks ahead without moving the cursor for an operator outside brackets and quotes,
		/// scanning to the next '#' when ignorePoundSigns is set and to end otherwise. Bracketed
		/// names and quoted text are jumped over, so "[Net-Total]" reports no operator while
		/// "[A]-1" reports one.
		/// </summary>
		internal bool HasOperatorAhead(bool ignorePoundSigns)
		{
			int i = start;
			bool containsExpression = false;

			if (ignorePoundSigns)
			{
				while (expr[i]!='#')
				{					
					if (expr[i] == '[')
					{
						for (; expr[i]!=']'; i++);
						i++;
						continue;
					}

					if (expr[i] == '"')
					{
						i++;
						for (; expr[i]!='"'; i++);
						i++;
						continue;
					}

					if (IsOperatorBoundary((start == 0) ? ' ' : expr[i-1], expr[i]))
					{
						containsExpression = true;
						break;
					}
					i++;
				}
			}
			else
			{
				while (i < this.end)
				{
					if (expr[i] == '[')
					{
						for (; expr[i]!=']'; i++);
						i++;
						continue;
					}

					if (expr[i] == '"')
					{
						i++;
						for (; expr[i]!='"'; i++);
						i++;
						continue;
					}

					if (IsOperatorBoundary((start == 0) ? ' ' : expr[i-1], expr[i]))
					{
						containsExpression = true;
						break;
					}
					i++;
				}
			}

			return containsExpression;
		}

		/// <summary>
		/// A letter or digit followed by '(' is a function call, and ')' closes one, so neither
		/// counts as an operator. Everything else is decided by ExpressionFormatter.
		/// </summary>
		internal static bool IsOperatorBoundary(char last, char curr)
		{
			if ((IsAlpha(last) && curr == '(') || curr == ')')
			{
				return false;
			}
			
			return ExpressionFormatter.IsOperatorChar(curr);
		}

		/// <summary>
		/// Extracts the text from the cursor to the next '#' (or to end), moves this parser's
		/// cursor there, normalizes the copy with ExpressionFormatter and parses it in a child
		/// parser with an inclusive end of length - 1. The child inherits every aggregate setting
		/// and the current collector.
		/// </summary>
		internal Expression ParseSubExpression(bool ignorePoundSigns)
		{
			int i = start;

			if (ignorePoundSigns)
			{
				while (expr[i]!='#')
				{
					i++;
				}
			}
			else
			{
				i = this.end;
			}

			char[] chars = new char[i - this.start];
			System.Array.Copy(expr, this.start, chars, 0, chars.Length);
			// The cursor lands on the '#' itself, leaving the delimiter for the caller.
			this.start = i;
			ExpressionFormatter preParser = new ExpressionFormatter();
			chars = preParser.Normalize(chars);
			ExpressionParser parse = new ExpressionParser(chars, 0, chars.Length - 1);
			parse.collectionAggregateFunctions = this.collectionAggregateFunctions;
			parse.defaultAggregateScopeAndReportDefaultId = this.defaultAggregateScopeAndReportDefaultId;
			parse.allowPageAggregateFunctions = this.allowPageAggregateFunctions;
			parse.reportExpressions = this.reportExpressions;
			parse.containsOperator = true;
			Expression valueParsed = parse.ParseExpression();

			// Read back because the child may have created the collector while this parser's field
			// was still null.
			reportExpressions = parse.reportExpressions;

			return valueParsed;
		}

		/// <summary>
		/// Builds the expression left to right into output, handing each operator constructor the
		/// list of nodes parsed so far, and returns the last node added. Parsing stops at ',' or
		/// ')' without consuming them, so an enclosing function call sees its separator or closing
		/// parenthesis; it also stops when ParseOperator returns null.
		/// </summary>
		internal Expression ParseExpression()
		{
			ArrayList output = new ArrayList(3);

			while(start <= end)
			{
				if (expr[start] == ',' || expr[start] == ')')
				{
					break;
				}

				this.SkipWhitespace();

				if(IsOperatorChar(expr[start]))
				{
					Expression opToken = ParseOperator(output);
					if (opToken == null)
					{
						break;
					}
					else
					{
						 output.Add(opToken);
					}
				}
				else
				{
					output.Add(ParseOperand());
				}

				// Ends the loop once the cursor sits on the array's last character, whatever end
				// holds.
				if(start+1 == this.expr.Length)
				{
					break;
				}
			}

			return (Expression) output[output.Count - 1];
		}

		/// <summary>
		/// '_' counts as an operator (negation in ParseOperator) only at the start of a token;
		/// inside a name, ParseOperand's scan consumes it through ArrayGroup.
		/// </summary>
		internal bool IsOperatorChar(char ch)
		{
			switch (ch)
			{
				case '+':
					return true;
				case '-':
					return true;
				case '*':
					return true;
				case '/':
					return true;
				case '<':
					return true;
				case '>':
					return true;
				case '!':
					return true;
				case '=':
					return true;
				case '~':
					return true;
				case '^':
					return true;
				case '|':
					return true;
				case '&':
					return true;
				case '%':				
					return true;
				case '_':			
					return true;										
				default:
					return false;
			}
		}

		/// <summary>
		/// Consumes one operator at the cursor and returns its node built over output; '&lt;=',
		/// '&gt;=' and '!=' are found by peeking one character ahead, and any unlisted character
		/// yields null with the cursor unmoved.
		/// </summary>
		internal Expression ParseOperator(ArrayList output)
		{
			Expression opNode = null;
			char op = expr[start];

			switch(op)
			{
				case '+':
					opNode = new SumExpression(output);
					start++;
					break;				
				case '-':
					opNode = new SubtractNode(output);
					start++;
					break;
				case '*':
					opNode = new FormatFunction2(output);
					start++;
					break;
				case '/':
					opNode = new DivideFunction(output);
					start++;
					break;
				case '%':
					opNode = new ModFunction(output);
					start++;
					break;
				case '<':
					// The pre-increment moves past '<' whether or not '=' follows, so '<' advances
					// one character and '<=' two; at start == end the check short-circuits and the
					// cursor stays put.
					if (((start != end) && (expr[++start] == '=')))
					{
						opNode = new LessThanEqualFunction(output);
						start++;
					}
					else
					{
						opNode = new LessThanFunction(output);
					}
					break;
				case '>':
					if (((start != end) && (expr[++start] == '=')))
					{
						opNode = new GreaterThanEqualFunction(output);
						start++;
					}
					else
					{
						opNode = new GreaterThanFunction(output);
					}
					break;
				// '=' consumes two characters, matching the doubled '==' form.
				case '=':
					opNode = new EqualFunction(output);
					start++;
					start++;
					break;
				case '!':
					if (((start != end) && (expr[++start] == '=')))
					{
						opNode = new NotEqualFunction(output);
						start++;
					}
					else
					{
						opNode = new NotFunction(output);
					}
					break;

				case '&':
					opNode = new AndNode(output);
					start++;
					break;
				case '^':
					opNode = new XorNode(output);
					start++;
					break;
				case '|':
					opNode = new OrFunction(output);
					start++;
					break;
				case '~':
					opNode = new BitwiseNotNode(output);
					start++;
					break;		
				case '_':
					opNode = new NegateFunction(output);
					start++;
					break;
			}
			return opNode;
		}

		/// <summary>
		/// Reads a field name as raw text and flags whether it holds only digits and spaces. The
		/// text runs to the next '#' only when the character before the cursor is '#' or a space
		/// and a '#' was found; otherwise it runs to end. Example: in "#12 #" with the cursor after
		/// the first '#', the name is "12 " and the flag stays true.
		/// </summary>
		internal Expression ParseLiteralText()
		{
			int tempPosition = start;
			bool onlyWhiteSpace = true;
			int poundPosition = 0;

			if (start < end)
			{
				while (expr[start] != '#')
				{
					this.start++;
					if (start > end)
					{
						break;
					}
				}
				// When start >= end on entry the search is skipped and poundPosition stays 0, so
				// expr[0] is what gets tested for '#'.
				poundPosition = this.start;
				start = tempPosition;
			}

			// Reads the character before the cursor, so the cursor must not be at index 0.
			if ((expr[tempPosition - 1] == '#' || expr[tempPosition - 1] == ' ') && expr[poundPosition] == '#')
			{
				while (expr[start] != '#')
				{
					if (!IsAtDigitValue() && expr[start] != ' ')
					{
						onlyWhiteSpace = false;
					}
					Position++;
				}
			}
			else
			{
				while (start < end)
				{
					if (!IsAtDigitValue() && expr[start] != ' ')
					{
						onlyWhiteSpace = false;
					}
					Position++;
				}	
			}

			// onlyWhiteSpace ends true when every character read was a digit or a space, which
			// includes an empty read.
			return new NamedFieldValue(new string(expr, tempPosition, start - tempPosition), onlyWhiteSpace);
		}

		/// <summary>
		/// Wraps the whole buffer with the current cursor and end in an ExpressionScanner; this
		/// parser's cursor is not advanced.
		/// </summary>
		internal Expression ParseRange()
		{
			char ch = expr[this.start];

			return new ExpressionScanner(expr, this.start, this.end);
		}

		/// <summary>
		/// Text from startPosition up to but not including end; the cursor does not move.
		/// </summary>
		internal string RemainingText(int startPosition)
		{
			return new string(expr, startPosition, this.end - startPosition);
		}

		/// <summary>
		/// Hashes strLen characters from startHash at five bits each (code mod 32), XORing each
		/// group of six characters (30 bits) into the result. 'A' (65) and 'a' (97) both leave 1
		/// mod 32, so letter case does not change this hash, unlike the six-bit overload. Example
		/// "Ab": 1 shifted five bits is 32, OR 2 gives 34.
		/// </summary>
		private int HashAlphaNumeric(int startHash, int strLen)
		{
			int returnValue = 0;
			int hashValue = 0;
			int charPosition = 0;

			while(charPosition < strLen)
			{
				hashValue <<= 5;
				hashValue |= (int) expr[startHash + charPosition] % 0x20;

				if ((charPosition % 6) == 5)
				{
					returnValue ^= hashValue;
					hashValue = 0;
				}

				charPosition++;
			}

			if ((charPosition % 6 ) != 0)
			{
				returnValue ^= hashValue;
			}

			return returnValue;
		}

		/// <summary>
		/// Skips whitespace, reads a run of letters and digits, skips trailing whitespace and
		/// returns the case-insensitive five-bit hash of the run.
		/// </summary>
		internal int ParseHashId()
		{
			// Skip Whitespaces
			this.SkipWhitespace();
			int offset = start;
			while(IsAlpha(expr[start])) start++;
			int tempHash = start;

			// Skip Whitespace
			this.SkipWhitespace();

			return HashAlphaNumeric(offset, tempHash - offset);
		}

		/// <summary>
		/// Same scan as ParseHashId, returning the run as a string; whitespace on both sides is
		/// consumed.
		/// </summary>
		internal string ParseIdentifier()
		{
			// Skip Whitespaces
			this.SkipWhitespace();
			int offset = start;
			while(IsAlpha(expr[start])) start++;
			int tempHash = start;

			// Skip Whitespace
			this.SkipWhitespace();

			return new string(expr, offset, tempHash - offset);

		}

		/// <summary>
		/// Expects a digit at the cursor after whitespace; following digits accumulate in base ten,
		/// so "42 " gives 4, then 4*10 + 2 = 42, and the trailing space is skipped.
		/// </summary>
		internal int ParseInteger()
		{
			// Skip Whitespaces
			this.SkipWhitespace();
			int value = expr[start] - '0';
			start++;

			while(IsNumber(expr[start]))
			{
				value *= 10;
				value += (expr[start]-'0');
				start++;
			}
			// Skip Whitespace
			this.SkipWhitespace();

			return value;
		}


		/// <summary>
		/// Entered with the cursor on the '.' after the collection name. The column keeps further
		/// dots, so "Orders.Customer.Name" gives collection "Orders" and column "Customer.Name".
		/// </summary>
		private Expression ParseColumnOfCollection(int nameStart, int nameLen)
		{
			string collection = new string(expr, nameStart, nameLen);

			// Skips the '.' that ParseOperand only peeked at.
			start++;

			int columnStart = start;
			
			while (start < end && 
				(IsAlpha(expr[start]) ||
				ArrayGroup(expr[start]) ||
				expr[start] == '.'))
			{
				start++;
			}

			string column = new string(expr, columnStart, start - columnStart);

			return new PropertyPathValue(collection, column);
		}

		/// <summary>
		/// Entered with the cursor on '['; names accepted by AttributeNode.MatchesName get that
		/// node and all others get FallbackAttributeNode, both constructed with this parser.
		/// </summary>
		private Expression ParseIndexedColumnOfCollection(int nameStart, int nameLen)
		{
			if (AttributeNode.MatchesName(expr, nameStart, nameLen))
			{
				return new AttributeNode(this);
			}

			return new FallbackAttributeNode(this);
		}

		/// <summary>
		/// Tries each function's name matcher in turn and constructs the first match with this
		/// parser, whose cursor still rests on '('. Scalar functions are matched before the
		/// aggregate gate, so they work with aggregates disabled; with the gate closed, every
		/// remaining name, known or not, fails with the aggregates message, and with it open an
		/// unmatched name gets "Invalid function."
		/// </summary>
		private Expression ParseFunction(int nameStart, int nameLen)
		{
			if (CurrentDateTimeFunction.MatchesCurrentDateTimeName(expr, nameStart, nameLen))
			{
				return new CurrentDateTimeFunction(this);
			}

			if (FormatFunction.MatchesFormatName(expr, nameStart, nameLen))
			{
				return new FormatFunction(this);
			}

			if (AddFunction.MatchesName(expr, nameStart, nameLen))
			{
				return new AddFunction(this);
			}

			if (FormatFunction2.IsFormatToken(expr, nameStart, nameLen))
			{
				return new FormatFunction2(this);
			}

			if (SubtractNode.MatchesName(expr, nameStart, nameLen))
			{
				return new SubtractNode(this);
			}

			if (DivideFunction.MatchesDivideName(expr, nameStart, nameLen))
			{
				return new DivideFunction(this);
			}

			if (LeftFunction.MatchesLeftKeyword(expr, nameStart, nameLen))
			{
				return new LeftFunction(this);
			}

			if (RightFunction.IsRightKeyword(expr, nameStart, nameLen))
			{
				return new RightFunction(this);
			}

			if (MidFunction.MatchesName(expr, nameStart, nameLen))
			{
				return new MidFunction(this);
			}

			if (TrimFunction.MatchesName(expr, nameStart, nameLen))
			{
				return new TrimFunction(this);
			}

			if (LenFunction.MatchesLenKeyword(expr, nameStart, nameLen))
			{
				return new LenFunction(this);
			}

			if (LTrimFunction.MatchesName(expr, nameStart, nameLen))
			{
				return new LTrimFunction(this);
			}

			if (RTrimFunction.MatchesName(expr, nameStart, nameLen))
			{
				return new RTrimFunction(this);
			}

			if (UpperFunction.MatchesName(expr, nameStart, nameLen))
			{
				return new UpperFunction(this);
			}

			if (LowerFunction.MatchesName(expr, nameStart, nameLen))
			{
				return new LowerFunction(this);
			}

			if (ReplaceFunction.IsReplaceKeyword(expr, nameStart, nameLen))
			{
				return new ReplaceFunction(this);
			}

			if (AbsFunction.MatchesName(expr, nameStart, nameLen))
			{
				return new AbsFunction(this);
			}

			if (PowerFunction.IsPowKeyword(expr, nameStart, nameLen))
			{
				return new PowerFunction(this);
			}

			if (FloorFunction.MatchesFloorName(expr, nameStart, nameLen))
			{
				return new FloorFunction(this);
			}

			if (CeilingFunction.MatchesName(expr, nameStart, nameLen))
			{
				return new CeilingFunction(this);
			}

			if (NegateFunction.IsNegateToken(expr, nameStart, nameLen))
			{
				return new NegateFunction(this);
			}

			if (RoundFunction.IsRoundKeyword(expr, nameStart, nameLen))
			{
				return new RoundFunction(this);
			}

			if (TruncateFunction.MatchesName(expr, nameStart, nameLen))
			{
				return new TruncateFunction(this);
			}

			if (SquareRootFunction.IsSqrtKeyword(expr, nameStart, nameLen))
			{
				return new SquareRootFunction(this);
			}

			if (YearFunction.MatchesName(expr, nameStart, nameLen))
			{
				return new YearFunction(this);
			}

			if (MonthFunction.IsMonthToken(expr, nameStart, nameLen))
			{
				return new MonthFunction(this);
			}

			if (DayFunction.MatchesDayName(expr, nameStart, nameLen))
			{
				return new DayFunction(this);
			}

			if (HourFunction.MatchesHourKeyword(expr, nameStart, nameLen))
			{
				return new HourFunction(this);
			}

			if (MinuteFunction.IsMinuteToken(expr, nameStart, nameLen))
			{
				return new MinuteFunction(this);
			}

			if (SecondFunction.IsSecondKeyword(expr, nameStart, nameLen))
			{
				return new SecondFunction(this);
			}

			if (DayOfWeekFunction.MatchesName(expr, nameStart, nameLen))
			{
				return new DayOfWeekFunction(this);
			}

			if (DateAddFunction.MatchesDateAddName(expr, nameStart, nameLen))
			{
				return new DateAddFunction(this);
			}

			if (DateDiffFunction.MatchesDateDiffName(expr, nameStart, nameLen))
			{
				return new DateDiffFunction(this);
			}

			if (GreaterThanFunction.MatchesGtKeyword(expr, nameStart, nameLen))
			{
				return new GreaterThanFunction(this);
			}

			if (LessThanFunction.IsLessThanToken(expr, nameStart, nameLen))
			{
				return new LessThanFunction(this);
			}

			if (EqualFunction.MatchesEqualName(expr, nameStart, nameLen))
			{
				return new EqualFunction(this);
			}

			if (GreaterThanEqualFunction.MatchesGteKeyword(expr, nameStart, nameLen))
			{
				return new GreaterThanEqualFunction(this);
			}

			if (LessThanEqualFunction.MatchesLteKeyword(expr, nameStart, nameLen))
			{
				return new LessThanEqualFunction(this);
			}

			if (IsNullFunction.MatchesIsNullKeyword(expr, nameStart, nameLen))
			{
				return new IsNullFunction(this);
			}

			if (IfFunction.MatchesIfKeyword(expr, nameStart, nameLen))
			{
				return new IfFunction(this);
			}

			if (IifFunction.MatchesIifKeyword(expr, nameStart, nameLen))
			{
				return new IifFunction(this);
			}

			if (RateFunction.IsRateKeyword(expr, nameStart, nameLen))
			{
				return new RateFunction(this);
			}

			if (PmtFunction.IsPmtToken(expr, nameStart, nameLen))
			{
				return new PmtFunction(this);
			}

			if (PresentValueFunction.IsPvKeyword(expr, nameStart, nameLen))
			{
				return new PresentValueFunction(this);
			}

			if (FutureValueFunction.MatchesFutureValueName(expr, nameStart, nameLen))
			{
				return new FutureValueFunction(this);
			}

			if (AndNode.MatchesName(expr, nameStart, nameLen))
			{
				return new AndNode(this);
			}

			if (ModFunction.IsModToken(expr, nameStart, nameLen))
			{
				return new ModFunction(this);
			}

			if (NotEqualFunction.IsNotEqualToken(expr, nameStart, nameLen))
			{
				return new NotEqualFunction(this);
			}

			if (NotFunction.IsNotToken(expr, nameStart, nameLen))
			{
				return new NotFunction(this);
			}

			if (OrFunction.IsOrToken(expr, nameStart, nameLen))
			{
				return new OrFunction(this);
			}

			if (BitwiseNotNode.MatchesName(expr, nameStart, nameLen))
			{
				return new BitwiseNotNode(this);
			}

			if (XorNode.MatchesName(expr, nameStart, nameLen))
			{
				return new XorNode(this);
			}

			if (!this.collectionAggregateFunctions)
			{
				throw new LayoutParseException("Aggregate functions are not allowed in this context.");
			}

			// Each aggregate branch creates the collector on first use, so AggregateFunctions is
			// non-null once any aggregate has been parsed.
			if (SumFunction.MatchesName(expr, nameStart, nameLen))
			{
				if (this.reportExpressions == null)
				{
					this.reportExpressions = new AggregateFunction2();
				}
				return new SumFunction(this);
			}

			if (CountFunction.MatchesCountName(expr, nameStart, nameLen))
			{
				if (this.reportExpressions == null)
				{
					this.reportExpressions = new AggregateFunction2();
				}
				return new CountFunction(this);
			}

			if (MeanFunction.MatchesMeanName(expr, nameStart, nameLen))
			{
				if (this.reportExpressions == null)
				{
					this.reportExpressions = new AggregateFunction2();
				}
				return new MeanFunction(this);
			}

			if (FirstFunction.MatchesFirstName(expr, nameStart, nameLen))
			{
				if (this.reportExpressions == null)
				{
					this.reportExpressions = new AggregateFunction2();
				}
				return new FirstFunction(this);
			}

			if (LastFunction.MatchesLastName(expr, nameStart, nameLen))
			{
				if (this.reportExpressions == null)
				{
					this.reportExpressions = new AggregateFunction2();
				}
				return new LastFunction(this);
			}

			if (MedianFunction.MatchesMedianName(expr, nameStart, nameLen))
			{
				if (this.reportExpressions == null)
				{
					this.reportExpressions = new AggregateFunction2();
				}
				return new MedianFunction(this);
			}

			if (MinFunction.MatchesName(expr, nameStart, nameLen))
			{
				if (this.reportExpressions == null)
				{
					this.reportExpressions = new AggregateFunction2();
				}
				return new MinFunction(this);
			}

			if (MaxFunction.MatchesMaxName(expr, nameStart, nameLen))
			{
				if (this.reportExpressions == null)
				{
					this.reportExpressions = new AggregateFunction2();
				}
				return new MaxFunction(this);
			}

			if (StdDevFunction.MatchesName(expr, nameStart, nameLen))
			{
				if (this.reportExpressions == null)
				{
					this.reportExpressions = new AggregateFunction2();
				}
				return new StdDevFunction(this);
			}

			if (VarianceFunction.MatchesName(expr, nameStart, nameLen))
			{
				if (this.reportExpressions == null)
				{
					this.reportExpressions = new AggregateFunction2();
				}
				return new VarianceFunction(this);
			}

			throw new LayoutParseException("Invalid function.");
		}

		internal void AdvanceOne()
		{
			start++;
		}

		internal bool IsAtDigitValue()
		{
			return IsNumber(expr[start]);
		}

		/// <summary>
		/// '-' counts as a sign only when a digit follows directly: "-5" qualifies, "- 5" and "-x"
		/// do not.
		/// </summary>
		internal bool IsNegativeNumberStart()
		{
			return(expr[start] == '-' && IsNumber(expr[start+1]));
		}

		/// <summary>
		/// Accepts ASCII letters and digits, unlike the instance IsAlpha(); tests run from the
		/// highest range down so each needs only one bound.
		/// </summary>
		private static bool IsAlpha(char ch)
		{
			if (ch > 'z')
			{
				return false;
			}

			if (ch >= 'a')
			{
				return true;
			}
			
			if (ch > 'Z')
			{
				return false;
			}

			if (ch >= 'A')
			{
				return true;
			}

			if (ch > '9')
			{
				return false;
			}

			if (ch >= '0')
			{
				return true;
			}

			return false;
		}

		private static bool IsNumber(char ch)
		{
			if (ch > '9')
			{
				return false;
			}
			if (ch >= '0')
			{
				return true;
			}

			return false;
		}


		/// <summary>
		/// True only for '_', the one extra character allowed in names and column paths.
		/// </summary>
		private static bool ArrayGroup(char ch)
		{
			if (ch == '_')
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Every character at or below ' ' (space, tab, newline and other control codes) counts as
		/// whitespace.
		/// </summary>
		internal void SkipWhitespace()
		{
			while(expr[start] <= ' ')
			{
				start++;
			}
		}

		/// <summary>
		/// Leaves the cursor on the quote itself.
		/// </summary>
		internal void SkipToQuote()
		{
			while(expr[start] != '"')
			{
				start++;
			}
		}

		/// <summary>
		/// Leaves the cursor on the ']' itself.
		/// </summary>
		internal void SkipToBracket()
		{
			while(expr[start] != ']')
			{
				start++;
			}
		}

		/// <summary>
		/// HasMore and IsAtEnd are exact complements, both comparing start &lt; end.
		/// </summary>
		internal bool HasMore()
		{
			return (start < end) ? true : false;
		}

		internal bool IsAtEnd()
		{
			return  !(start < end);
		}

		internal bool ContainsOperator
		{
			get { return this.containsOperator; }
		}

		internal char CharAt(int index)
		{
			return expr[index];
		}

		internal int End
		{
			get { return this.end; }
		}

		internal bool AllowPageAggregateFunctions
		{
			get { return this.allowPageAggregateFunctions; }
			set { this.allowPageAggregateFunctions = value; }
		}
	}
}
