using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using RVTReader.RVT;
using Ole32;

namespace Clarity.OleFile
{
    /// <summary>
    /// Root ole structure
    /// </summary>
    public class OleRootStorage : OleStorage
    {
        /// <summary>
        /// The storage path.
        /// </summary>
        public string StoragePath => this.mStoragePath;
        private string mStoragePath = string.Empty;
        /// <summary>
        /// IID of the COM IStorage interface. It is passed as riid so the Stg* calls return an
        /// object that can be cast to IStorage.
        /// </summary>
        public static readonly Guid IID_IStorage = new Guid("0000000B-0000-0000-C000-000000000046");

        /// <summary>
        /// Create ole file package.
        /// </summary>
        /// <param name="filePath">The ole file path.</param>
        /// <returns>
        /// If the function succeeds, the return value is true, otherwise the return is false.
        /// </returns>
        public bool Create(string filePath)
        {
            StorageMode grfMode = StorageMode.Write | StorageMode.ShareExclusive | StorageMode.Create;
            return this.Create(filePath, grfMode);
        }

        /// <summary>
        /// Create ole file package.
        /// </summary>
        /// <param name="filePath">The ole file path.</param>
        /// <param name="grfMode">The mode that the caller wants to use to open the new storage object.</param>
        /// <returns>
        /// If the function succeeds, the return value is true, otherwise the return is false.
        /// </returns>
        /// <exception cref="Common.COMException">COM error occurs, when call COM interface.</exception>
        public bool Create(string filePath, StorageMode grfMode)
        {
            // Releases any storage, sub-storages and streams this instance already holds, so
            // reusing the object for another file does not keep old COM references alive.
            this.Dispose(true);

            // Path.GetDirectoryName gives an empty string for a bare file name, so a directory is
            // created only when the path names one that does not exist yet.
            string directory = Path.GetDirectoryName(filePath);
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            this.mStoragePath = filePath;
            // The native call takes the GUID by ref, so a copy is passed and the static field is
            // never handed to it.
            Guid iid = new Guid(IID_IStorage.ToByteArray());
            uint hr = Win32APIs.StgCreateStorageEx(
                this.StoragePath,
                (int)grfMode,
                5,
                0,
                IntPtr.Zero,
                IntPtr.Zero,
                ref iid,
                out object unknown);

            // Any nonzero HRESULT throws an OleCOMException that carries the file path and wraps a
            // COMException with the code. Nonzero success codes throw as well.
            if (hr != 0)
            {
                COMException exc = new COMException("Failed to create ole file.", (int)hr);
                throw new OleCOMException(filePath, exc);
            }

            // A zero HRESULT with no object returns false instead of throwing. The path is cleared
            // so StoragePath never names a file that is not held open.
            if (unknown == null)
            {
                this.mStoragePath = string.Empty;
                return false;
            }

            // Assigning through the property disposes the current state again before the new
            // interface is stored.
            this.COMStorage = unknown as IStorage;
            if (this.COMStorage == null)
            {
                // The object is not an IStorage and nothing else references it, so it is released
                // here.
                Marshal.ReleaseComObject(unknown);
                this.mStoragePath = string.Empty;
                return false;
            }

            // For the root storage, the name used in exception messages is the full file path.
            this.mStorageName = filePath;
            return true;
        }

