/*
 * Draws one list-item marker as PDF text. A bullet is either a single character in a given font,
 * as in the static instances at the end, or an override string such as a numeral. DrawBullet sets
 * text mode and picks fill or stroke rendering from the item's colors. It then sizes the font,
 * shifts X inside the bullet area for the alignment and for right-to-left text, and computes a Y
 * relative to the item's baseline before showing the text. The font and the override come from
 * this instance, while the character text comes from the bullet argument. When the document
 * carries a tag, the drawing is wrapped in marked content.
 */
using Core.BelleTor.IO;
using Graphics.BelleTor;

namespace BelleTor.PageElements
{
	/// <summary>
	/// Represents a bullet that is drawn in front of a list item.
	/// </summary>
	internal class Bullet
	{
		// Declarations
		private PdfFont _CeTeBulletFont;
		/// <summary>
		/// Recomputed on every DrawBullet call from the item's BulletSize or FontSize.
		/// </summary>
		private float _BulletFontSize;
		/// <summary>
		/// Non-null only for bullets made with a string. When set, it replaces the character text
		/// for both width and output.
		/// </summary>
		private string _TextOverRide;
		/// <summary>
		/// Holds the one-character bullet text. It stays null for override bullets, so
		/// GetBulletText returns null for them.
		/// </summary>
		private string _FontResourceName;

		// Constructor - Character bullet drawn with a font
		private Bullet(int type, PdfFont font)
		{
			// The code is cast to a char, so 42 becomes the one-character string shown for
			// Asterisk.
			_FontResourceName = ((char)type).ToString();
			_CeTeBulletFont = font;
		}

		// Constructor - Pass a Value | i.e. Roman Numerals
		public Bullet(string type, PdfFont font)
		{
			// Only the override and the font are set here.
			_TextOverRide = type;
			_CeTeBulletFont = font;
		}

		// Constructor - No Bullet
		private Bullet(int type)
		{
			// No font is assigned, so _CeTeBulletFont stays null for bullets made this way.
			_FontResourceName = ((char)type).ToString();
		}

		// Method - Get Bullet Text
		internal string GetBulletText()
		{
			return _FontResourceName;
		}

