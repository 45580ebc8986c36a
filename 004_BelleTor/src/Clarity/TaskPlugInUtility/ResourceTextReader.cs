/*
 * Returns the text of an embedded resource whose name ends with the given string. It searches this
 * assembly first, then the calling assembly, then an already-loaded assembly named moduleName. A
 * missing resource, a missing module or any exception yields null.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Clarity.TaskPlugInUtility
{
    internal class ResourceTextReader
    {
        /// <summary>
        /// This assumes the file is embedded as a resource within this library itself.
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="moduleName">assembly name (use this if resource is inside other plugin)</param>
        /// <returns></returns>
        public static string ReadTaskConfigXML(string xml, string moduleName)
        {
            try
            {
                var curAssembly = Assembly.GetExecutingAssembly();
                // This is a case-sensitive suffix match, and the first matching name wins, so a
                // short suffix can pick up an unrelated resource.
                var manifestItem = curAssembly.GetManifestResourceNames().FirstOrDefault(x => x.EndsWith(xml));
                if (manifestItem == null)
                {
                    // GetCallingAssembly gives the assembly of the method that called
                    // ReadTaskConfigXML, which lets plugins use resources they embed themselves.
                    curAssembly = Assembly.GetCallingAssembly();
                    manifestItem = curAssembly.GetManifestResourceNames().FirstOrDefault(x => x.EndsWith(xml));
                }

                if (string.IsNullOrEmpty(manifestItem) && !string.IsNullOrEmpty(moduleName))
                {
                    // try custom module
                    curAssembly = AppDomain.CurrentDomain.GetAssemblies().SingleOrDefault(assembly => assembly.GetName().Name.ToLower() == moduleName.ToLower());
                    if (curAssembly == null)
                    {
                        // not loaded or doesnt exist...
                        return null;
                    }
                    manifestItem = curAssembly.GetManifestResourceNames().FirstOrDefault(x => x.EndsWith(xml));
                }

                if (string.IsNullOrEmpty(manifestItem))
                {
                    return null;
                }

                var stream = curAssembly.GetManifestResourceStream(manifestItem);
                string result = null;
                // Disposing the reader also disposes the resource stream.
                using (StreamReader sr = new StreamReader(stream))
                {
                    result = sr.ReadToEnd();
                }
                return result;
            }
            catch
            {
                return null;
            }
        }
    }
}