        /// <summary>
        /// Opens an existing structured storage object with the specified access and sharing modes.
        /// </summary>
        /// <param name="filePath">The ole file path.</param>
        /// <param name="grfMode">The access and sharing modes for the structured storage object.</param>
        /// <returns>
        /// If the function succeeds, the return value is true, otherwise the return value is false.
        /// </returns>
        /// <exception cref="Common.COMException">COM error occurs, when call COM interface.</exception>
        public bool Open(string filePath, int grfMode)
        {
            // As in Create, everything held from an earlier open is released first.
            this.Dispose(true);

            // StoragePath is set before the call because it is the name passed to
            // StgOpenStorageEx. Every failure path below clears it again.
            this.mStoragePath = filePath;
            Guid iid = new Guid(IID_IStorage.ToByteArray());
            uint hr = Win32APIs.StgOpenStorageEx(
                this.StoragePath,
                grfMode,
                5,
                0,
                IntPtr.Zero,
                IntPtr.Zero,
                ref iid,
                out object unknown);

            // Failure handling matches Create. Callers receive an OleCOMException whose
            // InnerException is a COMException holding the HRESULT.
            if (hr != 0)
            {
                COMException exc = new COMException("Failed to open ole file.", (int)hr);
                throw new OleCOMException(filePath, exc);
            }

            if (unknown == null)
            {
                this.mStoragePath = string.Empty;
                return false;
            }

            this.COMStorage = unknown as IStorage;
            if (this.COMStorage == null)
            {
                Marshal.ReleaseComObject(unknown);
                this.mStoragePath = string.Empty;
                return false;
            }

            this.mStorageName = filePath;
            return true;
        }

        /// <summary>
        /// Close ole file.
        /// </summary>
        /// <param name="isSave">Save the file, when close.</param>
        public void Close(bool isSave)
        {
            // Commit has to run before Dispose. Dispose releases the interface, and Commit on a
            // released storage silently does nothing.
            if (isSave)
            {
                this.Commit();
            }

            this.mStoragePath = string.Empty;
            this.Dispose(true);
        }
    }

    /// <summary>
    /// The encapsulation of COM IStorage interface
    /// </summary>
    public class OleStorage : IDisposable
    {
        private IStorage mCOMStorage;
        /// <summary>
        /// Setting this property disposes sub-storages, streams and the current interface first, so
        /// an instance owns at most one IStorage at a time.
        /// </summary>
        protected IStorage COMStorage
        {
            get => this.mCOMStorage;
            set
            {
                this.Dispose(true);
                this.mCOMStorage = value;
            }
        }
        protected string mStorageName = string.Empty;
        /// <summary>
        /// Children opened or created through this storage. They are released when it is disposed,
        /// and the Open methods return a cached child instead of opening it again.
        /// </summary>
        private List<OleStorage> mSubStorages = new List<OleStorage>();
        private List<OleStream> mStreams = new List<OleStream>();

        public OleStorage()
        {
        }
        /// <summary>
        /// Takes ownership of an interface that is already open, without releasing anything.
        /// </summary>
        protected OleStorage(IStorage storage, string name)
        {
            this.mStorageName = name;
            this.mCOMStorage = storage;
        }

        /// <summary>
        /// Create a sub storage, a sub child IStorage instance.
        /// </summary>
        /// <param name="subStorageName">The name of the new storage object.</param>
        /// <returns>
        /// If the function succeeds, the return value is created sub storage object, otherwise the return is null.
        /// </returns>
        /// <exception cref="COMException">COM error occurs, when call COM interface.</exception>
        public OleStorage CreateSubStorage(string subStorageName)
        {
            StorageMode grfMode = StorageMode.Write | StorageMode.ShareExclusive | StorageMode.Create;
            return this.CreateSubStorage(subStorageName, grfMode);
        }

        /// <summary>
        /// Create a sub storage, a sub child IStorage instance.
        /// </summary>
        /// <param name="subStorageName">The name of the new storage object.</param>
        /// <param name="grfMode">This mode can be used to restrict access to the new storage content.</param>
        /// <returns>
        /// If the function succeeds, the return value is created sub storage object, otherwise the return is null.
        /// </returns>
        /// <exception cref="COMException">COM error occurs, when call COM interface.</exception>
        public OleStorage CreateSubStorage(string subStorageName, StorageMode grfMode)
        {
            // With no interface held, this returns null rather than throwing.
            if (this.COMStorage == null)
            {
                return null;
            }

            IStorage subStorage = null;
            try
            {
                this.COMStorage.CreateStorage(subStorageName, (uint)grfMode, 0, 0, out subStorage);
            }
            catch(COMException exc)
            {
                throw new OleCOMException(subStorageName, "Failed to create sub storage.", exc);
            }
            catch(Exception)
            {
                // Exceptions other than COMException pass through unchanged.
                throw;
            }

            // Tracking the child means disposing this storage also releases it.
            OleStorage ret = new OleStorage(subStorage, subStorageName);
            this.mSubStorages.Add(ret);
            return ret;
        }

