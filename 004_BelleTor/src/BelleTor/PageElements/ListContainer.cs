/*
 * Abstract base for a list's container, holding the settings shared by every item in it: font,
 * size, leading, colours, indents, margins, bullet layout and tagging. Each setting is exposed as
 * a public property and again as an explicit ListItemBase member, so items and drawing code can
 * read the container through that interface. Measuring, drawing and splitting are passed on to the
 * ListItemCollection that a derived class must install with SetItems before any of those calls.
 * BaseHeight is stored here and copied into the collection right before each draw or split.
 */
using Graphics.BelleTor;
using Core.BelleTor.IO;

namespace BelleTor.PageElements
{
	internal abstract class ListContainer : ListItemBase
	{
		/// <summary>
		/// Must be non-null when constructed, because the constructor and the FontSize setter both
		/// ask it for the default leading.
		/// </summary>
		private PdfFont font;
		private float fontSize;
		private Color2 textColor = GrayColor.Black;
		private Color2 textOutlineColor;   // Outline color.
		private float textOutlineWidth = 1.0f; // Outline width.
		private float leading;
		private float rightIndent;
		/// <summary>
		/// Default left indent of 26 points, kept separate from the bullet area below.
		/// </summary>
		private float leftIndent = 26f;
		private float width;
		private float height;
		private ListItemCollection items;
		/// <summary>
		/// Nesting depth, starting at 1; it can only be set internally and is read back only
		/// through ListItemBase.Level.
		/// </summary>
		private int level = 1;
		private float paragraphIndent;
		/// <summary>
		/// Width reserved for the bullet. DrawBullet aligns the bullet text inside it, so a wide
		/// bullet can overhang when this is smaller than the text.
		/// </summary>
		private float bulletAreaWidth = 22f;
		private float listItemTopMargin;
		private float listItemBottomMargin;
		private bool strikeThrough;
		private float bulletSize;
		private TextAlignment textAlign = TextAlignment.Left;
		private bool rightToLeft;
		private HorizontalAlignment bulletAlign = HorizontalAlignment.Right;
		private PdfDocumentHelper tag;
		private int tagOrder;
		private ListItemLayout parentListItem;
		private float baseHeight;
		private LineSequence reAssignedQOut;

		internal ListContainer(float width, float height, PdfFont font, float fontSize, bool rightToLeft)
		{
			this.rightToLeft = rightToLeft;
			this.width = width;
			this.height = height;			
			this.font = font;
			this.fontSize = fontSize;
			// Leading starts as the font's default for this size; an explicit Leading value set
			// later replaces it.
			leading = font.GetDefaultLeading(fontSize);
		}
		
		public float Leading
		{
			get
			{
				return leading;
			}
			set
			{
				leading = value;
			}
		}

		float ListItemBase.Leading
		{
			get
			{
				return leading;
			}
		}

		public float FontSize
		{
			get
			{
				return fontSize;
			}
			set
			{
				fontSize = value;
				// Changing the size recomputes leading and overwrites any Leading set before, so
				// set Leading after FontSize. Assigning Font does not recompute it.
				leading = font.GetDefaultLeading(fontSize);
			}
		}

		float ListItemBase.FontSize
		{
			get
			{
				return fontSize;
			}
		}

		public PdfFont Font
		{
			get
			{
				return font;
			}
			set
			{
				font = value;
			}
		}

		PdfFont ListItemBase.Font
		{
			get
			{
				return font;
			}
		}

		bool ListItemBase.RightToLeft
		{
			get
			{
				return rightToLeft;
			}
		}

		public bool RightToLeft
		{
			get
			{
				return rightToLeft;
			}
			set
			{
				rightToLeft = value;
			}
		}

		

		public Color2 TextColor
		{
			get
			{
				return textColor;
			}
			set
			{
				textColor = value;
			}
		}

		Color2 ListItemBase.TextColor
		{
			get
			{
				return textColor;
			}
		}

		public Color2 TextOutlineColor
		{
			get
			{
				return textOutlineColor;
			}
			set
			{
				textOutlineColor = value;
			}
		}

		public float TextOutlineWidth
		{
			get
			{
				return textOutlineWidth;
			}
			set
			{
				textOutlineWidth = value;
			}
		}

		float ListItemBase.TextOutlineWidth
		{
			get
			{
				return textOutlineWidth;
			}
		}

		public float RightIndent
		{
			get
			{
				return rightIndent;
			}
			set
			{
				rightIndent = value;
			}
		}

		float ListItemBase.RightIndent
		{
			get
			{
				return rightIndent;
			}
		}

		public float LeftIndent
		{
			get
			{
				return leftIndent;
			}
			set
			{
				leftIndent = value;
			}
		}

		float ListItemBase.LeftIndent
		{
			get
			{
				return leftIndent;
			}
		}

