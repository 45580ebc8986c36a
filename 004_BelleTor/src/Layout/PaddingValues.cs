/*
 * Holds the four padding lengths of a box, each zero until LoadPropertyLengths fills them from
 * hashed style entries.
 */
using App.Html.Styling;
using Units;

namespace Layout
{
    internal class PaddingValues
    {
        private Length2 top = Length2.Zero;
        private Length2 right = Length2.Zero;
        private Length2 bottom = Length2.Zero;
        private Length2 left = Length2.Zero;
        /// <summary>
        /// Each entry's HashName is matched against four fixed hash codes, one per side. Unmatched
        /// entries are ignored, a null array leaves every side unchanged, and when a side appears
        /// twice the later entry wins.
        /// </summary>
        internal void LoadPropertyLengths(HashedStyleEntry<LengthValue>[] entries)
        {
            if (entries != null)
            {
                for (int index = 0; index < entries.Length; index++)
                {
                    switch (entries[index].HashName)
                    {
                        case 136794:
                            this.top = entries[index].PropertyValue.Length;
                            break;
                        case 448574430:
                            this.right = entries[index].PropertyValue.Length;
                            break;
                        case 426354259:
                            this.bottom = entries[index].PropertyValue.Length;
                            break;
                        case 7021096:
                            this.left = entries[index].PropertyValue.Length;
                            break;
                    }
                }
            }
        }
        internal Length2 Top
        {
            get { return this.top; }
        }
        internal Length2 Right
        {
            get { return this.right; }
        }
        internal Length2 Bottom
        {
            get { return this.bottom; }
        }
        internal Length2 Left
        {
            get { return this.left; }
        }
    }
}