		// Method - Draw Bullet
		internal void DrawBullet(ContentWriter pageWriter, float X, float Y, ListItemLayout textBlock, Bullet bullet)
		{
			pageWriter.SetTextMode();
			// The draw order is bumped before marked content begins. The same Tag test at the end
			// closes it, so the begin and end calls stay paired.
			if (pageWriter.Document.Tag != null)
			{
				pageWriter.DocumentWriter.DrawOrder++;
				textBlock.BulletTag.BeginMarkedContent(pageWriter, textBlock, X, Y);
			}

			Color2 TextOutlineColor = textBlock.TextOutlineColor;
			float TextOutlineWidth = textBlock.TextOutlineWidth;
			Color2 TextColor = textBlock.TextColor;

			// Stroking needs both an outline color and a positive width, and it adds fill when a
			// fill color exists. With no colors at all, the text is set invisible rather than
			// skipped.
			if (TextOutlineColor != null && TextOutlineWidth > 0)
			{
				if (TextColor != null)
				{
					pageWriter.SetTextRenderingMode(PaintMode.FillAndStroke);
					pageWriter.SetStrokeColor(TextOutlineColor);
					pageWriter.SetFillColor(TextColor);
				}
				else
				{
					pageWriter.SetTextRenderingMode(PaintMode.Stroke);
					pageWriter.SetStrokeColor(TextOutlineColor);
				}
				// The line width is set only on the stroking paths, because the fill-only and
				// invisible modes draw no outline.
				pageWriter.SetLineWidth(TextOutlineWidth);
			}
			else if (TextColor != null)
			{
				pageWriter.SetTextRenderingMode(PaintMode.Fill);
				pageWriter.SetFillColor(TextColor);
			}
			else
			{
				pageWriter.SetTextRenderingMode(PaintMode.Invisible);
			}

			// A BulletSize of 0 means "use the text size", so BulletSize 0 with FontSize 12 draws
			// the bullet at 12.
			_BulletFontSize = (textBlock.BulletSize == 0 ? textBlock.FontSize : textBlock.BulletSize);
			pageWriter.SetFont(_CeTeBulletFont, _BulletFontSize);
			// Left alignment leaves X unchanged. The other cases move X by the free space in the
			// bullet area, and right-to-left text moves it in the opposite direction.
			switch (textBlock.BulletAlign)
			{
				case HorizontalAlignment.Left:
					break;
				case HorizontalAlignment.Center:
					if (_TextOverRide == null)
					{
						if (!textBlock.RightToLeft)
						{
							// Centering uses half the free space: with BulletAreaWidth 20 and a
							// bullet 6 wide, X becomes X + 10 - 3 = X + 7.
							X = X + textBlock.BulletAreaWidth / 2f - _CeTeBulletFont.GetTextWidth(bullet.GetBulletText(), _BulletFontSize) / 2f;
						}
						else
						{
							X = X - textBlock.BulletAreaWidth / 2f + _CeTeBulletFont.GetTextWidth(bullet.GetBulletText(), _BulletFontSize) / 2f;
						}
					}
					else
					{
						if (!textBlock.RightToLeft)
						{
							X = X + textBlock.BulletAreaWidth / 2f - _CeTeBulletFont.GetTextWidth(_TextOverRide, _BulletFontSize) / 2f;
						}
						else
						{
							X = X - textBlock.BulletAreaWidth / 2f + _CeTeBulletFont.GetTextWidth(_TextOverRide, _BulletFontSize) / 2f;
						}
					}
					break;
				case HorizontalAlignment.Right:
					if (_TextOverRide == null)
					{
						if (!textBlock.RightToLeft)
						{
							// Right alignment uses all of the free space: with area 20 and width
							// 6, X becomes X + 14.
							X = X + textBlock.BulletAreaWidth - _CeTeBulletFont.GetTextWidth(bullet.GetBulletText(), _BulletFontSize);
						}
						else
						{
							X = X - textBlock.BulletAreaWidth + _CeTeBulletFont.GetTextWidth(bullet.GetBulletText(), _BulletFontSize);
						}
					}
					else
					{
						if (!textBlock.RightToLeft)
						{
							X = X + textBlock.BulletAreaWidth - _CeTeBulletFont.GetTextWidth(_TextOverRide, _BulletFontSize);
						}
						else
						{
							X = X - textBlock.BulletAreaWidth + _CeTeBulletFont.GetTextWidth(_TextOverRide, _BulletFontSize);
						}
					}
					break;
			}

			// Y is placed from the item's baseline and nudged by the gap between the text font's
			// ascender and about 98% of the bullet font's ascender, scaled by 0.43. With both
			// ascenders at 9, the nudge is (9 - 8.85) * 0.43 = 0.0645, which is nearly on the
			// baseline.
			float bulletY = Y + textBlock.Font.GetBaseLine(textBlock.FontSize, textBlock.Leading) - (textBlock.Font.GetAscender(textBlock.FontSize) - _CeTeBulletFont.GetAscender(_BulletFontSize) * 2.95f / 3f) * 0.43f;

			// Right To Left
			if (textBlock.RightToLeft)
			{
				// For right-to-left text, X moves past the indents and the item width to the far
				// edge. The text width is then subtracted so the bullet ends at that point.
				X = X + textBlock.LeftIndent + textBlock.RightIndent + textBlock.Width;
				if (_TextOverRide != null)
				{
					pageWriter.Write_Tm(X - _CeTeBulletFont.GetTextWidth(_TextOverRide, _BulletFontSize), bulletY);
				}
				else
				{
					pageWriter.Write_Tm(X - (_CeTeBulletFont.GetTextWidth(bullet.GetBulletText(), _BulletFontSize)), bulletY);
				}
			}
			else
			{
				pageWriter.Write_Tm(X, bulletY);
			}

			if (_TextOverRide == null)
			{
				// The right-to-left flag is passed on so ShowText can order the characters for
				// that direction.
				pageWriter.ShowText(bullet.GetBulletText().ToCharArray(), 0, bullet.GetBulletText().Length, textBlock.RightToLeft);
			}
			else
			{
				pageWriter.ShowText(_TextOverRide.ToCharArray(), 0, _TextOverRide.Length, textBlock.RightToLeft);
			}

			if (pageWriter.Document.Tag != null)
			{
				PdfDocumentHelper.EndMarkedContent(pageWriter);
			}
		}

		// Variables - Public - For Bullet Class
		/// <summary>
		/// No bullets.
		/// </summary>
		public static readonly Bullet None = new Bullet(0);

		/// <summary>
		/// An asterisk.
		/// </summary>
		public static readonly Bullet Asterisk = new Bullet(42, PdfFont.Helvetica);

		// The library's own bullet font is not shipped; the circle, disc and square come from the
		// standard ZapfDingbats font, whose codes 'm', 'l' and 'n' hold those shapes.

		/// <summary>
		/// A circle (hollow ball).
		/// </summary>
		public static readonly Bullet Circle = new Bullet(109, PdfFont.ZapfDingbats);

		/// <summary>
		/// A hyphen/dash.
		/// </summary>
		public static readonly Bullet Dash = new Bullet(45, PdfFont.Helvetica);

		/// <summary>
		/// A solid ball.
		/// </summary>
		public static readonly Bullet Disc = new Bullet(108, PdfFont.ZapfDingbats);

		/// <summary>
		/// A square.
		/// </summary>
		public static readonly Bullet Square = new Bullet(110, PdfFont.ZapfDingbats);

	}
}
