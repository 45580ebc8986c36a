/*
 * Provides the expression leaves that take their values from the layout context's current data.
 * NamedFieldValue looks up one name, and PropertyPathValue looks up a name and then follows a
 * dotted chain of properties by reflection. Both work in two modes. Direct calls read the context
 * right away. In the deferred mode, StoreValue queues the value into a DataValueCursor, and later
 * calls that take the cursor read the queued values back in order. DataValueBase routes every
 * typed getter through GetObject, while ObjectValueBase routes them through GetInt32 and then
 * GetDecimal.
 */
using System;
using BelleTor.LayoutEngine;
using Graphics.BelleTor;

namespace DataBinding
{
	internal class NamedFieldValue : DataValueBase
	{
        internal NamedFieldValue(string dataName)
		{
			this.dataName = dataName;
		}

		/// <summary>
		/// Trims surrounding whitespace, so " Total " is looked up as "Total".
		/// </summary>
		internal NamedFieldValue(string dataName, bool shouldNormalize)
		{
            dataName = dataName.Trim();

			this.dataName = dataName;
		}

		internal override bool IsNull(LayoutContext context)
		{
			object obj = context.Data.FindValue(this.dataName);
			// A database null counts as null, just like a missing value.
			return obj is DBNull || obj == null;
		}

		internal override bool IsNull(
			LayoutContext context, DataValueCursor replacements)
		{
			// Reading advances the cursor, so this consumes the queued entry just as GetObject
			// would.
			return (replacements.ReadValue() == null);
		}

		internal override object GetObject(LayoutContext context)
		{
			return context.Data.FindValue(this.dataName);
		}

		internal override object GetObject(LayoutContext context, DataValueCursor replacements)
		{
			// While a page-level function is being applied, ReadValueFromStart restarts at the
			// head once the queue is used up, so stored values can be replayed.
			if (context.IsPageLevelFunctionPresent)
			{
				return replacements.ReadValueFromStart();
			}
			else
			{
				return replacements.ReadValue();
			}
		}

		internal override void StoreValue(LayoutContext context, DataValueCursor replacements, DocumentElement attributes)
		{
			// Captures the value at this moment so it can be rendered later, after the data has
			// moved on.
			replacements.Enqueue(context.Data.FindValue(this.dataName));
		}

		private string dataName;
	}

	/// <summary>
	/// Turns the single object from GetObject into each typed result via the Expression.As helpers.
	/// GetString returns null, not an empty string, for a null value.
	/// </summary>
	internal abstract class DataValueBase : Expression
	{
		internal override bool GetBoolean(LayoutContext context)
		{
			return Expression.AsBoolean(this.GetObject(context));
		}
		internal override bool GetBoolean(LayoutContext context, DataValueCursor replacements)
		{
			return Expression.AsBoolean(this.GetObject(context, replacements));
		}

		internal override DateTime GetDateTime(LayoutContext context)
		{
			return Expression.AsDateTime(this.GetObject(context));
		}

		internal override DateTime GetDateTime(LayoutContext context, DataValueCursor replacements)
		{
			return Expression.AsDateTime(this.GetObject(context, replacements));
		}

		internal override decimal GetDecimal(LayoutContext context)
		{
			return Expression.AsDecimal(this.GetObject(context));
		}

		internal override decimal GetDecimal(LayoutContext context, DataValueCursor replacements)
		{
			return Expression.AsDecimal(this.GetObject(context, replacements));
		}

		internal override double GetDouble(LayoutContext context)
		{
			return Expression.AsDouble(this.GetObject(context));
		}

		internal override double GetDouble(LayoutContext context, DataValueCursor replacements)
		{
			return Expression.AsDouble(this.GetObject(context, replacements));
		}

		internal override int GetInt32(LayoutContext context)
		{
			return Expression.AsInt32(this.GetObject(context));
		}

		internal override int GetInt32(LayoutContext context, DataValueCursor replacements)
		{
			return Expression.AsInt32(this.GetObject(context, replacements));
		}

		internal override string GetString(LayoutContext context)
		{
			object val = this.GetObject(context);
			if (val != null)
				return val.ToString();
			else
				return null;
		}

		internal override string GetString(LayoutContext context, DataValueCursor replacements)
		{
			object val = this.GetObject(context, replacements);
			if (val != null)
				return val.ToString();
			else
				return null;
		}
	}

	internal class PropertyPathValue : DataValueBase
	{
        internal PropertyPathValue(string dataName, string nestDataName)
		{
			this.dataName = dataName;

			// For example, "Customer.Name" becomes a root segment for Customer with a child for
			// Name, applied to the object found under dataName.
			string[] names = nestDataName.Split(new char[] {'.'});

			this.rootSegment = new PropertySegment(names[0]);

			if (names.Length > 1)
			{
				PropertySegment child = this.rootSegment;
				for(int i=1; i<names.Length; i++)
				{
					child.Child = new PropertySegment(names[i]);
					child = child.Child;
				}
			}
		}

