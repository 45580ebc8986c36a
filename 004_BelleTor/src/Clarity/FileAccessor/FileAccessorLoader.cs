/*
 * Discovers IFileAccessor plugins with MEF and looks them up by name. Construction scans the
 * directory of the executing assembly, loads each candidate assembly into a catalog, and composes
 * this instance so that ProjectFileAccessors is filled. Every failure is reported through the log
 * callback, whose bool marks an error, instead of being thrown. Afterwards a caller initializes an
 * accessor with initProjectFileAccessorPlugin and fetches it with GetProjectAccessor, which
 * refuses accessors whose TestReady returns false. Names are compared upper-cased throughout.
 */
using System;
using System.IO;
using System.ComponentModel.Composition.Hosting;
using System.Reflection;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.ComponentModel.Composition;

namespace Clarity.FileAccessor
{
    internal class FileAccessorLoader
    {
        /// <summary>
        /// MEF sets this during Compose to every IFileAccessor export in the catalog. It stays null
        /// when scanning or composition fails before that point.
        /// </summary>
        [ImportMany(typeof(IFileAccessor))]
        public IEnumerable<IFileAccessor> ProjectFileAccessors { get; set; }

        /// <summary>
        /// True once composition has assigned the collection, even if the collection holds no
        /// accessors.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return ProjectFileAccessors != null;
            }
        }

        public FileAccessorLoader(Action<string, bool> log)
        {
            _log = log;
            findProjectPlugins("");
        }

        /// <summary>
        /// With includeExe true, executables in the directory are scanned as well as DLLs; the
        /// other constructor scans DLLs only.
        /// </summary>
        public FileAccessorLoader(bool includeExe, Action<string, bool> log)
        {
            _includeExe = includeExe;
            _log = log;
            findProjectPlugins("");
        }

        private void findProjectPlugins(string dirInput = "")
        {
            try
            {
                var catalog = new AggregateCatalog();

                var thisExecutionLocation = Path.GetDirectoryName(
                Assembly.GetExecutingAssembly().Location);
                var currentDir = new DirectoryInfo(thisExecutionLocation);
                var allFiles = new List<FileSystemInfo>();
                var foundDLLs = currentDir.GetFileSystemInfos("*.dll");
                allFiles.AddRange(foundDLLs);
                if (_includeExe)
                {
                    var foundEXEs = currentDir.GetFileSystemInfos("*.exe");
                    _log?.Invoke(string.Format("Adding {0} executables to scan.", foundEXEs.Length), false);
                    allFiles.AddRange(foundEXEs);
                }

                _log?.Invoke("Checking  " + allFiles.Count + " libraries in directory " + thisExecutionLocation + ".", false);
                int count = 0;
                foreach (var file in allFiles)
                {
                    // The counter is post-incremented, so numbering starts at 0: the first of five
                    // files logs as 0/5.
                    _log?.Invoke(string.Format("Checking library {0}/{1} = {2}", count++, allFiles.Count, file.Name), false);
                    // Only files whose names contain one of these substrings are loaded; all
                    // others are skipped without a log entry.
                    if (file.Name.Contains("FileAccessor") || file.Name.Contains("ClarityRevitTaskServer") || file.Name.Contains("TaskCommandTester") || file.Name.Contains("Clarity.TaskServerWinService.exe"))
                    {
                        try
                        {
                            if(file.Name.ToLower() == "clarity.fileaccessor.dll")
                            {
                                //dont load this one, we reference it in every project.
                                continue;
                            }
                            _log?.Invoke("Adding library " + file.FullName, false);
                            // When the ProjectWise accessor is reached, the first scanned file
                            // whose path contains "projectwisebridge" is loaded before the
                            // accessor assembly itself.
                            if (file.FullName.ToLower().Contains("projectwisefileaccessor"))
                            {
                                var pwBridge = allFiles.FirstOrDefault(x => x.FullName.ToLower().Contains("projectwisebridge"));
                                loadProjectWiseBridge(pwBridge);
                            }
                            var assemblyCatalog = new AssemblyCatalog(Assembly.LoadFile(file.FullName));
                            // Enumerating Parts makes MEF reflect over the assembly's types here.
                            // Type-load failures are therefore caught and logged for this one
                            // file, which is then left out of the catalog.
                            var test = assemblyCatalog.Parts.ToArray();
                            catalog.Catalogs.Add(assemblyCatalog);
                        }
                        catch (Exception ex)
                        {
                            // For a ReflectionTypeLoadException, each inner loader exception is
                            // logged separately, and the general message follows.
                            if(ex is ReflectionTypeLoadException)
                            {
                                foreach(Exception inEx in(ex as ReflectionTypeLoadException).LoaderExceptions)
                                {
                                    _log?.Invoke("Exception loading file accessor " + file.FullName + " in directory " + thisExecutionLocation + "! " + string.Format("{0} - {1}", inEx.GetType(), inEx.Message), true);
                                }
                            }
                            _log?.Invoke("Invalid file " + file.FullName + " in directory " + thisExecutionLocation + "." + ex.Message, true);
                        }
                    }
                }
                // The container uses only the catalogs added above. AddPart(this) makes this
                // object the part whose ImportMany is satisfied by Compose.
                var container = new CompositionContainer(catalog);
                var batch = new CompositionBatch();
                batch.AddPart(this);
                container.Compose(batch);

                _log?.Invoke(string.Format("Composed {0} Parts", AvailableNumberOfFileAccessors), false);
            }
            catch(Exception mefError)
            {
                // An error here leaves ProjectFileAccessors null, so IsValid is false and
                // AvailableNumberOfFileAccessors is 0.
                _log?.Invoke("Exception in MEF composition. Details: " + mefError.Message, true);
            }
        }

        /// <summary>
        /// Only logs when the bridge file was not found in the scan or no longer exists on disk.
        /// The loaded assembly is not kept in a field.
        /// </summary>
        private void loadProjectWiseBridge(FileSystemInfo projectWiseBridgeDll)
        {
            if (projectWiseBridgeDll != null)
            {
                if (System.IO.File.Exists(projectWiseBridgeDll.FullName))
                {
                    _log?.Invoke("forced load of " + projectWiseBridgeDll.Name, false);
                    var a = Assembly.LoadFrom(projectWiseBridgeDll.FullName);
                }
                else
                {
                    _log?.Invoke("ProjectWise Bridge dll does not exist " + projectWiseBridgeDll.FullName, false);
                }
            }
            else
            {
                _log?.Invoke("ProjectWise Bridge dll not found in dlls", false);
            }
        }

        private Action<string, bool> _log;
        private bool _includeExe;

        /// <summary>
        /// Zero when composition has not filled the collection; otherwise counts every entry, null
        /// entries included.
        /// </summary>
        public int AvailableNumberOfFileAccessors {
            get {
                if (ProjectFileAccessors == null) return 0;
                return ProjectFileAccessors.Count();
            }
        }

        /// <summary>
        /// Picks the first accessor whose name equals name ignoring case. An unknown name or an
        /// empty collection returns without logging. The optional log replaces the accessor's
        /// DefaultLogFunction only when given. A false result from Initialize, or any exception, is
        /// logged as an error rather than thrown.
        /// </summary>
        public void initProjectFileAccessorPlugin(string name, IDictionary<string, string> settings, Action<string, bool> log = null)
        {
            if (AvailableNumberOfFileAccessors == 0) return;
            try
            {
                var projectFileAccessor = ProjectFileAccessors.Where(x=>x.Name.ToUpper()==name.ToUpper()).FirstOrDefault();
                if (projectFileAccessor != null)
                {
                    if(log != null)
                    {
                        projectFileAccessor.DefaultLogFunction = log;
                    }
                    if (!projectFileAccessor.Initialize(settings))
                    {
                        _log?.Invoke("Unable to initialize project file accessor '" + projectFileAccessor.Name + "'.", true);
                    }
                }
            }
            catch (Exception ex)
            {
                _log?.Invoke("Exception occured when trying to initialize project file accessor '" + name + string.Format("'. Details: {0} : {1}", ex.GetType(), ex.Message), true);
            }
        }

       

        public bool IsFolderProjectWise(string folder)
        {
            folder = folder.Replace('/', '\\');

            if (folder.ToUpper().StartsWith("PW:"))
            {
                if(new Regex(@"pw:\\\\(.+):([^\\]+)\\(.+)", RegexOptions.IgnoreCase).Match(folder).Success)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns null when there are no accessors or none has this name. It throws
        /// ApplicationException for a known accessor whose TestReady returns false, so
        /// initialization must succeed first.
        /// </summary>
        public IFileAccessor GetProjectAccessor(string name)
        {
            if (AvailableNumberOfFileAccessors == 0) return null;
            var projectFileAccessor = ProjectFileAccessors.Where(x => x.Name.ToUpper() == name.ToUpper()).FirstOrDefault();
            if (projectFileAccessor != null)
            {
                if (projectFileAccessor.TestReady())
                {
                    return projectFileAccessor;
                }
                else
                {
                    throw new ApplicationException("Project file accessor " + name + " has not been initialized!");
                }
            }
            return null;
        }



        /// <summary>
        /// Keys are upper-cased names. A null entry, or a second name equal to an earlier one
        /// ignoring case, is logged and skipped, and the count check below then throws. For
        /// example, with accessors named "PW" and "pw", one key is kept, 1 differs from 2, and
        /// ApplicationException is raised.
        /// </summary>
        public IDictionary<string, IFileAccessor> GetProjectAccessorsAsDictionary()
        {
            IDictionary<string, IFileAccessor> returnList = new Dictionary<string, IFileAccessor>();
            if (ProjectFileAccessors != null)
            {
                foreach (var projectFileAccessors in ProjectFileAccessors)
                {
                    if (projectFileAccessors != null && !returnList.ContainsKey(projectFileAccessors.Name.ToUpper()))
                    {
                        returnList.Add(projectFileAccessors.Name.ToUpper(), projectFileAccessors);
                    } else
                    {
                        _log?.Invoke("Failed to adding file accessor " + (projectFileAccessors!=null?projectFileAccessors.Name:"UNKNOWN"), true);
                    }
                }
            }
            if (returnList.Count != AvailableNumberOfFileAccessors)
            {
                throw new ApplicationException("Project file accessor dictionary initializion failure!  Missing items: " +
                    String.Format("{0} {1} {2} found, ", returnList.Count, Environment.NewLine, string.Join(",", returnList.Keys)) +
                    String.Format("{0} expected", AvailableNumberOfFileAccessors));
            }
            return returnList;
        }

        /// <summary>
        /// Expects composition to have filled ProjectFileAccessors. Names are joined in collection
        /// order with ", ".
        /// </summary>
        public string GetProjectAccessorsAsString()
        {
            return string.Join(", ", ProjectFileAccessors.Select(x => x.Name));
        }
    }
}
