/*
 * Builds a lookup from destination names to one-based page numbers out of a name-tree dictionary
 * of a merge source document. The constructor keeps either the array under key 3053875 or the
 * array under key 243718515, whichever comes first. BuildDestinationMap later walks that array and
 * descends into child nodes where needed. Each value becomes a page number in one of two ways:
 * from an array whose first element references a page, or from a dictionary passed to
 * DescendantFontLookup. Results go into a Hashtable keyed by the name text.
 */
using System;
using Graphics.BelleTor;
using Core.BelleTor.Merger;
using ceTe.BelleTor.Merger.Parser;
using PdfMerging;

namespace ImageCodecs
{
	/// <summary>
	/// Represents a NameTree dictionary. A NameTree dictionary contains named objects.
	/// </summary>
	internal class DestinationMapBuilder
	{
		private PdfArray kids;
		private PdfArray names;

		internal DestinationMapBuilder( PdfDictionary dictionary )
		{
			// The loop stops at the first of the two keys, so at most one of kids and names is
			// set.
			for ( EntryNode entry = dictionary.Head; entry != null; entry = entry.Next )
			{
				if ( entry.Key.GetObjectNumber() == 3053875 )
				{
					kids = (PdfArray)entry.Value.Resolve();
					break;
				}
				else if ( entry.Key.GetObjectNumber() == 243718515 )
				{
					names = (PdfArray)entry.Value.Resolve();
					break;
				}
			}
		}

		internal System.Collections.Hashtable BuildDestinationMap( MergeDocument document )
		{
			System.Collections.Hashtable list = new System.Collections.Hashtable();

			if ( kids != null )
			{
				for ( int i = 0; i < kids.Length; i++ )
				{
					// Only elements that are indirect references are followed; any other element
					// of kids is skipped.
					if ( kids[i] is IndirectReference )
					{
						EntryNode t = ((PdfDictionary)kids[i].Resolve()).Head;
						PdfArray nm = null;
						PdfArray ts = null;

						while ( t != null )
						{
							switch ( t.Key.GetObjectNumber() )
							{
								case 3053875 :
									ts = (PdfArray)t.Value.Resolve();
									break;
								case 243718515:
									nm = (PdfArray)t.Value.Resolve();
									break;
							}
							t = t.Next;
						}

						// A child node that has its own 3053875 array is descended through
						// AddKidNames; otherwise its 243718515 array is read as name/value pairs.
						if ( ts != null )
						{
							for ( int j = 0; j < ts.Length; j++ )
							{
								PdfDictionary value = (PdfDictionary)ts[j].Resolve();
								this.AddKidNames( value, ref list, document );
							}
						}
						else if ( nm != null )
							this.AddNames( nm, ref list, document );
					}
				}
			}
			else if ( names != null )
			{
				// When the first element is a string, the array is read as alternating name/value
				// pairs; otherwise each indirect element is taken as a value and the element
				// before it supplies the name.
				if ( names[0] is StringObjectBase )
					this.AddNames( names, ref list, document );
				else
				{
					for ( int i = 0; i < names.Length; i++ )
					{
						string key = null;
						// v is reset for each element and stays 0 when the resolved value is
						// neither an array nor a dictionary; that 0 is still stored.
						int v = 0;

						if ( names[i] is IndirectReference )
						{
							PdfObject2 value = names[i].Resolve();
							if ( value.PdfObjectType == PdfObjectKind.Array )
							{
								IndirectReference ob = (IndirectReference)((PdfArray)names[i].Resolve())[0];
								// For example, a destination array whose first element references
								// the page at PageIndex 4 maps to page 5.
								v = document.IndirectObjects[ob].GetPage().PageIndex + 1;
							}
							else if ( value.PdfObjectType == PdfObjectKind.Dictionary )
							{
								DescendantFontLookup ds = new DescendantFontLookup( (PdfDictionary)names[i].Resolve() );
								v = ds.GetPageNumber( document );
							}

							key = ((StringObjectBase)names[i-1]).GetText();
							// Hashtable.Add throws ArgumentException if the same name text is
							// added twice.
							if ( key != null )
								list.Add( key, v );
						}
					}
				}
			}
			return list;
		}

		private void AddNames( PdfArray f, ref System.Collections.Hashtable list, MergeDocument document )
		{
			string key = null;
			int v = 0;

			// Pairs are read two at a time, with f[i-1] as the name and f[i] as the value; for six
			// elements, i takes 1, 3 and 5, and a trailing odd element is ignored.
			for ( int i = 1; i < f.Length; i +=2 )
			{
				key = ((StringObjectBase)f[i-1]).GetText();
				PdfObject2 value = f[i].Resolve();

				if ( value.PdfObjectType == PdfObjectKind.Array )
				{
					IndirectReference ob = (IndirectReference)((PdfArray)f[i].Resolve())[0];
					v = document.IndirectObjects[ob].GetPage().PageIndex + 1;
				}
				else if ( value.PdfObjectType == PdfObjectKind.Dictionary )
				{
					DescendantFontLookup ds = new DescendantFontLookup( (PdfDictionary)f[i].Resolve() );
					v = ds.GetPageNumber( document );
				}
				if ( key != null )
					list.Add( key, v );
			}
		}

		private void AddKidNames( PdfDictionary node, ref System.Collections.Hashtable list, MergeDocument foo )
		{
			PdfArray limit = null;

			EntryNode head;
			// Child arrays met before a 243718515 entry are recursed into first, and the loop
			// stops at that entry, so later entries of this node are not visited.
			for ( head = node.Head; head != null; head = head.Next )
			{
				if ( head.Key.GetObjectNumber() == 243718515 )
				{
					limit = (PdfArray)head.Value.Resolve();
					break;
				}
				else if ( head.Key.GetObjectNumber() == 3053875 )
				{
					PdfArray sub = (PdfArray)head.Value.Resolve();
					for ( int j = 0; j < sub.Length; j++ )
						this.AddKidNames( (PdfDictionary)sub[j].Resolve(), ref list, foo );
				}
			}

			string key = null;
			int v = 0;
			if ( limit != null )
			{
				// The pairs use the same name/value layout that AddNames reads.
				for ( int i = 1; i < limit.Length; i +=2 )
				{
					key = ((StringObjectBase)limit[i-1]).GetText();
					PdfObject2 value = limit[i].Resolve();
					
					if ( value.PdfObjectType == PdfObjectKind.Array )
					{
						IndirectReference ob = (IndirectReference)((PdfArray)limit[i].Resolve())[0];
						v = foo.IndirectObjects[ob].GetPage().PageIndex + 1;
					}
					else if ( value.PdfObjectType == PdfObjectKind.Dictionary )
					{
						DescendantFontLookup ds = new DescendantFontLookup( (PdfDictionary)limit[i].Resolve() );
						v = ds.GetPageNumber( foo );
					}
					if ( key != null )
						list.Add( key, v );
				}
			}
		}
	}
}
