/*
 * Builds one node of a PDF structure tree and later serializes it as a dictionary object. During
 * content writing, a BeginMarkedContent overload first claims a marked-content id, either from the
 * writer's running counter or from the page's own counter. It then records a kid reference,
 * registers the element with the tree root and binds the id to it, and finally opens the tagged
 * sequence in the content stream. The Apply* methods fill the element's attribute lists with
 * measured defaults. Draw then sorts the recorded kids and writes the tag, the parent and page
 * references, the classes, the attributes, the kids and the optional text entries.
 */
using System;
using System.Collections.Specialized;
using App.Html.Styling;
using App.Tables;
using Core.BelleTor.IO;
using BelleTor.PageElements;

namespace Graphics.BelleTor
{
	/// <summary>
	/// Holds a node's tag, its optional text entries, its attribute and class lists, and the kid
	/// references gathered while content is written; the base class supplies the overridden members
	/// TagType, BeginMarkedContent, Draw and Clone.
	/// </summary>
	internal class StructureElement : PdfDocumentHelper
	{
		/// <summary>
		/// Byte sequences handed to WriteName as dictionary keys or values; the one-byte fields are
		/// keys passed as a single byte.
		/// </summary>
		private static byte[] StructElemName = new byte[10] { 83, 116, 114, 117, 99, 116, 69, 108, 101, 109 };
		private static byte TagKey = 83;
		/// <summary>
		/// IdKey, ParentKey, PageKey and KidsKey are internal, unlike the other keys, so code
		/// outside this class can use the same keys.
		/// </summary>
		internal static byte[] IdKey = new byte[2] { 73, 68 };
		internal static byte ParentKey = 80;
		internal static byte[] PageKey = new byte[2] { 80, 103 };
		private static byte ClassKey = 67;
		private static byte AttributeKey = 65;
		internal static byte KidsKey = 75;
		private static byte[] LanguageKey = new byte[4] { 76, 97, 110, 103 };
		private static byte[] AlternateTextKey = new byte[3] { 65, 108, 116 };
		private static byte ExpansionKey = 69;
		private static byte TitleKey = 84;
		private static byte[] ActualTextKey = new byte[10] { 65, 99, 116, 117, 97, 108, 84, 101, 120, 116 };
		/// <summary>
		/// Used only by WriteStructParent, which writes it into whatever dictionary the PdfWriter
		/// currently has open.
		/// </summary>
		private static byte[] StructParentKey = new byte[12]
		{
			83, 116, 114, 117, 99, 116, 80, 97, 114, 101,
			110, 116
		};
		/// <summary>
		/// When null, Draw points the parent reference at the tree root's object number instead.
		/// </summary>
		private StructureElement parent;
		/// <summary>
		/// When null, Draw writes no tag entry.
		/// </summary>
		private StructureTagType tagType;
		private string title;
		private string identifier;
		private string language;
		private string alternateText;
		private string abbreviation;
		private string actualText;
		private ClassList classes;
		private AttributeList attributeLists;
		/// <summary>
		/// Kid references (marked-content ids or object references) in recording order; Draw sorts
		/// them before writing.
		/// </summary>
		private Units.StructureItemList kEntryList;
		private int order;
		/// <summary>
		/// When true, the Apply* methods and the table BeginMarkedContent overloads add or update a
		/// layout attribute with measured defaults.
		/// </summary>
		private bool includeDefaultAttributes;
		/// <summary>
		/// Set to true by every Apply* method and by the table BeginMarkedContent overloads;
		/// nothing in this class resets it to false.
		/// </summary>
		private bool attributeNullValuesSpecified;
		/// <summary>
		/// Passed to CopyWithoutCommon so that shared attribute values are left out of the copies;
		/// Clone gives the copy a new empty dictionary.
		/// </summary>
		private HybridDictionary commonAttributes;
		/// <summary>
		/// A value of -1 means no page is known, and Draw then writes no page reference; each
		/// BeginMarkedContent overload overwrites it with the page's StructParent.
		/// </summary>
		private int pageStructParent = -1;
		private bool addUnderDocumentTag = true;
		/// <summary>
		/// Stays -1 until assigned; when a child's Draw runs, it writes this number as that child's
		/// parent reference.
		/// </summary>
		private int objectNumber = -1;

		public StructureElement Parent
		{
			get
			{
				return parent;
			}
			set
			{
				parent = value;
			}
		}
		public int Order
		{
			get
			{
				return order;
			}
			set
			{
				order = value;
			}
		}
		/// <summary>
		/// Read-only here; SetTagType changes the tag after construction.
		/// </summary>
		public override StructureTagType TagType
		{
			get
			{
				return tagType;
			}
		}
		/// <summary>
		/// Exposes pageStructParent, the key Draw uses to look up the page object number.
		/// </summary>
		internal int Page
		{
			get
			{
				return pageStructParent;
			}
			set
			{
				pageStructParent = value;
			}
		}
		public string Title
		{
			get
			{
				return title;
			}
			set
			{
				title = value;
			}
		}
		public string Identifier
		{
			get
			{
				return identifier;
			}
			set
			{
				identifier = value;
			}
		}
		public string Language
		{
			get
			{
				return language;
			}
			set
			{
				language = value;
			}
		}
		public string AlternateText
		{
			get
			{
				return alternateText;
			}
			set
			{
				alternateText = value;
			}
		}
		public string Abbreviation
		{
			get
			{
				return abbreviation;
			}
			set
			{
				abbreviation = value;
			}
		}
		public string ActualText
		{
			get
			{
				return actualText;
			}
			set
			{
				actualText = value;
			}
		}
		/// <summary>
		/// Creates an empty list on first read, so merely reading this property makes the list
		/// non-null; GetClasses returns the raw field, which may be null.
		/// </summary>
		public ClassList Classes
		{
			get
			{
				if (classes == null)
				{
					classes = new ClassList(1);
				}
				return classes;
			}
		}
		public bool IncludeDefaultAttributes
		{
			get
			{
				return includeDefaultAttributes;
			}
			set
			{
				includeDefaultAttributes = value;
			}
		}
		/// <summary>
		/// Same lazy creation as Classes. The Apply* methods read the field first so that they do
		/// not create a list just to count it.
		/// </summary>
		public AttributeList AttributeLists
		{
			get
			{
				if (attributeLists == null)
				{
					attributeLists = new AttributeList(1);
				}
				return attributeLists;
			}
		}

