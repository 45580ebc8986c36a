/*
 * Holds one named XObject's content bytes together with a hashtable of child XObjects and a flag
 * saying whether it has children; the flag is set through HasChild on its own and is not derived
 * from the table's contents.
 */
namespace ImageCodecs
{
	using System.Collections;


	/// <summary>
	/// Holds a named XObject's content and its child XObjects.
	/// </summary>
	internal class XObjectEntry
	{
		
		private string name  = "";
		private byte[] content  = null;
		private bool hasChild = false;
		/// <summary>
		/// Created empty, so ChildXObjectsTable returns a usable table to which callers add
		/// children directly.
		/// </summary>
		private Hashtable childXObjects = new Hashtable();

		internal XObjectEntry(string name, byte[] content)
		{
			this.name = name;
			this.content = content;
		}

        internal byte[] Content
        {
            get
            {
                return content;
            }
        }

        internal string Name
        {
            get
            {
                return name;
            }
        }

        internal bool HasChild
        {
            get
            {
                return hasChild;
            }
            set
            {
                hasChild = value;
            }
        }

        internal Hashtable ChildXObjectsTable
        {
            get
            {
                return childXObjects;
            }
        }
	}
}
