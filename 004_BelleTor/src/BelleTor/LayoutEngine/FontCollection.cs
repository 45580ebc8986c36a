using System;
using System.Collections.Generic;
using Graphics.BelleTor;
using PdfMerging;

namespace BelleTor.LayoutEngine
{
	/// <summary>
	/// The fonts a layout declares: each font element names a font (id) and the file it comes
	/// from (filePath, found through the layout's resource provider), or an installed font by its
	/// family name (fontName). Expressions then name these fonts; the standard fonts are known by
	/// their own names.
	/// </summary>
	internal class FontCollection
	{
		private Dictionary<string, PdfFont> fonts = new Dictionary<string, PdfFont>(StringComparer.OrdinalIgnoreCase);

		/// <summary>
		/// Reads one font element at the reader; the reader is left on its last tag.
		/// </summary>
		internal void ReadFont(DlexReader reader)
		{
			string id = null;
			string filePath = null;
			string fontName = null;
			while (reader.WithinTag)
			{
				int name = reader.AttributeName;
				if (name == 2660 /*ID*/)
				{
					id = reader.ReadString();
				}
				else if (name == NameObjectBase.ComputeKey("filePath"))
				{
					filePath = reader.ReadString();
				}
				else if (name == NameObjectBase.ComputeKey("fontName"))
				{
					fontName = reader.ReadString();
				}
				else
				{
					reader.SkipAttribute();
				}
			}
			if (!reader.TagClosed)
			{
				reader.CloseTag();
				reader.CloseTag();
			}
			if (id == null)
			{
				throw new FormulaException("A font element has no id.");
			}
			PdfFont font = null;
			if (filePath != null)
			{
				font = reader.DlexFile.ResourceProvider != null
					? reader.DlexFile.ResourceProvider.GetOpenTypeFont(filePath)
					: new Core.BelleTor.Text.TrueTypeFont(filePath);
			}
			else if (fontName != null)
			{
				font = TextLayout.FontRegistry.FindFontByFullName(fontName, false);
				if (font == null)
				{
					font = TextLayout.FontRegistry.FindFontByFamilyName(fontName, false);
				}
			}
			if (font == null)
			{
				throw new FormulaException("The font " + id + " could not be loaded.");
			}
			this.fonts[id] = font;
		}

		/// <summary>
		/// A font the layout declared under that id; null when there is none.
		/// </summary>
		internal PdfFont GetNamedFont(string name)
		{
			PdfFont font;
			this.fonts.TryGetValue(name, out font);
			return font;
		}

		/// <summary>
		/// One of the standard fonts by its name (spaces and hyphens ignored); null for any other
		/// name.
		/// </summary>
		internal PdfFont GetBaseFont(string name)
		{
			switch (name.Replace(" ", string.Empty).Replace("-", string.Empty).ToLowerInvariant())
			{
				case "helvetica":
					return PdfFont.Helvetica;
				case "helveticabold":
					return PdfFont.HelveticaBold;
				case "helveticaoblique":
					return PdfFont.HelveticaOblique;
				case "helveticaboldoblique":
					return PdfFont.HelveticaBoldOblique;
				case "times":
				case "timesroman":
					return PdfFont.TimesRoman;
				case "timesbold":
					return PdfFont.TimesBold;
				case "timesitalic":
					return PdfFont.TimesItalic;
				case "timesbolditalic":
					return PdfFont.TimesBoldItalic;
				case "courier":
					return PdfFont.Courier;
				case "courierbold":
					return PdfFont.CourierBold;
				case "courieroblique":
					return PdfFont.CourierOblique;
				case "courierboldoblique":
					return PdfFont.CourierBoldOblique;
				case "symbol":
					return PdfFont.Symbol;
				case "zapfdingbats":
					return PdfFont.ZapfDingbats;
				default:
					return null;
			}
		}
	}

	/// <summary>
	/// The font families a layout declares: a family (id) with its regular, bold, italic and bold
	/// italic fonts, each the id of a declared font or a standard font name.
	/// </summary>
	internal class FontFamilyCollection
	{
		private Dictionary<string, FontFamily> families = new Dictionary<string, FontFamily>(StringComparer.OrdinalIgnoreCase);

		internal void ReadFontFamily(DlexReader reader)
		{
			string id = null;
			string regular = null;
			string bold = null;
			string italic = null;
			string boldItalic = null;
			while (reader.WithinTag)
			{
				int name = reader.AttributeName;
				if (name == 2660 /*ID*/)
				{
					id = reader.ReadString();
				}
				else if (name == NameObjectBase.ComputeKey("regular"))
				{
					regular = reader.ReadString();
				}
				else if (name == NameObjectBase.ComputeKey("bold"))
				{
					bold = reader.ReadString();
				}
				else if (name == NameObjectBase.ComputeKey("italic"))
				{
					italic = reader.ReadString();
				}
				else if (name == NameObjectBase.ComputeKey("boldItalic"))
				{
					boldItalic = reader.ReadString();
				}
				else
				{
					reader.SkipAttribute();
				}
			}
			if (!reader.TagClosed)
			{
				reader.CloseTag();
				reader.CloseTag();
			}
			if (id == null || regular == null)
			{
				throw new FormulaException("A font family element needs an id and a regular font.");
			}
			FontCollection fonts = reader.DlexFile.Fonts;
			PdfFont regularFont = Resolve(fonts, regular);
			this.families[id] = new FontFamily(id, regularFont,
				bold == null ? regularFont : Resolve(fonts, bold),
				italic == null ? regularFont : Resolve(fonts, italic),
				boldItalic == null ? regularFont : Resolve(fonts, boldItalic));
		}

		private static PdfFont Resolve(FontCollection fonts, string name)
		{
			PdfFont font = fonts.GetNamedFont(name);
			if (font == null)
			{
				font = fonts.GetBaseFont(name);
			}
			if (font == null)
			{
				throw new FormulaException("The font " + name + " of a font family is not declared.");
			}
			return font;
		}

		/// <summary>
		/// A declared family by its id; null when there is none.
		/// </summary>
		internal FontFamily GetFontFamily(string name)
		{
			FontFamily family;
			this.families.TryGetValue(name, out family);
			return family;
		}
	}
}
