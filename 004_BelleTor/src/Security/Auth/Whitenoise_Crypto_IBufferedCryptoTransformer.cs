using System;

namespace Security.Auth
{
    internal interface IAuthContext
    {
        cc.cej Algorithm { get; }

        object CryptoObject { get; }

        /// <summary>
        /// A new stream source is created for each key.
        /// </summary>
        IAuthStreamSource CreateSource(fe.bir key);
    }

    internal interface IAuthKey
    {
        byte[] GetEncoded();
    }

    internal interface IAuthStreamSink
    {
        void Write(System.IO.Stream stream);

        /// <summary>
        /// Marked Obsolete, so any use produces a compiler warning.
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
        dr.crh Create(fe.bir key, Org.BouncyCastle.Security.amb random);
    }

    internal interface IAuthFactoryExt
    {
        dr.crn Create(eo.ccd parameters, cc.cej algorithm, byte[] data);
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
        dr.cqa Create(System.Collections.IDictionary values);
    }
}
