namespace Core.BelleTor.Text
{
	internal abstract partial class TextLayout2
	{
		/// <summary>
		/// Lays the text's lines out in the box, up to its height, before they are drawn.
		/// </summary>
		internal void InsertText()
		{
			SetLines(false);
		}
	}
}
