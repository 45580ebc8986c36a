using System.Collections.Generic;

namespace Core.BelleTor.Merger
{
	/// <summary>
	/// Options for embedding long term validation (LTV) information.
	/// </summary>
	internal class LtvEmbeddingOption
	{
		/// <summary>
		/// Defaults: no field names, every certificate kind, and no size limit (int.MaxValue).
		/// </summary>
		private List<string> signatureFieldNames = new List<string>();
		private CertificateKind verificationInformationToEmbed = CertificateKind.All;
		private int maxInfoSize = int.MaxValue;

		/// <summary>
		/// Initializes a new instance of the LtvEmbeddingOption class.
		/// </summary>
		internal LtvEmbeddingOption()
		{
		}

		/// <summary>
		/// Initializes a new instance of the LtvEmbeddingOption class using the specified signature field names.
		/// </summary>
		/// <param name="signatureFieldNames">Names of the signature fields.</param>
		public LtvEmbeddingOption(string[] signatureFieldNames)
		{
			// A null or empty array leaves the list empty. AddRange copies the elements, so later
			// edits to the caller's array do not reach this option.
			if(signatureFieldNames != null && signatureFieldNames.Length != 0)
			{
				this.signatureFieldNames.AddRange(signatureFieldNames);
			}
		}

		/// <summary>
		/// Initializes a new instance of the LtvEmbeddingOption class using the specified verification information.
		/// </summary>
		/// <param name="verificationInformationToEmbed">Verification information to embed.</param>
		public LtvEmbeddingOption(CertificateKind verificationInformationToEmbed)
		{
			this.verificationInformationToEmbed = verificationInformationToEmbed;
		}

		/// <summary>
		/// Initializes a new instance of the LtvEmbeddingOption class using the specified signature field names and verification information.
		/// </summary>
		/// <param name="signatureFieldNames">Names of the signature fields.</param>
		/// <param name="verificationInformationToEmbed">Verification information to embed.</param>
		public LtvEmbeddingOption(string[] signatureFieldNames, CertificateKind verificationInformationToEmbed)
		{
			if(signatureFieldNames != null && signatureFieldNames.Length != 0)
			{
				this.signatureFieldNames.AddRange(signatureFieldNames);
			}
			this.verificationInformationToEmbed = verificationInformationToEmbed;
		}

		/// <summary>
		/// Gets or sets the maximum size of the embedded information.
		/// </summary>
		public int MaxInfoSize
		{
			get
			{
				return this.maxInfoSize;
			}
			set
			{
				// Stored without a range check, so zero or negative values are kept as given.
				this.maxInfoSize = value;
			}
		}

		/// <summary>
		/// Gets or sets the names of the signature fields.
		/// </summary>
		public List<string> SignatureFieldNames
		{
			get
			{
				return this.signatureFieldNames;
			}
			set
			{
				// The caller's list is kept by reference, not copied, and null is accepted as is.
				this.signatureFieldNames = value;
			}
		}

		/// <summary>
		/// Gets or sets the verification information to embed.
		/// </summary>
		public CertificateKind VerificationInformationToEmbed
		{
			get
			{
				return this.verificationInformationToEmbed;
			}
			set
			{
				this.verificationInformationToEmbed = value;
			}
		}
	}
}
