using Clarity.ProcessUtils.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.AccessControl;

namespace Clarity.ProcessUtils
{
    /// <summary>
    /// Entry points for starting a program sandboxed, without elevation, or as another user, with
    /// an optional log callback.
    /// </summary>
    public class LaunchProcess
    {
        private Action<string> logFunction;

        public LaunchProcess(Action<string> logF)
        {
            logFunction = logF;
        }

        /// <summary>
        /// This function will launch an application but will put it into an AppContainer (sandbox).  The application exe passed in must be in
        /// the same folder as this current process, as the AppContainer will get access to read that folder and run the application.
        /// 
        /// Anything the launched process may need to read (eg., libraries/dlls) must be in that same folder location.  
        /// 
        /// The AppContainer's access can be configured with the options of what directories it is allowed to read from or read/write to.
        /// 
        /// </summary>
        /// <param name="exeName">The program to launch</param>
        /// <param name="uniqueSecurityID">The unique ID string that can be used to specify what is the same security context between launches
        /// (an example might be add your Windows username in this parameter to always bind to or use your own special profile)</param>
        /// <param name="fileOrDirectoryAccessNeeded">Files or Folders with full paths that this launched process will at least need read and access to that is outside the exe folder directory</param>
        /// <returns></returns>
        public bool LaunchInContainer(string exeName, string uniqueSecurityID, List<string> fileOrDirectoryAccessNeeded)
        {
            // Throws on a null or empty exeName rather than returning false.
            if (string.IsNullOrEmpty(exeName)) { throw new ApplicationException("Process to launch is not specified!"); }

            // The container name is "Clarity.Sandbox" followed by uniqueSecurityID, so equal IDs
            // always give the same name. A null ID gives the bare prefix.
            var sb = new Clarity.ProcessUtils.AppContainer("Clarity.Sandbox" + uniqueSecurityID, true);
            if (!sb.Launch(exeName, fileOrDirectoryAccessNeeded, FileSystemRights.Write))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// This function is used to start a process without an elevated permission (faking starting a process in an unelevated way)
        /// </summary>
        /// <param name="processStartInfo">The start information of the process to launch</param>
        /// <param name="createdProcess">Information about the process that was launched</param>
        /// <returns>true for success launch</returns>
        public bool LaunchProcessNotElevated(ProcessStartInfo processStartInfo, ref CreatedProcessDetails createdProcess)
        {
            // Anything the caller put in createdProcess is replaced by a fresh object before the
            // launch.
            createdProcess = new CreatedProcessDetails();
            return UnelevatedProcessLaunch.LaunchUnelevated(processStartInfo, ref createdProcess);
        }

        /// <summary>
        /// Starts a program running as another windows user that is active by using a username
        /// </summary>
        /// <param name="startInfo">The ProcessStartInfo with UserName and Domain set</param>
        /// <param name="launchOptions">Options to set key process startup info (that is only missing from ProcessStartInfo above)</param>
        /// <param name="processDetails">Objects to attach to the process if detailed information is needed</param>
        /// <returns>true for success</returns>
        public bool LaunchWithUserBasic(ProcessStartInfo startInfo, ProcessLaunchOptions launchOptions, ref CreatedProcessDetails processDetails)
        {
            // Both checks throw rather than return false. Domain and Password are not checked.
            if (string.IsNullOrEmpty(startInfo.FileName)) { throw new ApplicationException("Process to launch is not specified!"); }

            if (string.IsNullOrEmpty(startInfo.UserName)) { throw new ApplicationException("Username to launch is not specified!"); }

            // A caller's processDetails keeps its output handlers; a fresh object only stands in for none.
            processDetails = processDetails ?? new CreatedProcessDetails();

            // Run unelevated without CreateProcessWithLogonW, as we are already running elevated and just need to drop down
            if (launchOptions.NeedsToBeNotElevated && Utilities.UserUtils.IsCurrentUserElevated())
            {
                // Taken only when the options ask for it and this process is elevated. Every other
                // case runs the credentialed start below.
                return UnelevatedProcessLaunch.LaunchUnelevated(startInfo, ref processDetails);
            }


            //
            //
            // Kick off the process as the user requested that doesn't match the current user
            //
            //

            var p = new Process();
            try
            {
                p.StartInfo.CreateNoWindow = true;
                // UseShellExecute must be false for UserName and Password to be used and for
                // output to be redirected.
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.FileName = startInfo.FileName;
                p.StartInfo.Arguments = startInfo.Arguments;
                p.StartInfo.UserName = startInfo.UserName;
                p.StartInfo.Domain = startInfo.Domain;
                p.StartInfo.Password = startInfo.Password;
                p.StartInfo.WorkingDirectory = UserUtils.GetWorkingDirectoryForUserLaunchedProcess(p.StartInfo.UserName);
                // Loads the target user's profile so the child sees that user's registry and
                // profile folders.
                p.StartInfo.LoadUserProfile = true;


                // 
                // Some configuration that can be set in a special way for this use
                //

                // Some pipelines may rely on receiving back any output
                if (processDetails.OutputDataReceived != null)
                {
                    // Redirection has to be set before Start and cannot be changed afterwards.
                    p.StartInfo.RedirectStandardOutput = true;
                    p.OutputDataReceived += processDetails.OutputDataReceived;
                }

                // Some pipelines may rely on receiving back any output also
                if (processDetails.ErrorDataReceived != null)
                {
                    p.StartInfo.RedirectStandardError = true;
                    p.ErrorDataReceived += processDetails.ErrorDataReceived;
                }

                //
                // Launch process....
                //

                var started = p.Start();
                if (started)
                {
                    log("Process started: " + p.Id);
                    processDetails.Id = p.Id;
                    if (p.StartInfo.RedirectStandardOutput) { p.BeginOutputReadLine(); }
                    if (p.StartInfo.RedirectStandardError) { p.BeginErrorReadLine(); }
                }

                // If the process is very, very quick but gives an error
                // Wait a short period of time for any exit code
                if (p.WaitForExit(200))
                {
                    // A process that exits within 200 ms with a non-zero code counts as failed.
                    // One still running after 200 ms, or exiting with 0, counts as success.
                    if (p.ExitCode != 0)
                    {
                        processDetails.ExitCode = p.ExitCode;

                        log("Process exited with non-zero exit code of: " + p.ExitCode);
                        // This exception is caught below. Its message doesn't match the directory
                        // text, so it is logged and rethrown.
                        throw new Exception("Process exited with non-zero exit code of: " + p.ExitCode);
                    }
                }
            }
            catch (Exception x)
            {

                // Some very special cases need a different handling
                // If this might be trying to run at a directory that is invalid for the user
                if (x.Message.Contains("directory name is invalid"))
                {
                    // Run from the systen32 folder in this case
                    var windowsDirectory = Environment.GetFolderPath(Environment.SpecialFolder.System) ?? "";
                    // Detection relies on the wording of the OS message. If the System32 path is
                    // missing, the original exception is rethrown.
                    if (!System.IO.Directory.Exists(windowsDirectory))
                    {
                        throw;
                    }

                    // The same Process object is started again with only the working directory
                    // changed.
                    p.StartInfo.WorkingDirectory = windowsDirectory;

                    //
                    // Launch process....
                    //
                    var started = p.Start();
                    if (started)
                    {
                        log("Process started: " + p.Id);
                        processDetails.Id = p.Id;
                        if (p.StartInfo.RedirectStandardOutput) { p.BeginOutputReadLine(); }
                        if (p.StartInfo.RedirectStandardError) { p.BeginErrorReadLine(); }
                    }

                    // If the process is very, very quick but gives an error
                    // Wait a short period of time for any exit code
                    if (p.WaitForExit(200))
                    {
                        // Exceptions thrown in this retry leave the method directly, without the
                        // logging and Close of the else branch.
                        if (p.ExitCode != 0)
                        {
                            processDetails.ExitCode = p.ExitCode;
                            log("Process exited with non-zero exit code of: " + p.ExitCode);
                            throw new Exception("Process exited with non-zero exit code of: " + p.ExitCode);
                        }
                    }



                    // In the above error state we fall back to use the Windows system32 folder as the working directory 
                    // (this is an issue in our doors scenario).  In some cases the AppData from the other user is not 
                    // readable by the user so the working directory can't be that.
                    // Error code: The directory name is invalid. : System.ComponentModel.Win32Exception (0x80004005): The directory name is invalid.


                }
                else
                {
                    // Close releases the Process object's resources before rethrowing. A child
                    // that already started keeps running.
                    log("Process threw Exception: " + x.Message);

                    // Not sure if we have permission to do this?
                    p.Close();
                    throw;
                }
            }

            return true;
        }

        private void log(string s)
        {
            // A null log callback is allowed and turns logging off.
            if (logFunction != null)
            {
                logFunction(s);
            }
        }

    }
}
