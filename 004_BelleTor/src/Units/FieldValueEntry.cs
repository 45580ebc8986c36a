using App.Pdf.Writing;
using Core.BelleTor.IO;

namespace Units
{
	///<summary>
	///Defines a named entry that also writes a default value.
	///</summary>
	internal class FieldValueEntry : NamedEntry
	{
		private string defaultVersion = string.Empty;

		///<summary>
		///Initializes a new instance of the <see cref="T:Units.FieldValueEntry" /> class.
		///</summary>
		/// <param name="name">The name of the entry.</param>
		/// <param name="defaultVersion">The value written after the base entries.</param>
		/// <param name="path">The path.</param>
		/// <param name="isOutsideWpacket">Passed to the base entry.</param>
		internal FieldValueEntry(string name, string defaultVersion, string path, bool isOutsideWpacket) : base(name, path, isOutsideWpacket)
		{
			this.defaultVersion = defaultVersion;
		}


		internal override void WriteEntries(PdfWriter writer)
		{
			// V must follow the base entries and come before the close. This assumes the base
			// leaves the dictionary open.
			base.WriteEntries(writer);

			writer.WriteName((byte)'V');
			// An empty defaultVersion still writes a V entry, with an empty text value.
			writer.WriteText(this.defaultVersion);

			writer.WriteDictionaryClose();
		}
	}
}
