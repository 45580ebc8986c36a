/*
 * Turns color strings into Color2 objects and defines the drawing contract that each color
 * subclass fills in. ParseColor trims the input and picks one path. A six-digit hex string, with
 * or without '#', becomes a HexColor. A string with parentheses is checked against a character
 * whitelist and handed to ColorParser, which matches a cmyk, gray or rgb prefix and reads the
 * numbers. A string of letters is hashed by ComputeNameHash and looked up in FromName. Malformed
 * input and any exception give GrayColor.Black, while a well-formed but unknown name gives
 * GrayColor.White.
 */
using System;
using Core.BelleTor.IO;

namespace Graphics.BelleTor
{
	/// <summary>
	/// Defines a brush for filling or stroking paths.
	/// </summary>
	internal abstract class Color2
	{
		/// <summary>
		/// When implemented in a derived class, gets the color space of the color.
		/// </summary>
		public abstract ColorSpaceModel ColorSpace
		{
			get;
		}

		/// <summary>
		/// Determines whether the specified value is equal to the current color.
		/// </summary>
		/// <param name="obj"> The <see cref="System.Object" /> to compare with the current color.
		/// </param>
		/// <returns><b>true</b> if the specified value is equal to the current color; otherwise,
		/// <b>false</b>.</returns>
		public abstract override bool Equals(object obj);

		/// <summary>
		/// Gets a hashcode for this <see cref="Color2" />.
		/// </summary>
		/// <returns>The hashcode.</returns>
		public abstract override int GetHashCode();

		/// <summary>
		/// When overridden in a derived class, sets the stroking color.
		/// </summary>
		/// <param name="writer">The content writer.</param>
		public abstract void DrawStroke(ContentWriter writer);

		/// <summary>
		/// When overridden in a derived class, sets the non-stroking color.
		/// </summary>
		/// <param name="writer">The content writer.</param>
		public abstract void DrawFill(ContentWriter writer);

		/// <summary>
		/// Sets the stroking color when the canvas is a content writer.
		/// </summary>
		/// <param name="writer">The content canvas.</param>
		public virtual void DrawStroke(ContentCanvas writer)
		{
			// The cast makes overload resolution pick the abstract ContentWriter overload, so this
			// dispatches to the subclass instead of calling itself; any other canvas type gets a
			// ColorException.
			if (writer is ContentWriter)
			{
				DrawStroke((ContentWriter) writer);
				return;
			}
			throw new ColorException("Color cannot be drawn in this context.");
		}

		/// <summary>
		/// Sets the non-stroking color when the canvas is a content writer.
		/// </summary>
		/// <param name="writer">The content canvas.</param>
		public virtual void DrawFill(ContentCanvas writer)
		{
			// Same dispatch as DrawStroke(ContentCanvas): the cast selects the abstract
			// ContentWriter overload, and any other canvas throws ColorException.
			if (writer is ContentWriter)
			{
				DrawFill((ContentWriter) writer);
				return;
			}
			throw new ColorException("Color cannot be drawn in this context.");
		}

		/// <summary>
		/// The base returns null, and WriteColorArray dereferences the result without a check, so a
		/// subclass that keeps the base WriteColorArray must override this to return a real
		/// RgbColor.
		/// </summary>
		internal virtual RgbColor ToRgb()
		{
			return null;
		}

		/// <summary>
		/// Writes the colour as an array of its components, as in a widget's /MK entries: the
		/// RGB values here, the gray level or the CMYK values in those subclasses.
		/// </summary>
		internal virtual void WriteColorArray(PdfWriter writer)
		{
			// Components come from ToRgb, so the array always has three entries here whatever the
			// subclass's own color space is.
			RgbColor rgb = ToRgb();
			writer.WriteArrayOpen();
			writer.WriteNumber(rgb.R);
			writer.WriteNumber(rgb.G);
			writer.WriteNumber(rgb.B);
			writer.WriteArrayClose();
		}

