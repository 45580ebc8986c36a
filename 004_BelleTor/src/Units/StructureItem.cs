/*
 * Models the entries of a structure element's kids list and a small growable list that holds them.
 * StructureItem supplies defaults that its subclasses override. Marked-content ids, XObject
 * references and child-element references each write themselves through WriteTo, looking up page
 * and target objects in the document's StructureTreeRoot. McidReference and XObjectReference write
 * less when the item sits on the page being written. Items sort by user order only. LaunchAction
 * writes a launch action as its own object, and BoundingBox forwards a Dimensions2's edges to
 * BoxBase.
 */
using System;
using Core.BelleTor.IO;
using Graphics.BelleTor;

namespace Units
{
    /// <summary>
    /// The base defaults are a content item, not an object reference, page -1, not included, no
    /// stream object and no page reference. The setters of Page, ToInclude and StmObjectPresent
    /// discard the value, and WriteTo throws, so only subclasses that override it can be written.
    /// </summary>
    class StructureItem : IComparable<StructureItem>
    {
        #region Fields

        private int userOrder;
        private int drawOrder;
        /// <summary>
        /// Stays -1 until assigned, either directly or by StructureElementReference copying it from
        /// an ImageCodecs.StructureElement.
        /// </summary>
        private int elementDrawOrder = -1;

        #endregion
        #region Constructors

        internal StructureItem(int userOrder,int drawOrder)
        {
            this.userOrder = userOrder;
            this.drawOrder = drawOrder;
        }
        #endregion

        #region Properties

        internal int UserOrder
        {
            get
            {
                return userOrder;
            }
        }

        internal int DrawOrder
        {
            get
            {
                return drawOrder;
            }
        }

        internal virtual bool IsContentItem
        {
            get
            {
                return true;
        }
        }

        internal virtual bool IsObjectReference
        {
            get
            {
                return false;
        }
        }

        internal virtual int Page
        {
            set
            {
        }

            get
            {
                return -1;
            }

        }

        internal virtual bool ToInclude
        {
            set
            {
        }

            get
            {
                return false;
            }

        }

        internal virtual bool StmObjectPresent
        {
            set
            {
        }

            get
            {
                return false;
            }

        }

        internal virtual PdfMerging.IndirectReference PageReference
        {
            get
            {
                return null;
            }
        }

        internal int ElementDrawOrder
        {
            get
            {
                return elementDrawOrder;
            }
            set
            {
                elementDrawOrder=value;
            }
        }

        #endregion

        #region Methods

        internal virtual void WriteTo(PdfWriter writer,int currentPage)
        {
            throw new ColorException("Method not implemented");
        }

        /// <summary>
        /// Compares by userOrder alone, ignoring drawOrder, so items with equal user orders compare
        /// as 0; user orders 2 against 5 give -1, and 5 against 2 give 1.
        /// </summary>
        public int CompareTo(StructureItem other)
        {
            if (userOrder <= other.userOrder)
            {
                if (userOrder >= other.userOrder)
                {
                    return 0;
                }
                return -1;
        }
            return 1;
        }

        #endregion
    }

    /// <summary>
    /// Array-backed list whose capacity grows by doubling and shrinks by one on each removal; Count
    /// tracks filled slots, which may be fewer than the array length.
    /// </summary>
    class StructureItemList
    {
        #region Fields

        private StructureItem[] items;
        private int count;

        #endregion

        #region Constructors

        internal StructureItemList()
        {
            // With the default capacity of 1, the second Add doubles it to 2 and the third to 4.
            items = new StructureItem[1];
        }

        internal StructureItemList(int capacity)
        {
            items = new StructureItem[capacity];
        }

        #endregion

        #region Methods

        internal void Add(StructureItem item)
        {
            if (count == items.Length)
            {
                // An array of length 0, from the capacity constructor, cannot be doubled, so it
                // jumps to 2.
                if (items.Length != 0)
                {
                    StructureItem[] b = new StructureItem[items.Length*2];
                    items.CopyTo(b,0);
                    items=b;
            }
                else
                {
                    items=new StructureItem[2];
            }
        }
            items[count++]=item;
        }