		internal float Height
		{
			get
			{
				return height;
			}
			set
			{
				height = value;
			}
		}

		public TextAlignment TextAlign
		{
			get
			{
				return textAlign;
			}
			set
			{
				textAlign = value;
			}

		}
		
		TextAlignment ListItemBase.TextAlign
		{
			get
			{
				return textAlign;
			}
		}

		public HorizontalAlignment BulletAlign
		{
			get
			{
				return bulletAlign;
			}
			set
			{
				bulletAlign = value;
			}
		}

		HorizontalAlignment ListItemBase.BulletAlign
		{
			get
			{
				return bulletAlign;
			}			
		}

		internal int Level
		{
			set
			{
				level = value;
			}
		}

		int ListItemBase.Level
		{
			get
			{
				return level;
			}
		}

		/// <summary>
		/// The base reports an empty prefix and suffix and a Numeric style; SubList re-implements
		/// ListItemBase to supply its own values.
		/// </summary>
		string ListItemBase.BulletPrefix
		{
			get
			{
				return string.Empty;
			}
		}

		string ListItemBase.BulletSuffix
		{
			get
			{
				return string.Empty;
			}
		}

		SectionNumberStyle ListItemBase.BulletType
		{
			get
			{
				return SectionNumberStyle.Numeric;
			}
		}

		public float ParagraphIndent
		{
			get
			{
				return paragraphIndent;
			}
			set
			{
				paragraphIndent = value;
			}
		}

		float ListItemBase.ParagraphIndent
		{
			get
			{
				return paragraphIndent;
			}
		}

		public float BulletAreaWidth
		{
			get
			{
				return bulletAreaWidth;
			}
			set
			{
				bulletAreaWidth = value;
			}
		}

		float ListItemBase.BulletAreaWidth
		{
			get
			{
				return bulletAreaWidth;
			}
		}

		/// <summary>
		/// Throws if SetItems has not been called, since items is only assigned there.
		/// </summary>
		internal float MeasureItems(LineSequence qIn)
		{
			return items.MeasureHeight(qIn);
		}

		public ListItemCollection Items
		{
			get
			{
				return items;
			}
		}

		internal void SetItems(ListItemCollection collection)
		{
			items = collection;
		}

		internal float Width
		{
			get
			{
				return width;
			}
			set
			{
				width = value;
			}
		}

		public float ListItemTopMargin
		{
			get
			{
				return listItemTopMargin;
			}
			set
			{
				listItemTopMargin = value;
			}
		}

		float ListItemBase.ListItemTopMargin
		{
			get
			{
				return listItemTopMargin;
			}
		}

		public float ListItemBottomMargin
		{
			get
			{
				return listItemBottomMargin;
			}
			set
			{
				listItemBottomMargin = value;
			}
		}

		float ListItemBase.ListItemBottomMargin 
		{
			get
			{
				return listItemBottomMargin;
			}
		}

		public bool StrikeThrough
		{
			get
			{
				return strikeThrough;
			}
			set
			{
				strikeThrough = value;
			}
		}

		bool ListItemBase.StrikeThrough
		{
			get
			{
				return strikeThrough;
			}
		}

		public float BulletSize
		{
			get
			{
				return bulletSize;
			}
			set
			{
				bulletSize = value;
			}
		}

		float ListItemBase.BulletSize
		{
			get
			{
				return bulletSize;
			}
		}

		internal float DrawItems(ContentWriter writer, float x, float y, LineSequence qIn, float availableHeight)
		{
			// The base height is pushed into the collection first, because its fit checks compare
			// the available height against it to detect a full, fresh area.
			items.BaseHeight = baseHeight;
			// Returns the y position left after the collection has drawn whatever fits in
			// availableHeight.
			y = items.Draw(writer, x, y, qIn, availableHeight);
			return y;
		}

		internal ListItemLayout GetLastItem()
		{
			return items.GetLastItem();
		}

		internal float BaseHeight
		{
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

		internal void SplitItems(LineSequence qIn, LineSequence qOut, float availableHeight)
		{
			items.BaseHeight = baseHeight;
			
			items.SplitAt(qIn, qOut, availableHeight);
			// Assigning to the parameter changes only the local copy. The sequence that SplitAt
			// settled on, possibly a new instance, reaches callers only through ReAssignedQOut.
			qOut = items.ReAssignedQOut;

			reAssignedQOut = qOut;

		}

		public PdfDocumentHelper Tag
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

		public int TagOrder
		{
			get
			{
				return tagOrder;
			}
			set
			{
				tagOrder = value;
			}
		}

		/// <summary>
		/// Read by ListItemCollection.FindContainerTag, which climbs through this link to an
		/// enclosing item when an item's tag is not a structure element.
		/// </summary>
		internal ListItemLayout ParentListItem
		{
			get
			{
				return parentListItem;
			}
			set
			{
				parentListItem = value;
			}
		}
	}
}
