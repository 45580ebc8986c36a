/*
 * Bundles the settings for one file download: source and destination paths, link and metadata
 * switches, an optional dependency resolver, link remap instructions and a logging callback. Every
 * constructor ends in the first one, so ProjectSystem stays empty unless the third is used.
 */
using System;
using System.Collections.Generic;

namespace Clarity.FileAccessor {

    public class DownloadData {

        public DownloadData(string fileFrom, string fileTo, IFileDependencies dependencyResolver,
            bool includeLinks, bool includeMetadata, List<LinkRemapInstruction> lmInstructions, Action<string, bool> log) {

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
        /// The parameter order here is metadata before links, the reverse of the other
        /// constructors. The chained call passes false for links, and this body then sets the real
        /// value. Resolver and remap list stay null.
        /// </summary>
        public DownloadData(string fileFrom, string fileTo,bool includeMetadata, bool includeLinks, Action<string, bool> log) 
            : this(fileFrom,fileTo,null, false,includeMetadata,null, log) {

            IncludeLinks = includeLinks;
        }

        public DownloadData(string fileFrom, string fileTo, IFileDependencies dependencyResolver,
            bool includeLinks, bool includeMetadata, string projectSystem, List<LinkRemapInstruction> lmInstructions, Action<string, bool> log)
            : this(fileFrom, fileTo, dependencyResolver,
            includeLinks, includeMetadata, lmInstructions, log) {

            ProjectSystem = projectSystem;
        }

        public string FileFrom {get; private set;}
        public string FileTo { get; private set; }
        public string ProjectSystem { get; private set; }
        public IFileDependencies DependencyResolver { get; private set; }
        public bool IncludeLinks { get; private set; }
        public bool IncludeMetadata { get; private set; }
        public List<LinkRemapInstruction> LinkRemapInstructions { get; private set; }
        public Action<string,bool> Log { get; set;}
    }
}
