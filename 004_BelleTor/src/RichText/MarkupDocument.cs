/*
 * Loads field markup into an XmlDocument and walks it recursively into a tree of TextTag objects.
 * Each node's lowercased name is turned into a key by NameObjectBase.ComputeKey. One key starts a
 * ParagraphTag, which goes into the top-level list. Other keys add a styled, bold or italic tag to
 * the child list passed in, then recurse into that tag's own children. The first paragraph seen
 * becomes StartTag.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using PdfMerging;

namespace RichText
{
	internal class MarkupDocument
	{
		private List<TextTag> tags;
		private XmlDocument document;
		private ParagraphTag startTag;

		internal MarkupDocument(string fieldText)
		{
			if (fieldText != null)
			{
				document = new XmlDocument();
				// With no resolver, external resources such as DTDs are not fetched while the
				// markup loads.
				document.XmlResolver = null;
				document.LoadXml(fieldText);
			}
		}

		internal XmlDocument Document
		{
			get { return document; }
		}

		internal List<TextTag> Tags
		{
			get { return tags; }
		}

		internal string Text
		{
			get { return document.DocumentElement.InnerText; }
		}

		internal ParagraphTag StartTag
		{
			get { return startTag; }
		}

		internal void ParseNodes(XmlNodeList allNodes, List<TextTag> childTags, BelleTor.PageElements.Forms.RichTextField newFormField)
		{
			TextTag parent = null;

			foreach (XmlNode node in allNodes)
			{
				if (tags != null)
				{
					// The parent given to new child tags is the most recently added paragraph, not
					// the enclosing element, and it stays null until a paragraph exists.
					parent = tags[tags.Count - 1];
				}

				switch (NameObjectBase.ComputeKey(node.Name.ToLower()))
				{
					case 48:

						if (tags == null)
						{
							tags = new List<TextTag>();
						}

						var tag = new ParagraphTag(node);

						if (startTag == null)
						{
							startTag = tag;
						}

						tags.Add(tag);

						if (node.ChildNodes != null)
						{
							// Children of a paragraph are collected into that paragraph's own
							// ChildTags, while the paragraph itself only goes into the top-level
							// list.
							ParseNodes(node.ChildNodes, tag.ChildTags, newFormField);
						}

						break;

					case 13568110:
						var span = new StyledText(node, parent);
						childTags.Add(span);

						if (node.ChildNodes != null)
						{
							ParseNodes(node.ChildNodes, span.ChildTags, newFormField);
						}
						break;

					case 34:
						var href = new BoldTag(node, parent);
						childTags.Add(href);

						if (node.ChildNodes != null)
						{
							ParseNodes(node.ChildNodes, href.ChildTags, newFormField);
						}
						break;

					case 41:
						var emphasis = new ItalicTag(node, parent);
						childTags.Add(emphasis);

						if (node.ChildNodes != null)
						{
							ParseNodes(node.ChildNodes, emphasis.ChildTags, newFormField);
						}
						break;
				}
			}
		}
	}
}
