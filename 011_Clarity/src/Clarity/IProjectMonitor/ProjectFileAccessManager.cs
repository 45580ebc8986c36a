/*
 * Discovers project file accessor plug-ins with MEF when constructed and hands them out by name.
 * The constructor scans the executing assembly's folder for selected libraries, builds a catalog
 * and composes this object, filling ProjectFileAccessors. Lookups then match names
 * case-insensitively. Callers are expected to call initProjectFileAccessorPlugin before
 * GetProjectAccessor, which throws for an accessor that reports not ready. Loading and
 * initialization errors are logged rather than thrown, so an empty or null accessor list signals
 * failure.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Clarity.IProjectMonitor
{
public class ProjectFileAccessManager
    {
        private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Filled by ComposeParts; it stays null if composition throws, which IsValid and
        /// AvailableNumberOfFileAccessors check.
        /// </summary>
        [ImportMany(typeof(IProjectFileAccessor))]
        public IEnumerable<IProjectFileAccessor> ProjectFileAccessors { get; set; }

        public bool IsValid
        {
            get
            {
                return ProjectFileAccessors != null;
            }
        }
        public ProjectFileAccessManager()
        {
            findProjectPlugins();
        }
        private void findProjectPlugins(string dirInput = "")
        {
            try
            {
                AggregateCatalog catalog = new AggregateCatalog();

                // Get plugin directory as where this executable is
                string exeDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                DirectoryInfo exeDirInfo = new DirectoryInfo(exeDir);
                // Only the top folder is searched, not subfolders.
                FileSystemInfo[] files = exeDirInfo.GetFileSystemInfos("*.dll");

                // Add all dll's to catalog
                _log.Info("Checking  " + files.Length.ToString() + " libraries in directory " + exeDir + ".");

                int i = 0;
                foreach (FileSystemInfo file in files)
                {
                    _log.Debug(string.Format("Checking library {0}/{1} = {2}", i++, files.Length, file.Name));
                    // Only libraries whose file names contain one of these case-sensitive
                    // substrings are loaded; other DLLs in the folder are ignored.
                    if ((file.Name.Contains("FileAccessor") || file.Name.Contains("ClarityRevitTaskServer")) || 
                        file.Name.Contains("TaskCommandTester"))
                    {
                        try
                        {
                            AssemblyCatalog acat = new AssemblyCatalog(Assembly.LoadFile(file.FullName));
                            // Enumerating the parts forces the assembly's types to be read here. A
                            // type-load failure is then caught for this file alone, and its
                            // catalog is never added.
                            var v = acat.Parts.ToArray();
                            catalog.Catalogs.Add(acat);
                        }
                        catch (Exception e)
                        {
                            // A ReflectionTypeLoadException carries the per-type loader errors,
                            // which are logged one by one to show each failing type.
                            if (e is ReflectionTypeLoadException)
                            {
                                ReflectionTypeLoadException ret = e as ReflectionTypeLoadException;
                                Exception[] les = ret.LoaderExceptions;
                                foreach (Exception le in les)
                                {
                                    _log.Info("Exception loading file accessor " + file.FullName + " in directory " + exeDir + "! " + le.ToString());
                                }
                            }

                            _log.Debug("Invalid file " + file.FullName + " in directory " + exeDir + ".", e);
                        }
                    }
                }

                // Create the CompositionContainer with the parts in the catalog.
                CompositionContainer _container = new CompositionContainer(catalog);
                _log.Debug("Composing Parts");
                // Fill the imports of this object.
                AttributedModelServices.ComposeParts(_container, this);
            }
            catch (Exception e)
            {
                // A failure here leaves ProjectFileAccessors unset, so IsValid turns false instead
                // of the constructor throwing.
                _log.Info("Exception in MEF composition.", e);
            }
        }
        public int AvailableNumberOfFileAccessors
        {
            get
            {
                return ProjectFileAccessors != null ? ProjectFileAccessors.Count() : 0;
            }
        }
        public void initProjectFileAccessorPlugin(string name, IDictionary<string, string> settings, Action<string, bool> log = null)
        {
            // With no accessors there is nothing to initialize, so the call returns without
            // logging.
            if (AvailableNumberOfFileAccessors == 0)
            {
                return;
            }

            try
            {
                // Takes the first accessor whose name matches ignoring case; an unknown name falls
                // through silently.
                IProjectFileAccessor accessor = ProjectFileAccessors.Where(x => x.Name.ToUpper() == name.ToUpper()).FirstOrDefault();

                if (accessor != null)
                {
                    // Only set logger if provided!
                    if (log != null)
                    {
                        log("Initialize file accessor logging for " + accessor.Name, false);
                        // The logger is replaced only when one is given; otherwise the accessor
                        // keeps its earlier one.
                        accessor.DefaultLogFunction = log;
                    }

                    _log.Info("Initialize file accessor " + accessor.Name);

                    // Call Initialize(IDictionary<string, string) on the file accessor to load project settings!
                    if (!accessor.Initialize(settings))
                    {
                        _log.Error("Unable to initialize project file accessor '" + accessor.Name + "'.");
                    }
                }
            }
            catch (System.Exception e)
            {
                _log.Error("Exception occured when trying to initialize project file accessor '" + name + "'.", e);
            }
        }

        public bool IsFolderProjectWise(string folder)
        {
            folder = folder.Replace('/', '\\');
            if (folder.ToUpper().StartsWith("PW:"))
            {
                Regex id = new Regex(@"pw:\\\\(.+):([^\\]+)\\(.+)", RegexOptions.IgnoreCase);
                Match m = id.Match(folder);
                if (m.Success)
                {
                    return true;
                }
            }

            // Paths without the "PW:" prefix return false. So do prefixed ones missing the data
            // source or folder part, such as "pw:\\srv".
            return false;
        }

        public IProjectFileAccessor GetProjectAccessor(string name)
        {
            if (AvailableNumberOfFileAccessors == 0)
                return null;

            var pfa = ProjectFileAccessors.Where(x => x.Name.ToUpper() == name.ToUpper()).FirstOrDefault();

            if (pfa != null)
            {
                // A found but not-ready accessor is treated as a setup error and throws, while a
                // missing name returns null.
                if (pfa.TestReady())
                    return pfa;
                else
                    throw new ApplicationException("Project file accessor " + name + " has not been initialized!");
            }

            return null;
        }

        public IDictionary<string, IProjectFileAccessor> GetProjectAccessorsAsDictionary()
        {
            IDictionary<string, IProjectFileAccessor> acs = new Dictionary<string, IProjectFileAccessor>();
            if (ProjectFileAccessors != null)
            {
                foreach (IProjectFileAccessor file in ProjectFileAccessors)
                {
                    // Names are keyed upper-cased, and a duplicate name keeps the first accessor.
                    if ((file != null) && (!acs.ContainsKey(file.Name.ToUpper())))
                    {
                        acs.Add(file.Name.ToUpper(), file);
                    }
                }
            }

            // A skipped null or duplicate makes the count fall short and throws. With no accessors
            // at all, both counts are zero and an empty dictionary is returned.
            if (acs.Count != AvailableNumberOfFileAccessors)
                throw new ApplicationException("Project file accessor dictionary initializion failure!  Missing items");

            return acs;
        }

        public string GetProjectAccessorsAsString()
        {
            // Unlike the other members, this does not check for null, so calling it after failed
            // composition throws.
            return string.Join(", ", ProjectFileAccessors.Select(x => x.Name));
        }
    }
}
