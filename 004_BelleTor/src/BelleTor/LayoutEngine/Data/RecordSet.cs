using System;
using DataBinding;

namespace BelleTor.LayoutEngine.Data
{
	/// <summary>
	/// The records of one report or sub-report, read one at a time: the named values of the
	/// current record, a move to the next, and groups (inside a group MoveNext stays on the
	/// current record until the group ends). Query holds the aggregate functions fed by these
	/// records.
	/// </summary>
	internal abstract class RecordSet
	{
		private AggregateQuery query;

		public abstract object this[string dataName] { get; }

		internal abstract bool ContainsDataName(string dataName);

		public abstract bool HasData { get; }

		internal abstract bool MoveNext(LayoutContext context);

		internal abstract void BeginGroup();

		internal abstract void EndGroup();

		internal abstract void Dispose();

		/// <summary>
		/// The aggregate query of the report part reading these records; an empty query when none
		/// was set.
		/// </summary>
		internal AggregateQuery Query
		{
			get
			{
				if (this.query == null)
				{
					this.query = new AggregateQuery(string.Empty);
				}
				return this.query;
			}
			set { this.query = value; }
		}
	}

	/// <summary>
	/// A source of named data that supplies records on request (the ReportDataRequested event).
	/// </summary>
	internal abstract class ReportDataBase
	{
		public abstract object this[string key] { get; }

		internal abstract bool ContainsDataName(string dataName);

		internal abstract RecordSet RequestReportData(string dataName, string dataArgs, LayoutContext context);
	}

	/// <summary>
	/// Raised when a report or sub-report needs records that the data source does not hold.
	/// </summary>
	internal delegate void ReportDataRequiredEventHandler(object sender, ReportDataRequiredEventArgs args);

	/// <summary>
	/// The data a report part asks for (its data name and arguments, with the data laid out so
	/// far); a handler sets ReportData.
	/// </summary>
	internal class ReportDataRequiredEventArgs : EventArgs
	{
		private string dataName;
		private string dataArgs;
		private LayoutData data;
		private RecordSet reportData;

		internal ReportDataRequiredEventArgs(string dataName, string dataArgs, LayoutData data)
		{
			this.dataName = dataName;
			this.dataArgs = dataArgs;
			this.data = data;
		}

		public string DataName
		{
			get { return this.dataName; }
		}

		public string DataArgs
		{
			get { return this.dataArgs; }
		}

		public LayoutData Data
		{
			get { return this.data; }
		}

		public RecordSet ReportData
		{
			get { return this.reportData; }
			set { this.reportData = value; }
		}
	}

	/// <summary>
	/// Arguments of the older report data delegate: the data name asked for and the records
	/// supplied.
	/// </summary>
	internal class ReportDataArgs : EventArgs
	{
		private string dataName;
		private RecordSet reportData;

		internal ReportDataArgs(string dataName)
		{
			this.dataName = dataName;
		}

		public string DataName
		{
			get { return this.dataName; }
		}

		public RecordSet ReportData
		{
			get { return this.reportData; }
			set { this.reportData = value; }
		}
	}

	/// <summary>
	/// Arguments of a request for the records of a named report part.
	/// </summary>
	internal class ReportDataRequestArgs : EventArgs
	{
		private string id;
		private string dataName;
		private RecordSet reportData;

		internal ReportDataRequestArgs(string id, string dataName)
		{
			this.id = id;
			this.dataName = dataName;
		}

		public string Id
		{
			get { return this.id; }
		}

		public string DataName
		{
			get { return this.dataName; }
		}

		public RecordSet ReportData
		{
			get { return this.reportData; }
			set { this.reportData = value; }
		}
	}

	/// <summary>
	/// The data of a run: the data source and the records of the report parts open now (a
	/// sub-report's records inside its report's). Names are looked up in the open records,
	/// innermost first, then in the data source.
	/// </summary>
	internal class LayoutData
	{
		private DocumentLayout documentLayout;
		private DataSource dataSource;
		private System.Collections.Generic.List<RecordSet> open = new System.Collections.Generic.List<RecordSet>();

		internal LayoutData(DocumentLayout documentLayout, DataSource dataSource)
		{
			this.documentLayout = documentLayout;
			this.dataSource = dataSource;
		}

		internal DataSource DataSource
		{
			get { return this.dataSource; }
		}

		/// <summary>
		/// The records of the innermost open report part; null when none is open.
		/// </summary>
		internal RecordSet CurrentReportData
		{
			get { return this.open.Count == 0 ? null : this.open[this.open.Count - 1]; }
		}

		/// <summary>
		/// Opens the records of a report part (by its data name, or through the document
		/// layout's ReportDataRequired event); a part without data gets no records.
		/// </summary>
		internal void OpenSubReportData(string id, string dataName, LayoutContext context)
		{
			RecordSet records = null;
			if (this.dataSource != null)
			{
				records = this.dataSource.GetDataList(id, dataName, context);
			}
			else
			{
				object data = this.documentLayout.ResolveData(id, dataName, context);
				records = data as RecordSet;
				if (records == null && data is System.Collections.IEnumerable)
				{
					records = new EnumerableRecordSet((System.Collections.IEnumerable)data);
				}
			}
			if (records == null)
			{
				records = new EnumerableRecordSet(new object[0]);
			}
			if (this.documentLayout.HasQuery(id))
			{
				records.Query = this.documentLayout.GetQuery(id);
			}
			this.open.Add(records);
		}

		internal void CloseSubReportData()
		{
			RecordSet records = this.CurrentReportData;
			if (records != null)
			{
				records.Dispose();
				this.open.RemoveAt(this.open.Count - 1);
			}
		}

		/// <summary>
		/// The value of a name in the current records, the enclosing ones, or the data source;
		/// null when no one has it.
		/// </summary>
		internal object FindValue(string name)
		{
			for (int i = this.open.Count - 1; i >= 0; i--)
			{
				if (this.open[i].HasData && this.open[i].ContainsDataName(name))
				{
					return this.open[i][name];
				}
			}
			if (this.dataSource != null && this.dataSource.HasData(name))
			{
				return this.dataSource[name];
			}
			return null;
		}
	}
}
