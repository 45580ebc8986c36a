/*
 * Tracks a drawing position for a LabelBlockElement together with the ContentWriter it is written
 * to. The position starts at the element's X and Y and can be moved freely, while the writer and
 * element stay fixed after construction.
 */
namespace App.Tables
{
	internal class TableCursor2
	{
		private float currentX;
		private float currentY;
		private BelleTor.PageElements.LabelBlockElement table;
		private Core.BelleTor.IO.ContentWriter writer;

		internal TableCursor2(BelleTor.PageElements.LabelBlockElement table2, Core.BelleTor.IO.ContentWriter writer)
		{
			this.currentX = table2.X;
			this.currentY = table2.Y;
			this.writer = writer;
			this.table = table2;
		}

		internal float CurrentX
		{
			get
			{
				return this.currentX;
			}
			set
			{
				this.currentX = value;
			}
		}

		internal float CurrentY
		{
			get
			{
				return this.currentY;
			}
			set
			{
				this.currentY = value;
			}
		}

		internal Core.BelleTor.IO.ContentWriter Writer
		{
			get
			{
				return this.writer;
			}
		}

		internal BelleTor.PageElements.LabelBlockElement Table2
		{
			get
			{
				return this.table;
			}
		}
	}
}
