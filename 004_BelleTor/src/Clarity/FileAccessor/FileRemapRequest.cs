/*
 * Carries the arguments of one file remap, from FileFrom to FileTo, with an optional dependency
 * resolver, link instructions and log callback. All three constructors end in the first one, and
 * only Log can be changed after construction.
 */
using System;
using System.Collections.Generic;

namespace Clarity.FileAccessor
{
    /// <summary>
    /// NEW OBJECT FOR REMAPPINGS
    /// </summary>
    public class FileRemapRequest
    {
        public FileRemapRequest(string fileFrom, string fileTo, IDependencyResolver dependencyResolver, bool includeLinks, bool includeMetadata, List<LinkRemapInstruction> lmInstructions, Action<string,bool> log)
        {
            FileFrom = fileFrom;
            FileTo = fileTo;
            DependencyResolver = dependencyResolver;
            IncludeLinks = includeLinks;
            IncludeMetadata = includeMetadata;
            LinkRemapInstructions = lmInstructions;
            Log = log;
            ProjectSystem = "";
        }

        /// <summary>
        /// In this overload includeMetadata comes before includeLinks. The chained call passes
        /// false for links and this body then sets IncludeLinks, leaving DependencyResolver and
        /// LinkRemapInstructions null.
        /// </summary>
        public FileRemapRequest(string fileFrom, string fileTo,  bool includeMetadata, bool includeLinks, Action<string, bool> log): this(fileFrom, fileTo, null, false, includeMetadata, null, log)
        {
            IncludeLinks = includeLinks;
        }

        /// <summary>
        /// The only overload that sets ProjectSystem; the others leave it empty.
        /// </summary>
        public FileRemapRequest(string fileFrom, string fileTo, IDependencyResolver dependencyResolver, bool includeLinks, bool includeMetadata,string projectSystem, List<LinkRemapInstruction> lmInstructions, Action<string, bool> log) : this(fileFrom, fileTo, dependencyResolver, includeLinks, includeMetadata, lmInstructions, log)
        {
            ProjectSystem = projectSystem;
        }

        public string FileFrom { get; private set; }
        public string FileTo { get; private set; }
        public string ProjectSystem { get; private set; }
        public IDependencyResolver DependencyResolver { get; private set; }
        public bool IncludeLinks { get; private set; }
        public bool IncludeMetadata { get; private set; }
        public List<LinkRemapInstruction> LinkRemapInstructions { get; private set;}
        public Action<string, bool> Log { get; set; }
    }
}