        /// <summary>
        /// Open a sub storage, a sub child IStorage instance.
        /// </summary>
        /// <param name="storageName">The name of structured storage object.</param>
        /// <param name="grfMode">The access and sharing modes for the structured storage object.</param>
        /// <returns>
        /// If the function succeeds, the return value is open sub storage object, otherwise the return is null.
        /// </returns>
        /// <exception cref="COMException">COM error occurs, when call COM interface.</exception>
        public OleStorage OpenSubStorage(string storageName, StorageMode grfMode)
        {
            // A name that is already cached returns the existing object, and grfMode is ignored.
            // The child keeps the mode it was first opened with.
            OleStorage tempStorage = this.FindSubStorage(storageName);
            if (tempStorage != null)
            {
                return tempStorage;
            }

            IStorage newStorage;
            try
            {
                // The pstgPriority parameter must be NULL.
                this.mCOMStorage.OpenStorage(storageName, null, (uint)grfMode, IntPtr.Zero, 0, out newStorage);
            }
            catch(COMException exc)
            {
                throw new OleCOMException(storageName, "Failed to open sub storage.", exc);
            }

            // A null interface without an exception yields null, and nothing is cached.
            if (newStorage == null)
            {
                tempStorage = null;
            }
            else
            {
                tempStorage = new OleStorage(newStorage, storageName);
                this.mSubStorages.Add(tempStorage);
            }
            return tempStorage;
        }

        /// <summary>
        /// Find a sub storage from sub child storage list.
        /// </summary>
        /// <param name="storageName">The name of sub storage.</param>
        /// <returns>
        /// If the function succeeds, the return is specify OleStorage object within the list, otherwise the return is null.
        /// </returns>
        private OleStorage FindSubStorage(string storageName)
        {
            foreach(OleStorage childStorage in this.mSubStorages)
            {
                // Names are matched with ordinal, case-sensitive string equality.
                if (storageName == childStorage.mStorageName)
                {
                    return childStorage;
                }
            }
            return null;
        }

        /// <summary>
        /// Create a stream object.
        /// </summary>
        /// <param name="streamName">The name of sub storage.</param>
        /// <returns>
        /// If the function succeeds, the return value is a stream object, otherwise the return is null.
        /// </returns>
        /// <exception cref="Common.COMException">COM error occurs, when call COM interface.</exception>
        public OleStream CreateStream(string streamName)
        {
            StorageMode grfMode = StorageMode.Write | StorageMode.ShareExclusive | StorageMode.Create;
            return this.CreateStream(streamName, grfMode);
        }

        /// <summary>
        /// Create a stream object.
        /// </summary>
        /// <param name="streamName">The name of sub storage, it shouldn't be default value, if grfMode isn't STGM.Create.</param>
        /// <param name="grfMode">The access mode that the caller wants to use to open the new stream object.</param>
        /// <returns>
        /// If the function succeeds, the return value is a stream object, otherwise the return is null.
        /// </returns>
        /// <exception cref="Common.COMException">COM error occurs, when call COM interface.</exception>
        public OleStream CreateStream(string streamName, StorageMode grfMode)
        {
            IStream fileStream = null;
            try
            {
                this.mCOMStorage.CreateStream(streamName, (uint)grfMode, 0, 0, out fileStream);
            }
            catch(COMException exc)
            {
                throw new OleCOMException(streamName, "Failed to create stream.", exc);
            }
            catch(Exception)
            {
                throw;
            }

            // Tracked like sub-storages, so disposing this storage releases the stream as well.
            OleStream ret = new OleStream(fileStream, streamName);
            this.mStreams.Add(ret);
            return ret;
        }

