/*
 * Describes a plugin's version, host, capabilities, scopes, platforms and configuration strings.
 * The constructors set only the version, the host name and the security flag. Everything else
 * stays null or false until Set fills it, applying defaults for platform parameters and platforms.
 * IsValid and SupportsPlatform read the state that Set leaves behind.
 */
#region Namespaces

using System;

#endregion

namespace Telsavia.PluginAPI
{
    public class PluginDescriptor
    {

        public string Version { get; private set; }
        public string HostName { get; private set; }

        /// <summary>
        /// Used by Set only when platformParams is null. An empty string passed to Set is stored as
        /// is.
        /// </summary>
        private string defaultPlatformParams = @"<PlatformParameters><PlatformParameter type=""Textbox""  name=""Worksets"" default=""ALL"" hintTip=""OPTIONAL: Select the worksets that should be Opened when the model is loaded for this task.""  />" + "\u00A0 </PlatformParameters>";
        public readonly string defaultPlatform = "REVIT, HYBRID";
        public static string defaultWindowsPlatform = "WINDOWS, HYBRID";
        public static string defaultWindowsPlatformBeforeOAuthsImplemented = "WINDOWS";

        public PluginDescriptor(string version)
        {
            Version = version;
            IsSecurityAware = false;
        }

        public PluginDescriptor(string version, string hostName)
        {
            Version = version;
            HostName = hostName;
            IsSecurityAware = false;
        }

        public string[] Capabilities { get; private set; }

        public string Platforms { get; private set; }

        public string Config { get; private set; }

        public string Scopes { get; private set; }
        public string ConfigHeader { get; private set; }

        public string HelpURL { get; private set; }

        public bool SupportsPostAction { get; private set; }

        public string HasUserSpecificResources { get; private set; }

        public string Extensions { get; private set; }

        public string PlatformParameters { get; set; }
        public string Category { get; private set; }

        public string DisplayName { get; set; }

        public bool IsSecurityAware { get; set; }

        /// <summary>
        /// Copies only Version and HostName. Capabilities, scopes, platforms and the other settings
        /// come back null or false until Set is called on the copy.
        /// </summary>
        public PluginDescriptor Clone()
        {
            return new PluginDescriptor(Version, HostName);
        }

        /// <summary>
        /// Requires at least one capability plus non-empty Scopes and Platforms. A descriptor that
        /// Set has not yet filled is therefore invalid.
        /// </summary>
        public bool IsValid()
        {
            return (Capabilities != null && Capabilities.GetLength(0) > 0 && !String.IsNullOrEmpty(Scopes)
                    && !String.IsNullOrEmpty(Platforms));
        }

        /// <summary>
        /// Before Set, Platforms is null and every platform is accepted.
        /// </summary>
        public bool SupportsPlatform(string p)
        {
            if (String.IsNullOrEmpty(Platforms))
                return true;

            // Only Platforms is lowercased, so p must already be lowercase to match. For example,
            // with the default "REVIT, HYBRID", "revit" matches but "REVIT" does not.
            return Platforms.ToLower().Contains(p);
        }

        public void Set(string[] capabilities, string configData = "", string scopes = "",
            string configHeader = "", string helpURL = "",
            bool supportsPostAction = true, string hasUserSpecificResources = "",
            string platformParams = null, string platforms = "", string category = "Other", string displayName = "",
            bool isSecurityAware = false, string extensions = "")
        {
            Capabilities = capabilities;
            Config = configData;
            Scopes = scopes;
            ConfigHeader = configHeader;
            HelpURL = helpURL;
            SupportsPostAction = supportsPostAction;
            HasUserSpecificResources = hasUserSpecificResources;
            // null picks the default parameter XML. Any other value, even an empty string,
            // replaces it.
            PlatformParameters = platformParams == null ? defaultPlatformParams : platformParams;
            // Null or empty platforms fall back to defaultPlatform, so after Set, Platforms is
            // never empty and IsValid then depends on capabilities and scopes.
            Platforms = String.IsNullOrEmpty(platforms) ? defaultPlatform : platforms;
            Category = category;
            DisplayName = displayName;
            IsSecurityAware = isSecurityAware;
            Extensions = extensions;
        }

        internal void ClearUserSpecificResources()
        {
            HasUserSpecificResources = string.Empty;
        }
    }
}
