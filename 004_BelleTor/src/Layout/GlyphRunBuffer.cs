/*
 * Keeps parallel arrays of glyph runs, their fonts, start indexes, lengths and content widths; the
 * entry at one index in each array belongs to the same run. The constructor stores the first run
 * and Add appends more, doubling all five arrays together when they fill. ClearAt empties a slot
 * without shifting the others. Readers get the backing arrays, whose length can exceed the number
 * of runs, so unused and cleared slots hold null and zero.
 */
using System;
using Core.BelleTor.IO;
using Core.BelleTor.Text;

namespace Layout
{
	internal class GlyphRunBuffer{

		#region private
		/// <summary>
		/// Number of slots used, which is also the next free index; ClearAt does not lower it.
		/// </summary>
		int count;
		/// <summary>
		/// All five arrays start with one slot and grow together, so an index refers to the same
		/// run in each.
		/// </summary>
		OpenTypeLayout.GlyphBuffer[] glyphBuffers = new OpenTypeLayout.GlyphBuffer[1];
		FontSet[] fonts = new FontSet[1];
		float[] contentWidths = new float[1];
		int[] scriptStartIndexes = new int[1];
		int[] scriptLengths = new int[1];

		#endregion

		#region Constructors
		/// <summary>
		/// The first run starts at script index 0 and spans the whole glyph buffer; glyphs must not
		/// be null because its Length is read.
		/// </summary>
		internal GlyphRunBuffer(OpenTypeLayout.GlyphBuffer glyphs, FontSet font){
			glyphBuffers[count]= glyphs;
			fonts[count]=font;
			scriptStartIndexes[count]=0;
			scriptLengths[count]=glyphs.Length;
			count++;
		}
		#endregion

		#region private
		/// <summary>
		/// Example: after the constructor, count is 1 and every length is 1, so the first Add
		/// doubles the arrays to 2, and the third run doubles them to 4.
		/// </summary>
		internal void Add(OpenTypeLayout.GlyphBuffer glyphs, FontSet font){
			if(count==glyphBuffers.Length && count==fonts.Length){
				
				ArrayAdd();
			}
			glyphBuffers[count]= glyphs;
			fonts[count]=font;
			scriptStartIndexes[count]=0;
			scriptLengths[count]=glyphs.Length;
			count++;
		}

		/// <summary>
		/// Leaves count and the content width untouched, so readers must skip null glyph entries,
		/// as LineContentForm does.
		/// </summary>
		internal void ClearAt(int index){

			glyphBuffers[index]=null;
			fonts[index]=null;
			scriptStartIndexes[index]=0;
			scriptLengths[index]=0;
		}

		/// <summary>
		/// Does not grow the arrays, so index must be below the current array length.
		/// </summary>
		internal void SetContentWidth(float width, int index){
			contentWidths[index]=width;
		}


		/// <summary>
		/// Copies each array into one twice as long; existing entries keep their indexes.
		/// </summary>
		void ArrayAdd(){
			OpenTypeLayout.GlyphBuffer[] temGpi= new OpenTypeLayout.GlyphBuffer[glyphBuffers.Length*2];
			System.Array.Copy(glyphBuffers,0,temGpi,0,glyphBuffers.Length);
			glyphBuffers=temGpi;

			FontSet[] tempFonts= new FontSet[fonts.Length*2];
			System.Array.Copy(fonts,0,tempFonts,0,fonts.Length);
			fonts=tempFonts;

			float[] tempWidths= new float[contentWidths.Length*2];
			System.Array.Copy(contentWidths,0,tempWidths,0,contentWidths.Length);
			contentWidths=tempWidths;

			int[] tempScriptStart= new int[scriptStartIndexes.Length*2];
			System.Array.Copy(scriptStartIndexes,0,tempScriptStart,0,scriptStartIndexes.Length);
			scriptStartIndexes=tempScriptStart;


			int[] tempScriptLengths= new int[scriptLengths.Length*2];
			System.Array.Copy(scriptLengths,0,tempScriptLengths,0,scriptLengths.Length);
			scriptLengths=tempScriptLengths;

		}
		#endregion

		#region GetProperties

		/// <summary>
		/// Returns the current backing array, not a copy; slots past the run count are null.
		/// </summary>
		internal OpenTypeLayout.GlyphBuffer[] GlypInformationList
		{
			get { return glyphBuffers; }
		}
		
		internal FontSet[] FontList
		{
			get { return fonts; }
		}
		
		internal float[] ContentWidth
		{
			get { return contentWidths; }
		}
		
		internal int[] ScriptStartIndexs
		{
			get { return scriptStartIndexes; }
		}
		
		internal int[] ScriptLengths
		{
			get { return scriptLengths; }
		}
		#endregion

	}
}