        internal void Remove(StructureItem item)
        {
            // Finds the first item for which Equals holds (reference equality for the classes
            // shown, which do not override it) and removes only that one.
            for (int i = 0;i<count;i++)
            {
                if (items[i].Equals(item))
                {
                    items[i]=null;
                   // The new array is one shorter than the old capacity, not than Count: with
                   // capacity 4 and 3 items, removing index 1 gives a length-3 array holding items
                   // 0 and 2, and Count becomes 2.
                   StructureItem[] trimmed=new StructureItem[items.Length-1];
                    Array.Copy(items,trimmed,i);
                    // Skips the tail copy when the removed slot was the last one of a full array,
                    // where nothing follows it.
                    if (i+1<=trimmed.Length)
                    {
                        Array.Copy(items,i+1,trimmed,i,count-(i+1));
                }
                    items=trimmed;
                    count--;
                return;
            }
        }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Exposes the backing array itself, including unused null slots past Count; assigning it
        /// replaces the array but leaves Count unchanged, so the caller must keep the two
        /// consistent.
        /// </summary>
        internal StructureItem[] KList
        {
            get
            {
                return items;
            }
            set
            {
                items=value;
            }
        }

        /// <summary>
        /// Only checks against the array length, so indexes from Count up to the capacity return
        /// null instead of failing.
        /// </summary>
        internal StructureItem this[int index]
        {
            get
            {
                return items[index];
            }
        }

        internal int Count
        {
            get
            {
                return count;
            }
        }

        #endregion
    }

    /// <summary>
    /// Refers to an XObject's structure entry; unlike the base class, it stores its page and
    /// inclusion flag.
    /// </summary>
    class XObjectReference : StructureItem
    {
        #region Fields

        private PdfObjectBase xObjectStructParent;
        private bool toInclude;
        private int page = -1;

        #endregion
        #region Constructors

        internal XObjectReference(int userOrder, int drawOrder)
            : base(userOrder, drawOrder)
        {
        }

        internal XObjectReference(int userOrder,int drawOrder,PdfObjectBase structParent,int page)
            : base(userOrder,drawOrder)
        {
            xObjectStructParent = structParent;
            this.page = page;
        }
        #endregion

        #region Properties

        internal PdfObjectBase XObjectStructParent
        {
            get
            {
                return xObjectStructParent;
        }
            set
            {
                xObjectStructParent=value;
            }
        }

        internal override int Page
        {
            get
            {
                return page;
            }
            set
            {
                page=value;
            }
        }

        internal override bool ToInclude
        {
            get
            {
                return toInclude;
            }
            set
            {
                toInclude=value;
            }
        }

        internal override bool IsObjectReference
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Writes a dictionary whose type entry is objrName. It then writes ObjName followed by a
        /// reference to the object found in PageMcidValueList at the struct parent's StructParent
        /// index, when that entry exists. The page entry is added only when the item lies on a page
        /// other than currentPage.
        /// </summary>
        internal override void WriteTo(PdfWriter writer,int currentPage)
        {
            writer.WriteDictionaryOpen();
            writer.WriteName(typeName);
            writer.WriteName(objrName);
            writer.WriteName(ObjName);
            if (writer.Document.StructureTreeRoot.PageMcidValueList[xObjectStructParent.StructParent]!=null)
            {
                writer.WriteReferenceShallow(writer.Document.StructureTreeRoot.PageMcidValueList[xObjectStructParent.StructParent].ObjectNumber);
            }
            if (page!=currentPage)
            {
                writer.WriteName(pageName);
                writer.WriteReferenceShallow(writer.Document.StructureTreeRoot.PageMcidValueList[page].ObjectNumber);
            }
            writer.WriteDictionaryClose();
        }

        /// <summary>
        /// Returns false for every page in this class.
        /// </summary>
        internal virtual bool MatchesPage(int page)
        {
            return false;
        }

        #endregion

        #region Fields

        private static byte[] typeName = new byte[] { 84, 121, 112, 101 };
        private static byte[] objrName = new byte[] { 79, 66, 74, 82 };
        internal static byte[] ObjName = new byte[] { 79, 98, 106 };
        private static byte[] pageName = new byte[] { 80, 103 };

        #endregion
    }

    /// <summary>
    /// Points to marked content by its id on a given page; ToInclude is always true and, since only
    /// the getter is overridden, setting it runs the base class's empty setter.
    /// </summary>
    class McidReference : StructureItem
    {
        #region Fields

        private static byte[] typeName = new byte[] { 84, 121, 112, 101 };
        private static byte[] mcrName = new byte[] { 77, 67, 82 };
        private static byte[] pageName = new byte[] { 80, 103 };
        private static byte[] mcidName = new byte[] { 77, 67, 73, 68 };
        private int mcid;
        private int page = -1;

        #endregion

        #region Constructors

        internal McidReference(int mcid,int page,int userOrder,int drawOrder) : base(userOrder,drawOrder)
        {
            this.mcid = mcid;
            this.page = page;
        }
        #endregion

        #region Properties

        internal int Mcid
        {
            get
            {
                return mcid;
            }
            set
            {
                mcid=value;
            }
        }

