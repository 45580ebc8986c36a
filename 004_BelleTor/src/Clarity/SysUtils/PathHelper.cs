/*
 * Finds an install folder from the 64-bit uninstall registry entries, and builds relative paths
 * between two absolute paths. GetRelativePath converts a mapped network drive to UNC form through
 * getEquivalentUNC when only one side is UNC. It returns an empty string when the roots or URI
 * schemes differ, and otherwise lets Uri.MakeRelativeUri compute the result.
 */
using System;
using System.IO;
using Microsoft.Win32;

namespace Clarity.SysUtils
{
	static class PathHelper
	{
		#region Registry Keys

		/// <summary>
		/// Returns the InstallLocation of the first subkey whose DisplayName equals findKey
		/// exactly, ignoring case. It returns an empty string when nothing matches or the key
		/// cannot be opened. Errors on one subkey are swallowed so the scan continues.
		/// </summary>
		public static string SearchLocationsFromUninstallContainsDisplayName(string findKey)
		{
			RegistryKey rk = null;
			try
			{
				rk = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
				rk = rk.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\");
			}
			catch
			{
			}
			if (rk != null)
			{
				foreach (string sk in rk.GetSubKeyNames())
				{
					try
					{
						var key = rk.OpenSubKey(sk, false);
						try
						{
							var displayName = key.GetValue("DisplayName");
							if (displayName != null)
							{
								if (string.Compare((string)displayName, findKey, true) == 0)
								{
									var loc = key.GetValue("InstallLocation");
									if (loc != null)
									{
										return (string)loc;
									}
								}
							}
						}
						catch
						{
						}
					}
					catch
					{
					}
				}
			}
			return "";
		}
		#endregion

		#region Utility Methods
		public static string GetRelativePath(string fromPath, string toPath)
		{
			if (String.IsNullOrEmpty(fromPath))
			{
				throw new ArgumentNullException(nameof(fromPath));
			}

			if (String.IsNullOrEmpty(toPath))
			{
				throw new ArgumentNullException(nameof(toPath));
			}

			var fromZ = fromPath;
			var toZ = toPath;
			var isUncFrom = fromPath.StartsWith(@"\\");
			var isUncTo = toPath.StartsWith(@"\\");

			// Exactly one side is UNC, so the drive-letter side must be a network drive to be
			// converted; otherwise no relative path exists.
			if (isUncFrom ^ isUncTo)
			{
				if (!isUncFrom)
				{
					if (new DriveInfo(Path.GetPathRoot(fromZ)).DriveType != DriveType.Network)
					{
						return string.Empty;
					}
					fromZ = getEquivalentUNC(fromZ);
					isUncFrom = true;
				}

				if (!isUncTo)
				{
					if (new DriveInfo(Path.GetPathRoot(toZ)).DriveType != DriveType.Network)
					{
						return string.Empty;
					}
					toZ = getEquivalentUNC(toZ);
					isUncTo = true;
				}
			}

			// Very limited support for network locations 
			if (!isUncFrom && !isUncTo && fromZ.Substring(0, 1) != toZ.Substring(0, 1))
			{
				return string.Empty;
			}

			// Roots compare case-insensitively, so c:\ and C:\ match.
			var root1 = Path.GetPathRoot(fromZ);
			var root2 = Path.GetPathRoot(toZ);
			if (root1.ToUpper() != root2.ToUpper())
			{
				return string.Empty;
			}

			var fromUri = new Uri(PathUtils.AppendDirectorySeparatorChar(fromZ));
			var toUri = new Uri(PathUtils.AppendDirectorySeparatorChar(toZ));

			if (fromUri.Scheme != toUri.Scheme)
			{
				return string.Empty;
			}

			// With trailing separators, going from C:\a\b\ to C:\a\c\d\ gives ../c/d/, which is
			// unescaped and then becomes ..\c\d\ for file URIs.
			string relativePath = Uri.UnescapeDataString(fromUri.MakeRelativeUri(toUri).ToString());
			if (string.Equals(toUri.Scheme, Uri.UriSchemeFile, StringComparison.OrdinalIgnoreCase))
			{
				relativePath = relativePath.Replace(Path.AltDirectorySeparatorChar, Path.DirectorySeparatorChar);
			}

			return relativePath;
		}

		static string getEquivalentUNC(string pathWithDrive)
		{
			var drive = pathWithDrive.Substring(0, 2);
			var rest = pathWithDrive.Substring(2);
			var d = new DriveInfo(drive);
			if (d.DriveType != DriveType.Network)
			{
				return pathWithDrive;
			}

			// The leading backslash is trimmed from the rest because Path.Combine treats a rooted
			// second part as the whole result and would drop the share.
			return Path.Combine(NetworkConnections.GetConnection(drive).TrimEnd(new[] { '\\' }), rest.TrimStart(new[] { '\\' }));
		}


		#endregion

	}
}
