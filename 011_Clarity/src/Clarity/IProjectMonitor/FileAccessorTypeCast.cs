/*
 * Casts an accessor to T when its runtime type allows, otherwise returns T's default; a null
 * accessor throws.
 */
namespace Clarity.IProjectMonitor
{
public class FileAccessorTypeCast
    {
        public static T getFileAccessor<T>(IProjectFileAccessor fa)
        {
            if (typeof(T).IsAssignableFrom(fa.GetType()))
            {
                T clTypeObject = (T)fa;
                return clTypeObject;
            }

            return default(T);
        }
    }
}