		protected Color2()
		{
		}

		/// <summary>
		/// Holds the trimmed color text and a cursor that the Parse methods and ParseNumber share.
		/// Callers first test the prefix with IsCmyk, IsGray or IsRgb and then call the matching
		/// Parse method, which resets the cursor to zero.
		/// </summary>
		internal class ColorParser
		{
			/// <summary>
			/// Cursor into chars. ParseNumber leaves it on the first character after a number, or
			/// on the last character if the number runs to the end, and the Parse loops then step
			/// past it.
			/// </summary>
			private int index;
			private char[] chars;

			internal ColorParser(char[] a)
			{
				this.chars = a;
				this.index = 0;
			}

			/// <summary>
			/// Accepts when the array starts with c, m, y, k in that order, ignoring case; the loop
			/// breaks after the k, so the rest such as "(0,0,0,1)" is not checked. Any other
			/// leading character returns false, and an empty array returns true because the loop
			/// never runs.
			/// </summary>
			internal bool IsCmyk()
			{
				int i;
				int c = 0;
				for (i = 0; i <= chars.Length - 1; i++)
				{
					if ((chars[i] == 'c' || chars[i] == 'C') && i == 0)
					{
						c++;
					}
					else if ((chars[i] == 'm' || chars[i] == 'M') && c == 1)
					{
						c++;
					}
					else if ((chars[i] == 'y' || chars[i] == 'Y') && c == 2)
					{
						c++;
					}
					else if ((chars[i] == 'k' || 
                        chars[i] == 'K') && c == 3)
					{
						c++;
						break;
					}
					else
					{
						return false;
					}
				}
				return true;
			}

			/// <summary>
			/// Same prefix test as IsCmyk for r, g, b, ignoring case: "RGB(1,0,0)" passes, while
			/// "rg(" fails at the '('.
			/// </summary>
			internal bool IsRgb()
			{
				int i;
				int c = 0;
				for (i = 0; i <= chars.Length - 1; i++)
				{
					if ((chars[i] == 'r' || chars[i] == 'R') && i == 0)
					{
						c++;
					}
					else if ((chars[i] == 'g' || 
                        chars[i] == 'G') && c == 1)
					{
						c++;
					}
					else if ((chars[i] == 'b' || 
                        chars[i] == 'B') && c == 2)
					{
						c++;
						break;
					}
					else
					{
						return false;
					}
				}
				return true;
			}

			/// <summary>
			/// Same prefix test for g, r, a, y, ignoring case. Because it needs 'g' first and IsRgb
			/// needs 'r' first, at most one of the two can accept a given string.
			/// </summary>
			internal bool IsGray()
			{
				int i;
				int c = 0;
				for (i = 0; i <= chars.Length - 1; i++)
				{
					if ((chars[i] == 'g' || chars[i] == 'G') && i == 0)
					{
						c++;
					}
					else if ((chars[i] == 'r' || chars[i] == 'R') && c == 1)
					{
						c++;
					}
					else if ((chars[i] == 'a' || chars[i] == 'A') && c == 2)
					{
						c++;
					}
					else if ((chars[i] == 'y' || chars[i] == 'Y') && c == 3)
					{
						c++;
						break;
					}
					else
					{
						return false;
					}
				}
				return true;
			}

