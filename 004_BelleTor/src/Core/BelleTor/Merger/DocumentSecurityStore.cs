using System;
using System.Collections.Generic;
using PdfMerging;

namespace Core.BelleTor.Merger
{
	/// <summary>
	/// Represents the DSS dictionary in the document catalog.
	/// </summary>
	/// <remarks>
	/// Can be used to access document wide validation information.
	/// </remarks>
	internal class DocumentSecurityStore
	{
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="dictionary">The DSS dictionary.</param>
		internal DocumentSecurityStore(PdfDictionary dictionary)
		{
			// Entries are visited in dictionary order, so if a key occurs twice the later entry
			// overwrites the earlier field; keys not matched below are ignored and their fields
			// stay null.
			for (EntryNode e = dictionary.Head; e != null; e = e.Next)
			{
				// The switch compares the numeric value of the key name against fixed case
				// numbers; a new key needs its matching number, not its text.
				switch (e.Key.GetNameHash())
				{
					case 60239155:
						PdfObject2 certificatesObject = e.Value.Resolve();
						if (certificatesObject != null)
						{
							certificates = ReadCertificates(certificatesObject);
						}
						break;
					case 860979:
						PdfObject2 revocationListsObject = e.Value.Resolve();
						if (revocationListsObject != null)
						{
							// Revocation lists and status responses share the certificate reader
							// because all three are a stream or an array of streams holding raw
							// bytes.
							revocationLists = ReadCertificates(revocationListsObject);
						}
						break;
					case 91273:
						PdfObject2 validationObject = e.Value.Resolve();
						// Only a dictionary is mapped; any other object type leaves the validation
						// information null.
						if (validationObject != null && validationObject.PdfObjectType == PdfObjectKind.Dictionary)
						{
							validationInformation = BuildValidationInformation((PdfDictionary)validationObject);
						}
						break;
					case 252523571:
						PdfObject2 statusResponsesObject = e.Value.Resolve();
						if (statusResponsesObject != null)
						{
							statusResponses = ReadCertificates(statusResponsesObject);
						}
						break;
				}
			}
		}

		/// <summary>
		/// Map a VRI dictionary to its validation related infortion
		/// </summary>
		/// <param name="vriDict">A <see cref="T:PdfMerging.PdfDictionary">PdfDictionary</see> object</param>
		/// <returns>returns a dictionary of validation records keyed by entry name</returns>
		internal static Dictionary<string, ValidationRecord> BuildValidationInformation(PdfDictionary vriDict)
		{
			// Entries whose value is not a dictionary are skipped instead of failing the whole
			// map.
			Dictionary<string, ValidationRecord> records = new Dictionary<string, ValidationRecord>();
			for (EntryNode entry = vriDict.Head; entry != null; entry = entry.Next)
			{
				string key = entry.Key.GetName();
				PdfObject2 value = entry.Value.Resolve();
				if (value != null && value.PdfObjectType == PdfObjectKind.Dictionary)
				{
					ValidationRecord record = new ValidationRecord((PdfDictionary)value);
					// Add throws on a duplicate key, so a repeated entry name aborts construction
					// of the store.
					records.Add(key, record);
				}
			}
			return records;
		}

		/// <summary>
		/// Map a PDF object to a list of byte arrays
		/// </summary>
		/// <param name="o">A <see cref="T:PdfMerging.PdfObject2">PDF object</see></param>
		/// <returns>returns a list of byte arrays, or null if none were found</returns>
		internal static List<byte[]> ReadCertificates(PdfObject2 o)
		{
			// A single stream and an array of streams both give a list, so callers never handle
			// the two shapes apart.
			List<byte[]> result = new List<byte[]>();
			if (o.PdfObjectType == PdfObjectKind.Array)
			{
				PdfArray pdfArray = (PdfArray)o;
				for (int i = 0; i < pdfArray.Length; i++)
				{
					// Array items are checked as references before the cast; other items such as
					// numbers or names are dropped silently.
					if (pdfArray[i] != null && pdfArray[i].PdfObjectType == PdfObjectKind.Reference)
					{
						byte[] data = ReadStream((IndirectReference)pdfArray[i]);
						if (data != null)
						{
							result.Add(data);
						}
					}
				}
			}
			else if (o.PdfObjectType == PdfObjectKind.Stream)
			{
				byte[] data = ReadStream((IndirectReference)o);
				if (data != null)
				{
					result.Add(data);
				}
			}
			// An empty result becomes null, so callers test for null rather than for a count of
			// zero.
			if (result.Count > 0)
			{
				return result;
			}
			return null;
		}

		/// <summary>
		/// Maps a PDF stream to its decoded contents
		/// </summary>
		/// <param name="stream">A <see cref="T:PdfMerging.IndirectReference">PDF stream</see> object</param>
		/// <returns>returns an array of bytes</returns>
		private static byte[] ReadStream(IndirectReference stream)
		{
			PdfObject2 resolved = stream.Resolve();
			if (resolved != null && resolved.PdfObjectType == PdfObjectKind.IndirectStream)
			{
				// GetRawData applies the stream's filters, so the bytes come back decoded.
				return ((StreamObject)resolved).GetRawData();
			}
			return null;
		}

		/// <summary>
		/// Gets a collection of certifactes.
		/// </summary>
		/// <remarks>
		/// Typically X.509 certifactes.
		/// </remarks>
		public List<byte[]> Certificates
		{
			get
			{
				return certificates;
			}
		}

		/// <summary>
		/// Gets a collection of certificate revocation lists.
		/// </summary>
		/// <remarks>
		/// Typically PKIX certificate revocation lists.
		/// </remarks>
		public List<byte[]> CertificateRevocationLists
		{
			get
			{
				return revocationLists;
			}
		}

		/// <summary>
		/// Gets a collection of online certificate status protocol (OCSP) responses.
		/// </summary>
		public List<byte[]> OnlineCertificateStatusProtocols
		{
			get
			{
				return statusResponses;
			}
		}

		/// <summary>
		/// Gets a dictionary of <see cref="T:Core.BelleTor.Merger.ValidationRecord">VRI (validation related information) dictionaries</see>.
		/// </summary>
		public Dictionary<string, ValidationRecord> ValidationInformation
		{
			get
			{
				return validationInformation;
			}
		}

		private List<byte[]> certificates;

		private List<byte[]> revocationLists;

		private List<byte[]> statusResponses;

		private Dictionary<string, ValidationRecord> validationInformation;
	}
}
