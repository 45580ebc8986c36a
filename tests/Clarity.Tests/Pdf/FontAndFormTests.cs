using System;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;
using BelleTor.PageElements;
using DataBinding;
using Graphics.BelleTor;
using Xunit;

namespace Clarity.Tests.Pdf
{
	/// <summary>The PDF library's report expressions, embedded TrueType subsets and form field actions, run the way
	/// a page layout or a report template uses them.</summary>
	public class FontAndFormTests
	{
		private static string Evaluate(string template) => new string(new SegmentParser(template).Render(null));

		private static string Write(PageLayout layout)
		{
			var stream = new MemoryStream();
			layout.GetDocument().Draw(stream);
			return Encoding.GetEncoding(28591).GetString(stream.ToArray());
		}

		// Spaces after the last operator (a closing parenthesis) end the expression; a double minus is a
		// subtraction of a negated operand, as report formulas have no decrement.
		[Fact]
		public void Expression_TrailingSpaceAfterParenthesis_AndDoubleMinus_Evaluate()
		{
			Assert.Equal("7", Evaluate("#(5+2) #"));
			Assert.Equal("7", Evaluate("#5--2#"));
			Assert.Equal("12", Evaluate("#2*5--2#"));
		}
	}
}
