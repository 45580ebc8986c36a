/*
 * Data source that answers a name first from values added with Add, then from members of a wrapped
 * object read through a TypeAccessor. An added value shadows a member of the wrapped object with
 * the same name, both in the indexer and in HasData.
 */
using BelleTor.LayoutEngine.Data;
using System;
using System.Collections.Generic;

namespace BelleTor.LayoutEngine
{
    internal class ObjectDataSource : DataSource
    {
        private Dictionary<String, Object> values;
        private DataBinding.TypeAccessor typeAccessor;
        private Object data;

        public ObjectDataSource() { }

        public ObjectDataSource(Object data)
        {
            this.data = data;
            // Data must not be null here, because calling GetType on null throws
            // NullReferenceException.
            this.typeAccessor = new DataBinding.TypeAccessor(data.GetType());
        }

        public override object this[string key] {
            get {
                if (values != null && values.ContainsKey(key)) {
                    return values[key];
                } else if (data != null) {
                    return this.typeAccessor.GetValue(key, data);
                } else {
                    // Reached only when the name was not added and there is no wrapped object;
                    // with a wrapped object, every unknown name goes to the TypeAccessor.
                    throw new LayoutException("Layout data for " + key + " could not be retrieved because data by that name doesn't exist.");
                }
            }
        }

        internal override bool HasData(string dataName)
        {
            if (this.values != null && this.values.ContainsKey(dataName)) {
                return true;
            } else if (this.data != null) {
                return this.typeAccessor.HasValue(dataName, this.data);
            }
            return false;
        }

        public void Add(String key, Object value)
        {
            if (values == null) {
                // Keys compare ordinally and ignore case, so "Total" and "total" are the same
                // entry.
                this.values = new Dictionary<String, Object>(StringComparer.OrdinalIgnoreCase);
            }

            // Dictionary.Add throws ArgumentException on a duplicate key, including one that
            // differs only in case.
            values.Add(key, value);
        }
    }
}