        /// <summary>
        /// Open a stream object.
        /// </summary>
        /// <param name="streamName">The stream object name.</param>
        /// <param name="grfMode">The access mode that the caller wants to use to open the stream object.</param>
        /// <returns>
        /// If the function succeeds, the return value is stream object, otherwise the return is null.
        /// </returns>
        /// <exception cref="Common.COMException">COM error occurs, when call COM interface.</exception>
        public OleStream OpenStream(string streamName, StorageMode grfMode)
        {
            // As with sub-storages, a cached stream is returned regardless of grfMode.
            OleStream stream = this.FindStream(streamName);
            if (stream != null)
            {
                return stream;
            }

            IStream fileStream;
            try
            {
                this.mCOMStorage.OpenStream(
                    streamName,
                    IntPtr.Zero,
                    (uint)grfMode,
                    0,
                    out fileStream);
            }
            catch(COMException exc)
            {
                throw new OleCOMException(streamName, "Failed to open stream.", exc);
            }

            if (this.COMStorage == null)
            {
                stream = null;
            }
            else
            {
                stream = new OleStream(fileStream, streamName);
                this.mStreams.Add(stream);
            }
            return stream;
        }

        /// <summary>
        /// Find a stream from streams list.
        /// </summary>
        /// <param name="streamName">The name of stream.</param>
        /// <returns>
        /// If the function succeeds, the return is specify OleStream object within the list, otherwise the return value is null.
        /// </returns>
        private OleStream FindStream(string streamName)
        {
            foreach(OleStream stream in this.mStreams)
            {
                // Ordinal, case-sensitive match on the name given at creation.
                if (stream.StreamName == streamName)
                {
                    return stream;
                }
            }
            return null;
        }

        /// <summary>
        /// Create a new child stream and import binary data from a file to the stream.
        /// </summary>
        /// <param name="streamName">The name of stream object.</param>
        /// <param name="strStreamFilePath">The file path for import.</param>
        /// <returns>
        /// If the function succeeds, the return value is created stream object after import, otherwise the return is null.
        /// </returns>
        /// <exception cref="Common.COMException">COM error occurs, when call COM interface.</exception>
        public OleStream ImportStream(string streamName, string strStreamFilePath)
        {
            StorageMode grfMode = StorageMode.Write | StorageMode.ShareExclusive | StorageMode.Create;
            return this.ImportStream(streamName, strStreamFilePath, grfMode);
        }

        /// <summary>
        /// Create a new child stream and import binary data from a file to the stream.
        /// </summary>
        /// <param name="streamName">The name of stream object.</param>
        /// <param name="strStreamFilePath">The file path for import.</param>
        /// <param name="grfMode">This mode can be used to restrict access to the new storage content.</param>
        /// <returns>
        /// If the function succeeds, the return value is created stream object after import, otherwise the return is null.
        /// </returns>
        /// <exception cref="Common.COMException">COM error occurs, when call COM interface.</exception>
        /// <exception cref="ArgumentNullException">Occurs when strStreamFilePath is null.</exception>
        public OleStream ImportStream(string streamName, string strStreamFilePath, StorageMode grfMode)
        {
            // The stream is created and tracked before the path is checked, so a null path throws
            // only after the stream exists.
            OleStream stream = this.CreateStream(streamName, grfMode);
            if (strStreamFilePath == null)
            {
                throw new ArgumentNullException();
            }

            stream.Import(strStreamFilePath);
            return stream;
        }

