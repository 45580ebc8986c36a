using System.Linq;

namespace Clarity.OleFile
{
    #region ComErrorCode

    // Source: https://msdn.microsoft.com/en-us/library/windows/desktop/ms679687(v=vs.85).aspx
    public enum ComEorrCodes : uint
    {
        /// <summary>
        /// Insufficient access privileges for opening a storage object in the specified mode (requires write access).
        /// </summary>
        STG_E_ACCESSDENIED = 0x80030005,

        /// <summary>
        /// Specified file already exists in the object being committed to, and STGC_OVERWRITE is not specified.
        /// </summary>
        STG_E_FILEALREADYEXISTS = 0x80030050,

        /// <summary>
        /// Insufficient memory.
        /// </summary>
        STG_E_INSUFFICIENTMEMORY = 0x80030008,

        /// <summary>
        /// One or more flag values is not valid.
        /// </summary>
        STG_E_INVALIDFLAG = 0x800300FF,

        /// <summary>
        /// One or more flag values is not valid.
        /// </summary>
        STG_E_INVALIDNAME = 0x800300FC,

        /// <summary>
        /// One of the pointer parameters is not valid.
        /// </summary>
        STG_E_INVALIDPOINTER = 0x80030009,

        /// <summary>
        /// A lock cannot be obtained or released because the requested lock type is not supported by the current access mode.
        /// </summary>
        STG_E_LOCKVIOLATION = 0x80030021,

        /// <summary>
        /// Another thread currently has this object open in a mode that prevents requested access.
        /// </summary>
        STG_E_SHAREVIOLATION = 0x80030020,

        /// <summary>
        /// A call was made to open another storage object, but the process has already opened the maximum number of objects allowed.
        /// </summary>
        STG_E_TOOMANYOPENFILES = 0x80030004,

        /// <summary>
        /// Function is not supported by implementer.
        /// </summary>
        STG_E_INVALIDFUNCTION = 0x80030001,

        /// <summary>
        /// Invalid parameter, or incorrect usage, or there is a previous uncommitted save.
        /// </summary>
        STG_E_INVALIDPARAMETER = 0x80030057,

        /// <summary>
        /// Indicates the new backup copy of the changes made to the storage object's contents
        /// cannot be created, and the changes actually made are discarded.
        /// The object remains open with the last committed view of its contents as its content.
        /// Functions that make change to the storage object's contents will return this error
        /// if something prevents the backup storage file system from accessing the opened object.
        /// You cannot close a storage object without an attempt being made to save changes to its contents.
        /// The changes made to the opened storage since the last commit operation are thus
        /// lost until the ability to successfully create the new backup copy has been established.
        /// </summary>
        STG_E_REVERTED = 0x80030102
    }

    #region STGFMT
    /// <summary>
    /// Storage types for use in STGOPTIONS stgfmt member
    /// </summary>
    public enum STGFMT
    {
        /// <summary>
        /// File be either a docfile or NTFS file, if existing file matches one of these types, use that format
        /// </summary>
        STGFMT_STORAGE = 0,
        /// <summary>
        /// File is NTFS and will not require finding the file format
        /// </summary>
        STGFMT_FILE = 3,
        /// <summary>
        /// for future use
        /// </summary>
        STGFMT_ANY = 4,
        /// <summary>
        /// File is an Office 97 docfile
        /// </summary>
        STGFMT_DOCFILE = 5
    }
    #endregion

    #region STGC

    /// <summary>
    /// STGC enumeration is used to control how changes are committed on an open
    /// storage structure by setting flags
    /// </summary>
    public enum STGC
    {
        /// <summary>
        /// No flags are set, default commit method
        /// </summary>
        STGC_DEFAULT = 0,

        /// <summary>
        /// Overwrite is allowed on existing stream objects
        /// </summary>
        STGC_OVERWRITE = 1,

        /// <summary>
        /// Fails if the given element has been modified since it was opened using the Transacted access mode, or if it's a new element
        /// </summary>
        STGC_ONLYIFCURRENT = 2,

        /// <summary>
        /// Faster commit, but no guarantee that the changes have been saved to disk
        /// </summary>
        STGC_DANGEROUSLYCOMMITMERELYTODISKCACHE = 4,
        /// <summary>
        /// Combine the writes, consolidate and reclaim space used by the file, used only in Transacted Structures with Direct Mode
        /// </summary>
        STGC_CONSOLIDATE = 8
    }

    #endregion

    #endregion
}
