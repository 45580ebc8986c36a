using Microsoft.Win32.SafeHandles;
using System;
using System.Runtime.InteropServices;

namespace Clarity.ProcessUtils
{
    /// <summary>
    /// Wraps a handle owned elsewhere, which is never closed. IsInvalid is always false, so even a
    /// zero handle is passed on as valid.
    /// </summary>
    internal class NoopSafeHandle : SafeHandle
    {
        public NoopSafeHandle(IntPtr handle)
            : base(handle, false) { }

        public override bool IsInvalid
        {
            get { return false; }
        }

        protected override bool ReleaseHandle()
        {
            return true;
        }
    }

    internal class HandleUtils
    {
    }

    internal class WaitHandle: System.Threading.WaitHandle
    {
        /// <summary>
        /// The SafeWaitHandle owns the handle, so disposing or finalizing this object closes it.
        /// The caller must not close it too.
        /// </summary>
        public WaitHandle(IntPtr handle)
        {
            this.SafeWaitHandle = new SafeWaitHandle(handle, true);
        }


    }

    internal static class MemoryUtils
    {
        /// <summary>
        /// Given an array, marshal into an unmanaged pointer
        /// </summary>
        /// <typeparam name="T">Type of data within the array</typeparam>
        /// <param name="array">Array that we want marshalled into unmanaged memory</param>
        /// <returns>Pointer to the first element in the array</returns>
        public static IntPtr ArrayToPtr<T>(T[] array)
        {
            var arrayLength = array.Length;
            var elementSize = Marshal.SizeOf(typeof(T));

            // The caller owns this memory and must free it with Marshal.FreeHGlobal. Elements are
            // packed at their marshalled size, so three 8-byte structs take 24 bytes at offsets 0,
            // 8 and 16.
            var arrayPtr = Marshal.AllocHGlobal(elementSize * arrayLength);
            for (var i = 0; i < arrayLength; i++)
            {
                IntPtr ix = new IntPtr(arrayPtr.ToInt64() + (elementSize * i));
                // false because the target memory is fresh and holds no earlier structure to free.
                Marshal.StructureToPtr(array[i], ix, false);
            }

            return arrayPtr;
        }

        /// <summary>
        /// Marshal a .NET object into an unmanaged pointer
        /// </summary>
        /// <param name="obj">Object we want to marshal</param>
        /// <returns>Pointer to the memory containing the object</returns>
        internal static IntPtr StructToPtr(Object obj)
        {
            // Same ownership rule as ArrayToPtr: the caller frees it with Marshal.FreeHGlobal.
            IntPtr ptr = Marshal.AllocHGlobal(Marshal.SizeOf(obj));
            Marshal.StructureToPtr(obj, ptr, false);
            return ptr;
        }
    }
}
