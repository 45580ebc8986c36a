namespace Telsavia.RevitTaskPlugins
{
	/// <summary>A linked model that the document refers to but could not load.</summary>
	public class MissingModel
	{
		public string Name { get; set; }

		/// <summary>How the link's path is kept (e.g. "Relative", "Absolute", "Server", "RevitLink").</summary>
		public string PathType { get; set; }

		public override string ToString() => $"{Name} ({PathType})";
	}
}
