/*
 * Base for expressions whose natural result is a boolean. A subclass supplies GetBoolean, and
 * every other typed getter evaluates it and converts the result: through the Expression.As helpers
 * for dates and numbers, by boxing for GetObject, and with bool.ToString for GetString. Each
 * getter comes in a context-only form and a form that also reads a data value cursor, and each
 * form calls the matching GetBoolean overload.
 */
using System;
using BelleTor.LayoutEngine;

namespace DataBinding
{
    internal abstract class BooleanExpression:Expression
    {
        internal override System.DateTime GetDateTime(BelleTor.LayoutEngine.LayoutContext context)
        { 
                // How true and false map to a date is left to Expression.AsDateTime.
                return Expression.AsDateTime(this.GetBoolean(context));
         
            
        }

        internal override System.DateTime GetDateTime(BelleTor.LayoutEngine.LayoutContext context, DataValueCursor cursor)
        { 
                
                return Expression.AsDateTime(this.GetBoolean(context, cursor));
            
            
        }

        internal override decimal GetDecimal(BelleTor.LayoutEngine.LayoutContext context)
        { 
                
                return Expression.AsDecimal(this.GetBoolean(context));
            
            
        }

        internal override decimal GetDecimal(BelleTor.LayoutEngine.LayoutContext context, DataValueCursor cursor)
        { 
                
                return Expression.AsDecimal(this.GetBoolean(context, cursor));
            
            
        }

        internal override double GetDouble(BelleTor.LayoutEngine.LayoutContext context)
        { 
                
                return Expression.AsDouble(this.GetBoolean(context));
            
            
        }

        internal override double GetDouble(BelleTor.LayoutEngine.LayoutContext context, DataValueCursor cursor)
        { 
                
                return Expression.AsDouble(this.GetBoolean(context, cursor));
            
            
        }

        internal override int GetInt32(BelleTor.LayoutEngine.LayoutContext context)
        { 
                // The integer value of true and false is whatever Expression.AsInt32 defines for a
                // boolean.
                return Expression.AsInt32(this.GetBoolean(context));
     
            
            
        }

        internal override int GetInt32(BelleTor.LayoutEngine.LayoutContext context, DataValueCursor cursor)
        { 
                return Expression.AsInt32(this.GetBoolean(context, cursor));
     
            
            
        }

        internal override Object GetObject(BelleTor.LayoutEngine.LayoutContext context)
        {
            // Returns the boolean boxed as an object, without conversion.
            return this.GetBoolean(context);
        }

        internal override Object GetObject(BelleTor.LayoutEngine.LayoutContext context, DataValueCursor cursor)
        {
            return this.GetBoolean(context, cursor);
        }

        internal override string GetString(BelleTor.LayoutEngine.LayoutContext context)
        {
            // bool.ToString yields "True" or "False", capitalised, regardless of culture.
            return this.GetBoolean(context).ToString();
        }

        internal override string GetString(BelleTor.LayoutEngine.LayoutContext context, DataValueCursor cursor)
        {
            return this.GetBoolean(context, cursor).ToString();
        }
        protected BooleanExpression()
        {
        }

    }
}
