/*
 * Bundles what is needed to sign one named field: either a certificate signer with optional
 * timestamp options, or a Signer given through the second constructor. Certificate and
 * SignatureType prefer the certificate signer when it is set. ContentLength gives the space to
 * reserve for the signature, and SignData produces the bytes from the content digest.
 */
using System.Security.Cryptography.X509Certificates;

using Graphics.BelleTor;

namespace Units
{
	internal class SignatureRequest
	{
		private string filedName;
		private CertificateSigner digitalSignature;
		private TimestampOptions timestampServer;
		private Signer cloudsignature;
		private bool documentTimestampingOnly;

		///<summary>
		///Internal
		///</summary>
		internal SignatureRequest(string filedName, CertificateSigner digitalSignature, TimestampOptions timestampingServer)
		{
			this.filedName = filedName;
			this.digitalSignature = digitalSignature;
			this.timestampServer = timestampingServer;
		}

		///<summary>
		///Internal
		///</summary>
		internal SignatureRequest(string filedName, Signer cloudsignature)
		{
			this.filedName = filedName;
			this.cloudsignature = cloudsignature;
		}

		///<summary>
		///Internal
		///</summary>
		internal bool DocumentTimestampingOnly
		{
			get
			{
				return documentTimestampingOnly;
			}
			set
			{
				documentTimestampingOnly = value;
			}
		}

		///<summary>
		///Internal
		///</summary>
		internal string FiledName
		{
			set
			{
				filedName = value;
			}
			get
			{
				return filedName;
			}
		}

		///<summary>
		///Internal
		///</summary>
		internal TimestampOptions TimestampServer
		{
			get
			{
				return timestampServer;
			}
		}

		///<summary>
		///Gets the certificate used to sign the document.
		///</summary>
		internal X509Certificate2 Certificate
		{
			get
			{
				// This uses the same precedence as SignatureType and SignData: the certificate
				// signer wins when it is set.
				if (digitalSignature != null)
				{
					return digitalSignature.DigitalCertificate;
				}
				else if (cloudsignature != null)
				{
					X509Certificate2 certificate = cloudsignature.DigitalCertificate;
					// A Signer that returns no certificate is reported as an error instead of
					// returning null.
					if (certificate == null)
					{
						throw new ColorException("Certificate is missing.");
					}
					return certificate;
				}

				throw new ColorException("Valid certificate is required.");
			}
		}

		///<summary>
		///Internal
		///</summary>
		internal Graphics.BelleTor.SignatureProfile SignatureType
		{
			get
			{
				if (digitalSignature != null)
				{
					return digitalSignature.SignatureType;
				}
				else if (cloudsignature != null)
				{
					return cloudsignature.SignatureType;
				}

				// This is the fallback when neither signer is set.
				return Graphics.BelleTor.SignatureProfile.PAdESBasic;
			}
		}
		
		///<summary>
		///Returns the number of bytes to reserve for the PKCS#7 signature object.
		///</summary>
		internal int ContentLength
		{
			get
			{
				if (digitalSignature != null)
				{
					// With timestamp options whose Url is not empty, the reserve grows from 20000
					// to 26000 bytes; every other case reserves 20000.
					if (timestampServer != null && timestampServer.Url != string.Empty)
					{
						return 26000;
					}
					else
					{
						return 20000;
					}
				}
				else if (documentTimestampingOnly)
				{
					return 20000;
				}
				else
				{
					return 20000;
				}
			}
		}

		///<summary>
		///Generates the PKCS#7 signature object containing the signature of the document digest.
		///</summary>
		internal byte[] SignData(byte[] contentDigest, App.Pdf.Writing.SignatureInfo digitalSignatureProperties)
		{
			if (digitalSignature != null)
			{
				return digitalSignature.Sign(contentDigest, digitalSignatureProperties);
			}
			else if (!digitalSignatureProperties.DocumentTimestampingOnly)
			{
				return cloudsignature.Sign(contentDigest);
			}
			else
			{
				// Timestamp returns null unless the Signer overrides it.
				return cloudsignature.Timestamp(contentDigest);
			}
		}

	}
}
