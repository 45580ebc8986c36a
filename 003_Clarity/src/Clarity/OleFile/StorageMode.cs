using System;

namespace Clarity.OleFile
{
    /// <summary>
    /// STGM flags: how a storage or stream is opened or created.
    /// </summary>
    [Flags]
    public enum StorageMode : uint
    {
        Write = 0x00000001,
        ShareExclusive = 0x00000010,
        Create = 0x00001000
    }

    /// <summary>
    /// Flags for IStream.Stat.
    /// </summary>
    public enum STATFLAG
    {
        /// <summary>
        /// The element name is not returned.
        /// </summary>
        STATFLAG_NONAME = 1
    }
}
