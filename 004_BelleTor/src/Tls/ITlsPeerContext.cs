/*
 * Per-connection state passed to the Init of key exchanges, signers and hash trackers and to the
 * cipher factory. It holds randomness sources, security parameters, role, client and server
 * versions, the resumable session and keying-material export.
 */
using Org.BouncyCastle.Crypto.Tls;

namespace Tls;

internal interface ITlsPeerContext
{
    Serialization.IBinaryWriter NonceRandomGenerator { get; }
    Org.BouncyCastle.Security.SecureRandom SecureRandom { get; }
    SecurityParameters SecurityParameters { get; }
    bool IsServer { get; }
    ProtocolVersion ClientVersion { get; }
    ProtocolVersion ServerVersion { get; }
    ITlsSession ResumableSession { get; }
    byte[] ExportKeyingMaterial(
        string label,
        byte[] contextValue,
        int length);

    /// <summary>
    /// A nullable slot that a caller may set and read back.
    /// </summary>
    object? UserObject { get; set; }
}