        internal override int Page
        {
            get
            {
                return page;
            }
            set
            {
                page=value;
            }
        }

        internal override bool ToInclude
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// On the current page only the bare mcid number is written; otherwise a dictionary carries
        /// the type, a reference to the page found through PageMcidValueList, and the mcid. With
        /// mcid 5 on page 2, current page 2 writes 5, while current page 3 writes the dictionary.
        /// </summary>
        internal override void WriteTo(PdfWriter writer,int currentPage)
        {
            if (!(page==currentPage))
            {
                writer.WriteDictionaryOpen();
                writer.WriteName(typeName);
                writer.WriteName(mcrName);
                writer.WriteName(pageName);
                writer.WriteReferenceShallow(writer.Document.StructureTreeRoot.PageMcidValueList[page].ObjectNumber);
                writer.WriteName(mcidName);
                writer.WriteNumber(mcid);
                writer.WriteDictionaryClose();
            return;
        }
            writer.WriteNumber(mcid);
        }

        #endregion
    }

    /// <summary>
    /// Points to a child structure element; it is not a content item, and it takes its
    /// ElementDrawOrder from the element when that element is an ImageCodecs.StructureElement.
    /// </summary>
    class StructureElementReference : StructureItem
    {
        #region Fields

        private Graphics.BelleTor.StructureElement structureElement;

        #endregion
        #region Constructors

        internal StructureElementReference(int userOrder,int drawOrder,Graphics.BelleTor.StructureElement element) : base(userOrder,drawOrder)
        {
            structureElement = element;
            if (element is ImageCodecs.StructureElement)
            {
                this.ElementDrawOrder = ((ImageCodecs.StructureElement) element).ElementDrawOrder;
            }
        }
        #endregion

        #region Properties

        internal Graphics.BelleTor.StructureElement StructureElement
        {
            get
            {
                return structureElement;
            }
        }

        internal override bool IsContentItem
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region Methods

        internal override void WriteTo(PdfWriter writer, int currentPage)
        {
            int num = 0;
            // An element not registered in the root's StructureElementList leaves num at 0, so a
            // reference to object number 0 is written.
            if (writer.Document.StructureTreeRoot.StructureElementList.ContainsKey(structureElement))
            {
                num=structureElement.ObjectNumber;
        }
            writer.WriteReferenceShallow(num);
        }

        #endregion
    }

    /// <summary>
    /// Builds from a LaunchFileReference's path, mode and next action, and draws as its own object.
    /// </summary>
    class LaunchAction : PdfObjectBase
    {
        #region Fields

        internal static byte[] NextName = new byte[] { 78, 101, 120, 116 };
        private static byte[] newWindowName = new byte[] { 78, 101, 119, 87, 105, 110, 100, 111, 119 };
        private static byte[] launchName = new byte[] { 76, 97, 117, 110, 99, 104 };
        private string filePath;
        private PdfObject nextAction;
        private WindowOpenMode launchMode = WindowOpenMode.UserPreference;

        #endregion
        #region Constructors

        internal LaunchAction(LaunchFileReference fileReference)
        {
            filePath = fileReference.FilePath;
            launchMode = fileReference.LanunchMode;
            nextAction = fileReference.NextAction;
        }
        #endregion

        #region Methods

        public override void Draw(PdfWriter writer)
        {
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            if (filePath != null)
            {
                writer.WriteName((byte) 70);
                writer.WriteReferenceUnique(new FileSpecification(filePath));
            }
            writer.WriteName((byte) 83);
            writer.WriteName(launchName);
            // The new-window entry is left out for UserPreference; NewWindow writes true and
            // ExistingWindow writes false.
            if (launchMode != WindowOpenMode.UserPreference)
            {
                writer.WriteName(newWindowName);
            }
            if (launchMode == WindowOpenMode.NewWindow)
            {
                writer.WriteBoolean(true);
            }
            else if (launchMode == WindowOpenMode.ExistingWindow)
            {
                writer.WriteBoolean(false);
            }
            // The chained action is drawn nested inside this dictionary, before it closes.
            if (nextAction != null)
            {
                writer.WriteName(NextName);
                nextAction.Draw(writer);
            }
            writer.WriteDictionaryClose();
            writer.WriteEndObject();
        }
        #endregion
    }

    /// <summary>
    /// Passes the dimensions' edges to BoxBase in the order Left, Top, Right, Bottom.
    /// </summary>
    class BoundingBox : BoxBase
    {
        #region Constructors

        internal BoundingBox(Dimensions2 dimensions)
            : base(dimensions.Left, dimensions.Top, dimensions.Right, dimensions.Bottom)
        {
        }
        #endregion
    }
}
