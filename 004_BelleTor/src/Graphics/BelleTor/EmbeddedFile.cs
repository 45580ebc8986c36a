using System;
using System.Text;

namespace Graphics.BelleTor
{
	/// <summary>
	/// A file to attach to the document (EmbeddedFileObject writes it): its bytes, its name, a
	/// description, the MIME type and the modification date written with it, and how it relates to
	/// the document (AFRelationship, for PDF/A-3).
	/// </summary>
	internal class EmbeddedFile
	{
		private string fileName;
		private byte[] fileData;
		private DateTime modifyDate;
		private string description = string.Empty;
		private string mimeType;
		private DescriptionKind relation = DescriptionKind.Unspecified;

		public string FileName
		{
			get { return fileName; }
		}

		public byte[] FileData
		{
			get { return fileData; }
		}

		/// <summary>DateTime.MinValue or MaxValue leaves the date out.</summary>
		public DateTime ModiyDate
		{
			get { return modifyDate; }
		}

		public string Description
		{
			get { return description; }
		}

		public string MimeType
		{
			get { return mimeType; }
		}

		public DescriptionKind Relation
		{
			get { return relation; }
		}

		/// <summary>
		/// The name for the file specification's F entry: characters outside printable ASCII, and
		/// the path separators, become '_'.
		/// </summary>
		internal string GetSafeFileName()
		{
			StringBuilder builder = new StringBuilder(fileName.Length);
			foreach (char c in fileName)
			{
				builder.Append(c < 32 || c > 126 || c == '/' || c == '\\' || c == ':' ? '_' : c);
			}
			return builder.ToString();
		}
	}
}
