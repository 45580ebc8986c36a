/*
 * Holds a model name and id that are set once in the constructor and exposed through read-only
 * properties.
 */
namespace Clarity.FileAccessor.Models
{
	public class FileAccessorModelDataBase
	{
		private string name;
		private string modelId;

		public FileAccessorModelDataBase(string name, string modelId)
		{
			this.name = name;
			this.modelId = modelId;
		}

		public string Name
		{
			get
			{
				return name;
			}
		}

		public string Id
		{
			get
			{
				return modelId;
			}
		}
	}
}
