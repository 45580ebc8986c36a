/*
 * Holds a name together with a set of distinct version strings and a list of versions that may
 * repeat; the constructor creates both empty.
 */
using System.Collections.Generic;

namespace ClarityClient
{
    internal class AddinRefAsm
    {
        public string Name { get; set; }
        public HashSet<string> Versions { get; internal set; }
        public List<string> VersionUsedByAddin { get; internal set; }

        public AddinRefAsm()
        {
            Versions = new HashSet<string>();
            VersionUsedByAddin = new List<string>();
        }
    }
}
