/*
 * Adapts any IEnumerable to the RecordSet interface, treating each item as one record. The
 * enumerator is advanced once up front so HasData knows whether a first item exists. Named values
 * are read from the current item through a TypeAccessor built for its runtime type. Accessors are
 * cached per type, so a sequence that mixes types reuses them. BeginGroup, EndGroup and MoveNext
 * share two bound counters, which let a group boundary hold the enumerator in place for one call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DataBinding;

namespace BelleTor.LayoutEngine.Data
{
	// A wrapper object that turns an IEnumerable
	// into an object that looks like a dataset
	// to the rest of the layoutengine
	// Each item in the enumerable is treated like the record in the resultset
	internal class EnumerableRecordSet : RecordSet
	{
		/// <summary>
		/// Primes the enumerator so the first record is current. A null first item or an empty
		/// sequence leaves the accessor null, so the indexer returns null and ContainsDataName
		/// returns false.
		/// </summary>
		public EnumerableRecordSet(IEnumerable enumerable)
		{
			this.enumerator = enumerable.GetEnumerator();
			this.hasData = this.enumerator.MoveNext();
			if ( this.hasData )
			{
				if ( enumerator.Current == null )
				{
					this.assistant = null;
				}
				else
				{
					this.assistant = new TypeAccessor( enumerator.Current.GetType() );
					this.assistants.Add( assistant.Type, assistant );
				}
			}
			else
			{
				this.assistant = null;
			}
		}

		public override object this[string dataName]
		{
			get
			{
				// A null accessor means the current item is null or the sequence is exhausted.
				if ( this.assistant == null)
				{
					return null;
				}

				return this.assistant.GetValue( dataName, this.enumerator.Current );
			}
		}

		internal override bool ContainsDataName( string dataName)
		{
			if ( this.assistant == null )
			{
				return false;
			}

			return this.assistant.HasValue( dataName, enumerator.Current );
		}

		public override bool HasData
		{
			get
			{
				return this.hasData;
			}
		}

		internal override bool MoveNext( LayoutContext context )
		{
			// After BeginGroup then EndGroup the counters are 0 and 1, so this call only drops
			// currentBound to 0 and returns without advancing. The record that closed the group is
			// therefore seen again.
			if ( this.currentBound > this.startingBound )
			{
				this.currentBound--;
				return this.hasData;
			}
			// Aggregates are updated before advancing, so they take in the record being left.
			if ( this.Query.HasAggregateFunctions )
			{
				// aggregate context
				this.Query.AggregateFunctions.UpdateValues( context );
			}

			// The previous item's type is kept so that an item of the same type keeps its accessor
			// without a dictionary lookup.
			Type type1;
			if ( this.assistant == null )
			{
				type1 = null;
			}
			else
			{
				type1 = this.assistant.Type;
			}

			this.hasData = this.enumerator.MoveNext();
			if ( this.hasData )
			{
				if ( enumerator.Current == null )
				{
					this.assistant = null;
				}
				else
				{
					Type type2 = enumerator.Current.GetType();
					if ( type2 != type1 && !this.assistants.TryGetValue( type2, out this.assistant ) )
					{
						this.assistant = new TypeAccessor( type2 );
						this.assistants.Add( assistant.Type, assistant );
					}
				}

				return true;
			}
			// Once exhausted, the accessor is cleared so the indexer yields null.
			this.assistant = null;
			return false;
		}

		internal override void BeginGroup()
		{
			this.startingBound++;
			this.currentBound++;
		}

		internal override void EndGroup()
		{
			this.startingBound--;
		}

		/// <summary>
		/// Only drops the enumerator reference; the record set cannot be advanced or read
		/// afterwards.
		/// </summary>
		internal override void Dispose()
		{
			this.enumerator= null;
		}

		private IEnumerator enumerator;
		private TypeAccessor assistant;
		private bool hasData;
		private int startingBound = 0;
		private int currentBound = 0;
		/// <summary>
		/// Cache of accessors keyed by runtime type, filled as new item types appear.
		/// </summary>
		private Dictionary<Type, TypeAccessor> assistants = new Dictionary<Type, TypeAccessor>();
	}
}