		internal bool AddUnderDocumentTag
		{
			get
			{
				return addUnderDocumentTag;
			}
			set
			{
				addUnderDocumentTag = value;
			}
		}

		/// <summary>
		/// The base version reports zero and ignores writes; subclasses may override it.
		/// </summary>
		internal virtual int KEntryObjValueCount
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		internal int ObjectNumber
		{
			get
			{
				return objectNumber;
			}
			set
			{
				objectNumber = value;
			}
		}

		/// <summary>
		/// Created lazily with capacity 3; the BeginMarkedContent overloads append through this
		/// getter.
		/// </summary>
		internal Units.StructureItemList KEntryList
		{
			get
			{
				if (kEntryList == null)
				{
					kEntryList = new Units.StructureItemList(3);
				}
				return kEntryList;
			}
			set
			{
				kEntryList = value;
			}
		}

		/// <summary>
		/// Created lazily with capacity 1; the copy helpers read the raw field, so they may pass
		/// null.
		/// </summary>
		internal HybridDictionary CommonAttributes
		{
			get
			{
				if (commonAttributes == null)
				{
					commonAttributes = new HybridDictionary(1);
				}
				return commonAttributes;
			}
			set
			{
				commonAttributes = value;
			}
		}

		/// <summary>
		/// Leaves the tag null, so Draw skips the tag entry until SetTagType is called.
		/// </summary>
		internal StructureElement()
		{
		}

		public StructureElement(StructureTagType tag)
		{
			tagType = tag;
		}

		public StructureElement(StructureTagType tag, bool includeDefaultAttributes)
		{
			tagType = tag;
			this.includeDefaultAttributes = includeDefaultAttributes;
		}

		/// <summary>
		/// Presets the page key; the BeginMarkedContent overloads overwrite it with the current
		/// page's StructParent.
		/// </summary>
		internal StructureElement(StructureTagType tag, int pageStructParentValue)
		{
			tagType = tag;
			pageStructParent = pageStructParentValue;
		}

		internal void SetTagType(StructureTagType tag)
		{
			tagType = tag;
		}

		internal ClassList GetClasses()
		{
			return classes;
		}

		internal AttributeList GetAttributeLists()
		{
			return attributeLists;
		}

		internal void SetClasses(ClassList value)
		{
			classes = value;
		}

		internal void SetAttributeLists(AttributeList value)
		{
			attributeLists = value;
		}

		/// <summary>
		/// Returns the identifier, which is null unless one was set.
		/// </summary>
		public override string ToString()
		{
			return identifier;
		}

		/// <summary>
		/// Claims a marked-content id, records it as a kid, registers and binds this element,
		/// applies measured attributes when an element is given, and then opens the tagged content
		/// in the stream.
		/// </summary>
		internal override void BeginMarkedContent(ContentWriter writer, PageElement element)
		{
			// Adopts the enclosing container as parent only when a page element is supplied; with
			// a null element the existing parent is kept.
			if (writer.ContainerTag != null && element != null)
			{
				Parent = writer.ContainerTag;
			}
			pageStructParent = writer.Page.StructParent;
			// With no page object, or inside a container, the writer's own counter advances.
			// Otherwise the page counter drives it: if the page's MCIDValue is 4, the writer id
			// becomes 5 and the page value becomes 5, which keeps the two in step.
			if (writer.Page.PdfPage == null || writer.ContainerTag != null)
			{
				writer.McidPageElement++;
			}
			else
			{
				writer.McidPageElement = writer.Page.PdfPage.MCIDValue + 1;
				writer.Page.PdfPage.MCIDValue++;
			}
			// A null element records tag order 0. The draw order taken from the DocumentWriter
			// gives Draw a second value to sort by.
			KEntryList.Add(new Units.McidReference(writer.McidPageElement, writer.Page.StructParent, (element == null) ? 0 : element.TagOrder, writer.DocumentWriter.DrawOrder));
			writer.Document.StructureTreeRoot.AddElementKid(this);
			// Binding links the pair of page StructParent and id back to this element, so the tree
			// root can resolve which element owns the id.
			writer.Document.StructureTreeRoot.BindMarkedContent(writer.Page.StructParent, writer.McidPageElement, this);
			if (element != null)
			{
				ApplyAttributes(writer, element, writer.Document.StructureTreeRoot);
			}
			// These three writes must follow the id allocation, because the id written into the
			// stream has to match the one recorded as a kid.
			writer.BeginTaggedContent(tagType);
			writer.WriteMarkedContentId(writer.McidPageElement);
			writer.EndTaggedContentProperties();
		}

		/// <summary>
		/// Differs from the element overload in three ways: it never sets Parent, it always records
		/// tag order 0, and it passes the writer to AddElementKid.
		/// </summary>
		internal void BeginMarkedContent(ContentWriter writer)
		{
			pageStructParent = writer.Page.StructParent;
			if (writer.Page.PdfPage == null || writer.ContainerTag != null)
			{
				writer.McidPageElement++;
			}
			else
			{
				writer.McidPageElement = writer.Page.PdfPage.MCIDValue + 1;
				writer.Page.PdfPage.MCIDValue++;
			}
			KEntryList.Add(new Units.McidReference(writer.McidPageElement, writer.Page.StructParent, 0, writer.DocumentWriter.DrawOrder));
			writer.Document.StructureTreeRoot.AddElementKid(this, writer);
			writer.Document.StructureTreeRoot.BindMarkedContent(writer.Page.StructParent, writer.McidPageElement, this);
			writer.BeginTaggedContent(tagType);
			writer.WriteMarkedContentId(writer.McidPageElement);
			writer.EndTaggedContentProperties();
		}