		internal override bool IsNull(LayoutContext context)
		{
			object valuePrimary = context.Data.FindValue(this.dataName);
			if (valuePrimary is DBNull || valuePrimary == null)
                return true;

			// The result is null when either the looked-up object or the end of the path is null.
			return (this.rootSegment.GetSegmentValue(valuePrimary) == null);
		}

		internal override bool IsNull(
			LayoutContext context, DataValueCursor replacements)
		{
            return (replacements.ReadValue() == null);
		}

		internal override object GetObject(LayoutContext context)
		{
			object valuePrimary = context.Data.FindValue(this.dataName);

            // GetSegmentValue returns null for a null starting object, so a missing name yields
            // null.
            return rootSegment.GetSegmentValue(valuePrimary);
		}

		internal override object GetObject(LayoutContext context, DataValueCursor replacements)
		{
			if (context.IsPageLevelFunctionPresent)
			{
				return replacements.ReadValueFromStart();
			}
			else
			{
				return replacements.ReadValue();
			}
		}

		internal override void StoreValue(LayoutContext context, DataValueCursor replacements, DocumentElement attributes)
		{
			object valuePrimary = context.Data.FindValue(this.dataName);
            // Queues the value at the end of the path, not the root object.
            replacements.Enqueue(rootSegment.GetSegmentValue(valuePrimary));
		}

        internal class PropertySegment
        {
            internal PropertySegment(string propertyNameAndType)
            {
                this.propertyName = propertyNameAndType;
            }

            internal PropertyPathValue.PropertySegment Child
            {
                get
                {
                    return this.child;
                }
                set
                {
                    this.child = value;
                }
            }

            /// <summary>
            /// Tries an exact, case-sensitive match first. Otherwise it takes the first public
            /// property whose name matches ignoring case.
            /// </summary>
            internal void ResolveProperty(object primary)
            {
                Type type = primary.GetType();

                this.property = type.GetProperty(propertyName);
                if (this.property != null)
                    return;
                
                //Case-insensitive fall back attempt.
                System.Reflection.PropertyInfo[] infos = type.GetProperties();

                for (int i = 0; i < infos.Length; ++i)
                {
                    if (infos[i].Name.ToLower() == propertyName.ToLower())
                    {
                        this.property = infos[i];
                        return;
                    }
                }
            }

            internal object GetSegmentValue(object primary)
            {
                if (primary == null)
                    return null;

                // The PropertyInfo is resolved from the first non-null object and reused on later
                // calls.
                if (this.property == null)
                    ResolveProperty(primary);

                // If no property matched, this returns null, and resolution is tried again on the
                // next call.
                if (this.property == null)
                    return null;

                object obj = this.property.GetValue(primary, null);

                if (this.child == null)
                    return obj;

                // A null intermediate value ends the chain at the child's null check and yields
                // null.
                return this.child.GetSegmentValue(obj);
            }

            private PropertyPathValue.PropertySegment child;
            private string propertyName;
            private System.Reflection.PropertyInfo property;
        }

		private string dataName;
        private PropertyPathValue.PropertySegment rootSegment;
	}

	/// <summary>
	/// Every conversion goes through GetInt32 then decimal, so derived types only need to supply the
	/// integer value.
	/// </summary>
	internal abstract class ObjectValueBase : Expression
	{
		internal override bool GetBoolean(LayoutContext context)
		{
			return Expression.AsBoolean(this.GetDecimal(context));
		}

		internal override bool GetBoolean(LayoutContext context, DataValueCursor replacements)
		{
			return Expression.AsBoolean(this.GetDecimal(context, replacements));
		}

		internal override DateTime GetDateTime(LayoutContext context)
		{
			return Expression.AsDateTime(this.GetDecimal(context));
		}

		internal override DateTime GetDateTime(LayoutContext context, DataValueCursor replacements)
		{
			return Expression.AsDateTime(this.GetDecimal(context, replacements));
		}

		internal override double GetDouble(LayoutContext context)
		{
			return Expression.AsDouble(this.GetDecimal(context));
		}

		internal override double GetDouble(LayoutContext context, DataValueCursor replacements)
		{
			return Expression.AsDouble(this.GetDecimal(context, replacements));
		}

		internal override decimal GetDecimal(LayoutContext context)
		{
			return Expression.AsDecimal(this.GetInt32(context));
		}

		internal override decimal GetDecimal(LayoutContext context, DataValueCursor replacements)
		{
			return Expression.AsDecimal(this.GetInt32(context, replacements));
		}

		/// <summary>
		/// Boxes a decimal, so callers see a decimal even though the source value is an integer.
		/// </summary>
		internal override object GetObject(LayoutContext context)
		{
			return this.GetDecimal(context);
		}

		internal override object GetObject(LayoutContext context, DataValueCursor replacements)
		{
			return this.GetDecimal(context, replacements);
		}

		internal override string GetString(LayoutContext context)
		{
			// For example, an integer 5 becomes the decimal 5 and then the text "5".
			return GetDecimal(context).ToString();
		}

		internal override string GetString(LayoutContext context, DataValueCursor replacements)
		{
			return GetDecimal(context, replacements).ToString();
		}
	}
}
