using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

using App.Pdf.Writing;
using Core.BelleTor.IO;

namespace Graphics.BelleTor
{
	///<summary>
	///Certificate interface used to sign a document.
	///</summary>
	internal abstract class Signer
	{
		/// <summary>
		/// Signs the specified data.
		/// </summary>
		/// <param name="data">
		/// Data to sign.
		/// </param>
		/// <returns>
		/// PKCS#7 signed bytes.
		/// </returns>
		protected internal abstract byte[] Sign(byte[] data);

		///<summary>
		///Gets the public certificate used for signing.
		///</summary>
		protected abstract X509Certificate2 PublicCertificate { get; }

		///<summary>
		///Internal
		///</summary>
		internal X509Certificate2 DigitalCertificate
		{
			get
			{
				// Exposes the protected certificate to callers. It may be null, which
				// SignatureRequest.Certificate rejects.
				return PublicCertificate;
			}
		}

		///<summary>
		///Gets the signature type.
		///</summary>
		public abstract SignatureProfile SignatureType
		{
			get;
		}

		/// <summary>
		/// Time stamps the specified data. Returns null by default.
		/// </summary>
		/// <param name="data">
		/// Data to time stamp.
		/// </param>
		/// <returns>
		/// The time stamp bytes.
		/// </returns>
		protected internal virtual byte[] Timestamp(byte[] data)
		{
			// SignData returns this result directly for timestamp-only requests, so signers that
			// support document timestamping must override it.
			return null;
		}

	}
}
