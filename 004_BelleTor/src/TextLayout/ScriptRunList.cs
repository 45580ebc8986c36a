/*
 * Collects script runs for a glyph buffer and stores each new run at the front of the array, so
 * Items lists runs newest first.
 */
using Core.BelleTor.Text;
using OpenTypeLayout;
using System;
namespace TextLayout
{
	internal class ScriptRunList : RunListBase
	{
		private ScriptRun[] items;
		private GlyphBuffer glyphInformationList;
		internal GlyphBuffer GlyphInformationList
		{
			get
			{
				return glyphInformationList;
			}
			set
			{
				glyphInformationList = value;
			}
		}
		internal ScriptRun[] Items
		{
			get
			{
				return items;
			}
			set
			{
				items = value;
			}
		}
		internal ScriptRunList(GlyphBuffer glyphInformationList)
		{
			this.glyphInformationList = glyphInformationList;
		}
		/// <summary>
		/// Copies the array into one slot larger with the new run at index 0. It returns the
		/// inclusive run length, so start 3 and end 7 give 5.
		/// </summary>
		internal int AddRun(ScriptRun run)
		{
			if (Items == null)
			{
				Items = new ScriptRun[1];
				Items[0] = run;
			}
			else
			{
				ScriptRun[] array = new ScriptRun[Items.Length + 1];
				Array.Copy(Items, 0, array, 1, Items.Length);
				Items = array;
				Items[0] = run;
			}
			return run.EndIndex - run.StartIndex + 1;
		}
	}
}
