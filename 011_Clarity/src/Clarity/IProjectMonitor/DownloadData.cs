/*
 * Bundles the inputs of one file download: source and target paths, an optional dependency
 * resolver, link and metadata flags, link remap rules and a log callback. All three constructors
 * funnel into the seven-argument one. The other two only supply defaults or add the project system
 * afterwards.
 */
using System;
using System.Collections.Generic;

namespace Clarity.IProjectMonitor
{
public class DownloadData
    {
        public DownloadData(string fileFrom, string fileTo, IProjectMonitor.IFileDependencies dependencyResolver, bool includeLinks, bool includeMetadata, List<LinkRemapInstruction> lmInstructions, Action<string, bool> log)
        {
            FileFrom = fileFrom;
            FileTo = fileTo;
            DependencyResolver = dependencyResolver;
            IncludeLinks = includeLinks;
            IncludeMetadata = includeMetadata;
            LinkRemapInstructions = lmInstructions;
            Log = log;
            // Defaults to empty text so callers without a project system never see null. The
            // eight-argument constructor overwrites it after chaining.
            ProjectSystem = "";
        }

        /// <summary>
        /// Short form for plain copies with links off, so DependencyResolver and
        /// LinkRemapInstructions are both null here.
        /// </summary>
        public DownloadData(string fileFrom, string fileTo, bool includeMetadata, Action<string, bool> log) : this(fileFrom, fileTo, null, false, includeMetadata, null, log)
        {
            // Empty.
        }

        public DownloadData(
            string fileFrom,
            string fileTo,
            IProjectMonitor.IFileDependencies dependencyResolver,
            bool includeLinks,
            bool includeMetadata,
            string projectSystem,
            List<LinkRemapInstruction> lmInstructions,
            Action<string, bool> log) : this(fileFrom, fileTo, dependencyResolver, includeLinks, includeMetadata, lmInstructions, log)
        {
            ProjectSystem = projectSystem;
        }

        public string FileFrom { get; private set; }
        public string FileTo { get; private set; }
        public string ProjectSystem { get; private set; }
        public IProjectMonitor.IFileDependencies DependencyResolver { get; private set; }
        public bool IncludeLinks { get; private set; }
        public bool IncludeMetadata { get; private set; }
        public List<LinkRemapInstruction> LinkRemapInstructions { get; private set; }
        /// <summary>
        /// Log is the only property with a public setter, so the callback can be swapped after
        /// construction.
        /// </summary>
        public Action<string, bool> Log { get; set; }
    }
}
