using System.Collections.Generic;

namespace Units
{
    /// <summary>
    /// Maps non-negative integer keys to structure elements. Keys may leave gaps, and looking up a
    /// key that is absent gives null.
    /// </summary>
    internal class EntryCollection
    {

        protected Dictionary < int, Graphics.BelleTor.StructureElement > entries;

        private int count;

        internal EntryCollection() { entries = new Dictionary < int, Graphics.BelleTor.StructureElement > ( 1 ); }

        /// <param name="capacity"></param>
        internal EntryCollection( int capacity ) { entries = new Dictionary < int, Graphics.BelleTor.StructureElement > ( capacity ); }

        /// <param name="key"></param>
        /// <param name="value"></param>
        internal void Set( int key, Graphics.BelleTor.StructureElement value )
        {
            // Negative keys are dropped without error and do not change Count.
            if ( key < 0 ) return;

            if ( entries.ContainsKey( key ) )
                entries.Remove( key );    // we don't want to throw an exception for duplicate page numbers when loading PDF files to work with existing code.

            entries.Add( key, value );
            // Count is one past the highest key ever set, not the number of entries: setting key 5
            // on an empty collection gives 6. It never shrinks.
            if ( count <= key )
                count = key + 1;
        }

        /// <param name="key"></param>
        internal Graphics.BelleTor.StructureElement this[ int key ]
        {
            get
            {
                if ( entries.ContainsKey( key ) )
                    return entries[ key ];
                return null;
            }
        }

        internal int Count
        {
            get
            {
                return count;
            }
        }


    }
}
