/*
 * A structure tag type that carries a free tag name and returns it from ToString.
 */
namespace Graphics.BelleTor
{
	internal class StructureTagName : StructureTagType
	{
		private string tagType;

		internal StructureTagName(string tagType)
		{
			this.tagType = tagType;
		}

		public override string ToString()
		{
			return this.tagType;
		}
	}
}
