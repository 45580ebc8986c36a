/*
 * Casts a file accessor to a requested type T when its runtime type allows it. On a mismatch,
 * getFileAccessor returns default(T), which is null for reference types, while
 * getFileAccessorAndThrow raises ApplicationException naming T.
 */
using System;

namespace Clarity.FileAccessor
{
    internal class FileAccessorLookup
    {
        public static T getFileAccessor<T>(IFileAccessor fa)
        {
            if (typeof(T).IsAssignableFrom(fa.GetType()))
            {
                // The cast goes through object because T has no constraint relating it to
                // IFileAccessor.
                return (T)(object)fa;
            }
            return default(T);
        }

        public static T getFileAccessorAndThrow<T>(IFileAccessor fa)
        {
            if (typeof(T).IsAssignableFrom(fa.GetType()))
            {
                return (T)(object)fa;
            }
            throw new ApplicationException(string.Format("Unable to find file accessor for {0}", typeof(T)));
        }
    }
}
