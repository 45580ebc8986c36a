namespace PdfMerging
{
	internal abstract partial class ObjectStore
	{
		/// <summary>
		/// Writes the stored object as a resource entry's value (the form-appearance resource
		/// dictionaries call it under this name).
		/// </summary>
		internal void WriteTo(Core.BelleTor.IO.PdfWriter writer)
		{
			WriteValue(writer);
		}
	}
}
