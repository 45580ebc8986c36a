/*
 * PadesBasicSigner reports the PAdES basic signature profile to the Signer base. It keeps the
 * TimestampOptions it is built with for its Timestamp step. That step hashes the given bytes and
 * passes the digest, together with the stored options, to CertificateSigner.RequestTimestamp.
 */
using Graphics.BelleTor;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;


namespace Units
{
    internal class PadesBasicSigner : Signer
    {
        private TimestampOptions timestampOptions;

        /// <param name="tsInfo"></param>
        internal PadesBasicSigner( TimestampOptions tsInfo )
            : base()
        {
            this.timestampOptions = tsInfo;
        }

        public override Graphics.BelleTor.SignatureProfile SignatureType
        {
            get
            {
                return Graphics.BelleTor.SignatureProfile.PAdESBasic;
            }
        }


        protected override X509Certificate2 PublicCertificate
        {
            get
            {
                return null;
            }
        }

        /// <param name="data"></param>
        protected internal override byte[] Sign( byte[] data )
        {



            return null;
        }

        /// <param name="data"></param>
        protected internal override byte[] Timestamp( byte[] data )
        {




            // The hash algorithm is found by looking up the fixed OID's friendly name, not taken
            // from timestampOptions.HashAlgorithmOid. The request then sends only the digest of
            // the data, along with the stored options.
            return Graphics.BelleTor.CertificateSigner.RequestTimestamp( System.Security.Cryptography.HashAlgorithm.Create( new System.Security.Cryptography.Oid( "2.16.840.1.101.3.4.2.1" ).FriendlyName ).ComputeHash( data ), timestampOptions );
		}


    }
}