        /// <summary>
        /// Commits:
        /// All changes to this storage.
        /// Child storage objects created by this instance and all open sub-children.
        /// </summary>
        /// <exception cref="Common.COMException">COM error occurs, when call COM interface.</exception>
        public void Commit()
        {
            // Without an open interface, Commit does nothing and does not throw.
            if (this.mCOMStorage != null)
            {
                try
                {
                    this.mCOMStorage.Commit((uint)STGC.STGC_OVERWRITE);
                }
                catch(COMException exc)
                {
                    throw new OleCOMException(this.mStorageName, "Failed to Commit storage.", exc);
                }
                catch(Exception)
                {
                    throw;
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Children are released before this storage's own interface. Each child's public
            // Dispose also clears that child's own lists.
            foreach(OleStorage storage in this.mSubStorages)
            {
                storage.Dispose();
            }

            foreach(OleStream stream in this.mStreams)
            {
                stream.Dispose();
            }

            // Setting the field to null makes repeated Dispose calls harmless.
            if (this.mCOMStorage != null)
            {
                StructuredStorage.Release(this.mCOMStorage);
                this.mCOMStorage = null;
            }

            // Only with disposing true are the lists cleared. Dispose(false) releases the children
            // but leaves them listed.
            if (disposing)
            {
                this.mSubStorages.Clear();
                this.mStreams.Clear();
            }
        }
    }

    /// <summary>
    /// The structured storage object
    /// </summary>
    public class OleStream : IDisposable
    {
        /// <summary>
        /// The name of stream, it can't by empty, when mode isn't STGM.Create.
        /// </summary>
        public string StreamName => this.mStreamName;
        protected string mStreamName = string.Empty;
        private IStream mCOMStream;
        /// <summary>
        /// Chunk size in bytes for the copies in Import and Export.
        /// </summary>
        private static readonly int BlockSize = 4096;

        public OleStream(IStream comStream, string streamName)
        {
            this.mCOMStream = comStream;
            this.mStreamName = streamName;
        }

        /// <summary>
        /// Import a stream, from a file.
        /// </summary>
        /// <param name="filePath">The file path for import.</param>
        /// <returns>
        /// If the function succeeds, the return value is true, otherwise the return is false.
        /// </returns>
        public bool Import(string filePath)
        {
            // Returns false without touching the file when no stream is held.
            if (this.mCOMStream == null)
            {
                return false;
            }

            // FileMode.Open means a missing file throws out of Import instead of returning false.
            using (FileStream file = new FileStream(filePath, FileMode.Open))
            {
                long rest = file.Length;
                byte[] byteArray = new byte[BlockSize];

                // The loop stops at the starting length or at a zero-byte read, whichever comes
                // first, so a file that shrinks during the copy cannot loop forever.
                while (rest > 0)
                {
                    int read = file.Read(byteArray, 0, BlockSize);
                    if (read == 0)
                    {
                        break;
                    }

                    // Only read bytes are written, so the last chunk may be short. For example, a
                    // 10000-byte file is written as 4096, 4096 and 1808 bytes.
                    this.mCOMStream.Write(byteArray, read, IntPtr.Zero);
                    rest -= read;
                }
            }

            return true;
        }

        /// <summary>
        /// Export a stream, to a file.
        /// </summary>
        /// <param name="filePath">The file path for export.</param>
        /// <returns>
        /// If the function succeeds, the return value is true, otherwise the return is false.
        /// </returns>
        public unsafe bool Export(string filePath)
        {
            if (this.mCOMStream == null)
            {
                return false;
            }

            FileStream file = null;
            try
            {
                file = new FileStream(filePath, FileMode.Create);
                System.Runtime.InteropServices.ComTypes.STATSTG state;
                // STATFLAG_NONAME skips allocating the name, since only cbSize is used.
                this.mCOMStream.Stat(out state, (int)STATFLAG.STATFLAG_NONAME);
                int bufferLength = 0;
                // Read reports its byte count through this pointer to a stack local, which is why
                // the method is unsafe. bufferLength is overwritten on every Read.
                IntPtr pBufferLength = new IntPtr(&bufferLength);
                long totalLength = state.cbSize;
                // Reading starts from the beginning of the stream (STREAM_SEEK_SET).
                this.mCOMStream.Seek(0, 0, IntPtr.Zero);

                byte[] byteArray = new byte[BlockSize];
                // Stops at cbSize or at a zero-byte read. Example: a cbSize of 5000 takes reads of
                // 4096 and 904 bytes.
                while (totalLength > 0)
                {
                    this.mCOMStream.Read(byteArray, BlockSize, pBufferLength);
                    if (bufferLength == 0)
                    {
                        break;
                    }

                    file.Write(byteArray, 0, bufferLength);
                    totalLength -= bufferLength;
                }
            }
            catch(Exception)
            {
                // Any failure, including COM errors from Stat or Read, returns false instead of
                // throwing. The finally block still closes the file.
                return false;
            }
            finally
            {
                if (file != null)
                {
                    file.Close();
                }
            }

            return true;
        }

        /// <summary>
        /// Commit the stream.
        /// </summary>
        /// <exception cref="Common.COMException">COM error occurs, when call COM interface.</exception>
        public void Commit()
        {
            if (this.mCOMStream != null)
            {
                try
                {
                    // The IStream declaration takes the commit flag as int, while the IStorage one
                    // above takes uint.
                    this.mCOMStream.Commit((int)STGC.STGC_OVERWRITE);
                }
                catch(COMException exc)
                {
                    throw new OleCOMException(this.mStreamName, "Failed to commit stream.", exc);
                }
                catch(Exception)
                {
                    throw;
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (this.mCOMStream != null)
            {
                // The stream is released at most once, because the field is cleared afterwards.
                // This matters because the owning storage and a using block may both dispose it.
                StructuredStorage.Release(this.mCOMStream);
                this.mCOMStream = null;
            }

            // The name is cleared only with disposing true.
            if (disposing)
            {
                this.mStreamName = string.Empty;
            }
        }
    }

    /// <summary>
    /// The P/Invoke signatures return HRESULTs as uint. Failure codes arrive as large unsigned
    /// values and are cast back to int for COMException.
    /// </summary>
    public class Win32APIs
    {
        /// <summary>
        /// Without Windows (Mono on Linux) there is no ole32.dll; the calls go to the Ole32 stand-in.
        /// </summary>
        private static readonly bool HasOle32 = Environment.OSVersion.Platform == PlatformID.Win32NT;

        public static uint StgCreateStorageEx(string pwcsName, int grfMode, int stgfmt, uint grfAttrs, IntPtr pStgOptions, IntPtr reserved2, ref Guid riid, out object ppObjectOpen)
        {
            return HasOle32
                ? NativeStgCreateStorageEx(pwcsName, grfMode, stgfmt, grfAttrs, pStgOptions, reserved2, ref riid, out ppObjectOpen)
                : StructuredStorage.StgCreateStorageEx(pwcsName, grfMode, stgfmt, grfAttrs, pStgOptions, reserved2, ref riid, out ppObjectOpen);
        }

        public static uint StgOpenStorageEx(string pwcsName, int grfMode, int stgfmt, uint grfAttrs, IntPtr pStgOptions, IntPtr reserved2, ref Guid riid, out object ppObjectOpen)
        {
            return HasOle32
                ? NativeStgOpenStorageEx(pwcsName, grfMode, stgfmt, grfAttrs, pStgOptions, reserved2, ref riid, out ppObjectOpen)
                : StructuredStorage.StgOpenStorageEx(pwcsName, grfMode, stgfmt, grfAttrs, pStgOptions, reserved2, ref riid, out ppObjectOpen);
        }

        [DllImport("ole32.dll", EntryPoint = "StgCreateStorageEx")]
        private static extern uint NativeStgCreateStorageEx(
            [In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName,
            int grfMode,
            int stgfmt,
            uint grfAttrs,
            [In] IntPtr pStgOptions,
            [In] IntPtr reserved2,
            [In] ref Guid riid,
            [MarshalAs(UnmanagedType.IUnknown), Out]  out object ppObjectOpen);

        [DllImport("ole32.dll", EntryPoint = "StgOpenStorageEx")]
        private static extern uint NativeStgOpenStorageEx(
            [In, MarshalAs(UnmanagedType.LPWStr)] string pwcsName,
            int grfMode,
            int stgfmt,
            uint grfAttrs,
            [In] IntPtr pStgOptions,
            [In] IntPtr reserved2,
            [In] ref Guid riid,
            [MarshalAs(UnmanagedType.IUnknown), Out]  out object ppObjectOpen);
    }
}