		/// <summary>
		/// Handles the cell of a table laid out with a TableCursor. The id is allocated before
		/// pageStructParent is set, and the attribute pass matches ApplyAttributesWriterFlag with
		/// the option always true.
		/// </summary>
		internal void BeginMarkedContent(TableCursor cursor, TableCell cell)
		{
			ContentWriter writer = cursor.Writer;
			if (writer.Page.PdfPage == null || writer.ContainerTag != null)
			{
				writer.McidPageElement++;
			}
			else
			{
				writer.McidPageElement = writer.Page.PdfPage.MCIDValue + 1;
				writer.Page.PdfPage.MCIDValue++;
			}
			pageStructParent = writer.Page.StructParent;
			KEntryList.Add(new Units.McidReference(writer.McidPageElement, writer.Page.StructParent, 0, writer.DocumentWriter.DrawOrder));
			writer.Document.StructureTreeRoot.AddElementKid(this);
			writer.Document.StructureTreeRoot.BindMarkedContent(writer.Page.StructParent, writer.McidPageElement, this);
			attributeNullValuesSpecified = true;
			// The count is taken before any default attribute is appended, so the fill loop below
			// visits only the lists that existed on entry.
			int num = ((attributeLists == null) ? 0 : AttributeLists.Count);
			if (includeDefaultAttributes)
			{
				// The first list is reused unless there is none or it is owned by UserProperties;
				// in either of those cases a new Layout attribute is appended after the existing
				// lists.
				if (num == 0 || AttributeLists[0].Owner == AttributeOwner.UserProperties)
				{
					Attribute obj = new Attribute(AttributeOwner.Layout);
					obj.SetCellDefaults(cursor, cell, true);
					AttributeLists.Add(obj);
				}
				else
				{
                    AttributeLists[0].SetCellDefaults(cursor, cell, true);
				}
			}
			// A list owned by UserProperties is not filled, but it flags the tree root as having
			// user properties; any other list that reports null values is filled from the cell.
			for (int i = 0; i < num; i++)
			{
				if (AttributeLists[i].Owner == AttributeOwner.UserProperties)
				{
					writer.Document.StructureTreeRoot.IsUserPropertiesPresent = true;
					continue;
				}
				Attribute attribute = AttributeLists[i];
				if (attribute.IsNullValuePresent)
				{
					attribute.FillCellDefaults(cell, cursor, true);
				}
			}
			// Attribute objects inside each class get the same treatment: user-property owners
			// flag the root, and the others with null values are filled.
			if (classes != null && classes.Count > 0)
			{
				for (int j = 0; j < classes.Count; j++)
				{
					AttributeList attributeObjects = classes[j].AttributeObjects;
					for (int k = 0; k < attributeObjects.Count; k++)
					{
						if (attributeObjects[k].Owner == AttributeOwner.UserProperties)
						{
							writer.Document.StructureTreeRoot.IsUserPropertiesPresent = true;
							continue;
						}
						Attribute attribute = attributeObjects[k];
						if (attribute.IsNullValuePresent)
						{
							attribute.FillCellDefaults(cell, cursor, true);
						}
					}
				}
			}
			writer.BeginTaggedContent(tagType);
			writer.WriteMarkedContentId(writer.McidPageElement);
			writer.EndTaggedContentProperties();
		}

		/// <summary>
		/// Records an object reference for an annotation instead of claiming a marked-content id,
		/// and writes nothing to the content stream. The element must be non-null, because its
		/// TagOrder is read.
		/// </summary>
		internal override void BeginMarkedContent(ContentWriter writer, PageElement element, PdfObjectBase annotation)
		{
			if (writer.ContainerTag != null)
			{
				Parent = writer.ContainerTag;
			}
			pageStructParent = writer.Page.StructParent;
			KEntryList.Add(new Units.XObjectReference(element.TagOrder, writer.DocumentWriter.DrawOrder, annotation, writer.Page.StructParent));
			writer.Document.StructureTreeRoot.AddElementKid(this);
			ApplyAttributes(writer, element, writer.Document.StructureTreeRoot);
		}

		/// <summary>
		/// Writes the StructParent key and its number into the dictionary currently open, records
		/// the writer's current object number as the parent object for that key, and binds id 0 to
		/// this element.
		/// </summary>
		internal void WriteStructParent(PdfWriter writer, int structParent)
		{
			writer.WriteName(StructParentKey);
			writer.WriteNumber(structParent);
			writer.Document.StructureTreeRoot.RecordParentObject(structParent, writer.GetObjectNumber(), isObject: true);
			writer.Document.StructureTreeRoot.BindMarkedContent(structParent, 0, this);
		}

		/// <summary>
		/// Handles a list item. Attributes here are filled from the item's layout and position
		/// rather than from a page element, with load and xfa both passed as false.
		/// </summary>
		internal override void BeginMarkedContent(ContentWriter writer, ListItemLayout layout, float x, float y)
		{
			if (writer.Page.PdfPage == null || writer.ContainerTag != null)
			{
				writer.McidPageElement++;
			}
			else
			{
				writer.McidPageElement = writer.Page.PdfPage.MCIDValue + 1;
				writer.Page.PdfPage.MCIDValue++;
			}
			pageStructParent = writer.Page.StructParent;
			KEntryList.Add(new Units.McidReference(writer.McidPageElement, writer.Page.StructParent, layout.TagOrder, writer.DocumentWriter.DrawOrder));
			writer.Document.StructureTreeRoot.AddElementKid(this);
			writer.Document.StructureTreeRoot.BindMarkedContent(writer.Page.StructParent, writer.McidPageElement, this);
			if (layout != null)
			{
				ApplyAttributesBounds(writer, layout, x, y, writer.Document.StructureTreeRoot, load: false, xfa: false);
			}
			writer.BeginTaggedContent(tagType);
			writer.WriteMarkedContentId(writer.McidPageElement);
			writer.EndTaggedContentProperties();
		}

