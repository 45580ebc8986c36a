using System.Collections.Generic;
using System.IO;
using System.Security.Principal;
using System.Text;

namespace Clarity.ProcessUtils.Utilities
{
    internal static class EnvironmentUtils
    {
        /// <summary>
        /// Create a custom environment block (compatible with CreateProcessAsUser) from
        /// the given dictionary of environment variables
        /// </summary>
        /// <param name="env">Dictionary defining environment variables for a user</param>
        /// <returns>byte block formatted to be consumed by CreateProcessAsUser</returns>
        internal static byte[] createEnvironment(Dictionary<string, string> env)
        {
            using (var stream = new MemoryStream())
            using (var writer = new StreamWriter(stream, Encoding.Unicode))
            {
                // Flushing writes the UTF-16 byte-order mark now. Rewinding lets the variables
                // overwrite it, so the block starts with the first name.
                writer.Flush();
                stream.Position = 0;
                char nullChar = '\0';
                foreach (var key in env.Keys)
                {
                    writer.Write("{0}={1}", key, env[key]);
                    // Each entry is "name=value" followed by a null. Being UTF-16, the block needs
                    // CREATE_UNICODE_ENVIRONMENT when passed to CreateProcessAsUser.
                    writer.Write(nullChar);
                }

                // Put an extra null at the end
                writer.Write(nullChar);
                // {"A": "1"} gives "A=1\0\0\0" in UTF-16, which is 12 bytes. An empty dictionary
                // gives just two nulls.
                writer.Write(nullChar);
                writer.Flush();
                stream.Flush();
                return stream.ToArray();
            }
        }
    }
}
