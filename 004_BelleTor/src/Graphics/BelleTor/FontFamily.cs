/*
 * Groups a regular, bold, italic and bold-italic PdfFont under one family name and exposes the
 * five built-in families as static properties. Each property calls a private helper that builds
 * its family on first access and caches it in a static field, so later reads return the same
 * instance. Symbol and ZapfDingbats have no style variants and use the single-font constructor,
 * which repeats one font in all four slots.
 */
using Core.BelleTor.Text;

namespace Graphics.BelleTor
{
	internal class FontFamily {

		#region Fields (10)
		static FontFamily helvetica;
		static FontFamily times;
		static FontFamily courier;
		static FontFamily symbol;
		static FontFamily zapfDingbats;
		string name;
		PdfFont regular;
		PdfFont bold;
		PdfFont italic;
		PdfFont boldItalic;
		#endregion

		#region Constructors (2)

		public FontFamily (string name, PdfFont regular, PdfFont bold, PdfFont italic, PdfFont boldItalic) {
			this.name = name;
			this.regular = regular;
			this.bold = bold;
			this.italic = italic;
			this.boldItalic = boldItalic;
		}

		/// <summary>
		/// Every style property returns this same font; for example ZapfDingbats.Bold is
		/// PdfFont.ZapfDingbats.
		/// </summary>
		public FontFamily (string name, PdfFont font)
			: this(name, font, font, font, font) {

		}

		#endregion

		#region Properties (10)

		public string Name {
			get {
				return this.name;
			}
		}

		public PdfFont Regular {
			get {
				return this.regular;
			}
		}

		public PdfFont Bold {
			get {
				return this.bold;
			}
		}

		public PdfFont Italic {
			get {
				return this.italic;
			}
		}

		public PdfFont BoldItalic {
			get {
				return this.boldItalic;
			}
		}

		public static FontFamily Courier {
			get {
                GetCourier();
				return courier;
			}
		}

		public static FontFamily Helvetica {
			get {
               GetHelvetica();
				return helvetica;
			}
		}

		public static FontFamily Times {
			get {
                GetTimes();
				return times;
			}
		}

		public static FontFamily
		Symbol {
			get {
                GetSymbol();
				return symbol;
			}
		}

		public static FontFamily
		ZapfDingbats {
			get {
                GetZapfDingbats();
				return zapfDingbats;
			}
		}
		#endregion

        #region Methods (6) 

		/// <summary>
		/// Looks up a web font definition by family name in the catalog; it returns a
		/// WebFontDefinition, not a FontFamily.
		/// </summary>
		public static WebFonts.WebFontDefinition Google(string familyName) {
			return WebFonts.WebFontCatalog.GetFontByFamilyName(familyName);
		}

        // Private Methods (5) 
		private static void GetCourier() {
			if (courier == null) {
                courier = new FontFamily("Courier", PdfFont.Courier, PdfFont.CourierBold, PdfFont.CourierOblique, PdfFont.CourierBoldOblique);
			}
		}
		private static void GetHelvetica() {
			if (helvetica == null) {
                helvetica = new FontFamily("Helvetica", PdfFont.Helvetica, PdfFont.HelveticaBold, PdfFont.HelveticaOblique, PdfFont.HelveticaBoldOblique);
			}
		}
		private static void GetTimes() {
			if (times == null) {
				times = new FontFamily ("Times", PdfFont.TimesRoman, PdfFont.TimesBold, PdfFont.TimesItalic, PdfFont.TimesBoldItalic);
			}
		}
		private static void GetSymbol() {
			if (symbol == null) {
				symbol = new FontFamily("Symbol", PdfFont.Symbol);
			}
		}
		private static void GetZapfDingbats() {
			if (zapfDingbats == null) {
				zapfDingbats = new FontFamily("ZapfDingbats", PdfFont.ZapfDingbats); 
			}
		}
        #endregion Methods
	}
}
