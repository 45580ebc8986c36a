/*
 * CMS authentication contracts on BouncyCastle types: a context that gives an algorithm identifier
 * and opens a stream source from a key, a sink that writes to a stream, factories for recipient
 * info, signer info and attribute tables, and a four-valued mode.
 */
using System;

namespace Security.Auth
{
    internal interface IAuthContext
    {
        Org.BouncyCastle.Asn1.X509.AlgorithmIdentifier Algorithm { get; }

        object CryptoObject { get; }

        IAuthStreamSource CreateSource(Org.BouncyCastle.Crypto.Parameters.KeyParameter key);
    }

    internal interface IAuthKey
    {
        byte[] GetEncoded();
    }

    internal interface IAuthStreamSink
    {
        void Write(System.IO.Stream stream);

        /// <summary>
        /// Marked Obsolete, so each call compiles with a warning.
        /// </summary>
        [Obsolete]
        object GetResult();
    }

    internal interface IAuthStreamSource
    {
        System.IO.Stream GetStream();
    }

    internal interface IAuthFactory
    {
        Org.BouncyCastle.Asn1.Cms.RecipientInfo Create(Org.BouncyCastle.Crypto.Parameters.KeyParameter key, Org.BouncyCastle.Security.SecureRandom random);
    }

    internal interface IAuthFactoryExt
    {
        Org.BouncyCastle.Asn1.Cms.SignerInfo Create(Org.BouncyCastle.Asn1.DerObjectIdentifier parameters, Org.BouncyCastle.Asn1.X509.AlgorithmIdentifier algorithm, byte[] data);
    }

    internal enum AuthMode
    {
        Mode0 = 0,

        Mode1 = 1,

        Mode2 = 2,

        Mode3 = 3
    }

    internal interface IAuthDictFactory
    {
        Org.BouncyCastle.Asn1.Cms.AttributeTable Create(System.Collections.IDictionary values);
    }
}