		/// <summary>
		/// Same as the annotation overload above, but it takes the tag order directly, applies no
		/// attributes, and passes the writer to AddElementKid.
		/// </summary>
		internal void BeginMarkedContent(ContentWriter writer, int tagOrder, PdfObjectBase annotation)
		{
			if (writer.ContainerTag != null)
			{
				Parent = writer.ContainerTag;
			}
			pageStructParent = writer.Page.StructParent;
			KEntryList.Add(new Units.XObjectReference(tagOrder, writer.DocumentWriter.DrawOrder, annotation, writer.Page.StructParent));
			writer.Document.StructureTreeRoot.AddElementKid(this, writer);
		}

		/// <summary>
		/// Fills block attributes for a list item. The first non-user-property list, or a new
		/// Layout attribute, gets the block defaults, and then every existing list and class
		/// attribute object that has null values gets the item's bounds.
		/// </summary>
		internal void ApplyAttributesBounds(ContentWriter writer, ListItemLayout layout, float x, float y, Units.StructureTree root, bool load, bool xfa)
		{
			attributeNullValuesSpecified = true;
			int num = ((attributeLists == null) ? 0 : AttributeLists.Count);
			if (includeDefaultAttributes)
			{
				if (num == 0 || AttributeLists[0].Owner == AttributeOwner.UserProperties)
				{
					Attribute obj = new Attribute(AttributeOwner.Layout);
					// The load flag is passed through to SetBlockDefaults, and xfa goes only to
					// FillListItemBounds below.
					obj.SetBlockDefaults(writer, layout, x, y, load);
					AttributeLists.Add(obj);
				}
				else
				{
                    AttributeLists[0].SetBlockDefaults(writer, layout, x, y, load);
				}
			}
			for (int i = 0; i < num; i++)
			{
				if (AttributeLists[i].Owner == AttributeOwner.UserProperties)
				{
					root.IsUserPropertiesPresent = true;
					continue;
				}
				Attribute attribute = AttributeLists[i];
				if (attribute.IsNullValuePresent)
				{
					attribute.FillListItemBounds(writer, layout, x, y, xfa);
				}
			}
			// Without classes there is nothing more to fill, so the method returns after the
			// attribute lists.
			if (classes == null || classes.Count <= 0)
			{
				return;
			}
			for (int j = 0; j < classes.Count; j++)
			{
				AttributeList attributeObjects = classes[j].AttributeObjects;
				for (int k = 0; k < attributeObjects.Count; k++)
				{
					if (attributeObjects[k].Owner == AttributeOwner.UserProperties)
					{
						root.IsUserPropertiesPresent = true;
						continue;
					}
					Attribute attribute = attributeObjects[k];
					if (attribute.IsNullValuePresent)
					{
						attribute.FillListItemBounds(writer, layout, x, y, xfa);
					}
				}
			}
		}

		/// <summary>
		/// Fills attributes for a general page element: the default path adds a layout rectangle,
		/// and null values are filled from the element's bounds.
		/// </summary>
		internal void ApplyAttributes(ContentWriter writer, PageElement element, Units.StructureTree root)
		{
			attributeNullValuesSpecified = true;
			int num = ((attributeLists == null) ? 0 : AttributeLists.Count);
			if (includeDefaultAttributes)
			{
				if (num == 0 || AttributeLists[0].Owner == AttributeOwner.UserProperties)
				{
					Attribute obj = new Attribute(AttributeOwner.Layout);
					obj.AddLayoutRectangleAttribute(writer, element);
					AttributeLists.Add(obj);
				}
				else
				{
                    AttributeLists[0].AddLayoutRectangleAttribute(writer, element);
				}
			}
			for (int i = 0; i < num; i++)
			{
				if (AttributeLists[i].Owner == AttributeOwner.UserProperties)
				{
					root.IsUserPropertiesPresent = true;
					continue;
				}
				Attribute attribute = AttributeLists[i];
				if (attribute.IsNullValuePresent)
				{
					attribute.FillElementBounds(element, writer);
				}
			}
			if (classes == null || classes.Count <= 0)
			{
				return;
			}
			for (int j = 0; j < classes.Count; j++)
			{
				AttributeList attributeObjects = classes[j].AttributeObjects;
				for (int k = 0; k < attributeObjects.Count; k++)
				{
					if (attributeObjects[k].Owner == AttributeOwner.UserProperties)
					{
						root.IsUserPropertiesPresent = true;
						continue;
					}
					Attribute attribute = attributeObjects[k];
					if (attribute.IsNullValuePresent)
					{
						attribute.FillElementBounds(element, writer);
					}
				}
			}
		}

		/// <summary>
		/// Fills row attributes for a TableCursor table from the table element. The rules for
		/// reusing the first list or adding one, and for skipping user properties, match
		/// ApplyAttributes.
		/// </summary>
		internal void ApplyAttributesWriter(TableCursor cursor, TableElement table)
		{
			ContentWriter writer = cursor.Writer;
			attributeNullValuesSpecified = true;
			int num = ((attributeLists == null) ? 0 : AttributeLists.Count);
			if (includeDefaultAttributes)
			{
				if (num == 0 || AttributeLists[0].Owner == AttributeOwner.UserProperties)
				{
					Attribute obj = new Attribute(AttributeOwner.Layout);
					obj.SetRowDefaults(cursor, table);
					AttributeLists.Add(obj);
				}
				else
				{
                    AttributeLists[0].SetRowDefaults(cursor, table);
				}
			}
			for (int i = 0; i < num; i++)
			{
				if (AttributeLists[i].Owner == AttributeOwner.UserProperties)
				{
					writer.Document.StructureTreeRoot.IsUserPropertiesPresent = true;
					continue;
				}
				Attribute attribute = AttributeLists[i];
				if (attribute.IsNullValuePresent)
				{
					attribute.FillRowDefaults(table, cursor);
				}
			}
			if (classes == null || classes.Count <= 0)
			{
				return;
			}
			for (int j = 0; j < classes.Count; j++)
			{
				AttributeList attributeObjects = classes[j].AttributeObjects;
				for (int k = 0; k < attributeObjects.Count; k++)
				{
					if (attributeObjects[k].Owner == AttributeOwner.UserProperties)
					{
						writer.Document.StructureTreeRoot.IsUserPropertiesPresent = true;
						continue;
					}
					Attribute attribute = attributeObjects[k];
					if (attribute.IsNullValuePresent)
					{
						attribute.FillRowDefaults(table, cursor);
					}
				}
			}
		}

