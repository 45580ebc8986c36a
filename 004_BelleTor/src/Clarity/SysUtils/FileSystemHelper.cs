using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Clarity.SysUtils
{
	internal static class SizeFormatter
	{
		private static readonly string[] _units = { "B", "KB", "MB", "GB", "TB" };

		/// <summary>A size as people read it, e.g. 1536 gives "1.5 KB".</summary>
		public static string BytesToString(long bytes)
		{
			double size = bytes;
			int unit = 0;
			while (Math.Abs(size) >= 1024 && unit < _units.Length - 1)
			{
				size /= 1024;
				unit++;
			}
			return size.ToString("0.#") + " " + _units[unit];
		}
	}

	internal static class FileSystemHelper
	{
		/// <summary>Deletes the file when it is there; says so through <paramref name="log"/>, if given.</summary>
		public static void DeleteIfExists(string path, Action<string, bool> log)
		{
			if (!File.Exists(path))
				return;
			log?.Invoke("Deleting " + path, false);
			File.Delete(path);
		}

		/// <summary>
		/// Deletes the file when it is there. While the task runs as another user
		/// (<paramref name="impersonating"/>), the delete runs as the task server's own account, which
		/// owns the files it made.
		/// </summary>
		public static void DeleteFileImpersonating(string path, string description, Action<string, bool> log, bool impersonating)
		{
			if (!File.Exists(path))
				return;
			log?.Invoke($"Deleting {description}: {path}", false);
			if (!impersonating)
			{
				File.Delete(path);
				return;
			}
			using (WindowsIdentity.Impersonate(IntPtr.Zero))
				File.Delete(path);
		}

		/// <summary>Path.Combine(folder, name), the folder made if it is not there.</summary>
		public static string CombineAndCreate(string folder, string name)
		{
			var path = Path.Combine(folder, name);
			Directory.CreateDirectory(path);
			return path;
		}

		/// <summary>The folder of a path that may be longer than MAX_PATH (the "\\?\" prefix is kept off).</summary>
		public static string PathGetDirectoryNameLongPath(string path)
		{
			const string longPrefix = @"\\?\";
			var folder = Path.GetDirectoryName(path.StartsWith(longPrefix) ? path.Substring(longPrefix.Length) : path);
			return folder;
		}
	}

	internal static class NetworkConnections
	{
		/// <summary>The network path that a mapped drive (e.g. "Z:") stands for.</summary>
		public static string GetConnection(string drive)
		{
			var buffer = new StringBuilder(512);
			int length = buffer.Capacity;
			int error = WNetGetConnection(drive, buffer, ref length);
			if (error != 0)
				throw new IOException($"Unable to find the network path of drive {drive} (error {error}).");
			return buffer.ToString();
		}

		[DllImport("mpr.dll", CharSet = CharSet.Unicode)]
		private static extern int WNetGetConnection(string localName, StringBuilder remoteName, ref int length);
	}

	internal static class AsyncWaiter
	{
		/// <summary>
		/// Checks <paramref name="done"/> every <paramref name="pollMs"/> ms until it holds or
		/// <paramref name="timeoutMs"/> have passed; true when it held.
		/// </summary>
		public static bool Wait(int timeoutMs, Func<bool> done, Action<string> log, string what, int pollMs)
		{
			var start = DateTime.UtcNow;
			while (!done())
			{
				if ((DateTime.UtcNow - start).TotalMilliseconds >= timeoutMs)
				{
					log?.Invoke($"Timed out after {timeoutMs / 1000} s waiting for {what}.");
					return false;
				}
				log?.Invoke($"Waiting for {what}...");
				Thread.Sleep(pollMs);
			}
			return true;
		}
	}

	/// <summary>Fills the keywords of file and folder names, e.g. "[date]" or "[CLARITYPROJECT:Phase]".</summary>
	internal static class KeywordReplacer
	{
		/// <summary>Every <paramref name="keyword"/>, in any letter case, becomes <paramref name="value"/>.</summary>
		public static string ReplaceKeyword(this string text, string keyword, string value)
		{
			if (string.IsNullOrEmpty(text) || string.IsNullOrEmpty(keyword))
				return text;
			return Regex.Replace(text, Regex.Escape(keyword), (value ?? "").Replace("$", "$$"), RegexOptions.IgnoreCase);
		}

		/// <summary>
		/// "[CUSTOM:format]" (or "[CUSTOMDATE:format]") becomes the current time in that .NET date
		/// format, e.g. "[custom:yyyy-MM]" gives "2024-05". A format that can't be used is logged
		/// and left as written.
		/// </summary>
		public static string ReplaceCustomDate(string text, Action<string> log)
		{
			if (string.IsNullOrEmpty(text))
				return text;
			return Regex.Replace(text, @"\[CUSTOM(?:DATE)?:([^\]]+)\]", m =>
			{
				try
				{
					return DateTime.Now.ToString(m.Groups[1].Value);
				}
				catch (FormatException)
				{
					log?.Invoke("Invalid custom date format: " + m.Value);
					return m.Value;
				}
			}, RegexOptions.IgnoreCase);
		}

		/// <summary>
		/// "[CLARITYPROJECT:Name]" becomes the project setting Name, which the task carries as the
		/// parameter "CLARITYPROJECT:Name" (letter case aside). An unknown setting is logged and
		/// left as written.
		/// </summary>
		public static string ReplaceClarityProjectSetting(this string text, System.Collections.Generic.IDictionary<string, string> parameters, Action<string> log)
		{
			if (string.IsNullOrEmpty(text))
				return text;
			return Regex.Replace(text, @"\[(CLARITYPROJECT:[^\]]+)\]", m =>
			{
				foreach (var p in parameters)
				{
					if (string.Equals(p.Key, m.Groups[1].Value, StringComparison.OrdinalIgnoreCase))
						return p.Value;
				}
				log?.Invoke("No Clarity project setting for " + m.Value);
				return m.Value;
			}, RegexOptions.IgnoreCase);
		}
	}
}
