using BelleTor.LayoutEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace BelleTor.LayoutEngine.Data
{
	internal abstract class DataSource
	{
		public DataSource() {}

		public abstract Object this[String dataName] { get;}

		internal abstract Boolean HasData(String dataName);

		/// <summary>
		/// A name that is null, empty or unknown to this source is resolved by the document layout
		/// instead. A null result gives null. A RecordSet is returned as is, other enumerables are
		/// wrapped, and a single object becomes a one-item list.
		/// </summary>
		internal virtual RecordSet GetDataList(String id, String dataName, LayoutContext context)
		{
			Object data;

			if (dataName == null || dataName == String.Empty || !this.HasData(dataName)) {
				data = context.DocumentLayout.ResolveData(id, dataName, context);
			} else {
				data = this[dataName];
			}

			if (data == null) {
				return null;
			}

			if (data is RecordSet) {
				return (RecordSet)data;
			} else if (data is IEnumerable) {
				return new EnumerableRecordSet((IEnumerable)data);
			} else {
				return new EnumerableRecordSet(new Object[] {data});
			}
		}
	}
}
