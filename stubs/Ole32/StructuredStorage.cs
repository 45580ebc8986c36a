// Stand-in for ole32.dll's structured storage, which only Windows has: the two calls that create
// or open a compound (OLE) file, and the IStorage/IStream objects they hand back. The work is done
// by the OpenMcdf package. On Windows the reader keeps calling the real ole32.dll and uses the
// IStorage declaration below against it.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using OpenMcdf;

namespace Ole32
{
    /// <summary>
    /// The COM IStorage interface, in its vtable order up to Commit.
    /// </summary>
    [ComImport, Guid("0000000B-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IStorage
    {
        void CreateStream([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, uint grfMode, uint reserved1, uint reserved2, out IStream ppstm);
        void OpenStream([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, IntPtr reserved1, uint grfMode, uint reserved2, out IStream ppstm);
        void CreateStorage([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, uint grfMode, uint reserved1, uint reserved2, out IStorage ppstg);
        void OpenStorage([MarshalAs(UnmanagedType.LPWStr)] string pwcsName, IStorage pstgPriority, uint grfMode, IntPtr snbExclude, uint reserved, out IStorage ppstg);
        // CopyTo and MoveElementTo, which are not called.
        void _VtblGap1_2();
        void Commit(uint grfCommitFlags);
    }

    /// <summary>
    /// StgCreateStorageEx and StgOpenStorageEx, returning HRESULTs like ole32 does.
    /// </summary>
    public static class StructuredStorage
    {
        internal const int STG_E_FILENOTFOUND = unchecked((int)0x80030002);
        internal const int STG_E_SHAREVIOLATION = unchecked((int)0x80030020);
        internal const int STG_E_FILEALREADYEXISTS = unchecked((int)0x80030050);
        internal const uint STGM_WRITE = 0x1, STGM_READWRITE = 0x2, STGM_CREATE = 0x1000, STGM_TRANSACTED = 0x10000;

        public static uint StgCreateStorageEx(string pwcsName, int grfMode, int stgfmt, uint grfAttrs, IntPtr pStgOptions, IntPtr reserved2, ref Guid riid, out object ppObjectOpen)
        {
            ppObjectOpen = null;
            if (File.Exists(pwcsName) && ((uint)grfMode & STGM_CREATE) == 0)
            {
                return unchecked((uint)STG_E_FILEALREADYEXISTS);
            }
            return Open(() => RootStorage.Create(pwcsName, OpenMcdf.Version.V3, Flags(grfMode)), out ppObjectOpen);
        }

        public static uint StgOpenStorageEx(string pwcsName, int grfMode, int stgfmt, uint grfAttrs, IntPtr pStgOptions, IntPtr reserved2, ref Guid riid, out object ppObjectOpen)
        {
            ppObjectOpen = null;
            if (!File.Exists(pwcsName))
            {
                return unchecked((uint)STG_E_FILENOTFOUND);
            }
            FileAccess access = ((uint)grfMode & (STGM_WRITE | STGM_READWRITE)) != 0 ? FileAccess.ReadWrite : FileAccess.Read;
            return Open(() => RootStorage.Open(pwcsName, FileMode.Open, access, Flags(grfMode)), out ppObjectOpen);
        }

        /// <summary>
        /// IUnknown::Release for what the calls above return: a COM object is released, one of this
        /// stand-in's objects closes what it holds.
        /// </summary>
        public static void Release(object o)
        {
            if (Marshal.IsComObject(o))
            {
                Marshal.ReleaseComObject(o);
            }
            else
            {
                (o as IDisposable)?.Dispose();
            }
        }

        private static StorageModeFlags Flags(int grfMode)
        {
            return ((uint)grfMode & STGM_TRANSACTED) != 0 ? StorageModeFlags.Transacted : StorageModeFlags.None;
        }

        private static uint Open(Func<RootStorage> open, out object storage)
        {
            storage = null;
            try
            {
                RootStorage root = open();
                storage = new StorageObject(root, root);
                return 0;
            }
            catch (Exception e) when (e is FileFormatException || e is EndOfStreamException || e is InvalidDataException)
            {
                // The file is there but is not a compound file.
                return unchecked((uint)STG_E_FILEALREADYEXISTS);
            }
            catch (IOException)
            {
                return unchecked((uint)STG_E_SHAREVIOLATION);
            }
        }
    }

    /// <summary>
    /// A storage (the root or a sub-storage) of an open compound file. Failures throw COMException
    /// with the storage HRESULT, as COM interop does for a failed call.
    /// </summary>
    internal class StorageObject : IStorage, IDisposable
    {
        private readonly RootStorage mRoot;
        private readonly Storage mStorage;

        internal StorageObject(RootStorage root, Storage storage)
        {
            mRoot = root;
            mStorage = storage;
        }

        public void CreateStream(string pwcsName, uint grfMode, uint reserved1, uint reserved2, out IStream ppstm)
        {
            ReplaceExisting(pwcsName, grfMode);
            ppstm = new StreamObject(mStorage.CreateStream(pwcsName), pwcsName);
        }

        public void OpenStream(string pwcsName, IntPtr reserved1, uint grfMode, uint reserved2, out IStream ppstm)
        {
            if (!mStorage.TryOpenStream(pwcsName, out CfbStream stream))
            {
                throw new COMException("Stream not found: " + pwcsName, StructuredStorage.STG_E_FILENOTFOUND);
            }
            ppstm = new StreamObject(stream, pwcsName);
        }

        public void CreateStorage(string pwcsName, uint grfMode, uint reserved1, uint reserved2, out IStorage ppstg)
        {
            ReplaceExisting(pwcsName, grfMode);
            ppstg = new StorageObject(mRoot, mStorage.CreateStorage(pwcsName));
        }

        public void OpenStorage(string pwcsName, IStorage pstgPriority, uint grfMode, IntPtr snbExclude, uint reserved, out IStorage ppstg)
        {
            if (!mStorage.TryOpenStorage(pwcsName, out Storage storage))
            {
                throw new COMException("Storage not found: " + pwcsName, StructuredStorage.STG_E_FILENOTFOUND);
            }
            ppstg = new StorageObject(mRoot, storage);
        }

        public void _VtblGap1_2()
        {
            throw new NotSupportedException();
        }

        public void Commit(uint grfCommitFlags)
        {
            if (mRoot.CanCommit)
            {
                mRoot.Commit();
            }
            else
            {
                mRoot.Flush(false);
            }
        }

        /// <summary>
        /// Only the root holds the file; releasing it closes the file.
        /// </summary>
        public void Dispose()
        {
            if (ReferenceEquals(mRoot, mStorage))
            {
                mRoot.Dispose();
            }
        }

        private void ReplaceExisting(string name, uint grfMode)
        {
            if (!mStorage.ContainsEntry(name))
            {
                return;
            }
            if ((grfMode & StructuredStorage.STGM_CREATE) == 0)
            {
                throw new COMException("Element already exists: " + name, StructuredStorage.STG_E_FILEALREADYEXISTS);
            }
            mStorage.Delete(name);
        }
    }

    /// <summary>
    /// A stream of an open compound file, with the IStream calls that the reader makes.
    /// </summary>
    internal class StreamObject : IStream, IDisposable
    {
        private readonly CfbStream mStream;
        private readonly string mName;

        internal StreamObject(CfbStream stream, string name)
        {
            mStream = stream;
            mName = name;
        }

        public void Read(byte[] pv, int cb, IntPtr pcbRead)
        {
            int read = mStream.Read(pv, 0, cb);
            if (pcbRead != IntPtr.Zero)
            {
                Marshal.WriteInt32(pcbRead, read);
            }
        }

        public void Write(byte[] pv, int cb, IntPtr pcbWritten)
        {
            mStream.Write(pv, 0, cb);
            if (pcbWritten != IntPtr.Zero)
            {
                Marshal.WriteInt32(pcbWritten, cb);
            }
        }

        public void Stat(out System.Runtime.InteropServices.ComTypes.STATSTG pstatstg, int grfStatFlag)
        {
            const int STATFLAG_NONAME = 1;
            pstatstg = new System.Runtime.InteropServices.ComTypes.STATSTG
            {
                type = 2, // STGTY_STREAM
                cbSize = mStream.Length,
                pwcsName = (grfStatFlag & STATFLAG_NONAME) != 0 ? null : mName
            };
        }

        public void Commit(int grfCommitFlags)
        {
            mStream.Flush();
        }

        public void Dispose()
        {
            mStream.Dispose();
        }

        public void Seek(long dlibMove, int dwOrigin, IntPtr plibNewPosition)
        {
            // STREAM_SEEK_SET, _CUR and _END are SeekOrigin's Begin, Current and End.
            long position = mStream.Seek(dlibMove, (SeekOrigin)dwOrigin);
            if (plibNewPosition != IntPtr.Zero)
            {
                Marshal.WriteInt64(plibNewPosition, position);
            }
        }

        public void SetSize(long libNewSize) => throw new NotSupportedException();
        public void CopyTo(IStream pstm, long cb, IntPtr pcbRead, IntPtr pcbWritten) => throw new NotSupportedException();
        public void Revert() => throw new NotSupportedException();
        public void LockRegion(long libOffset, long cb, int dwLockType) => throw new NotSupportedException();
        public void UnlockRegion(long libOffset, long cb, int dwLockType) => throw new NotSupportedException();
        public void Clone(out IStream ppstm) => throw new NotSupportedException();
    }
}
