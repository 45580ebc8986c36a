/*
 * Ordered collection of ListItemLayout entries for one ListContainer, with drawing left to
 * subclasses through the abstract Draw. Add creates each item with the container's size and gives
 * it a copy of the container's tag. MeasureHeight and SplitAt read a resume index from the head of
 * a LineSequence and walk the items from there. SplitAt writes where the split happened into the
 * outgoing sequence. AssignTags builds the structure tags for each item and links them to their
 * parents: List for nested lists, ListItem, Label for the bullet and ListBody.
 */
using System.Collections;
using Graphics.BelleTor;
using Core.BelleTor.IO;

namespace BelleTor.PageElements
{
	internal abstract class ListItemCollection
	{
		/// <summary>
		/// Created on the first Add and null until then; Count reports 0 while it is null.
		/// </summary>
		private ArrayList items;
		private float baseHeight;
		private ListContainer container;
		private LineSequence reAssignedQOut;
		/// <summary>
		/// Recomputed by every MeasureHeight call from the line counts of items that need height.
		/// </summary>
		private	int lineCount;

		internal abstract float Draw(ContentWriter writer, float x, float y, LineSequence qIn, float availableHeight);

		internal ListItemCollection(ListContainer parent)
		{
			container = parent;
		}

		public ListItemLayout Add(string item)
		{
			// Every item takes the container's current width and height, so later size changes on
			// the container do not reach items that already exist.
			ListItemLayout returnItem = new ListItemLayout(container.Width, container.Height, container, item);
			if(items == null)
			{
				items = new ArrayList();
				items.Add(returnItem);
			}
			else
			{
				items.Add(returnItem);
			}
			if (container.Tag != null)
			{
				// Each item gets its own clone of the container tag. When that clone is a
				// structure element it is detached from its parent, and every class attribute is
				// renamed with the item count added: with class "Box", the first item gets "Box1"
				// and the third "Box3".
				returnItem.Tag = container.Tag.Clone();
				if (returnItem.Tag.IsStructureElement())
				{
					((StructureElement)returnItem.Tag).Parent = null;
					ClassList classes = new ClassList();
					for (int i = 0; i < ((StructureElement)returnItem.Tag).Classes.Count; i++)
					{
						ClassAttributes attributes = ((StructureElement)returnItem.Tag).Classes[i].Clone();
						attributes.AttributeClassName = attributes.AttributeClassName + items.Count.ToString();
						classes.Add(attributes);
					}
					((StructureElement)returnItem.Tag).SetClasses(classes);
				}
				returnItem.TagOrder = container.TagOrder;
			}

			// Every Add resets the base height to the container's height.
			baseHeight = container.Height;

			return returnItem;
		}

		public ListItemLayout this[int index]
		{
			get
			{
				return (ListItemLayout)items[index];
			}
		}

		public int Count
		{
			get
			{
				if (items != null)
					return items.Count;
				return 0;
			}		
		}

		/// <summary>
		/// Returns the summed height of the items from the resume index to the end. The same qIn is
		/// handed to every item's GetRequiredHeight.
		/// </summary>
		internal float MeasureHeight(LineSequence qIn)
		{
			lineCount = 0;

			float returnValue = 0;

			int initIndex = 0;
			if (items != null)
			{
				if(qIn != null)
				{
					// The first entry of qIn is read as the index of the item to resume at; a null
					// entry keeps the start at 0.
					object start = qIn.ReadNext();

					if (start != null)
					{					
						initIndex = (int) start;
					}
				}
				
				for (int i = initIndex; i <= items.Count - 1; i++)
				{
					ListItemLayout tmpItem = (ListItemLayout) items[i];
					float height = tmpItem.GetRequiredHeight(qIn);

					// Items that report zero height add nothing to the total and nothing to
					// lineCount.
					if (height != 0)
					{
						returnValue += height;
						lineCount += tmpItem.LineCount;
					}

				}				
			}
			

			return returnValue;
		}

		internal ListItemLayout GetLastItem()
		{

			// Asks the last item for its own last item, so the result can come from inside nested
			// content. Fails if nothing was ever added.
			return ((ListItemLayout) items[items.Count-1]).GetLastItem();

		}


		internal float BaseHeight
		{
			get
			{
				return baseHeight;
			}
			set
			{
				baseHeight = value;
			}
		}

		internal LineSequence ReAssignedQOut
		{
			get
			{
				return reAssignedQOut;
			}
		}