		/// <summary>
		/// Fills cell attributes for a TableCursor table. The option is passed to both
		/// SetCellDefaults and FillCellDefaults, while BeginMarkedContent for a cell always passes
		/// true.
		/// </summary>
		internal void ApplyAttributesWriterFlag(TableCursor cursor, TableCell cell, bool option)
		{
			ContentWriter writer = cursor.Writer;
			attributeNullValuesSpecified = true;
			int num = ((attributeLists == null) ? 0 : AttributeLists.Count);
			if (includeDefaultAttributes)
			{
				if (num == 0 || AttributeLists[0].Owner == AttributeOwner.UserProperties)
				{
					Attribute obj = new Attribute(AttributeOwner.Layout);
					obj.SetCellDefaults(cursor, cell, option);
					AttributeLists.Add(obj);
				}
				else
				{
                    AttributeLists[0].SetCellDefaults(cursor, cell, option);
				}
			}
			for (int i = 0; i < num; i++)
			{
				if (AttributeLists[i].Owner == AttributeOwner.UserProperties)
				{
					writer.Document.StructureTreeRoot.IsUserPropertiesPresent = true;
					continue;
				}
				Attribute attribute = AttributeLists[i];
				if (attribute.IsNullValuePresent)
				{
					attribute.FillCellDefaults(cell, cursor, option);
				}
			}
			if (classes == null || classes.Count <= 0)
			{
				return;
			}
			for (int j = 0; j < classes.Count; j++)
			{
				AttributeList attributeObjects = classes[j].AttributeObjects;
				for (int k = 0; k < attributeObjects.Count; k++)
				{
					if (attributeObjects[k].Owner == AttributeOwner.UserProperties)
					{
						writer.Document.StructureTreeRoot.IsUserPropertiesPresent = true;
						continue;
					}
					Attribute attribute = attributeObjects[k];
					if (attribute.IsNullValuePresent)
					{
						attribute.FillCellDefaults(cell, cursor, option);
					}
				}
			}
		}

		/// <summary>
		/// Does the same as the TableCursor cell overload, but for TableCursor2: it claims the id,
		/// records and binds the kid, fills the cell attributes with the option set to true, and
		/// then opens the tagged content.
		/// </summary>
		internal void BeginMarkedContent(TableCursor2 cursor, TableCell cell)
		{
			ContentWriter writer = cursor.Writer;
			if (writer.Page.PdfPage == null || writer.ContainerTag != null)
			{
				writer.McidPageElement++;
			}
			else
			{
				writer.McidPageElement = writer.Page.PdfPage.MCIDValue + 1;
				writer.Page.PdfPage.MCIDValue++;
			}
			pageStructParent = writer.Page.StructParent;
			KEntryList.Add(new Units.McidReference(writer.McidPageElement, writer.Page.StructParent, 0, writer.DocumentWriter.DrawOrder));
			writer.Document.StructureTreeRoot.AddElementKid(this);
			writer.Document.StructureTreeRoot.BindMarkedContent(writer.Page.StructParent, writer.McidPageElement, this);
			attributeNullValuesSpecified = true;
			int num = ((attributeLists == null) ? 0 : AttributeLists.Count);
			if (includeDefaultAttributes)
			{
				if (num == 0 || AttributeLists[0].Owner == AttributeOwner.UserProperties)
				{
					Attribute obj = new Attribute(AttributeOwner.Layout);
					obj.SetCellDefaults(cursor, cell, true);
					AttributeLists.Add(obj);
				}
				else
				{
                    AttributeLists[0].SetCellDefaults(cursor, cell, true);
				}
			}
			for (int i = 0; i < num; i++)
			{
				if (AttributeLists[i].Owner == AttributeOwner.UserProperties)
				{
					writer.Document.StructureTreeRoot.IsUserPropertiesPresent = true;
					continue;
				}
				Attribute attribute = AttributeLists[i];
				if (attribute.IsNullValuePresent)
				{
					attribute.FillCellDefaults(cell, cursor, true);
				}
			}
			if (classes != null && classes.Count > 0)
			{
				for (int j = 0; j < classes.Count; j++)
				{
					AttributeList attributeObjects = classes[j].AttributeObjects;
					for (int k = 0; k < attributeObjects.Count; k++)
					{
						if (attributeObjects[k].Owner == AttributeOwner.UserProperties)
						{
							writer.Document.StructureTreeRoot.IsUserPropertiesPresent = true;
							continue;
						}
						Attribute attribute = attributeObjects[k];
						if (attribute.IsNullValuePresent)
						{
							attribute.FillCellDefaults(cell, cursor, true);
						}
					}
				}
			}
			writer.BeginTaggedContent(tagType);
			writer.WriteMarkedContentId(writer.McidPageElement);
			writer.EndTaggedContentProperties();
		}

		/// <summary>
		/// Does the same as ApplyAttributes, but for a LabelBlockElement.
		/// </summary>
		internal void ApplyAttributesElement(ContentWriter writer, LabelBlockElement element, Units.StructureTree root)
		{
			attributeNullValuesSpecified = true;
			int num = ((attributeLists == null) ? 0 : AttributeLists.Count);
			if (includeDefaultAttributes)
			{
				if (num == 0 || AttributeLists[0].Owner == AttributeOwner.UserProperties)
				{
					Attribute obj = new Attribute(AttributeOwner.Layout);
					obj.AddLayoutRectangleAttribute(writer, element);
					AttributeLists.Add(obj);
				}
				else
				{
                    AttributeLists[0].AddLayoutRectangleAttribute(writer, element);
				}
			}
			for (int i = 0; i < num; i++)
			{
				if (AttributeLists[i].Owner == AttributeOwner.UserProperties)
				{
					root.IsUserPropertiesPresent = true;
					continue;
				}
				Attribute attribute = AttributeLists[i];
				if (attribute.IsNullValuePresent)
				{
					attribute.FillElementBounds(element, writer);
				}
			}
			if (classes == null || classes.Count <= 0)
			{
				return;
			}
			for (int j = 0; j < classes.Count; j++)
			{
				AttributeList attributeObjects = classes[j].AttributeObjects;
				for (int k = 0; k < attributeObjects.Count; k++)
				{
					if (attributeObjects[k].Owner == AttributeOwner.UserProperties)
					{
						root.IsUserPropertiesPresent = true;
						continue;
					}
					Attribute attribute = attributeObjects[k];
					if (attribute.IsNullValuePresent)
					{
						attribute.FillElementBounds(element, writer);
					}
				}
			}
		}

