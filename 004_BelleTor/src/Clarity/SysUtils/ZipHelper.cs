/*
 * Writes a zip archive either from a whole folder tree or from a list of files, reporting progress
 * through an optional delegate whose flag is always false here. Both methods stop after one
 * message when the zip name is empty. When there is nothing to add, they create an empty file
 * instead of an archive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Clarity.SysUtils
{
	static class ZipHelper
	{
		public static void ZipFolder(string folderToZip, string zipFilename, Action<string, bool> log)
		{
			if (string.IsNullOrEmpty(zipFilename))
			{
				if (log != null)
					log("No Zip filename found!", false);
				return;
			}

			// ZipFile.CreateFromDirectory throws when the destination exists, so any old archive
			// is removed first.
			FileSystemHelper.DeleteIfExists(zipFilename, null);
			var path = folderToZip;

			// Files in all subfolders are counted, so a tree holding only folders still yields an
			// empty file rather than an archive.
			var filesToZip = Directory.GetFiles(path, "*.*", SearchOption.AllDirectories);
			if (log != null)
			{
				log("Found " + filesToZip.Length + " file(s).", false);
				foreach (var file in filesToZip)
				{
					var info = new FileInfo(file);
					log("  => " + file + " Size:  " + SizeFormatter.BytesToString(info.Length), false);
				}
			}

			if (filesToZip.Length == 0)
			{
				if (log != null) log("No output files to zip. Creating empty " + zipFilename, false);
				PathUtils.CreateEmpty(zipFilename);
			}
			else
			{
				if (log != null) log("Making zip file : " + zipFilename + "...", false);
				ZipFile.CreateFromDirectory(folderToZip, zipFilename);
				var zipInfo = new FileInfo(zipFilename);
				if (log != null) log("Zip file " + zipFilename + " completed. Size:  " + SizeFormatter.BytesToString(zipInfo.Length), false);
			}
		}

		public static void ZipFiles(IList<string> filesToZip, string zipFilename, Action<string, bool> log)
		{
			if (string.IsNullOrEmpty(zipFilename))
			{
				if (log != null)
					log("No Zip filename found!", false);
				return;
			}

			if (filesToZip.Count > 0)
			{
				if (log != null)
					log("Making zip file : " + zipFilename + "...", false);
				using (var zip = ZipFile.Open(zipFilename, ZipArchiveMode.Create))
				{
					foreach (var file in filesToZip)
					{
						// Each entry keeps only the file name, so C:\out\bin\a.dll is stored as
						// a.dll and the folder structure is lost.
						zip.CreateEntryFromFile(file, Path.GetFileName(file));
					}
				}
				var zipInfo = new FileInfo(zipFilename);
				if (log != null) log("Zip file " + zipFilename + " completed. Size:  " + SizeFormatter.BytesToString(zipInfo.Length), false);
			}
			else
			{
				if (log != null) log("No output files to zip. Creating empty " + zipFilename, false);
				PathUtils.CreateEmpty(zipFilename);
			}
		}


	}
}