			/// <summary>
			/// Reads an unsigned decimal starting at position b and stores the end position in
			/// index. Example "1.25": the integer loop gives c = 1, the '.' is skipped, then c
			/// becomes 12 and 125 while b0 becomes 10 and 100, so the result is 125 / 100 = 1.25.
			/// For "0," the leading zero is skipped, no digits follow, and 0 is returned with index
			/// on the ','.
			/// </summary>
			internal float ParseNumber(char[] a, int b)
			{
				int c = 0;
				// b only advances while it is below the last position; a zero in the last position
				// ends the loop there.
				while (a[b] == '0')
				{
					if (b < a.Length - 1)
					{
						b++;
					}
					else
					{
						break;
					}
				}
				// Each digit is folded in as c * 10 + (char - '0'); subtracting 48 turns the ASCII
				// digit into its value.
				while (IsDigit(a[b]))
				{
					c = c * 10 + a[b] - 48;
					if (b >= a.Length - 1)
					{
						break;
					}
					b++;
				}
				// A leading '.' is also accepted, so ".5" yields 5 / 10 = 0.5.
				if (a[b] == '.')
				{
					if (b < a.Length - 1)
					{
						b++;
					}
					// b0 counts the fractional digits as a power of ten, so the integer c, which
					// holds all the digits, divides back to the right value.
					var b0 = 1;
					while (IsDigit(a[b]))
					{
						c = c * 10 + a[b] - 48;
						b0 *= 10;
						if (b >= a.Length - 1)
						{
							break;
						}
						b++;
					}
					index = b;
					return (float) c / (float) b0;
				}
				index = b;
				return c;
			}

			internal bool IsDigit(char a)
			{
				return a >= '0' && a <= '9';
			}

			/// <summary>
			/// Collects up to four numbers in order into cyan, magenta, yellow and black. A number
			/// right after '-' is still read so the cursor moves past it, but the component is set
			/// to 0. Values above 1 are clamped to 1, and components never reached stay 0. Example
			/// "cmyk(0.2, 1.5, 0, 0)" gives 0.2, 1, 0, 0, and a fifth number makes the result
			/// CmykColor.Black.
			/// </summary>
			internal Color2 ParseCmyk()
			{
				float c;
				float e;
				float f;
				float g;
				int h = 0;
				c = 0.0F;
				e = 0.0F;
				f = 0.0F;
				g = 0.0F;
				index = 0;
				while (index <= chars.Length - 1)
				{
					if (IsDigit(chars[index]) || chars[index] == '.')
					{
						if (h == 0)
						{
							// ParseColor calls this after IsCmyk passed, so position 0 holds a
							// letter and index - 1 is in range whenever a digit or '.' is found.
							if (chars[index - 1] == '-')
							{
								c = ParseNumber(chars, index);
								c = 0.0F;
							}
							else
							{
								c = ParseNumber(chars, index);
								if (c > 1.0)
								{
									c = 1.0F;
								}
							}
							h++;
						}
						else if (h == 1)
						{
							if (chars[index - 1] == '-')
							{
								e = ParseNumber(chars, index);
								e = 0.0F;
							}
							else
							{
								e = ParseNumber(chars, index);
								if (e > 1.0)
								{
									e = 1.0F;
								}
							}
							h++;
						}
						else if (h == 2)
						{
							if (chars[index - 1] == '-')
							{
								f = ParseNumber(chars, index);
								f = 0.0F;
							}
							else
							{
								f = ParseNumber(chars, index);
								if (f > 1.0)
								{
									f = 1.0F;
								}
							}
							h++;
						}
						else if (h == 3)
						{
							if (chars[index - 1] == '-')
							{
								g = ParseNumber(chars, index);
								g = 0.0F;
							}
							else
							{
								g = ParseNumber(chars, index);
								if (g > 1.0)
								{
									g = 1.0F;
								}
							}
							h++;
						}
						else
						{
							return CmykColor.Black;
						}
					}
					// Moves past the character ParseNumber stopped on, usually the ',' or ')'
					// after the number, so the next digit starts the next component.
					index++;
				}
				return new CmykColor(c, e, f, g);
			}

