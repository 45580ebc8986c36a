/*
 * Evaluates bracketed lookups in report expressions. AttributeNode returns a named report
 * parameter from the layout context, and FallbackAttributeNode takes a field's value from the
 * context data and indexes into it by list position, dictionary key or property name. Both
 * constructors read the bracketed name with IndexedName.Read, which leaves the parser past the
 * ']'. StoreValue queues the value computed now on a cursor, and the cursor overloads of GetObject
 * read it back later.
 */
using System;
using System.Collections;
using System.Reflection;
using App.Pagination;
using DataBinding;
using FormulaFunctions;
using Graphics.BelleTor;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;

namespace Attributes
{
	/// <summary>
	/// Parameters[name]: the value of a named report parameter. The name is a quoted string or
	/// a plain name inside the brackets.
	/// </summary>
	internal class AttributeNode : DataValueBase
	{
		private string name;

		internal AttributeNode(ExpressionParser parser)
		{
			this.name = IndexedName.Read(parser);
		}

		internal override bool IsNull(LayoutContext context)
		{
			object value = this.GetObject(context);
			return value == null || value is DBNull;
		}

		internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
		{
			return cursor.ReadValue() == null;
		}

		internal override object GetObject(LayoutContext context)
		{
			// With no parameter collection the value is null instead of an error.
			if (context.Parameters == null)
			{
				return null;
			}
			return context.Parameters[this.name];
		}

		internal override object GetObject(LayoutContext context, DataValueCursor cursor)
		{
			// When the context has a page-level function the queued values are read from their
			// start, otherwise in turn.
			return context.IsPageLevelFunctionPresent ? cursor.ReadValueFromStart() : cursor.ReadValue();
		}

		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
		{
			cursor.Enqueue(this.GetObject(context));
		}

		/// <summary>
		/// Compares the span of length chars from start with the word parameters through
		/// FunctionArguments.Matches.
		/// </summary>
		internal static bool MatchesName(char[] chars, int start, int length)
		{
			return FunctionArguments.Matches(chars, start, length, "parameters");
		}
	}

	/// <summary>
	/// field[key]: an entry of a field's value, by position for a list or array (a number in
	/// the brackets), by key for a dictionary, else a property of that name.
	/// </summary>
	internal class FallbackAttributeNode : DataValueBase
	{
		private string field;
		private string key;

		internal FallbackAttributeNode(ExpressionParser parser)
		{
			// The field name is the run of letters, digits and underscores just before the
			// parser's position; for Items[2] with the position on the bracket it is Items.
			int end = parser.Position;
			int start = end;
			while (start > 0 && (char.IsLetterOrDigit(parser.CharAt(start - 1)) || parser.CharAt(start - 1) == '_'))
			{
				start--;
			}
			this.field = new string(parser.Data, start, end - start);
			this.key = IndexedName.Read(parser);
		}

		private object Index(object value)
		{
			if (value == null || value is DBNull)
			{
				return value;
			}
			int position;
			IList list = value as IList;
			// A numeric key on a list is a position, and out of range gives null: key 2 on a
			// two-item list returns null. A list with a non-numeric key falls through to the
			// checks below.
			if (list != null && int.TryParse(this.key, out position))
			{
				return position >= 0 && position < list.Count ? list[position] : null;
			}
			IDictionary dictionary = value as IDictionary;
			if (dictionary != null)
			{
				return dictionary[this.key];
			}
			// Otherwise a public property of that exact name is read by reflection; with none, the
			// result is null.
			PropertyInfo property = value.GetType().GetProperty(this.key);
			return property == null ? null : property.GetValue(value, null);
		}

		internal override bool IsNull(LayoutContext context)
		{
			object value = this.GetObject(context);
			return value == null || value is DBNull;
		}

		internal override bool IsNull(LayoutContext context, DataValueCursor cursor)
		{
			return cursor.ReadValue() == null;
		}

		internal override object GetObject(LayoutContext context)
		{
			return this.Index(context.Data.FindValue(this.field));
		}

		internal override object GetObject(LayoutContext context, DataValueCursor cursor)
		{
			return context.IsPageLevelFunctionPresent ? cursor.ReadValueFromStart() : cursor.ReadValue();
		}

		internal override void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element)
		{
			cursor.Enqueue(this.GetObject(context));
		}
	}

	/// <summary>
	/// Reads "[name]" or "[\"name\"]" at the parser's position and leaves it after the ']'.
	/// </summary>
	internal static class IndexedName
	{
		internal static string Read(ExpressionParser parser)
		{
			parser.Position++;
			parser.SkipWhitespace();
			string name;
			// A quoted name is kept as written, spaces included; an unquoted one runs to the ']'
			// and is trimmed.
			if (parser.Current == '"')
			{
				parser.Position++;
				int start = parser.Position;
				parser.SkipToQuote();
				name = new string(parser.Data, start, parser.Position - start);
				parser.Position++;
			}
			else
			{
				int start = parser.Position;
				parser.SkipToBracket();
				name = new string(parser.Data, start, parser.Position - start).Trim();
			}
			// After a quoted name, anything up to the ']' is skipped; the last step moves past it.
			parser.SkipToBracket();
			parser.Position++;
			return name;
		}
	}
}
