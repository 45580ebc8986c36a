/*
 * Keeps HTML tags in a circular doubly linked list around a sentinel node whose tag is null. An
 * empty list is just the sentinel linked to itself, so inserts and removals need no end cases.
 * Insert links a node between two neighbours, NodeAt finds a position by walking from the nearer
 * end, and count and modificationCount change together on every insert and removal.
 */
using System;
using Graphics.BelleTor;
using Layout;
using Units;
using App.Html.Styling;

namespace HtmlElements
{
	internal class ElementList2
	{
		private int count;
		
		internal int modificationCount;
		
		/// <summary>
		/// Sentinel node: its null tag is what ContainsHash stops on.
		/// </summary>
		internal TagNode head = new TagNode(null, null, null);
		
		internal ElementList2()
		{
			head.NextNode = head.PreviousNode = head;
		}
		
		internal int Count
		{
			get
			{
				return count;
			}
		}
		
		internal void Add(HtmlTagBase tag)
		{
			Insert(count, tag);
		}
		
		internal ElementList2 Clone()
		{
			ElementList2 list = new ElementList2();
			if (Count > 0)
			{
				for (TagNode node = head.NextNode; node != head; node = node.NextNode)
				{
					list.Add(node.CurrentNode);
				}
			}
			return list;
		}
		
		internal void Insert(int index, HtmlTagBase tag)
		{
			TagNode newNode;
			// When index equals count, the new node goes between the last node and the sentinel,
			// which appends it.
			if (index == count)
			{
				newNode = new TagNode(tag, head, head.PreviousNode);
			}
			else
			{
				TagNode next = NodeAt(index);
				newNode = new TagNode(tag, next, next.PreviousNode);
			}
			newNode.PreviousNode.NextNode = newNode;
			newNode.NextNode.PreviousNode = newNode;
			count++;
			modificationCount++;
		}
		
		internal void RemoveByHash(int hashName)
		{
			// Walks from the tail, so only the last tag with a matching hash is removed.
			for (TagNode node = head.PreviousNode; node != head; node = node.PreviousNode)
			{
				if (node.CurrentNode.HashName == hashName)
				{
					RemoveNode(node);
					return;
				}
			}
		}
		
		internal void RemoveNode(TagNode node)
		{
			// The sentinel is never unlinked, so passing head leaves the list unchanged.
			if (node != head)
			{
				node.PreviousNode.NextNode = node.NextNode;
				node.NextNode.PreviousNode = node.PreviousNode;
				count--;
				modificationCount++;
			}
		}
		
		internal TagNode NodeAt(int index)
		{
			if (index < 0 || count <= index)
			{
				throw new ColorException("Index out of bounds.");
			}
			TagNode node = head;
			// Walks from the nearer end. With count 5, index 1 takes two forward steps from head,
			// while index 3 takes count minus index, two backward steps.
			if (index < count / 2)
			{
				for (int i = 0; i <= index; i++)
				{
					node = node.NextNode;
				}
			}
			else
			{
				for (int i = count; i > index; i--)
				{
					node = node.PreviousNode;
				}
			}
			return node;
		}
		
		internal bool ContainsHash(int hashName)
		{
			for (TagNode node = head.NextNode; node.CurrentNode != null; node = node.NextNode)
			{
				if (node.CurrentNode.HashName == hashName)
				{
					return true;
				}
			}
			return false;
		}
	}
}