		/// <summary>
		/// Fills row attributes for a TableCursor2 table from a TableRow, following the same rules
		/// for adding and filling.
		/// </summary>
		internal void ApplyAttributesWriterBox(TableCursor2 cursor, TableRow row)
		{
			ContentWriter writer = cursor.Writer;
			attributeNullValuesSpecified = true;
			int num = ((attributeLists == null) ? 0 : AttributeLists.Count);
			if (includeDefaultAttributes)
			{
				if (num == 0 || AttributeLists[0].Owner == AttributeOwner.UserProperties)
				{
					Attribute obj = new Attribute(AttributeOwner.Layout);
					obj.SetRowDefaults(cursor, row);
					AttributeLists.Add(obj);
				}
				else
				{
                    AttributeLists[0].SetRowDefaults(cursor, row);
				}
			}
			for (int i = 0; i < num; i++)
			{
				if (AttributeLists[i].Owner == AttributeOwner.UserProperties)
				{
					writer.Document.StructureTreeRoot.IsUserPropertiesPresent = true;
					continue;
				}
				Attribute attribute = AttributeLists[i];
				if (attribute.IsNullValuePresent)
				{
					attribute.FillRowDefaults(row, cursor);
				}
			}
			if (classes == null || classes.Count <= 0)
			{
				return;
			}
			for (int j = 0; j < classes.Count; j++)
			{
				AttributeList attributeObjects = classes[j].AttributeObjects;
				for (int k = 0; k < attributeObjects.Count; k++)
				{
					if (attributeObjects[k].Owner == AttributeOwner.UserProperties)
					{
						writer.Document.StructureTreeRoot.IsUserPropertiesPresent = true;
						continue;
					}
					Attribute attribute = attributeObjects[k];
					if (attribute.IsNullValuePresent)
					{
						attribute.FillRowDefaults(row, cursor);
					}
				}
			}
		}

		/// <summary>
		/// Fills cell attributes for a TableCursor2 table. When a new attribute is needed, a
		/// spanning cell gets one owned by Table that carries its spans, and other cells get a
		/// Layout one.
		/// </summary>
		internal void ApplyAttributesTable(TableCursor2 cursor, TableCell cell, bool option)
		{
			ContentWriter writer = cursor.Writer;
			attributeNullValuesSpecified = true;
			int num = ((attributeLists == null) ? 0 : AttributeLists.Count);
			if (includeDefaultAttributes)
			{
				if (num == 0 || AttributeLists[0].Owner == AttributeOwner.UserProperties)
				{
					Attribute obj;
					// Example: with ColumnSpan 3 and RowSpan 1, a Table-owned attribute is created
					// and only SetColumnSpan(3) is called; with both spans at 1, a Layout
					// attribute is used instead.
					if (cell.ColumnSpan > 1 || cell.RowSpan > 1)
					{
						obj = new Attribute(AttributeOwner.Table);
						if (cell.ColumnSpan > 1)
						{
							obj.SetColumnSpan(cell.ColumnSpan);
						}
						if (cell.RowSpan > 1)
						{
							obj.SetRowSpan(cell.RowSpan);
						}
					}
					else
					{
						obj = new Attribute(AttributeOwner.Layout);
					}
					// Cell defaults are set whichever owner was chosen, so a spanning cell's
					// attribute holds both its spans and its layout values.
					obj.SetCellDefaults(cursor, cell, option);
					AttributeLists.Add(obj);
				}
				else
				{
                    AttributeLists[0].SetCellDefaults(cursor, cell, option);
				}
			}
			for (int i = 0; i < num; i++)
			{
				if (AttributeLists[i].Owner == AttributeOwner.UserProperties)
				{
					writer.Document.StructureTreeRoot.IsUserPropertiesPresent = true;
					continue;
				}
				Attribute attribute = AttributeLists[i];
				if (attribute.IsNullValuePresent)
				{
					attribute.FillCellDefaults(cell, cursor, option);
				}
			}
			if (classes == null || classes.Count <= 0)
			{
				return;
			}
			for (int j = 0; j < classes.Count; j++)
			{
				AttributeList attributeObjects = classes[j].AttributeObjects;
				for (int k = 0; k < attributeObjects.Count; k++)
				{
					if (attributeObjects[k].Owner == AttributeOwner.UserProperties)
					{
						writer.Document.StructureTreeRoot.IsUserPropertiesPresent = true;
						continue;
					}
					Attribute attribute = attributeObjects[k];
					if (attribute.IsNullValuePresent)
					{
						attribute.FillCellDefaults(cell, cursor, option);
					}
				}
			}
		}

		/// <summary>
		/// Unlike the other Apply methods, this one ignores includeDefaultAttributes, and its fill
		/// loops do not skip UserProperties owners or flag the tree root.
		/// </summary>
		internal void ApplyTextDecoration(ITextDecorationSource text, PageElement element, ContentWriter writer, float x, float y, float width, float height)
		{
			attributeNullValuesSpecified = true;
			int num = ((attributeLists == null) ? 0 : AttributeLists.Count);
			// A new Layout attribute is kept only when the text is underlined or has a non-zero
			// text rise. For example, with no existing lists, no underline and a rise of 0,
			// nothing is added.
			if (num == 0 || AttributeLists[0].Owner == AttributeOwner.UserProperties)
			{
				Attribute obj = new Attribute(AttributeOwner.Layout);
				if (text.Underline || text.TextRise != 0f)
				{
					obj.SetTextDecoration(text);
					AttributeLists.Add(obj);
				}
			}
			else
			{
                AttributeLists[0].SetTextDecoration(text);
			}
			// The count was taken before the possible append, so only the lists that existed on
			// entry get their null values filled.
			for (int i = 0; i < num; i++)
			{
				Attribute attribute = AttributeLists[i];
				if (attribute.IsNullValuePresent)
				{
					attribute.FillTextDecoration(text, element, writer, x, y, width, height);
				}
			}
			if (classes == null || classes.Count <= 0)
			{
				return;
			}
			for (int j = 0; j < classes.Count; j++)
			{
				AttributeList attributeObjects = classes[j].AttributeObjects;
				for (int k = 0; k < attributeObjects.Count; k++)
				{
					Attribute attribute = attributeObjects[k];
					if (attribute.IsNullValuePresent)
					{
						attribute.FillTextDecoration(text, element, writer, x, y, width, height);
					}
				}
			}
		}

