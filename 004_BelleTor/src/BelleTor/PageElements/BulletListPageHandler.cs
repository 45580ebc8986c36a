using Core.BelleTor.IO;

namespace BelleTor.PageElements
{
	/// <summary>
	/// Item collection of a bulleted list: draws each item with the list's bullet in front of its
	/// first line, and goes on from the item where the list broke off on the page before.
	/// </summary>
	internal class BulletListPageHandler : ListItemCollection
	{
		private readonly BulletList bulletList;

		internal BulletListPageHandler(BulletList parent) : base(parent)
		{
			bulletList = parent;
		}

		internal override float Draw(ContentWriter writer, float x, float y, LineSequence qIn, float availableHeight)
		{
			int start = 0;
			// The line the item resumes at: a bullet goes only in front of a first line (0); -1
			// when the list broke off inside the item's sub-lists.
			int resumeLine = 0;
			LineSequence innerQIn = qIn;
			if (qIn != null)
			{
				object value = qIn.ReadNext();
				if (value != null)
				{
					start = (int)value;
				}
				innerQIn = qIn.Copy();
				if (qIn.GetCount() - 2 == qIn.GetPosition())
				{
					resumeLine = (int)qIn.PeekNext();
				}
			}
			for (int i = start; i < Count; i++)
			{
				ListItemLayout item = this[i];
				if (qIn != null)
				{
					if (qIn.GetPosition() < qIn.GetCount() - 2)
					{
						resumeLine = -1;
					}
					else if (qIn.GetCount() - 1 == qIn.GetPosition())
					{
						resumeLine = 0;
					}
				}
				float height = item.GetRequiredHeight(innerQIn);
				if (writer.Document.Tag != null)
				{
					AssignTags(writer, item, x, y, item.GetTextLineCount() == 1 && height > availableHeight && resumeLine == 0);
				}
				bool fits = height < availableHeight || (availableHeight == BaseHeight && item.LineCount == 1);
				// Nothing more is drawn when not even the item's next line fits, unless the whole
				// height is on offer.
				if (!fits && (availableHeight != BaseHeight || BaseHeight < 0) && ((resumeLine == 0 && item.Leading + item.ListItemTopMargin > availableHeight) || (resumeLine > 0 && item.Leading > availableHeight)))
				{
					break;
				}
				if (resumeLine == 0 && bulletList.BulletStyle != Bullet.None)
				{
					bulletList.BulletStyle.DrawBullet(writer, x, y + item.ListItemTopMargin, item, bulletList.BulletStyle);
				}
				if (!fits)
				{
					item.BaseHeight = BaseHeight;
					return item.Draw(writer, x, y, availableHeight, qIn);
				}
				y = item.Draw(writer, x, y, availableHeight, qIn);
				availableHeight -= height;
			}
			return y;
		}
	}
}
