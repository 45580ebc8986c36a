/*
 * Finds an already loaded assembly in the current AppDomain by simple name, without loading
 * anything.
 */
using System.Linq;
using System.Reflection;

namespace Clarity.SysUtils
{
    internal static class AssemblyLookup
    {
        // 2023-09-26 NU-1233
        // https://stackoverflow.com/questions/12853960/is-there-a-double-loadfrom-with-the-assembly-class-in-c-sharp-net
        // https://stackoverflow.com/questions/1991043/how-to-find-a-dll-inside-other-assemblies-load-contexts-in-a-net-application
        public static Assembly GetLoadedAssemblyByName(string name)
        {
            // Match is exact and case-sensitive on the simple name, ignoring version; returns the
            // first match or null.
            return System.AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(assembly => assembly.GetName().Name == name);
        }
    }
}