		/// <summary>
		/// Tests only whether any list exists. An existing first list of any owner, including
		/// UserProperties, receives the decoration and rise.
		/// </summary>
		internal void ApplyTextRise(TextDecorationKind decoration, float textRise)
		{
			attributeNullValuesSpecified = true;
			if (((attributeLists == null) ? 0 : AttributeLists.Count) == 0)
			{
				Attribute obj = new Attribute(AttributeOwner.Layout);
				// Skips the new attribute when the decoration is the enum's default value and the
				// rise is 0.
				if (decoration != default(TextDecorationKind) || textRise != 0f)
				{
					obj.SetTextDecoration(decoration, textRise);
					AttributeLists.Add(obj);
				}
			}
			else
			{
                AttributeLists[0].SetTextDecoration(decoration, textRise);
			}
		}

		/// <summary>
		/// Sets the line height on the first list, or on a new Layout attribute when there is none.
		/// No bounds are filled here.
		/// </summary>
		internal void ApplyAttributes(float value)
		{
			attributeNullValuesSpecified = true;
			if (((attributeLists == null) ? 0 : AttributeLists.Count) == 0)
			{
				Attribute obj = new Attribute(AttributeOwner.Layout);
				obj.SetLineHeight(value);
				AttributeLists.Add(obj);
			}
			else
			{
                AttributeLists[0].SetLineHeight(value);
			}
		}

		/// <summary>
		/// Writes block defaults for an explicit rectangle into the first list, or into a new
		/// Layout attribute when there is none.
		/// </summary>
		internal void ApplyBorder(ContentWriter writer, float x, float y, float width, float height)
		{
			attributeNullValuesSpecified = true;
			if (((attributeLists == null) ? 0 : AttributeLists.Count) == 0)
			{
				Attribute obj = new Attribute(AttributeOwner.Layout);
				obj.SetBlockDefaults(writer, x, y, width, height);
				AttributeLists.Add(obj);
			}
			else
			{
                AttributeLists[0].SetBlockDefaults(writer, x, y, width, height);
			}
		}

		/// <summary>
		/// Writes content bounds for an explicit rectangle into the first list, or into a new
		/// Layout attribute when there is none.
		/// </summary>
		internal void ApplyPadding(ContentWriter writer, float x, float y, float width, float height)
		{
			attributeNullValuesSpecified = true;
			if (((attributeLists == null) ? 0 : AttributeLists.Count) == 0)
			{
				Attribute obj = new Attribute(AttributeOwner.Layout);
				obj.SetContentBounds(writer, x, y, width, height);
				AttributeLists.Add(obj);
			}
			else
			{
                AttributeLists[0].SetContentBounds(writer, x, y, width, height);
			}
		}

		/// <summary>
		/// Resets the measured values on the original lists first, then copies every list not owned
		/// by UserProperties without its common attributes. Returns null when there are no lists or
		/// when nothing is left after copying.
		/// </summary>
		internal AttributeList GetAttributeListCopy()
		{
			if (attributeLists != null)
			{
				attributeLists.ResetMeasuredValues();
				AttributeList copy = new AttributeList(attributeLists.Count);
				for (int i = 0; i < attributeLists.Count; i++)
				{
					if (attributeLists[i].Owner != AttributeOwner.UserProperties)
					{
						Attribute attribute = attributeLists[i].CopyWithoutCommon(commonAttributes);
						// CopyWithoutCommon may return null, and such lists are dropped. If every
						// list is dropped, the method returns null rather than an empty list.
						if (attribute != null)
						{
							copy.Add(attribute);
						}
					}
				}
				if (copy.Count == 0)
				{
					return null;
				}
				return copy;
			}
			return null;
		}

		/// <summary>
		/// Works like GetAttributeListCopy but for classes. No owner filter is applied, and null is
		/// returned when no class survives the copy.
		/// </summary>
		internal ClassList GetClassesCopy()
		{
			if (classes != null)
			{
				classes.ResetMeasuredValues();
				ClassList copy = new ClassList(classes.Count);
				for (int i = 0; i < classes.Count; i++)
				{
					ClassAttributes item = classes[i].CopyWithoutCommon(commonAttributes);
					if (item != null)
					{
						copy.Add(item);
					}
				}
				if (copy.Count == 0)
				{
					return null;
				}
				return copy;
			}
			return null;
		}

		internal bool AttributeNullValuesSpecified
		{
			get
			{
				return attributeNullValuesSpecified;
			}
			set
			{
				attributeNullValuesSpecified = value;
			}
		}

