using Graphics.BelleTor;

namespace BelleTor.PageElements
{
	/// <summary>
	/// Represents a bulleted list.
	/// </summary>
	internal class BulletList : ListContainer
	{
		private Bullet _cBullet;

		/// <summary>
		/// Initializes a new instance of the BulletList class.
		/// </summary>
		/// <param name="width">Width of List. </param>
		/// <param name="height">Height of List. </param>
		/// <param name="font"><see cref="PdfFont"/> of the TextBlock. </param>
		/// <param name="fontSize">The font size for the item. </param>
		/// <param name="bullet">The <see cref="Bullet"/> for the item. </param>
		/// <param name="rightToLeft"><b>True</b> if text direction is Right to Left, otherwise, <b>false</b>.
		/// When direction is Right to Left and alignment is Left, text aligns at right side.</param>
		internal BulletList(float width, float height, PdfFont font, float fontSize, Bullet bullet, bool rightToLeft) : base(width, height, font, fontSize, rightToLeft)
		{
			// The item collection, which draws the bullets, is set at construction. Replacing
			// BulletStyle later changes only the stored bullet.
			_cBullet = bullet;
			SetItems(new BulletListPageHandler(this));
		}

		/// <summary>
		/// Gets or sets the bulleting style.
		/// </summary>
		public Bullet BulletStyle
		{
			get { return _cBullet; }
			set { _cBullet = value; }
		}
	}
}
