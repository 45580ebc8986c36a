/*
 * Pairs a PdfFont with its registry hash and holds a mutable reference count plus two flags, which
 * only change through their setters. Three shared instances for the core fonts are created once,
 * during type initialization, with hashes taken from FontRegistry.GetFontHash by name.
 */
using TextLayout;
using Graphics.BelleTor;

namespace Layout
{
	internal class FontSet
	{
		private int fontHash;
		private PdfFont font;
		private bool referenceCountUpdate;
		private bool considerFontSelectingEventFont;
		/// <summary>
		/// Each new instance starts at 1, and only the ReferenceCount setter changes the count.
		/// </summary>
		private int referenceCount = 1;
		
		internal FontSet (int fontHash, PdfFont font)
		{
			this.fontHash = fontHash;
			this.font = font;
		}
		internal int FontHash
		{
			get{return this.fontHash;}
		}
		internal PdfFont Font
		{
			get{return this.font;}
		}
		internal int ReferenceCount
		{
			get{return this.referenceCount;}
			set{this.referenceCount = value;}
		}		
		internal bool ReferenceCountUpdate
		{
			get{ return this.referenceCountUpdate; }
			set{ this.referenceCountUpdate = value; }
		}
		internal bool IsNeedToConsiderFontSelectingEventFont
		{
			get{ return this.considerFontSelectingEventFont; }
			set{ this.considerFontSelectingEventFont = value; }
		}
		///<summary>
		/// Returns TimesRoman Core Font as FontArrayItem
		/// </summary>
		internal static FontSet TimesRoman
		{
			get{return timesRoman;}
		}
		internal static FontSet Symbol
		{
			get{return symbol;}
		}
		internal static FontSet ZapfDingbats
		{
			get{return zapfDingbats;}
		}

		/// <summary>
		/// These static instances are shared by every caller of the properties above, so any change
		/// to their count or flags is visible everywhere.
		/// </summary>
		private static FontSet timesRoman = new FontSet(FontRegistry.GetFontHash("TimesRomanCore"), PdfFont.TimesRoman);	
		private static FontSet symbol = new FontSet(FontRegistry.GetFontHash("Symbol"), PdfFont.Symbol);
		private static FontSet zapfDingbats = new FontSet(FontRegistry.GetFontHash("ZapfDingbats"), PdfFont.ZapfDingbats);	
	}	
}
