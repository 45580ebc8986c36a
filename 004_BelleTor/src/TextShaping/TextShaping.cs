using System;
using io = System.IO;

namespace TextShaping
{
    /// <summary>
    /// Identity and ordering use only the tag, so two entries with different flags, limits or
    /// stages compare equal and sort together.
    /// </summary>
    internal class CharacterEntry : IEquatable<CharacterEntry>, IComparable<CharacterEntry>
    {
        int tag;
        int maxValue;    //max value 
        int defaultValue;       //default value
        /// <summary>
        /// Always a two-slot array created with the entry; callers write into it through Stage,
        /// since there is no setter.
        /// </summary>
        int[] stage = new int[2];    

        FeatureFlags flags;
           
        #region get set 
        //
        // Summary:
        //     Tag (get and set)
        internal int Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }
        //
        // Summary:
        //     Maximum value (get and set) 
        internal int Max_value
        {
            get
            {
                return maxValue;
            }
            set
            {
                maxValue = value;
            }
        }
        //
        // Summary:
        //     Flags (get and set) 
        internal FeatureFlags Flags
        {
            get
            {
                return flags;
            }
            set
            {
                flags = value;
            }
        }
        //
        // Summary:
        //     Default value (get and set) 
        internal int Default_value
        {
            get
            {
                return defaultValue;
            }
            set
            {
                defaultValue = value;
            }
        }
        //
        // Summary:
        //     The stage index array (read only) 
        internal int[] Stage
        {
            get
            {
                return stage;
            }
        }
        #endregion

        //member function
        #region IComparable<CharacterEntry> member
        //
        // Summary:
        //     Compare Tag (function)
        public int CompareTo(CharacterEntry a)
        {
            // A null argument sorts before any entry, so nulls go first in an ascending sort.
            if (a == null) return 1;
            else return this.Tag.CompareTo(a.Tag);
        }
        #endregion

        #region IEquatable<CharacterEntry> member
        //
        // Summary:
        //     Compare Tag (function)
        public bool Equals(CharacterEntry a)
        {
            // GetHashCode is not overridden, so tag equality here does not carry over to hashed
            // collections or to object.Equals.
            if (a == null) return false;
            return this.Tag.Equals(a.Tag);
        }
        #endregion
    }

    /// <summary>
    /// Plain tag and flags pair with no comparison or equality of its own, so two pairs with the
    /// same tag are still different objects.
    /// </summary>
    internal class TagFlagPair
    {
        int tag;
        FeatureFlags flags;
        //
        // Summary:
        //     Tag (get and set) 
        internal int Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }
        //
        // Summary:
        //     Flags (get and set) 
        internal FeatureFlags Flags
        {
            get
            {
                return flags;
            }
            set
            {
                flags = value;
            }
        }
        //
        // Summary:
        //     Sets the tag and the flags (constructor) 
        internal TagFlagPair(int a, FeatureFlags b)
        {
            Tag = a;
            Flags = b;
        }
    }

    /// <summary>
    /// Like CharacterEntry, compared and ordered only by tag; the masks, shift, stages and options
    /// take no part in CompareTo or Equals.
    /// </summary>
    internal class ShapingTable : IEquatable<ShapingTable>, IComparable<ShapingTable>
    {
        //Declaration
        int tag;
        int shift;
        int mask;
        int mask1;
        /// <summary>
        /// Index and Stage are fixed two-slot arrays handed out by reference, so changes made
        /// through the getters are seen by every holder of this table.
        /// </summary>
        int[] index = new int[2];
        int[] stage = new int[2];

        /// <summary>
        /// The three options start true, so a new table has fallback and automatic joiner handling
        /// on until a caller clears them.
        /// </summary>
        bool needsFallback = true;
        bool autoZwnj = true;
        bool autoZwj = true;
        
        //
        // Summary:
        //     Tag value (get and set)
        internal int Tag
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }
        //
        // Summary:
        //     Index array (read-only) 
        internal int[] Index
        {
            get
            {
                return index;
            }
        }
        //
        // Summary:
        //     Stage array (read-only) 
        internal int[] Stage
        {
            get
            {
                return stage;
            }
        }
        //
        // Summary:
        //     Shift (get and set) 
        internal int Shift
        {
            get
            {
                return shift;
            }
            set
            {
                shift = value;
            }
        }
        //
        // Summary:
        //     Mask (get and set) 
        internal int Mask
        {
            get
            {
                return mask;
            }
            set
            {
                mask = value;
            }
        }
        //
        // Summary:
        //     Second mask (get and set) 
        internal int Mask_1_
        {
            get
            {
                return mask1;
            }
            set
            {
                mask1 = value;
            }
        }
        //
        // Summary:
        //     Needs fallback (get and set) 
        internal bool Needs_fallback
        {
            get
            {
                return needsFallback;
            }
            set
            {
                needsFallback = value;
            }
        }
        //
        // Summary:
        //     Automatic zero-width non-joiner (get and set) 
        internal bool Auto_zwnj
        {
            get
            {
                return autoZwnj;
            }
            set
            {
                autoZwnj = value;
            }
        }
        //
        // Summary:
        //     Automatic zero-width joiner (get and set) 
        internal bool Auto_zwj
        {
            get
            {
                return autoZwj;
            }
            set
            {
                autoZwj = value;
            }
        }

        //member function
        #region IComparable<ShapingTable> member
        //
        // Summary:
        //     Compare Tag (function)
        public int CompareTo(ShapingTable a)
        {
            // Same null rule as CharacterEntry: a null argument counts as smaller than any table.
            if (a == null) return 1;
            else return this.Tag.CompareTo(a.Tag);
        }
        #endregion

        #region IEquatable<ShapingTable> member
        //
        // Summary:
        //     Compare Tag (function)
        public bool Equals(ShapingTable a)
        {
            if (a == null) return false;
            return this.Tag.Equals(a.Tag);
        }
        #endregion
    }
}
