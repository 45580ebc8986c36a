using System.Collections.Generic;

namespace Clarity.IProjectMonitor
{
    /// <summary>
    /// If the connection to the repository supports determining the dependent links of a file, an implementation 
    /// should be placed in the repository connection.
    /// 
    /// The link classification statement should be updated with the same information.
    /// </summary>
    public interface IFileDependencies
    {
        /// <summary>
        /// Returns all dependencies for a given file. If the file has no dependencies, returns an empty array.
        /// </summary>
        string[] getAllDependencies(string fn, string baseFolder);

        /// <summary>
        /// Rewrites the links in the contents of the file according to the given instructions.
        /// </summary>
        /// <param name="fullPath"></param>
        /// <param name="lmInstructions"></param>
        /// <returns></returns>
        int RemapLinks(string fullPath, List<LinkRemapInstruction> lmInstructions);
    }
}