			/// <summary>
			/// Same scheme as ParseCmyk with three components: each is clamped to at most 1, a
			/// preceding '-' makes it 0, and a fourth number returns RgbColor.Black. Example
			/// "rgb(1, 0.5, 2)" gives 1, 0.5, 1.
			/// </summary>
			internal Color2 ParseRgb()
			{
				float a, b, c;
				int d = 0;
				a = 0f;
				b = 0f;
				c = 0f;
				index = 0;
				while (index <= chars.Length - 1)
				{
					if (IsDigit(chars[index]) || chars[index] == '.')
					{
						if (d == 0)
						{
							if (chars[index - 1] == '-')
							{
								a = ParseNumber(chars, index);
								a = 0f;
							}
							else
							{
								a = ParseNumber(chars, index);
								if (a > 1)
								{
									a = 1;
								}
							}
							d++;
						}
						else if (d == 1)
						{
							if (chars[index - 1] == '-')
							{
								b = ParseNumber(chars, index);
								b = 0f;
							}
							else
							{
								b = ParseNumber(chars, index);
								if (b > 1)
								{
									b = 1;
								}
							}
							d++;
						}
						else if (d == 2)
						{
							if (chars[index - 1] == '-')
							{
								c = ParseNumber(chars, index);
								c = 0f;
							}
							else
							{
								c = ParseNumber(chars, index);
								if (c > 1)
								{
									c = 1;
								}
							}
							d++;
						}
						else
						{
							return RgbColor.Black;
						}
					}
					index++;
				}
				return new RgbColor(a, b, c);
			}

			/// <summary>
			/// Reads a single gray level clamped to at most 1. The counter advances only after a
			/// number is stored, and a second number returns GrayColor.Black.
			/// </summary>
			internal Color2 ParseGray()
			{
				float a;
				int b = 0;
				a = 0f;
				index = 0;
				while (index <= chars.Length - 1)
				{
					if (IsDigit(chars[index]) || chars[index] == '.')
					{
						if (b == 0)
						{
							if (chars[index - 1] == '-')
							{
								a = 0f;
							}
							else
							{
								a = ParseNumber(chars, index);
								if (a > 1)
								{
									a = 1;
								}
								b++;
							}
						}
						else
						{
							return GrayColor.Black;
						}
					}
					index++;
				}
				return new GrayColor(a);
			}

		}

		/// <summary>
		/// Any exception, such as a null string or a[0] on an empty string, is caught and turned
		/// into GrayColor.Black. Invalid formats also give Black, but an unknown all-letter name
		/// reaches FromName and gives White.
		/// </summary>
		internal static Color2 ParseColor(string a)
		{
			char[] d;
			int b = 0;
			try
			{
				a = a.Trim();
				if (a[0] == '#')
				{
					// Removes every '#', not just the leading one, before the six-digit check, so
					// "#FF8000" becomes "FF8000".
					a = a.Replace("#", "");
					if (IsHexColor(a))
					{
						return new HexColor(a);
					}
					return GrayColor.Black;
				}
				else if (IsHexColor(a))
				{
					return new HexColor(a);
				}
				else if (a.Trim().IndexOf("(") >= 0)
				{
					if (a.Trim().IndexOf(")") < 0)
					{
						return GrayColor.Black;
					}
					else
					{
						d = a.Trim().ToCharArray();
						ColorParser c = new ColorParser(d);
						b = 0;
						// Whitelist: only digits, the separators , . ( ) space and '-', and the
						// letters used by the cmyk, rgb and gray prefixes may appear; any other
						// character gives Black.
						for (; b <= d.Length - 1; b++)
						{
							if (d[b] != ',' && d[b] != '.' && d[b] != '(' && d[b] != ')' && d[b] != ' ' && d[b] != '-' && d[b] != 'r' && d[b] != 'R' && d[b] != 'g' && d[b] != 'G' && d[b] != 'b' && d[b] != 'B' && d[b] != 'c' && d[b] != 'C' && d[b] != 'm' &&
								d[b] != 'M' && d[b] != 'y' && d[b] != 'Y' && d[b] != 'k' && d[b] != 'K' && d[b] != 'g' && d[b] != 'G' && d[b] != 'r' && d[b] != 'R' && d[b] != 'a' && d[b] != 'A' && d[b] != 'y' && d[b] != 'Y' &&
								!c.IsDigit(d[b]))
							{
								return GrayColor.Black;
							}
						}
						// The prefix tests decide which parser runs; a string that passes the
						// whitelist but matches none of them, such as "(1,0,0)", falls through to
						// Black.
						if (c.IsCmyk())
						{
							return c.ParseCmyk();
						}
						else if (c.IsGray())
						{
							return c.ParseGray();
						}
						else if (c.IsRgb())
						{
							return c.ParseRgb();
						}
						return GrayColor.Black;
					}
				}
				else
				{
					// The name path requires letters only, so "Light Blue" with its space is
					// rejected as Black before hashing.
					for (b = 0; b <= a.Length - 1; b++)
					{
						if (!char.IsLetter(a, b))
						{
							return GrayColor.Black;
						}
					}
					return FromName(a);
				}
			}
			catch
			{
				return GrayColor.Black;
			}
		}