		/// <summary>
		/// Writes this element as one indirect dictionary object. The kids must be sorted before
		/// anything else is written, because their order in the kids entry is the order they are
		/// read in.
		/// </summary>
		public override void Draw(PdfWriter writer)
		{
			// Array.Sort over the first Count entries relies on how the StructureItem entries
			// compare to each other. The sorted array is then replaced with the result of
			// CopyFirst over the first Count entries.
			if (kEntryList != null && kEntryList.Count > 1)
			{
				Units.StructureItem[] kList = kEntryList.KList;
				Array.Sort(kList, 0, kEntryList.Count);
				kEntryList.KList = Units.StructureTree.CopyFirst(kList, kEntryList.Count);
			}
			writer.WriteBeginObject();
			writer.WriteDictionaryOpen();
			// The type entry is written only when the tree root reports IsPdfA1a.
			if (writer.Document.StructureTreeRoot.IsPdfA1a)
			{
				writer.WriteName(PdfObjectBase.TypeKey);
				writer.WriteName(StructElemName);
			}
			if (tagType != null)
			{
				writer.WriteName(TagKey);
				writer.WriteName(tagType.ToString());
			}
			if (identifier != null)
			{
				writer.WriteName(IdKey);
				writer.WriteText(identifier);
			}
			if (title != null)
			{
				writer.WriteName(TitleKey);
				writer.WriteText(title);
			}
			writer.WriteName(ParentKey);
			// An element without a parent refers to the tree root's object instead.
			writer.WriteReferenceShallow((parent == null) ? writer.Document.StructureTreeRoot.ObjectNumber : Convert.ToInt32(parent.ObjectNumber));
			if (kEntryList != null)
			{
				// The page reference is written at most once: at the first content-item kid, and
				// only when pageStructParent is not -1. Kids that are all object references
				// produce no page entry.
				for (int i = 0; i < kEntryList.Count; i++)
				{
					if (kEntryList[i].IsContentItem && pageStructParent != -1)
					{
						writer.WriteName(PageKey);
						writer.WriteReferenceShallow(writer.Document.StructureTreeRoot.GetParentObjectNumber(pageStructParent));
						break;
					}
				}
			}
			if (classes != null && classes.Count > 0)
			{
				writer.WriteName(ClassKey);
				// A single class is written as a bare name, and two or more are written as an
				// array of names.
				if (classes.Count == 1)
				{
					writer.WriteName(classes[0].AttributeClassName);
				}
				else
				{
					writer.WriteArrayOpen();
					for (int j = 0; j < classes.Count; j++)
					{
						writer.WriteName(classes[j].AttributeClassName);
					}
					writer.WriteArrayClose();
				}
			}
			if (attributeLists != null && attributeLists.Count > 0)
			{
				// A single attribute list is written only if it holds entries. Two or more lists
				// are written as an array, and each one is written whatever its size.
				if (attributeLists.Count == 1)
				{
					if (attributeLists[0].Count > 0)
					{
						writer.WriteName(AttributeKey);
						attributeLists[0].WriteTo(writer);
					}
				}
				else
				{
					writer.WriteName(AttributeKey);
					writer.WriteArrayOpen();
					for (int k = 0; k < attributeLists.Count; k++)
					{
						attributeLists[k].WriteTo(writer);
					}
					writer.WriteArrayClose();
				}
			}
			if (kEntryList != null)
			{
				writer.WriteName(KidsKey);
				// A single kid is written bare, and several are written as an array. Each kid gets
				// pageStructParent so that it can write its page-related data.
				if (kEntryList.Count == 1)
				{
					kEntryList[0].WriteTo(writer, pageStructParent);
				}
				else
				{
					writer.WriteArrayOpen();
					for (int l = 0; l < kEntryList.Count; l++)
					{
						kEntryList[l].WriteTo(writer, pageStructParent);
					}
					writer.WriteArrayClose();
				}
			}
			if (language != null)
			{
				writer.WriteName(LanguageKey);
				writer.WriteText(language);
			}
			if (actualText != null)
			{
				writer.WriteName(ActualTextKey);
				writer.WriteText(actualText);
			}
			if (abbreviation != null)
			{
				writer.WriteName(ExpansionKey);
				writer.WriteText(abbreviation);
			}
			if (alternateText != null)
			{
				writer.WriteName(AlternateTextKey);
				writer.WriteText(alternateText);
			}
			writer.WriteDictionaryClose();
			writer.WriteEndObject();
		}

		/// <summary>
		/// Copies the tag, page key, parent and text fields. The attribute lists and classes are
		/// deep-copied and their measured values reset. The kid list is shared by reference, and
		/// the copy gets an empty common-attributes dictionary.
		/// </summary>
		internal override PdfDocumentHelper Clone()
		{
			StructureElement obj = new StructureElement(TagType, Page)
			{
				parent = parent,
				tagType = tagType,
				pageStructParent = pageStructParent,
				title = title,
				identifier = identifier,
				language = language,
				alternateText = alternateText,
				abbreviation = abbreviation,
				actualText = actualText
			};
			// Reading AttributeLists and Classes here goes through the lazy getters, so the source
			// object ends up with empty lists when it had none.
			if (AttributeLists.Count > 0)
			{
				obj.SetAttributeLists(AttributeLists.DeepCopy());
				obj.AttributeLists.ResetMeasuredValues();
			}
			if (Classes.Count > 0)
			{
				obj.SetClasses(Classes.DeepCopy());
				obj.Classes.ResetMeasuredValues();
			}
			// The clone and the source hold the same kid list object, so a kid appended through
			// either one appears in both.
			obj.kEntryList = kEntryList;
			obj.order = order;
			obj.includeDefaultAttributes = includeDefaultAttributes;
			obj.attributeNullValuesSpecified = attributeNullValuesSpecified;
			obj.CommonAttributes = new HybridDictionary(1);
			return obj;
		}

		/// <summary>
		/// The base version does nothing; subclasses may override it.
		/// </summary>
		internal virtual void OnEvent(PdfObjectBase annotation, int index)
		{
		}

		/// <summary>
		/// The base version always answers true.
		/// </summary>
		internal virtual bool ShouldRegister()
		{
			return true;
		}

		/// <summary>
		/// The base version never reports the element as empty.
		/// </summary>
		internal virtual bool IsEmptyElement()
		{
			return false;
		}

		/// <summary>
		/// The base version returns true; subclasses may override it.
		/// </summary>
		internal virtual bool __nf2bf56c58b923f4ecfad96cf()
		{
			return true;
		}

		/// <summary>
		/// The base version does nothing with the element it is given.
		/// </summary>
		internal virtual void __ndce93d752c58c0a34b40dda5(StructureElement element)
		{
		}

		/// <summary>
		/// The base version always reports true.
		/// </summary>
		internal virtual bool ToInclude
		{
			get
			{
				return true;
			}
		}
	}
}
