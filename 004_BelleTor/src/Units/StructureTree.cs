using System.Collections.Generic;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using PdfMerging;

namespace Units
{
    /// <summary>
    /// The document's structure tree root (/StructTreeRoot): the structure elements registered while
    /// pages are drawn, and the parent tree that maps each page's or annotation's struct-parent key to
    /// the elements of its marked content. Draw writes the root, then the parent tree, then every
    /// registered element, numbering them in that order.
    /// </summary>
    internal class StructureTree : PdfObjectBase
    {
        private static readonly byte[] StructTreeRootName = System.Text.Encoding.ASCII.GetBytes("StructTreeRoot");
        private static readonly byte[] KidsKey = System.Text.Encoding.ASCII.GetBytes("K");
        private static readonly byte[] ParentTreeKey = System.Text.Encoding.ASCII.GetBytes("ParentTree");
        private static readonly byte[] ParentTreeNextKeyKey = System.Text.Encoding.ASCII.GetBytes("ParentTreeNextKey");
        private static readonly byte[] RoleMapKey = System.Text.Encoding.ASCII.GetBytes("RoleMap");
        private static readonly int ImportedKidsKey = NameObjectBase.ComputeKey("K");

        /// <summary>
        /// The marked content of one struct-parent key: the page or annotation object that carries
        /// the key, and its elements indexed by MCID (an annotation has only index 0).
        /// </summary>
        internal class StructureNode
        {
            private readonly List<StructureElement> structureElementList = new List<StructureElement>();

            internal int ObjectNumber { get; set; } = -1;

            /// <summary>
            /// True for an object (annotation) entry: the parent tree holds one reference instead of
            /// an array.
            /// </summary>
            internal bool IsObjectReferencePresent { get; set; }

            internal List<StructureElement> StructureElementList
            {
                get { return structureElementList; }
            }
        }

        private readonly McidValueList pageMcidValueList = new McidValueList();
        private readonly Dictionary<StructureElement, int> structureElementList = new Dictionary<StructureElement, int>();
        private readonly List<StructureElement> elements = new List<StructureElement>();
        private readonly List<PdfDictionary> importedRoots = new List<PdfDictionary>();
        private int objectNumber = -1;

        internal int ObjectNumber
        {
            get { return objectNumber; }
            set { objectNumber = value; }
        }

        /// <summary>
        /// The root, the parent tree and every registered element, numbered in that order by Draw.
        /// </summary>
        public override int RequiredPdfObjects
        {
            get { return 2 + elements.Count; }
        }

        internal bool IsUserPropertiesPresent { get; set; }

        internal bool HasUserProperties
        {
            get { return IsUserPropertiesPresent; }
            set { IsUserPropertiesPresent = value; }
        }

        internal bool IsPdfA1a { get; set; }

        internal McidValueList PageMcidValueList
        {
            get { return pageMcidValueList; }
        }

        /// <summary>
        /// Every registered element, with its position in drawing order.
        /// </summary>
        internal Dictionary<StructureElement, int> StructureElementList
        {
            get { return structureElementList; }
        }

        /// <summary>
        /// Registers an element and, so that each /P entry can be resolved, the parents above it.
        /// Registering an element twice keeps its first position.
        /// </summary>
        internal void AddElement(StructureElement element)
        {
            while (element != null && !structureElementList.ContainsKey(element))
            {
                structureElementList.Add(element, elements.Count);
                elements.Add(element);
                element = element.Parent;
            }
        }

        internal void AddElementKid(StructureElement element)
        {
            AddElement(element);
        }

        internal void AddElementKid(StructureElement element, ContentWriter writer)
        {
            AddElement(element);
        }

        /// <summary>
        /// Records the page or annotation object that carries struct-parent key structParent.
        /// </summary>
        internal void RecordParentObject(int structParent, int objectNumber, bool isObject)
        {
            StructureNode node = GetNode(structParent);
            node.ObjectNumber = objectNumber;
            node.IsObjectReferencePresent = isObject;
        }

        internal void AddParentTreeEntry(int structParent, int objectNumber)
        {
            RecordParentObject(structParent, objectNumber, false);
        }

        /// <summary>
        /// Binds marked-content id mcid under struct-parent key structParent to element.
        /// </summary>
        internal void BindMarkedContent(int structParent, int mcid, StructureElement element)
        {
            List<StructureElement> list = GetNode(structParent).StructureElementList;
            while (list.Count <= mcid)
            {
                list.Add(null);
            }
            list[mcid] = element;
        }

