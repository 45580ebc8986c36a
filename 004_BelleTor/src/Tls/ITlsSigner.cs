using Security.Drbg;

namespace Tls;

/// <summary>
/// Each operation has two overloads: one takes an explicit beb algorithm, the other does not.
/// </summary>
internal interface ITlsSigner
{
    void Init(ITlsPeerContext context);
    /// <summary>
    /// Signs a hash that is already computed. The hash bytes are not hashed again by the name's
    /// contract.
    /// </summary>
    byte[] GenerateRawSignature(axg privateKey, byte[] hash);
    byte[] GenerateRawSignature(beb algorithm, axg privateKey, byte[] hash);
    bool VerifyRawSignature(byte[] signature, axg publicKey, byte[] hash);
    bool VerifyRawSignature(beb algorithm, byte[] signature, axg publicKey, byte[] hash);
    ayu CreateSigner(axg privateKey);
    ayu CreateSigner(beb algorithm, axg privateKey);
    ayu CreateVerifier(axg publicKey);
    ayu CreateVerifier(beb algorithm, axg publicKey);
    /// <summary>
    /// Checks whether the key is usable before signing or verifying with it.
    /// </summary>
    bool IsValidPublicKey(axg publicKey);
}
