using App.Pagination;
using DataBinding;
using BelleTor.LayoutEngine;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;
using Graphics.BelleTor;

namespace Expressions
{
	/// <summary>
	/// A quoted literal string inside an expression.
	/// </summary>
internal class LiteralText : StringExpression
	{
		private string text;

		/// <summary>
		/// Initializes a new instance of a LiteralText class.
		/// </summary>
		/// <param name="parser">The expression parser, positioned at the opening quote.</param>
		internal LiteralText(ExpressionParser parser)
		{
			// Steps past the opening quote so the text starts at the first character inside it.
			parser.AdvanceOne();
			int start = parser.Position;
			parser.SkipToQuote();
			// The text is everything between the quotes, without the quotes themselves. An
			// adjacent pair of quotes gives an empty string.
			this.text = new string(parser.Data, start, parser.Position - start);
			// Steps past the closing quote and any whitespace, so the parser rests on the next
			// token.
			parser.AdvanceOne();
			parser.SkipWhitespace();
		}

		/// <summary>
		/// A literal is never null.
		/// </summary>
		internal override bool IsNull(LayoutContext context)
		{
			// A literal always has a value, whatever the context.
			return false;
		}

		/// <summary>
		/// A literal is never null.
		/// </summary>
		internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
		{
			return false;
		}

		/// <summary>
		/// Returns the literal text.
		/// </summary>
		internal override string GetString(LayoutContext context)
		{
			// The same text is returned for every row, because it is fixed when the expression is
			// parsed.
			return this.text;
		}

		/// <summary>
		/// Returns the literal text.
		/// </summary>
		internal override string GetString(LayoutContext context, DataValueCursor cursor)
		{
			return this.text;
		}

		/// <summary>
		/// Writes nothing.
		/// </summary>
		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
		{
		}
	}
}
