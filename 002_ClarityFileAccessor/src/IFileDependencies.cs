/*
 * Holds a settings key name for verbose request logging and declares a contract for listing a
 * file's dependencies and remapping its links.
 */
using Clarity.FileAccessor.Models;
using System.Collections.Generic;

namespace Clarity.FileAccessor
{
	public static class FileAccessorConsts
	{
		public const string EnableVerboseLoggingOfRequestApis = "EnableVerboseLoggingOfRequestApis";
	}

	public interface IFileDependencies
	{
		string[] getAllDependencies(string fn, string baseFolder);

		int RemapLinks(string fullPath, List<LinkRemapInstruction> lmInstructions);
	}
}
