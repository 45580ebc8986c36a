/*
 * Converts a general project file accessor into a specific accessor type when the runtime object
 * is assignable to that type.
 */
using System;
using System.Reflection;

namespace Clarity.FileAccessor
{
    public class FileAccessorTypeCast
    {
        public static T getFileAccessor<T>(IProjectFileAccessor fa)
        {
            Type cType = typeof(T);
            if (cType.IsAssignableFrom(fa.GetType()))
            {
                return (T)fa;
            }
            else
            {
                // A mismatch yields default(T), which is null for reference or interface types, so
                // callers must check the result; the method below throws instead.
                return default(T);
            }
        }

        public static T getFileAccessorAndThrow<T>(IProjectFileAccessor fa)
        {
            Type cType = typeof(T);
            if (cType.IsAssignableFrom(fa.GetType()))
            {
                return (T)fa;
            }
            else
            {
                throw new ApplicationException(string.Format("Unable to find file accessor for {0}", typeof(T)));
            }
        }
    }
}
