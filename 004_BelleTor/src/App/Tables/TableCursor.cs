namespace App.Tables
{
	/// <summary>
	/// Tracks the current drawing position while a table is written row by row with TableElement
	/// rows, starting at the table's own X and Y. TableCursor2 is the same cursor for TableRow rows.
	/// </summary>
	internal class TableCursor
	{
		private float currentX;
		private float currentY;
		private BelleTor.PageElements.LabelBlockElement table;
		private Core.BelleTor.IO.ContentWriter writer;

		internal TableCursor(BelleTor.PageElements.LabelBlockElement table, Core.BelleTor.IO.ContentWriter writer)
		{
			this.currentX = table.X;
			this.currentY = table.Y;
			this.writer = writer;
			this.table = table;
		}

		internal float CurrentX
		{
			get { return this.currentX; }
			set { this.currentX = value; }
		}

		internal float CurrentY
		{
			get { return this.currentY; }
			set { this.currentY = value; }
		}

		internal Core.BelleTor.IO.ContentWriter Writer
		{
			get { return this.writer; }
		}

		internal BelleTor.PageElements.LabelBlockElement Table
		{
			get { return this.table; }
		}
	}
}