		internal int LineCount
		{
			get
			{
				return lineCount;
			}
		}

		/// <summary>
		/// Walks the items from the resume index and takes each item's height off the remaining
		/// height. At the first item that does not fit, its index goes into qOut and the item
		/// splits itself at the height left. Example: with height 100 and items of 40, 30 and 50,
		/// the first two leave 30, so index 2 is added and the third item splits at 30.
		/// </summary>
		internal void SplitAt(LineSequence qIn, LineSequence qOut, float height)
		{
			reAssignedQOut = qOut;

			int initIndex = 0;
			LineSequence qInnerQIn = qIn;
			if (qIn != null)
			{
				object start = qIn.ReadNext();

				if (start != null)
				{					
					initIndex = (int) start;
				}

				// Items measure against a copy of qIn, while the original goes to CalculateSplit.
				qInnerQIn = qIn.Copy();
			}

			for (int i = initIndex; i <= Count - 1; i++)
			{
				ListItemLayout thisItem = this[i];
				float itemHeight = thisItem.GetRequiredHeight(qInnerQIn);
				// An item fits if it is no taller than what is left. A single-line item also
				// counts as fitting when the area is a full one (BaseHeight equals height), so it
				// is placed whole rather than split.
				if (itemHeight <= height || (BaseHeight == height && thisItem.LineCount == 1))
				{

					// When the last item fits on a full area, qOut is replaced by a new empty
					// sequence and any entries collected so far are dropped.
					if (i == Count - 1 && BaseHeight == height)
					{
						qOut = new LineSequence();
					}
					height = height - itemHeight;
					// The resume position applies only to the first item visited, so both
					// sequences are cleared once an item fits.
					qIn = null;
					qInnerQIn = null;
				}
				else
				{
					qOut.Add(i);
					thisItem.CalculateSplit(qIn, qOut, height);
					// The item may hand back a different sequence, and that one becomes the
					// collection's result.
					qOut = thisItem.ReAssignedQOut;
					break ;
				}
			}
			qInnerQIn = null;
			reAssignedQOut = qOut;
		}

