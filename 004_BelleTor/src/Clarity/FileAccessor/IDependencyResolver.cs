/*
 * Declares a contract for listing a file's dependencies from a base folder and remapping its
 * links.
 */
using System.Collections.Generic;

namespace Clarity.FileAccessor
{
    public interface IDependencyResolver {
        string[] getAllDependencies(string fn, string baseFolder);
        int RemapLinks(string fullPath, List<LinkRemapInstruction> lmInstructions);
    }
}
