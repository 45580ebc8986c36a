/*
 * Carries a page-element error message, unchanged, through its ColorException base.
 */
namespace BelleTor.PageElements
{
	using Graphics.BelleTor;

	internal class PageElementException : ColorException
	{
		public PageElementException(string message) : base(message)
		{
		}
	}
}
