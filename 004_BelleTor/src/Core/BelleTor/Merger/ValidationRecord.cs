using System;
using System.Collections.Generic;
using PdfMerging;

namespace Core.BelleTor.Merger
{
	/// <summary>
	/// Represents a VRI dictionary in the DSS dictionary in the document catalog.
	/// </summary>
	internal class ValidationRecord
	{
		internal ValidationRecord(PdfDictionary vriDictObject)
		{
			for (EntryNode e = vriDictObject.Head; e != null; e = e.Next)
			{
				switch (e.Key.GetNameHash())
				{
					case 941236:
						PdfObject2 certificatesObject = e.Value.Resolve();
						if (certificatesObject != null)
						{
							certificates = DocumentSecurityStore.ReadCertificates(certificatesObject);
						}
						break;
					case 13452:
						PdfObject2 revocationListsObject = e.Value.Resolve();
						if (revocationListsObject != null)
						{
							revocationLists = DocumentSecurityStore.ReadCertificates(revocationListsObject);
						}
						break;
					case 3945680:
					{
						// Only the first status response is kept, even when the entry holds an
						// array of several.
						PdfObject2 statusResponseObject = e.Value.Resolve();
						if (statusResponseObject != null)
						{
							List<byte[]> list = DocumentSecurityStore.ReadCertificates(statusResponseObject);
							if (list != null && list.Count > 0)
							{
								statusResponse = list[0];
							}
						}
						break;
					}
					case 1301:
						// The type is checked on the raw value without resolving it, so a
						// timestamp held by an indirect reference is ignored.
						if (e.Value.PdfObjectType == PdfObjectKind.String)
						{
							timestamp = ((StringObjectBase)e.Value).GetText();
						}
						break;
				}
			}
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
		/// Gets the online certificate status protocol (OCSP) response.
		/// </summary>
		public byte[] OnlineCertificateStatusProtocol
		{
			get
			{
				return statusResponse;
			}
		}

		/// <summary>
		/// Gets a timestamp token (as defined by RFC 3161) based on the VRI dictionary key /TU.
		/// </summary>
		public string Timestamp
		{
			get
			{
				return timestamp;
			}
		}

		private List<byte[]> certificates;

		private List<byte[]> revocationLists;

		private byte[] statusResponse;

		private string timestamp;
	}
}
