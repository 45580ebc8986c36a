/*
 * Numbered sub-list container whose bullets are built from a prefix, a number in the given
 * SectionNumberStyle and a suffix. The constructor installs a SubListItemCollection, so measuring,
 * drawing and splitting are ready as soon as it is built.
 */
using Graphics.BelleTor;

namespace BelleTor.PageElements
{
	internal class SubList : ListContainer, ListItemBase
	{
		private SectionNumberStyle bulletType;
		/// <summary>
		/// With the default "." suffix and empty prefix, a bullet is the number followed by a
		/// period.
		/// </summary>
		private string bulletSuffix = ".";
		private string bulletPrefix = "";

		internal SubList(float width, float height, PdfFont font, float fontSize, SectionNumberStyle nStyle, bool rightToLeft) : base(width, height, font, fontSize, rightToLeft)
		{
			bulletType = nStyle;
			SetItems(new SubListItemCollection(this));
		}

		public string BulletPrefix
		{
			get
			{
				return bulletPrefix;
			}
			set
			{
				bulletPrefix = value;
			}
		}

		/// <summary>
		/// Re-implementing ListItemBase here makes interface reads return these values instead of
		/// the base container's empty strings and Numeric style.
		/// </summary>
		string ListItemBase.BulletPrefix
		{
			get
			{
				return bulletPrefix;
			}
		}

		public string BulletSuffix
		{
			get
			{
				return bulletSuffix;
			}
			set
			{
				bulletSuffix = value;
			}
		}

		string ListItemBase.BulletSuffix
		{
			get
			{
				return bulletSuffix;
			}
		}

		internal SectionNumberStyle BulletType
		{
			get
			{
				return bulletType;
			}
		}

		SectionNumberStyle ListItemBase.BulletType
		{
			get
			{
				return bulletType;
			}
		}
	}
}
