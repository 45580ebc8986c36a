using System;
using System.Globalization;
using Graphics.BelleTor;
using LayoutContext = BelleTor.LayoutEngine.LayoutContext;

namespace DataBinding
{
	/// <summary>
	/// A node of a parsed report expression. Every node answers whether its value is null, gives
	/// its value as each type, and stores its values for a later pass (page-level aggregates); each
	/// member comes with and without a cursor of stored values. The static As* members convert a
	/// value of any type the same way for every node.
	/// Out of the build, with the rest of the report expressions, until App/Pagination/ExpressionParser
	/// and the report layout engine compile.
	/// </summary>
	internal abstract class Expression : AggregateBase
	{
		internal abstract bool IsNull(LayoutContext context);

		internal abstract bool IsNull(LayoutContext context, DataValueCursor cursor);

		internal abstract bool GetBoolean(LayoutContext context);

		internal abstract bool GetBoolean(LayoutContext context, DataValueCursor cursor);

		internal abstract DateTime GetDateTime(LayoutContext context);

		internal abstract DateTime GetDateTime(LayoutContext context, DataValueCursor cursor);

		internal abstract decimal GetDecimal(LayoutContext context);

		internal abstract decimal GetDecimal(LayoutContext context, DataValueCursor cursor);

		internal abstract double GetDouble(LayoutContext context);

		internal abstract double GetDouble(LayoutContext context, DataValueCursor cursor);

		internal abstract int GetInt32(LayoutContext context);

		internal abstract int GetInt32(LayoutContext context, DataValueCursor cursor);

		internal abstract object GetObject(LayoutContext context);

		internal abstract object GetObject(LayoutContext context, DataValueCursor cursor);

		internal abstract string GetString(LayoutContext context);

		internal abstract string GetString(LayoutContext context, DataValueCursor cursor);

		internal abstract void StoreValue(LayoutContext context, DataValueCursor cursor, DocumentElement element);

		/// <summary>
		/// As a segment of a template, an expression adds its string value; a null value adds
		/// nothing.
		/// </summary>
		internal override void Render(LayoutContext context, App.Pagination.SegmentValues buffer, char[] data)
		{
			string text = this.GetString(context);
			buffer.Append(text == null ? string.Empty : text);
		}

		internal override void Render(LayoutContext context, DataValueCursor cursor, App.Pagination.SegmentValues buffer, char[] data)
		{
			string text = this.GetString(context, cursor);
			buffer.Append(text == null ? string.Empty : text);
		}

		private static bool IsEmptyValue(object value)
		{
			return value == null || value is DBNull;
		}

		internal static bool AsBoolean(object value)
		{
			if (IsEmptyValue(value))
			{
				return false;
			}
			if (value is bool)
			{
				return (bool)value;
			}
			string text = value as string;
			if (text != null)
			{
				bool result;
				if (bool.TryParse(text.Trim(), out result))
				{
					return result;
				}
				decimal number;
				return decimal.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out number) && number != decimal.Zero;
			}
			return AsDecimal(value) != decimal.Zero;
		}

		internal static DateTime AsDateTime(object value)
		{
			if (IsEmptyValue(value))
			{
				return DateTime.MinValue;
			}
			if (value is DateTime)
			{
				return (DateTime)value;
			}
			string text = value as string;
			if (text != null)
			{
				return DateTime.Parse(text, CultureInfo.InvariantCulture);
			}
			// Numbers count as OLE automation dates (days since 30 December 1899).
			return DateTime.FromOADate(AsDouble(value));
		}

		internal static decimal AsDecimal(object value)
		{
			if (IsEmptyValue(value))
			{
				return decimal.Zero;
			}
			if (value is DateTime)
			{
				return (decimal)((DateTime)value).ToOADate();
			}
			return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
		}

		internal static double AsDouble(object value)
		{
			if (IsEmptyValue(value))
			{
				return 0.0;
			}
			if (value is DateTime)
			{
				return ((DateTime)value).ToOADate();
			}
			return Convert.ToDouble(value, CultureInfo.InvariantCulture);
		}

		internal static int AsInt32(object value)
		{
			if (IsEmptyValue(value))
			{
				return 0;
			}
			if (value is DateTime)
			{
				return (int)((DateTime)value).ToOADate();
			}
			return Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}
	}
}