		/// <summary>
		/// True only for exactly six characters, each 0-9, A-F or a-f. "FF8000" passes, while
		/// "#FF8000" fails on its length of 7.
		/// </summary>
		internal static bool IsHexColor(string a)
		{
			if (a.Length != 6)
			{
				return false;
			}
			string text1 = a;
			for (int num1 = 0; num1 < text1.Length; num1++)
			{
				char c1 = text1[num1];
				if (((c1 >= '0') && (c1 <= '9')) || ((c1 >= 'A') && (c1 <= 'F')) || ((c1 >= 'a') && (c1 <= 'f')))
				{
					continue;
				}
				return false;
			}
			return true;
		}

        /// <summary>
        /// Packs each character into 5 bits using char % 32, which maps upper and lower case ASCII
        /// letters to the same code, so the hash ignores letter case. After every sixth character
        /// the 30-bit group is XORed into the result and cleared, so the value never goes past 30
        /// bits; a leftover partial group is XORed at the end. Example "ab": c = (1 &lt;&lt; 5) | 2
        /// = 34, and since 2 % 6 != 0 the result is 34.
        /// </summary>
        internal static int ComputeNameHash(string a)
        {
            int b = 0;
            int c = 0;
            int i = 0;
            for (; i < a.Trim().Length; i++)
            {
                c <<= 5;
                c |= a[i] % 32;
                if (i % 6 == 5)
                {
                    b ^= c;
                    c = 0;
                }
            }
            if (i % 6 != 0)
            {
                b ^= c;
            }
            return b;
        }

