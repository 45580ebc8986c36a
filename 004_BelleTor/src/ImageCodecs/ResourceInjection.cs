/*
 * Keeps annotation objects keyed by an integer index, and declares an exception type for
 * merge-state errors.
 */
using System;
using System.Collections;
using Graphics.BelleTor;
using BelleTor.Forms;
using Core.BelleTor.Merger;
namespace ImageCodecs
{
	internal class ObjectIndex
	{
		Hashtable textannot = new Hashtable ();
		internal ObjectIndex()
		{

		}

		/// <summary>
		/// Hashtable.Add throws on a duplicate index, so each index can be registered only once.
		/// The indexer casts the stored object back to Annotation and yields null for an unknown
		/// index.
		/// </summary>
		internal void AddEntry(int index, Graphics.BelleTor.PdfObjectBase clone)
		{
			textannot.Add(index,clone);
		}
		internal global::BelleTor.Forms.Annotation this[int index]
		{
			get
			{
				return (global::BelleTor.Forms.Annotation)textannot[index];
			}
		}
	}
}
namespace Core.BelleTor.Merger
{
	internal class MergeStateException : Exception
	{
		internal MergeStateException(string message) : base( message )
		{
		}

	}
}
