/*
 * Signature operations for one handshake, bound to an ITlsPeerContext by Init. Raw methods sign or
 * verify a hash byte array directly. The Create methods instead return Bouncy Castle ISigner
 * objects, which take input piece by piece before signing or verifying.
 */
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Tls;

namespace Tls;

/// <summary>
/// Each operation has two overloads: one takes an explicit SignatureAndHashAlgorithm algorithm, the other does not.
/// </summary>
internal interface ITlsSigner
{
    void Init(ITlsPeerContext context);
    byte[] GenerateRawSignature(AsymmetricKeyParameter privateKey, byte[] hash);
    byte[] GenerateRawSignature(SignatureAndHashAlgorithm algorithm, AsymmetricKeyParameter privateKey, byte[] hash);
    /// <summary>
    /// Reports a failed check as false rather than through the return of a signature.
    /// </summary>
    bool VerifyRawSignature(byte[] signature, AsymmetricKeyParameter publicKey, byte[] hash);
    bool VerifyRawSignature(SignatureAndHashAlgorithm algorithm, byte[] signature, AsymmetricKeyParameter publicKey, byte[] hash);
    Org.BouncyCastle.Crypto.ISigner CreateSigner(AsymmetricKeyParameter privateKey);
    Org.BouncyCastle.Crypto.ISigner CreateSigner(SignatureAndHashAlgorithm algorithm, AsymmetricKeyParameter privateKey);
    /// <summary>
    /// CreateVerifier takes a public key and CreateSigner a private key, yet both return the same
    /// ISigner type.
    /// </summary>
    Org.BouncyCastle.Crypto.ISigner CreateVerifier(AsymmetricKeyParameter publicKey);
    Org.BouncyCastle.Crypto.ISigner CreateVerifier(SignatureAndHashAlgorithm algorithm, AsymmetricKeyParameter publicKey);
    /// <summary>
    /// Returns a bool, so a key can be checked before it reaches a verify call.
    /// </summary>
    bool IsValidPublicKey(AsymmetricKeyParameter publicKey);
}
