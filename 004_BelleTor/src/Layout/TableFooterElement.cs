/*
 * Lays out and paints table header and footer row groups and two paragraph-style box elements,
 * resolves and downloads resource URIs, and holds style values keyed by an integer hash. For the
 * table row groups, Arrange and GetMaxNonBreakableContentWidth first copy the group's TableStyles
 * onto every child element on every line, then measure those children and keep the widest. Split
 * records the width limit and hands the fitting to LayoutBlockBox. Draw2 and Render both paint the
 * background first and then the lines; Render also builds a tagged structure element and records
 * it in the shared relations list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using App.Html.Styling;
using Core.BelleTor.IO;
using Graphics.BelleTor;
using Units;

namespace Layout
{
	/// <summary>
	/// Footer row group of a table. Its content is a linked list of lines, each holding a linked
	/// list of child elements, and its background is sized from its own box plus any visible
	/// borders.
	/// </summary>
	internal class TableFooterElement : BoxLayoutElement
	{
		private TextStyle textStyle = new TextStyle();

		/// <summary>
		/// Read without a null check by DrawBackground and RenderBackground, so it must be assigned
		/// before Draw2 or Render is called.
		/// </summary>
		private TableStyleSet tableStyles;

		/// <summary>
		/// Set only on continuation elements built by GetSplittedElement; Split reads it to decide
		/// whether Lines is reset before laying out again.
		/// </summary>
		private bool isOverflowElement;

		/// <summary>
		/// Stored and carried over by Clone, but not read anywhere else in this class.
		/// </summary>
		private int columnCount;

		internal override StyleBase Styles
		{
			get
			{
				return textStyle;
			}
			set
			{
				textStyle = (TextStyle)value;
			}
		}

		internal override TableStyleSet TableStyles
		{
			get
			{
				return tableStyles;
			}
			set
			{
				tableStyles = value;
			}
		}

		internal override int Id => 442866842;

		/// <summary>
		/// Write-only, because Split is the only reader of the backing field.
		/// </summary>
		internal bool IsOverFlowElement
		{
			set
			{
				isOverflowElement = value;
			}
		}

		internal int ColumnCount
		{
			get
			{
				return columnCount;
			}
			set
			{
				columnCount = value;
			}
		}

		internal override bool IsBlockElement => true;

		/// <summary>
		/// Builds the element that receives the remainder when a footer is split. The table styles
		/// object is shared by reference. The marquee settings and both width measurements are
		/// copied, so the second piece reports the same widths without measuring again. Lines,
		/// Styles, BoxStyles and ColumnCount are not carried over.
		/// </summary>
		internal override BoxLayoutElement GetSplittedElement
		{
			get
			{
				TableFooterElement element = new TableFooterElement();
				element.IsOverFlowElement = true;
				element.MarqueeDirection = MarqueeDirection;
				element.MarqueeEnable = MarqueeEnable;
				element.TableStyles = TableStyles;
				element.MaxNonBreakableContentWidth = MaxNonBreakableContentWidth;
				element.MaximumContentWidth = MaximumContentWidth;
				return element;
			}
		}

		/// <summary>
		/// Works out the painted rectangle and paints the background image if there is one. With
		/// the separate border model, each border whose style is not None widens the box: Width 100
		/// with a 2-unit solid left border and no right border gives a width of 102. With any other
		/// model, only x moves, by the horizontal border spacing: x 10 with spacing 4 paints at 14.
		/// </summary>
		private void DrawBackground(ContentWriter writer, Length2 x, Length2 y)
		{
			Length2 width = Width;
			Length2 height = Height;
			if (tableStyles.BorderCollapse == BorderCollapseKind.Separate)
			{
				if (BoxStyles.Border.LeftStyle != BorderStyleKind.None)
				{
					width = Length2.Add(width, BoxStyles.Border.LeftWidth);
				}
				if (BoxStyles.Border.RightStyle != BorderStyleKind.None)
				{
					width = Length2.Add(width, BoxStyles.Border.RightWidth);
				}
				if (BoxStyles.Border.TopStyle != BorderStyleKind.None)
				{
					height = Length2.Add(height, BoxStyles.Border.TopWidth);
				}
				if (BoxStyles.Border.BottomStyle != BorderStyleKind.None)
				{
					height = Length2.Add(height, BoxStyles.Border.BottomWidth);
				}
			}
			else if (tableStyles.HorizontalBorderSpacing.HasValue)
			{
				x = Length2.Add(x, tableStyles.HorizontalBorderSpacing.Value);
			}
			if (BackgroundImageResource != null)
			{
				BackgroundImageResource.PaintBackground(BoxStyles, writer, x, y, width, height);
			}
		}

		/// <summary>
		/// Same geometry as DrawBackground, but paints through PaintWithGraphicsState; it is used
		/// by the tagged Render path instead of Draw2.
		/// </summary>
		private void RenderBackground(ContentWriter writer, Length2 x, Length2 y)
		{
			Length2 width = Width;
			Length2 height = Height;
			if (tableStyles.BorderCollapse == BorderCollapseKind.Separate)
			{
				if (BoxStyles.Border.LeftStyle != BorderStyleKind.None)
				{
					width = Length2.Add(width, BoxStyles.Border.LeftWidth);
				}
				if (BoxStyles.Border.RightStyle != BorderStyleKind.None)
				{
					width = Length2.Add(width, BoxStyles.Border.RightWidth);
				}
				if (BoxStyles.Border.TopStyle != BorderStyleKind.None)
				{
					height = Length2.Add(height, BoxStyles.Border.TopWidth);
				}
				if (BoxStyles.Border.BottomStyle != BorderStyleKind.None)
				{
					height = Length2.Add(height, BoxStyles.Border.BottomWidth);
				}
			}
			else if (tableStyles.HorizontalBorderSpacing.HasValue)
			{
				x = Length2.Add(x, tableStyles.HorizontalBorderSpacing.Value);
			}
			if (BackgroundImageResource != null)
			{
				BackgroundImageResource.PaintWithGraphicsState(BoxStyles, writer, x, y, width, height);
			}
		}

		/// <summary>
		/// MaximumWidth is set before layout so LayoutBlockBox can read it. On a continuation
		/// piece, Lines.Reset() runs first, then LayoutBlockBox does the fitting and its result is
		/// returned unchanged.
		/// </summary>
		internal override LayoutElement Split(Length2 maxWidth, Length2 maxHeight)
		{
			MaximumWidth = maxWidth;
			if (isOverflowElement && Lines != null)
			{
				Lines.Reset();
			}
			return LayoutBlockBox(maxWidth, maxHeight);
		}

		/// <summary>
		/// The background is drawn before the lines so text paints over it. The walk stops at the
		/// first missing node or at a node whose Line is null.
		/// </summary>
		internal override void Draw2(ContentWriter writer, Length2 x, Length2 y)
		{
			DrawBackground(writer, x, y);
			if (Lines == null)
			{
				return;
			}
			LineNode line = Lines.Head;
			while (line != null && line.Line != null)
			{
				line.Line.DrawElements(writer, x, y);
				line = line.Next;
			}
		}

		/// <summary>
		/// Wraps the content in a TableFooterRowGroup structure element under parent. Every line is
		/// drawn with that element as its parent, so entries added to relations by child elements
		/// nest beneath it.
		/// </summary>
		internal override void Render(ContentWriter writer, Length2 x, Length2 y, StructureElement parent, ref List<RelationEntry> relations)
		{
			StructureElement item = new StructureElement(StructureTagType.TableFooterRowGroup, true)
			{
				Parent = parent
			};
			RenderBackground(writer, x, y);
			// Only a First or None piece registers an entry keyed by GetHashCode, so the other
			// pieces of a split footer add no second entry.
			if (Relation == ResultKind.First || Relation == ResultKind.None)
			{
				relations.Add(new RelationEntry(GetHashCode(), item));
			}
			if (Lines == null)
			{
				return;
			}
			LineNode line = Lines.Head;
			while (line != null && line.Line != null)
			{
				line.Line.DrawElementsWithPosition(writer, x, y, item, ref relations);
				line = line.Next;
			}
		}

		/// <summary>
		/// Computes the narrowest width the footer can take without breaking content. Horizontal
		/// margins and paddings form spacing, which is added to the larger of the widest child and
		/// the styled width. Example: margins 5+5 and paddings 2+2 give spacing 14. With a widest
		/// child of 80, a styled width of 100 gives 114, while a styled width of 60 or no width
		/// gives 94. The result is also stored in MaxNonBreakableContentWidth.
		/// </summary>
		internal override Length2 GetMaxNonBreakableContentWidth()
		{
			Length2 spacing = Length2.Add(Length2.Add(Length2.Add(BoxStyles.Margin.Left, BoxStyles.Margin.Right), BoxStyles.Padding.Left), BoxStyles.Padding.Right);
			Length2 widest = Length2.Zero;
			Length2 current = Length2.Zero;
			if (Lines != null)
			{
				LineNode line = Lines.Head;
				ElementNode node = null;
				while (line != null && line.Line != null)
				{
					node = line.Line.Elements.Head;
					while (node != null && node.Element != null)
					{
						// Children may depend on table styles while measuring, so they receive
						// this group's styles before being asked for their width.
						node.Element.TableStyles = TableStyles;
						current = node.Element.GetMaxNonBreakableContentWidth();
						if (Length2.LessThan(widest, current))
						{
							widest = current;
						}
						node = node.Next;
					}
					line = line.Next;
				}
			}
			if (!BoxStyles.Width.HasValue || !Length2.GreaterThan(BoxStyles.Width.Value, widest))
			{
				MaxNonBreakableContentWidth = Length2.Add(widest, spacing);
			}
			else
			{
				MaxNonBreakableContentWidth = Length2.Add(BoxStyles.Width.Value, spacing);
			}
			return MaxNonBreakableContentWidth;
		}

		/// <summary>
		/// Arranges every child first, because a child's MaximumContentWidth is read right after
		/// its own Arrange call. The widest child value is then added to GetContentExtent(): a
		/// widest child of 120 with an extent of 10 gives 130.
		/// </summary>
		internal override void Arrange()
		{
			Length2 left = Length2.Zero;
			Length2 current = Length2.Zero;
			Length2 left2 = GetContentExtent();
			if (Lines != null)
			{
				LineNode line = Lines.Head;
				ElementNode node = null;
				while (line != null && line.Line != null)
				{
					node = line.Line.Elements.Head;
					while (node != null && node.Element != null)
					{
						node.Element.TableStyles = TableStyles;
						node.Element.Arrange();
						current = node.Element.MaximumContentWidth;
						if (Length2.LessThan(left, current))
						{
							left = current;
						}
						node = node.Next;
					}
					line = line.Next;
				}
			}
			MaximumContentWidth = Length2.Add(left, left2);
		}

		/// <summary>
		/// Copies Styles, BoxStyles and TableStyles through their Clone methods, so the copy can be
		/// restyled without touching the original. The parent link is shared. isOverflowElement is
		/// not copied, so the clone always behaves as a first piece in Split.
		/// </summary>
		internal override LayoutElement Clone()
		{
			TableFooterElement element = new TableFooterElement();
			element.ParentLayoutElement = ParentLayoutElement;
			element.Styles = Styles.Clone();
			element.BoxStyles = (BoxStyle)BoxStyles.Clone();
			element.TableStyles = (TableStyleSet)TableStyles.Clone();
			element.ColumnCount = columnCount;
			if (Lines != null)
			{
				element.Lines = Lines.Clone();
			}
			return element;
		}
	}

	/// <summary>
	/// Header row group of a table. It behaves the same as the footer element in layout, measuring,
	/// splitting and cloning, but Render tags it as TableHeaderRowGroup.
	/// </summary>
	internal class TableHeaderElement : BoxLayoutElement
	{
		private TextStyle textStyle = new TextStyle();

		private TableStyleSet tableStyles;

		private bool isOverflowElement;

		private int columnCount;

		internal override StyleBase Styles
		{
			get
			{
				return textStyle;
			}
			set
			{
				textStyle = (TextStyle)value;
			}
		}

		internal override TableStyleSet TableStyles
		{
			get
			{
				return tableStyles;
			}
			set
			{
				tableStyles = value;
			}
		}

		internal override int Id => 889490394;

		internal bool IsOverFlowElement
		{
			set
			{
				isOverflowElement = value;
			}
		}

		internal int ColumnCount
		{
			get
			{
				return columnCount;
			}
			set
			{
				columnCount = value;
			}
		}

		internal override bool IsBlockElement => true;

		internal override BoxLayoutElement GetSplittedElement
		{
			get
			{
				// Continuation piece for a split header. It shares TableStyles by reference and
				// copies marquee settings and width measurements, but not the lines or box styles.
				TableHeaderElement element = new TableHeaderElement();
				element.IsOverFlowElement = true;
				element.MarqueeDirection = MarqueeDirection;
				element.MarqueeEnable = MarqueeEnable;
				element.TableStyles = TableStyles;
				element.MaxNonBreakableContentWidth = MaxNonBreakableContentWidth;
				element.MaximumContentWidth = MaximumContentWidth;
				return element;
			}
		}

		/// <summary>
		/// With the separate border model, visible borders enlarge the painted width and height.
		/// With any other model, only x shifts by the horizontal border spacing, when one is set.
		/// </summary>
		private void DrawBackground(ContentWriter writer, Length2 x, Length2 y)
		{
			Length2 width = Width;
			Length2 height = Height;
			if (tableStyles.BorderCollapse == BorderCollapseKind.Separate)
			{
				if (BoxStyles.Border.LeftStyle != BorderStyleKind.None)
				{
					width = Length2.Add(width, BoxStyles.Border.LeftWidth);
				}
				if (BoxStyles.Border.RightStyle != BorderStyleKind.None)
				{
					width = Length2.Add(width, BoxStyles.Border.RightWidth);
				}
				if (BoxStyles.Border.TopStyle != BorderStyleKind.None)
				{
					height = Length2.Add(height, BoxStyles.Border.TopWidth);
				}
				if (BoxStyles.Border.BottomStyle != BorderStyleKind.None)
				{
					height = Length2.Add(height, BoxStyles.Border.BottomWidth);
				}
			}
			else if (tableStyles.HorizontalBorderSpacing.HasValue)
			{
				x = Length2.Add(x, tableStyles.HorizontalBorderSpacing.Value);
			}
			if (BackgroundImageResource != null)
			{
				BackgroundImageResource.PaintBackground(BoxStyles, writer, x, y, width, height);
			}
		}

		private void RenderBackground(ContentWriter writer, Length2 x, Length2 y)
		{
			Length2 width = Width;
			Length2 height = Height;
			if (tableStyles.BorderCollapse == BorderCollapseKind.Separate)
			{
				if (BoxStyles.Border.LeftStyle != BorderStyleKind.None)
				{
					width = Length2.Add(width, BoxStyles.Border.LeftWidth);
				}
				if (BoxStyles.Border.RightStyle != BorderStyleKind.None)
				{
					width = Length2.Add(width, BoxStyles.Border.RightWidth);
				}
				if (BoxStyles.Border.TopStyle != BorderStyleKind.None)
				{
					height = Length2.Add(height, BoxStyles.Border.TopWidth);
				}
				if (BoxStyles.Border.BottomStyle != BorderStyleKind.None)
				{
					height = Length2.Add(height, BoxStyles.Border.BottomWidth);
				}
			}
			else if (tableStyles.HorizontalBorderSpacing.HasValue)
			{
				x = Length2.Add(x, tableStyles.HorizontalBorderSpacing.Value);
			}
			if (BackgroundImageResource != null)
			{
				BackgroundImageResource.PaintWithGraphicsState(BoxStyles, writer, x, y, width, height);
			}
		}

		/// <summary>
		/// On a continuation piece, Lines is reset before LayoutBlockBox runs.
		/// </summary>
		internal override LayoutElement Split(Length2 maxWidth, Length2 maxHeight)
		{
			MaximumWidth = maxWidth;
			if (isOverflowElement && Lines != null)
			{
				Lines.Reset();
			}
			return LayoutBlockBox(maxWidth, maxHeight);
		}

		internal override void Draw2(ContentWriter writer, Length2 x, Length2 y)
		{
			DrawBackground(writer, x, y);
			if (Lines == null)
			{
				return;
			}
			LineNode line = Lines.Head;
			while (line != null && line.Line != null)
			{
				line.Line.DrawElements(writer, x, y);
				line = line.Next;
			}
		}

		internal override void Render(ContentWriter writer, Length2 x, Length2 y, StructureElement parent, ref List<RelationEntry> relations)
		{
			// Uses the header row-group tag; relation registration and line drawing follow the
			// footer's rules.
			StructureElement item = new StructureElement(StructureTagType.TableHeaderRowGroup, true)
			{
				Parent = parent
			};
			RenderBackground(writer, x, y);
			if (Relation == ResultKind.First || Relation == ResultKind.None)
			{
				relations.Add(new RelationEntry(GetHashCode(), item));
			}
			if (Lines == null)
			{
				return;
			}
			LineNode line = Lines.Head;
			while (line != null && line.Line != null)
			{
				line.Line.DrawElementsWithPosition(writer, x, y, item, ref relations);
				line = line.Next;
			}
		}

		/// <summary>
		/// Returns horizontal margins and paddings plus the larger of the widest child and the
		/// styled width, and caches the value in MaxNonBreakableContentWidth.
		/// </summary>
		internal override Length2 GetMaxNonBreakableContentWidth()
		{
			Length2 spacing = Length2.Add(Length2.Add(Length2.Add(BoxStyles.Margin.Left, BoxStyles.Margin.Right), BoxStyles.Padding.Left), BoxStyles.Padding.Right);
			Length2 widest = Length2.Zero;
			Length2 current = Length2.Zero;
			if (Lines != null)
			{
				LineNode line = Lines.Head;
				ElementNode node = null;
				while (line != null && line.Line != null)
				{
					node = line.Line.Elements.Head;
					while (node != null && node.Element != null)
					{
						node.Element.TableStyles = TableStyles;
						current = node.Element.GetMaxNonBreakableContentWidth();
						if (Length2.LessThan(widest, current))
						{
							widest = current;
						}
						node = node.Next;
					}
					line = line.Next;
				}
			}
			if (!BoxStyles.Width.HasValue || !Length2.GreaterThan(BoxStyles.Width.Value, widest))
			{
				MaxNonBreakableContentWidth = Length2.Add(widest, spacing);
			}
			else
			{
				MaxNonBreakableContentWidth = Length2.Add(BoxStyles.Width.Value, spacing);
			}
			return MaxNonBreakableContentWidth;
		}

		/// <summary>
		/// Each child is arranged before its MaximumContentWidth is read. The widest value plus
		/// GetContentExtent() becomes this element's MaximumContentWidth.
		/// </summary>
		internal override void Arrange()
		{
			Length2 left = Length2.Zero;
			Length2 current = Length2.Zero;
			Length2 left2 = GetContentExtent();
			if (Lines != null)
			{
				LineNode line = Lines.Head;
				ElementNode node = null;
				while (line != null && line.Line != null)
				{
					node = line.Line.Elements.Head;
					while (node != null && node.Element != null)
					{
						node.Element.TableStyles = TableStyles;
						node.Element.Arrange();
						current = node.Element.MaximumContentWidth;
						if (Length2.LessThan(left, current))
						{
							left = current;
						}
						node = node.Next;
					}
					line = line.Next;
				}
			}
			MaximumContentWidth = Length2.Add(left, left2);
		}

		/// <summary>
		/// Styles are cloned deeply and the parent link is shared; isOverflowElement starts false
		/// on the copy.
		/// </summary>
		internal override LayoutElement Clone()
		{
			TableHeaderElement element = new TableHeaderElement();
			element.ParentLayoutElement = ParentLayoutElement;
			element.Styles = Styles.Clone();
			element.BoxStyles = (BoxStyle)BoxStyles.Clone();
			element.TableStyles = (TableStyleSet)TableStyles.Clone();
			element.ColumnCount = columnCount;
			if (Lines != null)
			{
				element.Lines = Lines.Clone();
			}
			return element;
		}
	}

	/// <summary>
	/// Paragraph-like box whose block or inline status can be set from outside. Measuring, layout,
	/// drawing and word splitting all go to the base class helpers.
	/// </summary>
	internal class ParagraphElement7 : BoxLayoutElement
	{
		private TextStyle textStyle = new TextStyle();

		private bool isBlockElement;

		internal override StyleBase Styles
		{
			get
			{
				return textStyle;
			}
			set
			{
				textStyle = (TextStyle)value;
			}
		}

		internal override bool IsBlockElement
		{
			get
			{
				return isBlockElement;
			}
			set
			{
				isBlockElement = value;
			}
		}

		internal override int Id => 35;

		/// <summary>
		/// Gives an empty element for the remainder of a split; nothing is copied, unlike the table
		/// row-group elements.
		/// </summary>
		internal override BoxLayoutElement GetSplittedElement => new ParagraphElement7();

		internal override Length2 GetMaxNonBreakableContentWidth()
		{
			EnsureMaxNonBreakableWidth();
			return MaxNonBreakableContentWidth;
		}

		internal override void Arrange()
		{
			EnsureMaximumContentWidth();
		}

		internal override LayoutElement Split(Length2 maxWidth, Length2 maxHeight)
		{
			return LayoutWithSizing(maxWidth, maxHeight);
		}

		internal override void Draw2(ContentWriter writer, Length2 x, Length2 y)
		{
			DrawBox(writer, x, y);
		}

		/// <summary>
		/// parent must be non-null, since its TagType is read directly. When parent is already a
		/// Paragraph, the content joins it instead of nesting a second paragraph; otherwise a new
		/// Paragraph element is created under parent.
		/// </summary>
		internal override void Render(ContentWriter writer, Length2 x, Length2 y, StructureElement parent, ref List<RelationEntry> relations)
		{
			StructureElement element = null;
			if (parent.TagType == null || parent.TagType != StructureTagType.Paragraph)
			{
				element = new StructureElement(StructureTagType.Paragraph, true)
				{
					Parent = parent
				};
			}
			else
			{
				element = parent;
			}
			// Only First or None pieces register, so a paragraph continued across a split maps to
			// one entry.
			if (Relation == ResultKind.First || Relation == ResultKind.None)
			{
				relations.Add(new RelationEntry(GetHashCode(), element));
			}
			DrawWithRelations(writer, x, y, element, ref relations);
		}

		/// <summary>
		/// The continuation is whatever SplitFirstWord returns.
		/// </summary>
		internal override LayoutElement GetContinuation()
		{
			return SplitFirstWord();
		}

		/// <summary>
		/// The block flag is copied together with cloned styles and lines; the parent link is
		/// shared.
		/// </summary>
		internal override LayoutElement Clone()
		{
			ParagraphElement7 element = new ParagraphElement7();
			element.ParentLayoutElement = ParentLayoutElement;
			element.Styles = Styles.Clone();
			element.BoxStyles = (BoxStyle)BoxStyles.Clone();
			element.IsBlockElement = isBlockElement;
			if (Lines != null)
			{
				element.Lines = Lines.Clone();
			}
			return element;
		}
	}

	internal class ResourceUriHelper
	{
		/// <summary>
		/// When AbsolutePath is itself a well-formed absolute URI, the trailing file name is cut
		/// off, and the URI is returned unchanged if there is no file name. For file URIs, the
		/// result is the directory part of the path plus a backslash, so a later relative combine
		/// treats it as a folder. In any other case, the input is returned as is.
		/// </summary>
		internal static Uri GetParentDirectory(Uri uri)
		{
			if (Uri.IsWellFormedUriString(uri.AbsolutePath, UriKind.Absolute))
			{
				string fileName = Path.GetFileName(uri.AbsolutePath);
				if (fileName != null && fileName.Length > 0)
				{
					return new Uri(uri.AbsolutePath.Substring(0, uri.AbsolutePath.Length - fileName.Length));
				}
				return uri;
			}
			if (uri.IsFile)
			{
				return new Uri(Path.GetDirectoryName(uri.AbsolutePath) + "\\");
			}
			return uri;
		}

		/// <summary>
		/// A path counts as UNC only when it starts with two backslashes.
		/// </summary>
		internal static bool IsUncPath(string path)
		{
			if (path.StartsWith("\\\\"))
			{
				return true;
			}
			return false;
		}

		internal static bool HasDrivePrefix(string path)
		{
			if (path.IndexOf(':') >= 1)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Absolute URIs, drive paths and UNC paths are returned unchanged; only relative paths are
		/// rebased onto basePath. basePath has to parse as an absolute URI or rooted path, or new
		/// Uri(basePath) throws UriFormatException.
		/// </summary>
		internal static string ResolveRelativePath(string path, string basePath)
		{
			if (!Uri.IsWellFormedUriString(path, UriKind.Absolute) && !HasDrivePrefix(path) && !IsUncPath(path))
			{
				if (path.StartsWith(".."))
				{
					int index = 0;
					int levels = 0;
					// Counts ".." steps, moving 3 characters each time for the dots plus one
					// separator. For "../../img/a.png", hits at 0 and 3 give levels 2 and index 6,
					// and path becomes "img/a.png".
					while (path.IndexOf("..", index) >= 0)
					{
						levels++;
						index += 3;
					}
					path = path.Substring(index);
					char[] anyOf = new char[2]
					{
						'\\',
						'/'
					};
					// Each level drops the trailing separator, then cuts after the last remaining
					// separator. Example: "C:\site\pages\" becomes "C:\site\" and then "C:\". When
					// the last separator sits at index 1 or earlier, a backslash is appended and
					// the climb stops.
					for (int i = 0; i < levels; i++)
					{
						basePath = basePath.Substring(0, basePath.Length - 1);
						if (basePath.LastIndexOfAny(anyOf) > 1)
						{
							basePath = basePath.Substring(0, basePath.LastIndexOfAny(anyOf) + 1);
						}
						else
						{
							basePath += "\\";
							break;
						}
					}
				}
				// A leading "//" is removed so the remainder combines as a path relative to
				// basePath.
				if (path.StartsWith("//"))
				{
					path = path.Remove(0, 2);
				}
				Uri uri = new Uri(new Uri(basePath), path);
				// File results are returned as local paths, and others as full absolute URI text.
				if (uri.IsFile)
				{
					path = uri.LocalPath;
				}
				else
				{
					path = uri.AbsoluteUri;
				}
			}
			return path;
		}

		/// <summary>
		/// Combines a base and a reference taken from markup. "&amp;amp;" in the reference becomes
		/// "&amp;", and "%2520" in the base becomes a space. Returns null when the base is null or
		/// when both are not well-formed and the base is not a file URI. A non-null base that fails
		/// to parse makes new Uri throw.
		/// </summary>
		internal static Uri CombineUri(string baseUri, string relativeUri)
		{
			if (relativeUri.Contains("&amp;"))
			{
				relativeUri = relativeUri.Replace("&amp;", "&");
			}
			if (baseUri != null && baseUri.Contains("%2520"))
			{
				baseUri = baseUri.Replace("%2520", " ");
			}
			if (Uri.IsWellFormedUriString(baseUri, UriKind.Absolute) && Uri.IsWellFormedUriString(relativeUri, UriKind.RelativeOrAbsolute))
			{
				return new Uri(new Uri(baseUri), relativeUri);
			}
			if (baseUri != null && new Uri(baseUri).IsFile)
			{
				return new Uri(new Uri(baseUri), relativeUri);
			}
			return null;
		}

		/// <summary>
		/// Fetches the whole resource as bytes, using an HTTP request for non-file URIs and a file
		/// request for file URIs. Any other scheme fails the cast to HttpWebRequest with
		/// InvalidCastException.
		/// </summary>
		internal static byte[] DownloadBytes(Uri uri)
		{
			Stream stream = null;
			try
			{
				if (!uri.IsFile)
				{
					stream = ((HttpWebResponse)((HttpWebRequest)WebRequest.Create(uri)).GetResponse()).GetResponseStream();
				}
				else
				{
					stream = ((FileWebResponse)((FileWebRequest)WebRequest.Create(uri)).GetResponse()).GetResponseStream();
				}
				// A seekable stream is read into one buffer sized from stream.Length.
				if (stream.CanSeek)
				{
					byte[] array = new byte[stream.Length];
					stream.Read(array, 0, array.Length);
					return array;
				}
				// A stream without a length is copied in 1024-byte chunks until Read returns 0;
				// the final zero-length Write adds nothing.
				byte[] buffer = new byte[1024];
				MemoryStream memoryStream = new MemoryStream(1024);
				int count = 0;
				do
				{
					count = stream.Read(buffer, 0, 1024);
					memoryStream.Write(buffer, 0, count);
				}
				while (count > 0);
				return memoryStream.ToArray();
			}
			finally
			{
				// Closes the stream on success and on exceptions; if the request failed before a
				// stream existed, the null-conditional skips the close.
				stream?.Close();
			}
		}
	}

	/// <summary>
	/// Paragraph-like box with a settable block flag. Its measuring, layout, splitting, drawing,
	/// tagging and cloning match ParagraphElement7, and only its Id differs.
	/// </summary>
	internal class ParagraphBlockElement : BoxLayoutElement
	{
		private TextStyle textStyle = new TextStyle();

		private bool isBlockElement;

		internal override StyleBase Styles
		{
			get
			{
				return textStyle;
			}
			set
			{
				textStyle = (TextStyle)value;
			}
		}

		internal override bool IsBlockElement
		{
			get
			{
				return isBlockElement;
			}
			set
			{
				isBlockElement = value;
			}
		}

		internal override int Id => 122967;

		internal override BoxLayoutElement GetSplittedElement => new ParagraphBlockElement();

		internal override Length2 GetMaxNonBreakableContentWidth()
		{
			EnsureMaxNonBreakableWidth();
			return MaxNonBreakableContentWidth;
		}

		internal override void Arrange()
		{
			EnsureMaximumContentWidth();
		}

		internal override LayoutElement Split(Length2 maxWidth, Length2 maxHeight)
		{
			return LayoutWithSizing(maxWidth, maxHeight);
		}

		internal override void Draw2(ContentWriter writer, Length2 x, Length2 y)
		{
			DrawBox(writer, x, y);
		}

		internal override LayoutElement GetContinuation()
		{
			return SplitFirstWord();
		}

		/// <summary>
		/// Joins a parent that is already a Paragraph; otherwise a new Paragraph element is created
		/// beneath it. Only First or None pieces add a relation entry.
		/// </summary>
		internal override void Render(ContentWriter writer, Length2 x, Length2 y, StructureElement parent, ref List<RelationEntry> relations)
		{
			StructureElement element = null;
			if (parent.TagType == null || parent.TagType != StructureTagType.Paragraph)
			{
				element = new StructureElement(StructureTagType.Paragraph, true)
				{
					Parent = parent
				};
			}
			else
			{
				element = parent;
			}
			if (Relation == ResultKind.First || Relation == ResultKind.None)
			{
				relations.Add(new RelationEntry(GetHashCode(), element));
			}
			DrawWithRelations(writer, x, y, element, ref relations);
		}

		internal override LayoutElement Clone()
		{
			ParagraphBlockElement element = new ParagraphBlockElement();
			element.ParentLayoutElement = ParentLayoutElement;
			element.Styles = Styles.Clone();
			element.BoxStyles = (BoxStyle)BoxStyles.Clone();
			element.IsBlockElement = isBlockElement;
			if (Lines != null)
			{
				element.Lines = Lines.Clone();
			}
			return element;
		}
	}
}
namespace App.Html.Styling
{
	/// <summary>
	/// Pairs an integer hash with a typed property value. Because this is a struct, the setters
	/// change only the copy they are called on, not a value already stored in an array or
	/// collection.
	/// </summary>
	internal struct HashedStyleEntry<T0>
	{
		private int hashName;

		private T0 propertyValue;

		internal HashedStyleEntry(int hashName, T0 propertyValue)
		{
			this.hashName = hashName;
			this.propertyValue = propertyValue;
		}

		internal int HashName
		{
			get
			{
				return hashName;
			}
			set
			{
				hashName = value;
			}
		}

		internal T0 PropertyValue
		{
			get
			{
				return propertyValue;
			}
			set
			{
				propertyValue = value;
			}
		}
	}

	/// <summary>
	/// Reference-type pairing of a hash and an attribute source. The hash is fixed at construction,
	/// while the value can be replaced later.
	/// </summary>
	internal class StyleEntry
	{
		private int hashName;

		private AttributeSource propertyValue;

		internal int HashName => hashName;

		internal AttributeSource PropertyValue
		{
			get
			{
				return propertyValue;
			}
			set
			{
				propertyValue = value;
			}
		}

		internal StyleEntry(int hashName, AttributeSource propertyValue)
		{
			this.hashName = hashName;
			this.propertyValue = propertyValue;
		}

		/// <summary>
		/// Linear scan of the first count slots, skipping nulls; the first match wins when a hash
		/// appears more than once. Returns null when count is 0 or nothing matches, and count must
		/// not exceed entries.Length or indexing throws.
		/// </summary>
		internal static StyleEntry FindByHash(StyleEntry[] entries, int count, int hash)
		{
			for (int i = 0; i < count; i++)
			{
				if (entries[i] != null && entries[i].HashName == hash)
				{
					return entries[i];
				}
			}
			return null;
		}
	}
}
