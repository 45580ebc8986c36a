/*
 * Holds a span of text indices from StartIndex to EndIndex and whether that span uses a
 * right-to-left script; ScriptRunList counts the end index as inclusive.
 */
namespace TextLayout
{
	internal class ScriptRun
	{
		private int startIndex;
		private int endIndex;
		private bool rtlScript;
		internal int StartIndex
		{
			get
			{
				return startIndex;
			}
			set
			{
				startIndex = value;
			}
		}
		internal int EndIndex
		{
			get
			{
				return endIndex;
			}
			set
			{
				endIndex = value;
			}
		}
		internal bool RtlScript
		{
			get
			{
				return rtlScript;
			}
			set
			{
				rtlScript = value;
			}
		}
		public ScriptRun(int startIndex, int endIndex, bool rtlScript)
		{
			StartIndex = startIndex;
			EndIndex = endIndex;
			RtlScript = rtlScript;
		}
	}
}