        /// <summary>
        /// The object number of the page (or annotation) that carries struct-parent key structParent.
        /// </summary>
        internal int GetParentObjectNumber(int structParent)
        {
            StructureNode node = structParent < pageMcidValueList.Length ? pageMcidValueList[structParent] : null;
            return node == null ? -1 : node.ObjectNumber;
        }

        internal StructureElement GetStructureElement(int structParent, int index)
        {
            List<StructureElement> list = pageMcidValueList[structParent].StructureElementList;
            return index < list.Count ? list[index] : null;
        }

        /// <summary>
        /// The K list of an element after Draw has sorted its first count items: those items, in a
        /// new array of exactly that size.
        /// </summary>
        internal static StructureItem[] CopyFirst(StructureItem[] items, int count)
        {
            StructureItem[] sorted = new StructureItem[count];
            System.Array.Copy(items, sorted, count);
            return sorted;
        }

        /// <summary>
        /// Takes over the top-level kids of an appended document's structure tree. Their objects are
        /// copied with the rest of that document; here they are only hung under this root.
        /// </summary>
        internal void Import(PdfDictionary structureTreeRoot, int oldNum, int newNum)
        {
            importedRoots.Add(structureTreeRoot);
        }

        public override void Draw(PdfWriter writer)
        {
            objectNumber = writer.GetObjectNumber();
            int parentTreeNumber = objectNumber + 1;
            for (int i = 0; i < elements.Count; i++)
            {
                elements[i].ObjectNumber = objectNumber + 2 + i;
            }
            writer.WriteBeginObject();
            writer.WriteDictionaryOpen();
            writer.WriteName(TypeKey);
            writer.WriteName(StructTreeRootName);
            writer.WriteName(KidsKey);
            writer.WriteArrayOpen();
            for (int i = 0; i < elements.Count; i++)
            {
                if (elements[i].Parent == null)
                {
                    writer.WriteReferenceShallow(elements[i].ObjectNumber);
                }
            }
            for (int i = 0; i < importedRoots.Count; i++)
            {
                PdfObject2 kids = importedRoots[i].FindValue(ImportedKidsKey);
                if (kids == null)
                {
                    continue;
                }
                PdfArray array = kids.Resolve() as PdfArray;
                if (array == null)
                {
                    kids.WriteTo(writer);
                    continue;
                }
                for (int j = 0; j < array.Length; j++)
                {
                    array[j].WriteTo(writer);
                }
            }
            writer.WriteArrayClose();
            writer.WriteName(ParentTreeKey);
            writer.WriteReferenceShallow(parentTreeNumber);
            writer.WriteName(ParentTreeNextKeyKey);
            writer.WriteNumber(GetNextKey());
            WriteRoleMap(writer);
            writer.WriteDictionaryClose();
            writer.WriteEndObject();
            new ParentTree(this).Draw(writer);
            for (int i = 0; i < elements.Count; i++)
            {
                elements[i].Draw(writer);
            }
        }

        /// <summary>
        /// Maps each custom tag name the elements use (StructureTagElement) to its standard type;
        /// nothing is written when no element has one.
        /// </summary>
        private void WriteRoleMap(PdfWriter writer)
        {
            Dictionary<string, string> roles = new Dictionary<string, string>();
            for (int i = 0; i < elements.Count; i++)
            {
                StructureTagElement tag = elements[i].TagType as StructureTagElement;
                if (tag != null && tag.IsRoleMapped && !roles.ContainsKey(tag.ToString()))
                {
                    roles.Add(tag.ToString(), tag.StandardType.ToString());
                }
            }
            if (roles.Count == 0)
            {
                return;
            }
            writer.WriteName(RoleMapKey);
            writer.WriteDictionaryOpen();
            foreach (KeyValuePair<string, string> role in roles)
            {
                writer.WriteName(role.Key);
                writer.WriteName(role.Value);
            }
            writer.WriteDictionaryClose();
        }

        private int GetNextKey()
        {
            int next = pageMcidValueList.Length;
            while (next > 0 && pageMcidValueList[next - 1] == null)
            {
                next--;
            }
            return next;
        }

        private StructureNode GetNode(int structParent)
        {
            StructureNode node = structParent < pageMcidValueList.Length ? pageMcidValueList[structParent] : null;
            if (node == null)
            {
                node = new StructureNode();
                pageMcidValueList.SetValue(node, structParent);
            }
            return node;
        }
    }
}
