/*
 * Reports machine figures for a task server: total memory in MiB, a processor description with its
 * core count, and the first non-loopback IPv4 address. Linux /proc files are read where present,
 * and Windows sources otherwise.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace Clarity.DistributedTasks
{
	/// <summary>What a task server reports about the machine it runs on.</summary>
	internal static class SystemInfo
	{
		/// <summary>The machine's physical memory in MiB.</summary>
		public static double GetTotalMemory() => FileSizeFormatter.GetTotalMemoryInMiB();
	}

	internal static class FileSizeFormatter
	{
		public static string BytesToString(long bytes) => Clarity.SysUtils.SizeFormatter.BytesToString(bytes);

		public static double GetTotalMemoryInMiB()
		{
			// Linux (Mono) keeps the figure in /proc/meminfo, in KiB.
			if (File.Exists("/proc/meminfo"))
			{
				// For example, "MemTotal: 16318412 kB" splits into three parts; part 1 gives
				// 16318412 KiB / 1024 ≈ 15936 MiB.
				var line = File.ReadLines("/proc/meminfo").FirstOrDefault(l => l.StartsWith("MemTotal:"));
				if (line != null)
					return long.Parse(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]) / 1024d;
			}
			// dwLength must hold the struct's size before the call, as the Windows API requires.
			var status = new MEMORYSTATUSEX { dwLength = (uint)Marshal.SizeOf(typeof(MEMORYSTATUSEX)) };
			// Returns 0 when the call fails; for example, 17179869184 bytes / 1048576 = 16384 MiB.
			return GlobalMemoryStatusEx(ref status) ? status.ullTotalPhys / (1024d * 1024d) : 0;
		}

		public static string GetCPUInfo()
		{
			var name = Environment.GetEnvironmentVariable("PROCESSOR_IDENTIFIER");
			// On Linux the name comes from the first "model name" line, split at the first colon
			// only so that colons in the name stay.
			if (string.IsNullOrEmpty(name) && File.Exists("/proc/cpuinfo"))
				name = File.ReadLines("/proc/cpuinfo").FirstOrDefault(l => l.StartsWith("model name"))?.Split(new[] { ':' }, 2)[1].Trim();
			// For example, a name X on 8 cores gives "X (8 cores)"; with no name found, it gives
			// "unknown (8 cores)".
			return $"{name ?? "unknown"} ({Environment.ProcessorCount} cores)";
		}

		/// <summary>This machine's first IPv4 address other than the loopback one.</summary>
		public static string GetIPAddress()
		{
			try
			{
				return Dns.GetHostAddresses(Dns.GetHostName())
					.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a))?.ToString() ?? "";
			}
			catch (SocketException)
			{
				return "";
			}
		}

		[StructLayout(LayoutKind.Sequential)]
		private struct MEMORYSTATUSEX
		{
			public uint dwLength;
			public uint dwMemoryLoad;
			public ulong ullTotalPhys;
			public ulong ullAvailPhys;
			public ulong ullTotalPageFile;
			public ulong ullAvailPageFile;
			public ulong ullTotalVirtual;
			public ulong ullAvailVirtual;
			public ulong ullAvailExtendedVirtual;
		}

		[DllImport("kernel32.dll", SetLastError = true)]
		private static extern bool GlobalMemoryStatusEx(ref MEMORYSTATUSEX buffer);
	}
}
