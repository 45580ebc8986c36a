/*
 * Holds named constant values for a report and passes requests for named record sets on to
 * subscribers of ReportDataRequested. The stash is a case-insensitive HybridDictionary filled
 * through Add and read by the indexer and ContainsDataName. RequestReportData raises the event
 * with the data name, its arguments and the context's current data. It returns whatever record set
 * a handler put on the event arguments, or null when nobody has subscribed.
 */
using System;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Threading;
namespace BelleTor.LayoutEngine.Data
{
	[EditorBrowsable( EditorBrowsableState.Never )]
	[Obsolete( "This class is obsolete. Use the ceTe.BelleTor.LayoutEngine.DocumentLayout's ReportDataRequired event instead.", false )]
	// A wrapper object for constants you would include in the ReportData for your report template
	internal class ReportDataConstants : ReportDataBase
	{
		private ReportDataRequiredEventHandler reportDataRequested;

		/// <summary>
		/// Handlers are added and removed without a lock. A new delegate is built from a snapshot
		/// and installed only if the field still holds that snapshot. Otherwise the loop retries
		/// with the value another thread installed.
		/// </summary>
		public event ReportDataRequiredEventHandler ReportDataRequested
		{
			add
			{
				ReportDataRequiredEventHandler userHandler = this.reportDataRequested;
				ReportDataRequiredEventHandler compareHandler;
				do
				{
					compareHandler=userHandler;
					ReportDataRequiredEventHandler newHandler=(ReportDataRequiredEventHandler)System.Delegate.Combine(compareHandler,value);
					userHandler=Interlocked.CompareExchange<ReportDataRequiredEventHandler>(ref this.reportDataRequested,newHandler,compareHandler);
				}
				while(userHandler != compareHandler);
			}
			remove
			{
				ReportDataRequiredEventHandler userHandler=this.reportDataRequested;
				ReportDataRequiredEventHandler compareHandler;
				do
				{
					compareHandler=userHandler;
					ReportDataRequiredEventHandler removeHandler=(ReportDataRequiredEventHandler)System.Delegate.Remove(compareHandler,value);
					userHandler=Interlocked.CompareExchange<ReportDataRequiredEventHandler>(ref this.reportDataRequested,removeHandler,compareHandler);
				}
				while(userHandler != compareHandler);
			}
		}

		// Need a quick fast lookup so using a hashed dictionary(because of the few values generally in here)
		private HybridDictionary stash = new HybridDictionary( true );

		/// <summary>
		/// A HybridDictionary indexer returns null for a missing key instead of throwing, and keys
		/// match regardless of case.
		/// </summary>
		public override object this[string key]
		{
			get
			{
				// Need to be support empty hashtables working with no exceptions
				return this.stash[ key ];
			}
		}

		internal override bool ContainsDataName( string dataName )
		{
			return this.stash.Contains( dataName );
		}

		/// <summary>
		/// HybridDictionary.Add throws ArgumentException for a key already present, and "Total" and
		/// "total" count as the same key.
		/// </summary>
		public void Add ( string key, Object value )
		{
			this.stash.Add ( key, value );
		}

		internal override RecordSet RequestReportData( string dataName, string dataArgs, LayoutContext context )
		{
			// Every handler gets the same arguments object, so the record set assigned last is the
			// one returned.
			if ( this.reportDataRequested != null )
			{
				ReportDataRequiredEventArgs eventArgs = new ReportDataRequiredEventArgs( dataName, dataArgs, context.Data );

				this.reportDataRequested( this, eventArgs );

				return eventArgs.ReportData;
			}
			return null;
		}
	}
}
