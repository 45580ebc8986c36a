/*
 * Base for parsed PDF values: each kind reports its PdfObjectKind and writes itself, and all share
 * an Include flag, an object number and an optional decrypting reader.
 */
namespace PdfMerging
{
	internal abstract class PdfObject2
	{
		
		/// <summary>
		/// Cleared to leave an object out of the output; the array, boolean and dictionary WriteTo
		/// methods then write nothing.
		/// </summary>
		private bool include=true;
		private DecryptingReader encryptedDataReader;
		/// <summary>
		/// Stays -1 until a number is assigned.
		/// </summary>
		private int objectNumber=-1;

		protected PdfObject2()
		{
		}

		internal abstract void WriteTo(Core.BelleTor.IO.PdfWriter writer);

		internal virtual void WriteTo(Pdf.Parsing.PdfStreamParser parser, Core.BelleTor.IO.PdfWriter writer)
		{
			WriteTo(writer);
		}

		internal bool Include
		{
			get
			{
				return include;
			}
			set
			{
				include=value;
			}
		}

		internal virtual PdfObject2 Resolve()
		{
			return this;
		}

		/// <summary>
		/// The text of the name this object is or refers to.
		/// </summary>
		internal virtual string GetName()
		{
			// Throws InvalidCastException when the resolved object is not a name; the base Resolve
			// returns this object, so only overriding kinds redirect to another.
			return ((NameObjectBase)Resolve()).GetName();
		}

		internal int ObjectNumber
		{
			get
			{
				return objectNumber;
			}
			set
			{
				objectNumber=value;
			}
		}

		internal DecryptingReader EncryptedDataReader
		{
			get
			{
				return encryptedDataReader;
			}
			set
			{
				encryptedDataReader=value;
			}
		}

		internal abstract PdfObjectKind PdfObjectType
		{
			get;
		}
	}
}
