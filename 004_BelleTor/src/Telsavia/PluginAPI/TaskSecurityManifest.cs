#region Namespaces

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security;
using Clarity.DistributedTasks.Proxies;

#endregion

namespace Telsavia.PluginAPI
{
    public class TaskSecurityManifest
    {
        #region Constructors

        /// <summary>
        /// Takes ownership of the profile and changes it: after construction its Password holds
        /// only a mask, and the real value exists only in the SecureString property.
        /// </summary>
        internal TaskSecurityManifest(WorkerProfile mft)
        {
            _manifest = mft;
            //Store the secure string in the wrapper, but overwrite the manifest's password with a mask.
            Password = new NetworkCredential("", mft.Password).SecurePassword;
            _manifest.Password = "********";
        }

        #endregion

        private WorkerProfile _manifest;

        /// <summary>
        ///     Name of the security manifest.
        /// </summary>
        public string Name { get { return _manifest.Name; } }

        /// <summary>
        ///     Specifies whether the security rightness check mechanism should compare to trusted paths.
        /// </summary>
        public bool RequiresTrustedPath { get { return _manifest.RequiresTrustedPaths; } }

        /// <summary>
        ///     List of all trusted paths configured.
        /// </summary>
        public IList<string> TrustedPaths { get { return _manifest.TrustedPaths; } }

        /// <summary>
        ///     User name to be used for impersonation or elevation.
        /// </summary>
        public string UserName { get { return _manifest.Username; } }

        /// <summary>
        ///     Password to be used with the user for impersonations or evelations.
        /// </summary>
        public SecureString Password { get; private set; }

        /// <summary>
        ///     Specifies if a vanilla user security context must be created.
        /// </summary>
        public bool RequiresSecurityContext { get { return _manifest.RequiresSecurityContext; } }

        /// <summary>
        ///     Method to retrieve the internals of the security manifest.
        /// </summary>
        public WorkerProfile GetManifest()
        {
            return _manifest;
        }

        /// <summary>
        ///     Helper to check whether a folder lies within one of the trusted paths.
        /// </summary>
        public bool IsPathInTrustedPaths(string folder)
        {
            // When trusted paths are not required, any folder, even a null one, passes.
            if (!RequiresTrustedPath) return true;
            if (String.IsNullOrEmpty(folder))
                throw new ArgumentException("The input folder cannot be null/blank for checking against trusted paths.");

            // Case-insensitive match of the normalized folder against each normalized trusted path,
            // or a subfolder of it, with trailing separators stripped. A null TrustedPaths list rejects every folder.
            if (TrustedPaths != null)
            {
                var fullFolder = Path.GetFullPath(folder).TrimEnd('/', '\\').ToUpper();
                foreach (var trustedPath in TrustedPaths)
                {
                    var root = Path.GetFullPath(trustedPath).TrimEnd('/', '\\').ToUpper();
                    if (fullFolder == root || fullFolder.StartsWith(root + "\\") || fullFolder.StartsWith(root + "/"))
                        return true;
                }
            }

            return false;
        }
    }
}