		/// <summary>
		/// When mustStart is true, no tags are created or re-parented; only tags that already exist
		/// stay in place. IsAdded is set at the end so the parenting work runs once per item. For
		/// an item with sub-lists, its own List tag is made first, then one List tag per SubList or
		/// BulletList, and each child item's ParentTag is pointed at it.
		/// </summary>
		internal void AssignTags(ContentWriter writer, ListItemLayout item, float x, float y, bool mustStart)
		{
			if (item.SubLists.Count > 0 && !mustStart && !item.IsAdded)
			{
				if (item.Tag == null)
				{
					// The new List tag is attached to the current page's structure parent and is
					// kept out of the document tag.
					StructureElement listTag = new StructureElement(StructureTagType.List, writer.Page.StructParent);
					listTag.AddUnderDocumentTag = false;
					item.Tag = listTag;
					((StructureElement)item.Tag).Order = item.TagOrder;
				}

				if (item.Tag.IsStructureElement())
				{
					((StructureElement)item.Tag).Parent = FindContainerTag(item, item.ParentTag);
					((StructureElement)item.Tag).ApplyAttributesBounds(writer, item, x, y, writer.Document.StructureTreeRoot, false, true);
				}

				for (int i = 0; i < item.SubLists.Count; i++)
				{
					object subListObject = item.SubLists.GetSublist[i];

					if (subListObject is SubList)
					{
						SubList subList = (SubList)subListObject;

						if (subList.Tag == null)
						{
							StructureElement subListTag = new StructureElement(StructureTagType.List, writer.Page.StructParent);
							subListTag.AddUnderDocumentTag = false;
							subList.Tag = subListTag;
						}

						if (subList.Tag.IsStructureElement())
						{
							((StructureElement)subList.Tag).Parent = FindContainerTag(item, item.Tag);
							((StructureElement)subList.Tag).ApplyAttributesBounds(writer, item, x, y, writer.Document.StructureTreeRoot, false, true);
						}

						for (int j = 0; j < subList.Items.Count; j++)
						{
							subList.Items[j].ParentTag = subList.Tag;
						}

					}
					else
					{
						BulletList bulletList = (BulletList)subListObject;

						if (bulletList.Tag == null)
						{
							bulletList.Tag = new StructureElement(StructureTagType.List, writer.Page.StructParent);
						}
						
						if (bulletList.Tag.IsStructureElement())
						{
							((StructureElement)bulletList.Tag).Parent = FindContainerTag(item, item.Tag);
							((StructureElement)bulletList.Tag).ApplyAttributesBounds(writer, item, x, y, writer.Document.StructureTreeRoot, false, true);
						}

						for (int j = 0; j < bulletList.Items.Count; j++)
						{
							bulletList.Items[j].ParentTag = bulletList.Tag;
						}
					}
				}

				// Each of the ListItem, Label and ListBody tags becomes a new structure element
				// when the tag above it is one, and otherwise a clone of that tag.
				if (item.ListItemTag == null && !mustStart)
				{

					if (item.Tag.IsStructureElement())
					{
						StructureElement listItemTag = new StructureElement(StructureTagType.ListItem, true);
						listItemTag.AddUnderDocumentTag = false;
						item.ListItemTag = listItemTag;
					}
					else
					{
						item.ListItemTag = item.Tag.Clone();
					}

				}

				if (!mustStart && item.ListItemTag.IsStructureElement())
				{
					((StructureElement)item.ListItemTag).Parent = FindContainerTag(item, item.Tag);
				}



			}
			else if (!item.IsAdded)
			{
				if (item.ListItemTag == null && !mustStart)
				{

					// Items without sub-lists hang their ListItem tag under ParentTag, which the
					// enclosing sub-list loop assigns.
					if (item.ParentTag.IsStructureElement())
					{
						StructureElement listItemTag = new StructureElement(StructureTagType.ListItem, true);
						listItemTag.AddUnderDocumentTag = false;
						item.ListItemTag = listItemTag;
					}
					else
					{
						item.ListItemTag = item.ParentTag.Clone();
					}

				}

				if (!mustStart && item.ListItemTag.IsStructureElement())
				{
					((StructureElement)item.ListItemTag).Page = writer.Page.StructParent;
					((StructureElement)item.ListItemTag).Parent = FindContainerTag(item, item.ParentTag);
				}
			}


			if (item.BulletTag == null && !mustStart)
			{
				if (item.ListItemTag.IsStructureElement())
				{
					StructureElement labelTag = new StructureElement(StructureTagType.Label);
					labelTag.AddUnderDocumentTag = false;
					item.BulletTag = labelTag;
					((StructureElement)item.BulletTag).Order = item.BulletTagOrder;
				}
				else
				{
					item.BulletTag = item.ListItemTag.Clone();
				}
			}


			// The Label is parented under the ListItem tag only on the first pass, before IsAdded
			// is set.
			if (!mustStart && !item.IsAdded && item.BulletTag.IsStructureElement())
			{
				((StructureElement)item.BulletTag).Parent = FindContainerTag(item, item.ListItemTag);
			}

			if (item.BodyTag == null && !mustStart)
			{
				if (item.ListItemTag.IsStructureElement())
				{
					StructureElement bodyTag = new StructureElement(StructureTagType.ListBody, true);
					item.BodyTag = bodyTag;
					bodyTag.AddUnderDocumentTag = false;
					((StructureElement)item.BodyTag).Order = item.BodyTagOrder;
				}
				else
				{
					item.BodyTag = item.ListItemTag.Clone();
				}
			}

			if (!mustStart && !item.IsAdded)
			{
				if (item.BodyTag.IsStructureElement())
				{
					((StructureElement)item.BodyTag).Parent = FindContainerTag(item, item.ListItemTag);
				}
				item.IsAdded = true;
			}

		}

		/// <summary>
		/// Returns the tag itself if it is a structure element. Otherwise it climbs to the parent
		/// container's ParentListItem and tries that item's ParentTag, returning null when there is
		/// no enclosing item.
		/// </summary>
		private StructureElement FindContainerTag(ListItemLayout item, PdfDocumentHelper tag)
		{
			
			if (tag == null)
			{
				return null;
			}
			else
			{
				if (tag.IsStructureElement())
				{
					return (StructureElement) tag;
				}
				else
				{
					// Assumes item.Parent is a ListContainer; any other type makes the cast throw.
					ListItemLayout result = ((ListContainer) item.Parent).ParentListItem;
					if (result != null)
					{
						return FindContainerTag(result, result.ParentTag);
					}
					else
					{
						return null;
					}
				}
			}

		}
		
	}
}