        /// <summary>
        /// Maps the hash from ComputeNameHash to a predefined color; a few names return gray or
        /// CMYK instances instead of RGB. Any hash not listed returns GrayColor.White.
        /// </summary>
        internal static Color2 FromName(string a)
        {
            switch (ComputeNameHash(a))
            {
                case 46448135:
                    return RgbColor.AliceBlue;
                case 161349808:
                    return RgbColor.AntiqueWhite;
                case 50849:
                    return RgbColor.Aqua;
                case 51617892:
                    return RgbColor.Aquamarine;
                case 1922629:
                    return RgbColor.Azure;
                case 2270437:
                    return RgbColor.Beige;
                case 77186725:
                    return RgbColor.Bisque;
                case 2491499:
                    return GrayColor.Black;
                case 243271683:
                    return RgbColor.BlanchedAlmond;
                case 78501:
                    return RgbColor.Blue;
                case 80553597:
                    return RgbColor.BlueViolet;
                case 2703086:
                    return RgbColor.Brown;
                case 89722579:
                    return RgbColor.BurlyWood;
                case 101852199:
                    return RgbColor.CadetBlue;
                case 109190391:
                    return RgbColor.Chartreuse;
                case 109546345:
                    return RgbColor.Chocolate;
                case 3655724:
                    return RgbColor.Coral;
                case 428601893:
                    return RgbColor.CornflowerBlue;
                case 116997090:
                    return RgbColor.Cornsilk;
                case 119846497:
                    return RgbColor.Crimson;
                case 123950:
                    return CmykColor.Cyan;
                case 135868137:
                    return RgbColor.DarkBlue;
                case 135867479:
                    return RgbColor.DarkCyan;
                case 274437796:
                    return RgbColor.DarkGoldenRod;
                case 135867595:
                    return GrayColor.DarkGray;
                case 135870556:
                    return RgbColor.DarkGreen;
                case 135866369:
                    return RgbColor.DarkKhaki;
                case 141268768:
                    return RgbColor.DarkMagenta;
                case 461091591:
                    return RgbColor.DarkOliveGreen;
                case 135894295:
                    return RgbColor.DarkOrange;
                case 135826646:
                    return RgbColor.DarkOrchid;
                case 135867969:
                    return RgbColor.DarkRed;
                case 136256399:
                    return RgbColor.DarkSalmon;
                case 174078667:
                    return RgbColor.DarkSeaGreen;
                case 190556156:
                    return RgbColor.DarkSlateBlue;
                case 190558260:
                    return RgbColor.DarkSlateGray;
                case 755209123:
                    return RgbColor.DarkTurquoise;
                case 136224381:
                    return RgbColor.DarkViolet;
                case 139641794:
                    return RgbColor.DeepPink;
                case 163836110:
                    return RgbColor.DeepSkyBlue;
                case 144088664:
                    return GrayColor.DimGray;
                case 150154775:
                    return RgbColor.DodgerBlue;
                case 206967362:
                    return RgbColor.Feldspar;
                case 211365945:
                    return RgbColor.FireBrick;
                case 229895849:
                    return RgbColor.FloralWhite;
                case 209715930:
                    return RgbColor.ForestGreen;
                case 223453800:
                    return RgbColor.Fuchsia;
                case 236225581:
                    return RgbColor.Gainsboro;
                case 243525650:
                    return RgbColor.GhostWhite;
                case 245124:
                    return RgbColor.Gold;
                case 251025738:
                    return RgbColor.GoldenRod;
                case 247865:
                    return GrayColor.Gray;
                case 7935150:
                    return RgbColor.Green;
                case 259302446:
                    return RgbColor.GreenYellow;
                case 284628883:
                    return RgbColor.HoneyDew;
                case 284836133:
                    return RgbColor.HotPink;
                case 316828810:
                    return RgbColor.IndianRed;
                case 316810479:
                    return RgbColor.Indigo;
                case 10174041:
                    return RgbColor.Ivory;
                case 11797865:
                    return RgbColor.Khaki;
                case 404428150:
                    return RgbColor.Lavender;
                case 322578303:
                    return RgbColor.LavenderBlush;
                case 404466780:
                    return RgbColor.LawnGreen;
                case 147170349:
                    return RgbColor.LemonChiffon;
                case 412323879:
                    return RgbColor.LightBlue;
                case 412379823:
                    return RgbColor.LightCoral;
                case 412337837:
                    return RgbColor.LightCyan;
                case 404562734:
                    return RgbColor.LightGoldenRodYellow;
                case 412346942:
                    return GrayColor.LightGrey;
                case 412792361:
                    return RgbColor.LightGreen;
                case 412321627:
                    return RgbColor.LightPink;
                case 411408253:
                    return RgbColor.LightSalmon;
                case 310405688:
                    return RgbColor.LightSeaGreen;
                case 251826230:
                    return RgbColor.LightSkyBlue;
                case 9024634:
                    return RgbColor.LightSlateBlue;
                case 9025112:
                    return RgbColor.LightSlateGray;
                case 817959034:
                    return RgbColor.LightSteelBlue;
                case 415601518:
                    return RgbColor.LightYellow;
                case 402853:
                    return RgbColor.Lime;
                case 412516444:
                    return RgbColor.LimeGreen;
                case 12892334:
                    return RgbColor.Linen;
                case 437491157:
                    return CmykColor.Magenta;
                case 437861870:
                    return RgbColor.Maroon;
                case 423724745:
                    return RgbColor.MediumAquaMarine;
                case 441652232:
                    return RgbColor.MediumBlue;
                case 91457417:
                    return RgbColor.MediumOrchid;
                case 990603048:
                    return RgbColor.MediumPurple;
                case 1006811206:
                    return RgbColor.MediumSeaGreen;
                case 1016251562:
                    return RgbColor.MediumSlateBlue;
                case 1025644484:
                    return RgbColor.MediumSpringGreen;
                case 856376935:
                    return RgbColor.MediumTurquoise;
                case 918937277:
                    return RgbColor.MediumVioletRed;
                case 198380418:
                    return RgbColor.MidnightBlue;
                case 446121055:
                    return RgbColor.MintCream;
                case 446295383:
                    return RgbColor.MistyRose;
                case 452037917:
                    return RgbColor.Moccasin;
                case 493822922:
                    return RgbColor.NavajoWhite;
                case 460505:
                    return RgbColor.Navy;
                case 516042790:
                    return RgbColor.OldLace;
                case 16131781:
                    return RgbColor.Olive;
                case 516198534:
                    return RgbColor.OliveDrab;
                case 522238181:
                    return RgbColor.Orange;
                case 522252353:
                    return RgbColor.OrangeRed;
                case 522297636:
                    return RgbColor.Orchid;
                case 945073828:
                    return RgbColor.PaleGoldenRod;
                case 538312796:
                    return RgbColor.PaleGreen;
                case 84716451:
                    return RgbColor.PaleTurquoise;
                case 1054131336:
                    return RgbColor.PaleVioletRed;
                case 538158609:
                    return RgbColor.PapayaWhip;
                case 542169558:
                    return RgbColor.PeachPuff;
                case 530005:
                    return RgbColor.Peru;
                case 533963:
                    return RgbColor.Pink;
                case 537261:
                    return RgbColor.Plum;
                case 553296407:
                    return RgbColor.PowderBlue;
                case 559497605:
                    return RgbColor.Purple;
                case 18596:
                    return RgbColor.Red;
                case 620354236:
                    return RgbColor.RosyBrown;
                case 620541735:
                    return RgbColor.RoyalBlue;
                case 641412971:
                    return RgbColor.SaddleBrown;
                case 638989806:
                    return RgbColor.Salmon;
                case 639512012:
                    return RgbColor.SandyBrown;
                case 642817771:
                    return RgbColor.SeaGreen;
                case 642829449:
                    return RgbColor.SeaShell;
                case 647150017:
                    return RgbColor.Sienna;
                case 647387314:
                    return GrayColor.Silver;
                case 649890192:
                    return RgbColor.SkyBlue;
                case 650174983:
                    return RgbColor.SlateBlue;
                case 650156190:
                    return RgbColor.SlateGray;
                case 637431:
                    return RgbColor.Snow;
                case 661664105:
                    return RgbColor.SpringGreen;
                case 658679591:
                    return RgbColor.SteelBlue;
                case 20526:
                    return RgbColor.Tan;
                case 660524:
                    return RgbColor.Teal;
                case 679792265:
                    return RgbColor.Thistle;
                case 687244943:
                    return RgbColor.Tomato;
                case 693723338:
                    return RgbColor.Turquoise;
                case 748138676:
                    return RgbColor.Violet;
                case 748156944:
                    return RgbColor.VioletRed;
                case 24384564:
                    return RgbColor.Wheat;
                case 24389253:
                    return GrayColor.White;
                case 780299734:
                    return RgbColor.WhiteSmoke;
                case 844509687:
                    return CmykColor.Yellow;
                case 841950553:
                    return RgbColor.YellowGreen;
                // An unmatched name gives White here, unlike ParseColor's Black for malformed
                // input.
                default:
                    return GrayColor.White;
            }
        }		
	}

}
