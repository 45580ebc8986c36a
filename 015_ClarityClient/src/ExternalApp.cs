/*
 * Acts as the Revit add-in entry point. Startup reads the settings, preloads bundled assemblies,
 * installs an assembly-resolve fallback, builds two ribbon panels, reloads cached logs, timings,
 * CAD info and model time, and subscribes to Revit and AppDomain events as the settings allow.
 * Shutdown disposes the RS mutex and uploads what was gathered. Nearly all state is static, so
 * event handlers, commands and other classes share one copy per Revit session through the internal
 * accessors. Open and sync timings are paired: the Opening and Synchronizing handlers record a
 * start time, and the Opened and Synchronized handlers complete it into a TimedAction that is sent
 * at once or queued for shutdown. Logging writes to the Revit journal and only works after
 * OnStartup has stored the controlled application.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using System.Reflection;
using System.Windows.Media;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.UI.Events;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.ApplicationServices;
using System.Threading;
using ClarityClient.Commands.Space;
using ClarityClient.UI.Space;
using ClarityClient.Controllers.Space;
using ClarityClient.Commands;
using System.Runtime.ExceptionServices;
using ClarityClient.Controllers;
using Autodesk.Revit.UI.Selection;
using ClarityClient.Objects;

namespace ClarityClient
{
    /// <summary>
    /// Revit creates one instance and calls OnStartup and OnShutdown on it. Every field is static,
    /// so ribbon commands and controllers reach the same state through the static members without
    /// holding the instance.
    /// </summary>
    public class ExternalApp : IExternalApplication
    {
        /// <summary>
        /// Set in OnStartup. Log, EnableSpace, RegisterSpaceDock and the journal writes all depend
        /// on it, and Log silently does nothing while it is still null.
        /// </summary>
        private static UIControlledApplication _uiControlledApp;
        /// <summary>
        /// Stays null until Revit raises ApplicationInitialized with an Application sender. Code
        /// that runs earlier, such as documentAssemblyConflicts, must cope with null.
        /// </summary>
        private static UIApplication _uiApp;
        /// <summary>
        /// Created at most once, by RegisterSpaceDock. EnableSpaceDock checks it for null to learn
        /// whether registration has happened.
        /// </summary>
        private static SpaceProgramStatusPanel _SpaceDock;
        private static RibbonItem _ConnectItem;
        private static RibbonItem _ConnectedToItem;
        private static RibbonPanel _SpacePanel;
        /// <summary>
        /// Null when the settings constructor threw. OnStartup then returns Failed, so every later
        /// handler can assume a value.
        /// </summary>
        private static ClaritySettings _Settings;
        /// <summary>
        /// Created in checkForUpdates even when update checks are disabled, so OnShutdown's
        /// LaunchUpdate and the PromptOnStartup check still have an object to use.
        /// </summary>
        private static UpdateHandler _UpdaterSettings;

        internal static Guid AppGuid { get { return _AppGuid;  } }
        /// <summary>
        /// The fixed identifier exposed through AppGuid. It must stay the same from one run to the
        /// next, so it is a literal and not generated.
        /// </summary>
        private static Guid _AppGuid = new Guid("2FF33759-271A-43A1-B9E4-D8AEFF6B09C9");
        /// <summary>
        /// RegisterSpaceDock, firstTimeDocumentOpened and EnableSpaceDock each build a
        /// DockablePaneId from this value. All three must use the same Guid to reach the one
        /// registered pane.
        /// </summary>
        private static Guid _SpaceDockGuid = new Guid("35C15BCE-0C02-4301-AEA5-063FA18B11A7");

        /// <summary>
        /// These four fields cache the Revit Server, project and model of the most recently
        /// activated workshared view. _LastFullPath is the central path they were parsed from and
        /// lets _uiApp_ViewActivated skip re-parsing the same model.
        /// </summary>
        private static string _LatestModel = null;
        private static string _LatestProject = null;
        private static string _LatestServer = null;
        private static string _LastFullPath = null;
        /// <summary>
        /// Starts as a random Guid. clearLatestInfo replaces it with another random one, so it
        /// matches a real central model GUID only while the cache holds that model.
        /// </summary>
        private static Guid _LatestGuid = Guid.NewGuid();
        // pair of FullModelIds and Open/Synch start times. (Corresponding END of times come from newer events.)
        private static Dictionary<string, DateTime> _startedOpens = new Dictionary<string, DateTime>();
        /// <summary>
        /// Keyed by the Location string from DocumentSynchronizingWithCentralEventArgs, not by a
        /// document's PathName, unlike _startedOpens. An entry is overwritten by the next sync
        /// start of the same location and is never removed.
        /// </summary>
        private static Dictionary<string, DateTime> _startedSyncs = new Dictionary<string, DateTime>();
        /// <summary>
        /// Holds open and sync timings that were not sent immediately. OnStartup adds back actions
        /// cached by an earlier run, and OnShutdown passes the whole list to
        /// Controller.SendOpenSaveTimes.
        /// </summary>
        private static List<TimedAction> _timedActions = new List<TimedAction>();

        /// <summary>
        /// Captured in UTC when the class's static fields are initialized, which happens before
        /// OnStartup runs. GetSessionStart returns it unchanged.
        /// </summary>
        private static DateTime _SessionStart = DateTime.UtcNow;

        /// <summary>
        /// Flags are stored upper-cased, so SetFlag("dlg") and GetFlag("DLG") refer to the same
        /// entry. Adding a flag that is already present has no effect.
        /// </summary>
        private static HashSet<string> _SessionFlags = new HashSet<string>();

        /// <summary>
        /// Set only at the end of a successful OnShutdown. CurrentDomain_AssemblyLoad checks it and
        /// stops writing journal entries once it is set.
        /// </summary>
        private static bool _IsShuttingDown = false;

        private static List<string> revitApiList = new List<string>() { "revitapi", "adwindows", "revitaddinutility", "rs.enterprise" };

        /// <summary>
        /// The steps run in a fixed order: journal note, mutex disposal, core shutdown, then each
        /// upload enabled in the settings, then the update launch. Any exception stops the
        /// remaining steps and returns Failed, and _IsShuttingDown then stays false.
        /// </summary>
        public Result OnShutdown(UIControlledApplication application)
        {

            try
            {
                application.ControlledApplication.WriteJournalComment("==== " + "Clarity Client Shutdown" + " ====", false);

                // Release the Mutex. (Hopefully before someone goes trying to remove the model lock...)
                Controller.DisposeRSMutex();

                // Runs before the uploads below. Those uploads use Controller methods and the
                // cached _uiApp, not the core controller.
                CoreController.Shutdown();

                // save off all the logs and other content, if configured
                if (_Settings != null)
                {
                    // The upload blocks are skipped entirely when _Settings is null. That can only
                    // happen if startup had already returned Failed.
                    if (_Settings.SendRSErrors || _Settings.SendRSMessages) Controller.SendLogs();

                    // Sends every TimedAction still queued. When SendOpenSaveImmediately is on,
                    // the list holds only items reloaded at startup.
                    if (_Settings.SendOpenAndSaveTimes) Controller.SendOpenSaveTimes(application, _timedActions);

                    if (_Settings.SendCADInfo) Controller.SendCADInfo(_uiApp);

                    if (_Settings.TrackModelTime)
                    {
                        Controllers.TimeTrackingController.Log();

                        Controller.SendModelTime(_uiApp);
                    }

                    if (_Settings.SendJournalFile) Controllers.JournalTransferController.SendJournals(_uiApp);
                }

                // Runs after the uploads so an update launch does not cut them short. If
                // checkForUpdates never built the handler, this dereference throws and the catch
                // returns Failed.
                _UpdaterSettings.LaunchUpdate();
                _IsShuttingDown = true;

                return Result.Succeeded;
            }
            catch (Exception e)
            {
                // Swallow: There's not much we can do here.
                Console.WriteLine(e.ToString());
                return Result.Failed;
            }
        }

        /// <summary>
        /// Order matters here. Settings must exist before anything reads _Settings.
        /// PreloadDynamicLinkLibraries and its logging run before _uiControlledApp is assigned, so
        /// their Log calls write nothing. Event handlers are attached only after the UI and
        /// controllers are set up.
        /// </summary>
        public Result OnStartup(UIControlledApplication uiapplication)
        {
            // Get our Configuration settings...
            getConfiguration();
            // Returning Failed here registers no events, builds no ribbon and installs no resolve
            // handler. The add-in stays inert for the session.
            if (_Settings == null) return Result.Failed;

            // Attempt to pre load commonly required DLLs to allow for transparent use.
            // Networking, ServiceContract, and EF Related DLLs
            PreloadDynamicLinkLibraries();

            // Add the event to be able to access dependency DLLs..
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

            // Let's document our main state.
            _uiControlledApp = uiapplication;
            _uiControlledApp.ControlledApplication.WriteJournalComment("ClarityClient v" + Assembly.GetExecutingAssembly().GetName().Version?.ToString(), true);

            // Register the coding for CodePage encoding. 
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);

            // Check for a software Update
            checkForUpdates();

            // Make the UI
            buildUI();

            // Check if there is an existing central RevitServer file Mutex... and pull it if the mutex has an error code..
            if ( _Settings.HandleRSMutex ) 
                Controller.InitializeRSMutex();

            // Register for Mutex operations for central host on RevitServer..
            Controller.RegisterForRSNchanges();

            // Initialize the ServiceContracts in the Proxy Factory.
            Controller.SetupProxyFactory();

            // Queue any Logs from a previous run that indicates a connection outage...
            if (_Settings.SendRSErrors || _Settings.SendRSMessages) Controller.ReadCachedLogIssues();

            // Queue any Model Opens/Saves from a prev run that we only cached locally.  ( when collecting info, upload immediately )
            if (_Settings.SendOpenAndSaveTimes) Controller.ReadTimedActions( _timedActions );

            // Queue any CAD information that we have consumed modeling with.
            if ( _Settings.SendCADInfo ) Controller.ReadCachedCadInfos();

            // Queue up any Model Time that was cached during a communications problem to transfer up.
            if (_Settings.TrackModelTime) Controller.ReadCachedModelTimes();

            // Only a journal note. The actual choice between DefaultServerForMetrics and the
            // signed-in host is made per event in the open and sync handlers.
            if (_Settings.SendOpenAndSaveTimes && !string.IsNullOrEmpty(_Settings.DefaultServerForMetrics))
                _uiControlledApp.ControlledApplication.WriteJournalComment("NOTE: Will send metrics to server: " + _Settings.DefaultServerForMetrics + " unless we determine otherwise.", false);

            // Must follow the settings checks above. buildOtherHandlers reads several _Settings
            // flags to decide which Revit events to subscribe.
            buildOtherHandlers();

            // We need to wait until the application is initialized to get setting info from the model..

            _uiControlledApp.ControlledApplication.ApplicationInitialized += ControlledApplication_ApplicationInitialized;

            // Nothing depending on the UIApplication happens before this return. That work waits
            // for ApplicationInitialized, which sets _uiApp.
            return Result.Succeeded;
        }

        /// <summary>
        /// Does nothing when startup never created the update handler. Otherwise it marks the
        /// handler so that LaunchUpdate in OnShutdown attempts the update.
        /// </summary>
        public static void SetTryUpdate()
        {
            if (_UpdaterSettings != null)
            {
                Log("Setting the VelbeDor ClarityClient to attempt update on shutdown...");
                _UpdaterSettings.SetTryUpdate();
            }
        }

        /// <summary>
        /// Fires once Revit is ready. Building the UIApplication from the sender here is what makes
        /// _uiApp available to time tracking, conflict logging, auto-login and the space dock.
        /// </summary>
        private void ControlledApplication_ApplicationInitialized(object sender, Autodesk.Revit.DB.Events.ApplicationInitializedEventArgs e)
        {
            try
            {
                // if there are any early opens at this point, get them..
                if ( sender is Autodesk.Revit.ApplicationServices.Application )
                {
                    // The as-cast cannot yield null here, because the is-check above already
                    // confirmed the sender type.
                    _uiApp = new UIApplication(sender as Autodesk.Revit.ApplicationServices.Application);

                    if (_Settings.TrackModelTime) InitializeTimeTrack(_uiApp);

                    // initial fix master file errors
                    if (_Settings.DocumentAssemblyConflicts) documentAssemblyConflicts();

                    // Overwrites the name, number and build string set in buildOtherHandlers with
                    // the build string alone.
                    Sytatra.Services.CustomerErrorReport.DefaultCADInfo = _uiApp.Application.VersionBuild;
                }

                // These two assignments run even when the sender check failed, so error reports
                // always carry the add-in name and version.
                Sytatra.Services.CustomerErrorReport.ApplicationName = "ClarityClient";
                Sytatra.Services.CustomerErrorReport.ApplicationVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

                // check if we have autologin and want the app to start connected...
                autoLogin();

                // Any exception from auto-login skips this prompt, because both sit in the same
                // try block.
                if (_UpdaterSettings.PromptOnStartup)
                {
                    _UpdaterSettings.PromptForUpdate();
                }
            }
            catch (Exception ex)
            {
                Log("Exception during ApplicationInitialized.", ex);
            }
        }

        /// <summary>
        /// Read by other classes that need the Connect button created in buildUI. It is null before
        /// buildUI runs.
        /// </summary>
        public static RibbonItem ConnectItem { get { return _ConnectItem; } }

        // Session Information for a given Revit session. UI Dialogs can set/remove flags to tell if they are open.
        internal static void SetFlag( string flag )
        {
            // A null flag throws rather than being stored, so ToUpper never runs on null.
            if (flag == null) throw new ArgumentNullException("flag");
            _SessionFlags.Add( flag.ToUpper() );
        }

        internal static bool GetFlag( string flag )
        {
            if (flag == null) throw new ArgumentNullException("flag");
            return _SessionFlags.Contains(flag.ToUpper());
        }

        /// <summary>
        /// The Contains check is redundant with HashSet.Remove, which returns false for a missing
        /// item. Removing an absent flag is a no-op either way.
        /// </summary>
        internal static void RemoveFlag( string flag )
        {
            if (flag == null) throw new ArgumentNullException("flag");
            if (_SessionFlags.Contains(flag.ToUpper())) _SessionFlags.Remove(flag.ToUpper());
        }

        /// <summary>
        /// The second argument to WriteJournalComment asks Revit for a timestamp, so each message
        /// line carries the time while the detail lines in the overload below do not.
        /// </summary>
        internal static void Log( string msg )
        {
            if (_uiControlledApp != null)
            {
                _uiControlledApp.ControlledApplication.WriteJournalComment("CLARITY: " + msg, true);
            }
        }

        /// <summary>
        /// Writes the message, then the exception type and message. It then writes one level of
        /// inner exceptions: every inner exception of an AggregateException, or otherwise the inner
        /// and inner-inner exceptions. The stack trace comes last. Nothing is written before
        /// OnStartup stores the controlled application.
        /// </summary>
        internal static void Log( string msg, Exception ex )
        {
            // Standard logging position
            if (_uiControlledApp != null)
            {
                _uiControlledApp.ControlledApplication.WriteJournalComment("CLARITY: " + msg, true);
                _uiControlledApp.ControlledApplication.WriteJournalComment("Exception: " + ex.GetType().Name + ": " + ex.Message, false);
                // Aggregate inner exceptions go through Log(string), so they get the prefix and a
                // timestamp. Their own inner exceptions and stack traces are not written.
                if ( ex is AggregateException )
                {
                    foreach( Exception uex in (ex as AggregateException).InnerExceptions )
                    {
                        Log("=> Inner: " + uex.GetType().Name + ": " + uex.Message);
                    }
                }
                else if ( ex.InnerException != null )
                {
                    // Also write out Inner Inner if there is one..
                    _uiControlledApp.ControlledApplication.WriteJournalComment("   ==> Inner Exception:  "
                      + ex.InnerException.GetType().Name + ": " + ex.InnerException.Message
                      , false);
                    if (ex.InnerException.InnerException != null)
                    {
                        _uiControlledApp.ControlledApplication.WriteJournalComment("      ==> Inner Inner Exception: "
                          + ex.InnerException.InnerException.GetType().Name + ": " + ex.InnerException.InnerException.Message
                          , false);
                    }
                }
                // The stack trace can be null for an exception that was never thrown.
                // WriteJournalComment then receives null.
                _uiControlledApp.ControlledApplication.WriteJournalComment(ex.StackTrace, false);
            }
        }

        /// <summary>
        /// Shows the space panel hidden by buildUI and hooks SpaceController into sync completion.
        /// Each call adds another subscription, so calling it twice makes the sync handler run
        /// twice per sync.
        /// </summary>
        internal static void EnableSpace()
        {
            if (_SpacePanel != null)
            {
                if (_uiControlledApp != null)
                {
                    _uiControlledApp.ControlledApplication.WriteJournalComment("Enabling Clarity Space Programming: Panel", false);
                }
                if (!_SpacePanel.Visible)
                {
                    _SpacePanel.Visible = true;
                }
            }

            // This line sits outside the null checks above, so _uiControlledApp must already be
            // set when EnableSpace is called.
            _uiControlledApp.ControlledApplication.DocumentSynchronizedWithCentral += SpaceController.Application_DocumentSynchronizedWithCentral;
        }

        /// <summary>
        /// The null check on _SpaceDock makes registration happen at most once per session. It
        /// needs _uiApp, so it must run after ApplicationInitialized.
        /// </summary>
        internal static void RegisterSpaceDock()
        {
            if (_SpaceDock == null && _uiControlledApp != null)
            {
                _uiControlledApp.ControlledApplication.WriteJournalComment("Enabling Clarity Space Programming: DockablePane", false);
                DockablePaneId id = new DockablePaneId(_SpaceDockGuid);

                _SpaceDock = new SpaceProgramStatusPanel(_uiApp);
                _uiControlledApp.RegisterDockablePane(id, "Clarity Space Program", _SpaceDock);

                // Only logs whether Revit reports the pane as registered. A false result does not
                // stop the code below.
                bool paneIsRegistered = DockablePane.PaneIsRegistered(id);
                _uiControlledApp.ControlledApplication.WriteJournalComment("Space Programming Dockable Pane is registered: " + paneIsRegistered.ToString(), false);

                // Deal with the delayed call to show the panel issue on first document open
                _uiApp.Application.DocumentOpened += firstTimeDocumentOpened;
            }
        }

        /// <summary>
        /// One-shot handler: on the first successful document open it shows or hides the pane to
        /// match the space panel's visibility, then unsubscribes. A cancelled or failed open leaves
        /// it subscribed for the next open.
        /// </summary>
        static void firstTimeDocumentOpened(object sender, DocumentOpenedEventArgs e)
        {
            if (e.Status == RevitAPIEventStatus.Succeeded)
            {
                // now call it...
                try
                {
                    DockablePane sdock = _uiControlledApp.GetDockablePane(new DockablePaneId(_SpaceDockGuid) );
                    if (_SpacePanel != null && _SpacePanel.Visible)
                    {
                        sdock.Show();
                    }
                    else
                    {
                        sdock.Hide();
                    }

                }
                catch (Exception ex1)
                {
                    Log("Exception while covering first document open for panel", ex1);
                }
                finally
                {
                    // Unsubscribing in finally guarantees the handler runs its body at most once,
                    // even if showing the pane throws.
                    _uiApp.Application.DocumentOpened -= firstTimeDocumentOpened;
                }
            }
        }

        /// <summary>
        /// Does nothing until RegisterSpaceDock has created the dock. It then shows the pane and
        /// hands the controller to the panel; a null controller only shows the pane. Revit argument
        /// errors get a dismissible dialog, and all other errors go to the error-report helper.
        /// </summary>
        internal static void EnableSpaceDock( SpaceController c )
        {
            // Enable the Dockablepance
            try
            {
                if (_SpaceDock != null)
                {
                    DockablePaneId id = new DockablePaneId(_SpaceDockGuid);
                    Log("Attempting to get SpaceDock: " + id.Guid.ToString());
                    DockablePane sdock = _uiControlledApp.GetDockablePane(id);
                    if (sdock != null)
                    {
                        sdock.Show();
                    }
                    else
                    {
                        Log("Odd: Unable to retrieve the Space Programming Dock.");
                    }
                    // The controller is passed even if the pane could not be retrieved, so the
                    // panel's data stays current for a later show.
                    if (c != null)
                    {
                        _SpaceDock.updateController(c);
                    }
                }
            }
            catch (Autodesk.Revit.Exceptions.ArgumentException ex)
            {
                // Autodesk error: "A Dockable Pane must be created before it can be displayed".
                // It seems to happen even when it has been initialized, so it must be caught here.
                TaskDialog td = new TaskDialog("Clarity Space Programming");
                // The expanded section holds the exception type, message and stack trace for the
                // user to copy. The dialog is shown without waiting on a result.
                td.MainInstruction = "Error turning on Dockable Space Panel";
                td.MainContent = "This problem has been reported to Autodesk. You can ignore for now.";
                td.ExpandedContent = ex.GetType().Name + ": " + ex.Message + Environment.NewLine + ex.StackTrace;
                td.Show();
            }
            catch (Exception ex)
            {
                Helpers.CERHelper.ShowCER("Enabling Space Dock", ex);
            }
        }

        /// <summary>
        /// Each server gets one pulldown entry keyed "VelbeDor.Clarity.Server:" + server. A second
        /// call for the same server only rewrites that entry's text and tooltip.
        /// </summary>
        internal static void AddConnection( string server,  string user )
        {
            // Does nothing before buildUI has created the pulldown. The connection count in the
            // label comes from the pulldown's private item dictionary, read by reflection.
            try
            {
                if (_ConnectedToItem != null)
                {
                    PulldownButton connectPulldown = _ConnectedToItem as PulldownButton;
                    connectPulldown.ItemText = "Connected To";

                    string internalName = "VelbeDor.Clarity.Server:" + server;
                    string displayText = "Server: " + server + "   User: " + user;

                    // does the dictionary have it?
                    FieldInfo dictionaryField = typeof(PulldownButton).GetField("m_ItemsNameDictionary",
                        BindingFlags.Instance | BindingFlags.NonPublic);
                    // If the private field is not found, the pulldown keeps the plain "Connected
                    // To" label and no entry is added.
                    if (dictionaryField != null)
                    {
                        // The dictionary is keyed by each push button's internal name. That is why
                        // the lookup key "VelbeDor.Clarity.Server:" + server must match the name
                        // given to PushButtonData below.
                        Dictionary<string, PushButton> dictionary = dictionaryField.GetValue(connectPulldown) as Dictionary<string, PushButton>;
                        if (dictionary.ContainsKey(internalName))
                        {
                            dictionary[internalName].ItemText = displayText;
                            dictionary[internalName].ToolTip = "Connected to Clarity Server: " + server + " as user: " + user;
                        }
                        else
                        {
                            // The entry points at DoNothingCommand, so clicking a server line runs
                            // that command; the entry mainly serves as a label.
                            PushButtonData bdata = new PushButtonData(internalName, displayText,
                              typeof(ExternalApp).Assembly.Location, "ClarityClient.DoNothingCommand");
                            bdata.ToolTip = "Connected to Clarity Server: " + server + " as user: " + user;
                            bdata.Image = getImage("ClarityClient.Images.server_name_icon_16x16.png");
                            bdata.LargeImage = getImage("ClarityClient.Images.server_name_icon_32x32.png");
                            connectPulldown.AddPushButton(bdata);
                        }
                        // Example: after connecting to two different servers, the label reads
                        // "Connected To(2)". Reconnecting to one of them only rewrites its text,
                        // so the count stays 2.
                        connectPulldown.ItemText = "Connected To(" + dictionary.Count.ToString() + ")";
                        connectPulldown.ToolTip = "Connected To " + dictionary.Count.ToString() + " Clarity Servers.";
                    }
                }
            }
            catch( Exception ex )
            {
                Log("Problem updating the Clarity Connected To dropdown: " + ex.GetType().Name + ": " + ex.Message);
            }
        }

        internal static String GetSerial()
        {
            string userInfo = Environment.UserDomainName + "\\" + Environment.UserName ;
            UTF8Encoding utf8 = new UTF8Encoding();
            byte[] data = utf8.GetBytes(userInfo.ToLower());
            System.Security.Cryptography.MD5 md5Hasher = System.Security.Cryptography.MD5.Create();
            byte[] hashed = md5Hasher.ComputeHash(data);
            // Use SHA256 when FIPS is enforced.
            if (CentralServerWebServices.Helpers.EncryptionHelper.GetFipsEnabled())
            {
                // In FIPS mode the MD5 result computed above is discarded and replaced by SHA-256
                // over the same bytes, so the identifier's value and length change with that mode.
                hashed = System.Security.Cryptography.SHA256.Create().ComputeHash(data);
            }
            // BitConverter.ToString writes upper-case hex pairs joined by hyphens. The 16-byte MD5
            // gives 47 characters and the 32-byte SHA-256 gives 95.
            return BitConverter.ToString(hashed);
        }

        internal static DateTime GetSessionStart()
        {
            // Return the time that the Session began..
            return _SessionStart;
        }


        /// <summary>
        /// Returns the shared settings instance, not a copy, so changes made by callers are seen
        /// everywhere.
        /// </summary>
        internal static ClaritySettings GetClaritySettings()
        {
            return _Settings;
        }

        /// <summary>
        /// Repeats the TrackModelTime check from the caller, so a direct call with tracking off
        /// does nothing. TrackingMaxIdle goes to the time-tracking controller unchanged.
        /// </summary>
        internal void InitializeTimeTrack( UIApplication uiApp )
        {
            if (_Settings.TrackModelTime)
            {
                uiApp.Application.WriteJournalComment("Clarity: Initializing Model Time Tracking. Max Idle time to capture: " + _Settings.TrackingMaxIdle.ToString(), false );

                ClarityClient.Controllers.TimeTrackingController.Initialize(uiApp, _Settings.TrackingMaxIdle);
            }
        }

        // build the User interface from the pieces/parts
        private void buildUI()
        {
            // The ribbon tab.
            try
            {
                // CreateRibbonTab throws when the tab already exists, for example when another
                // add-in created it first. The empty catch lets both add-ins share the tab.
                _uiControlledApp.CreateRibbonTab("VelbeDor");
            }
            catch { } // swallow tab exists

            // The "VelbeDor" tab name here must match the name passed to CreateRibbonTab above, or
            // Revit rejects the panel.
            RibbonPanel connPanel = _uiControlledApp.CreateRibbonPanel("VelbeDor", "VelbeDor Clarity");

            // The "Connect" button.
            PushButtonData pbData = new PushButtonData("VelbeDor.Clarity.Connect", "Connect",
                this.GetType().Assembly.Location, "ClarityClient.ConnectCommand");
            pbData.Image = getImage("ClarityClient.Images.connect_icon_16x16.png");
            pbData.LargeImage = getImage("ClarityClient.Images.connect_icon_32x32.png");
            pbData.ToolTip = "Connect To a Revit Server or Clarity Server";
            pbData.LongDescription = "Use this command to connect to a server and collaborate.";
            pbData.AvailabilityClassName = "ClarityClient.ConnectCommand";
            // Keeping the returned item lets the ConnectItem property expose the button to other
            // classes.
            _ConnectItem = connPanel.AddItem(pbData);

            // The "Client Servers" Pulldown
            PulldownButtonData pdData = new PulldownButtonData("VelbeDor.Clarity.ConnectedTo", "Not Connected");
            pdData.Image = getImage("ClarityClient.Images.server_icon_16x16.png");
            pdData.LargeImage = getImage("ClarityClient.Images.server_icon_32x32.png");
            pdData.ToolTip = "Which Clarity Servers are we connected to?";
            // Starts labelled "Not Connected". AddConnection later renames it and adds one push
            // button per server.
            _ConnectedToItem = connPanel.AddItem(pdData);

            // The "My Change Requests" button.
            PushButtonData crData = new PushButtonData("VelbeDor.ChangeRequests", "Change " + Environment.NewLine + "Requests",
                this.GetType().Assembly.Location, "ClarityClient.ChangeRequestsCommand");
            crData.Image = getImage("ClarityClient.Images.change_request_16x16.png");
            crData.LargeImage = getImage("ClarityClient.Images.change_request_32x32.png");
            crData.ToolTip = "Review change requests from the current Clarity Project";
            crData.AvailabilityClassName = "ClarityClient.ChangeRequestsCommand";

            // And add a separator here....
            connPanel.AddSeparator();

            // The order has to be this way for the Stacked icon thing to work...
            connPanel.AddItem(crData);

            // The "Launch Task" button.
            PushButtonData lbData = new PushButtonData("VelbeDor.LaunchTask", "Launch" + Environment.NewLine + "Task",
                this.GetType().Assembly.Location, "ClarityClient.TaskCommand");
            lbData.ToolTip = "Launch Tasks for the current project, to run on the Clarity Server.";
            lbData.AvailabilityClassName = "ClarityClient.TaskCommand";
            lbData.Image = getImage("ClarityClient.Images.launch_task_16x16.png");
            lbData.LargeImage = getImage("ClarityClient.Images.launch_task_32x32.png");
            lbData.AvailabilityClassName = "ClarityClient.TaskCommand";
            connPanel.AddItem(lbData);

            // The "Show Current Project" button
            PushButtonData proData = new PushButtonData("VelbeDor.ShowProject", "Show" + Environment.NewLine + "Project",
                this.GetType().Assembly.Location, "ClarityClient.ShowProjectCommand");
            proData.ToolTip = "Launch a browser window to show the Clarity Project Homepage corresponding to the current model.";
            proData.AvailabilityClassName = "ClarityClient.ShowProjectCommand";
            proData.Image = getImage("ClarityClient.Images.bldg_16x16.png");
            proData.LargeImage = getImage("ClarityClient.Images.bldg_32x32.png");
            connPanel.AddItem(proData);

            // The "Metrics" button
            PushButtonData mData = new PushButtonData("VelbeDor.MetricsCommand", "Model" + Environment.NewLine + "Metrics",
                this.GetType().Assembly.Location, "ClarityClient.MetricsCommand");
            mData.ToolTip = "Check the current model against industry-defined metric measurements";
            mData.AvailabilityClassName = "ClarityClient.MetricsCommand";
            mData.Image = getImage("ClarityClient.Images.measure_16x16.png");
            mData.LargeImage = getImage("ClarityClient.Images.measure_32x32.png");
            connPanel.AddItem(mData);

            // The "Model Event" button
            PushButtonData evData = new PushButtonData("VelbeDor.ModelEventCommand", "Model" + Environment.NewLine + "Event",
                this.GetType().Assembly.Location, "ClarityClient.ModelEventCommand");
            evData.ToolTip = "Report a model event.";
            evData.AvailabilityClassName = "ClarityClient.ModelEventCommand";
            evData.Image = getImage("ClarityClient.Images.report_16x16.png");
            evData.LargeImage = getImage("ClarityClient.Images.report_32x32.png");
            connPanel.AddItem(evData);


            // The "Settings" button
            PushButtonData sModData = new PushButtonData("VelbeDor.ClaritySettings", "Settings",
                this.GetType().Assembly.Location, "ClarityClient.SettingsCommand");
            sModData.ToolTip = "Adjust the settings for the Clarity Client";
            // The settings button gets no availability class, so Revit leaves it enabled. The
            // setting only appends a note to its tooltip.
            if (!_Settings.UserModifiable)
            {
                sModData.ToolTip += "(NOT ALLOWED)";
            }

            // The "Tools" Pulldown
            PulldownButtonData pdrsData = new PulldownButtonData("VelbeDor.Clarity.Tools", "Tools");
            pdrsData.ToolTip = "Tools for Clarity and Revit Server";

            // Place this so no Hidden commands are between client commands...
            var stack = connPanel.AddStackedItems(pdrsData, sModData);
            // AddStackedItems returns the created items in order. The pulldown is picked out by
            // type, so the tool buttons below can be added to it.
            PulldownButton rspulldown = stack.First(i => i.ItemType == RibbonItemType.PulldownButton) as PulldownButton;

            // The "Remove Accelerator" Revit Server button
            PushButtonData raData = new PushButtonData("VelbeDor.RemoveAccel", "Remove Accelerator",
                this.GetType().Assembly.Location, "ClarityClient.RemoveAccelCommand");
            raData.ToolTip = "Remove the current Revit Server accelerator setting";
            raData.LongDescription = "Useful when you have moved to the same location as the central host.";
            raData.AvailabilityClassName = "ClarityClient.RemoveAccelCommand";
            rspulldown.AddPushButton(raData);

            // The "Diagnostics" Revit Server button
            PushButtonData rsData = new PushButtonData("VelbeDor.Diagnostics", "Diagnostics",
                this.GetType().Assembly.Location, "ClarityClient.DiagnosticsCommand");
            // add commands here that "talk" to the Revit Server.
            rsData.ToolTip = "Perform Diagnostics on the Clarity/Revit Server connection.";
            rspulldown.AddPushButton(rsData);

            // The "Check for Update" Button
            PushButtonData updData = new PushButtonData("VelbeDor.CheckForClientUpdate", "Check for Update",
                this.GetType().Assembly.Location, "ClarityClient.CheckUpdateCommand");
            updData.ToolTip = "Check for an update to the Clarity Client addin.";
            rspulldown.AddPushButton(updData);

            ////// NEW Panel ////////////////////////////
            _SpacePanel = _uiControlledApp.CreateRibbonPanel("VelbeDor", "Clarity Space Programming");


            //The setup Button
            PushButtonData spaceSetupData = new PushButtonData("VelbeDor.ClaritySpace.Setup", "Setup",
                this.GetType().Assembly.Location, "ClarityClient.Commands.Space.SpaceSetupCommand");
            spaceSetupData.Image = getImage("ClarityClient.Images.spacesetup16x16.png");
            spaceSetupData.LargeImage = getImage("ClarityClient.Images.spacesetup32x32.png");
            spaceSetupData.ToolTip = "Setup the Clarity Space Programming integration for this model";
            spaceSetupData.LongDescription = "This includes modeling settings and other integration";
            spaceSetupData.AvailabilityClassName = "ClarityClient.Commands.Space.SpaceSetupCommand";
            _SpacePanel.AddItem(spaceSetupData);

            // The "Spaces" Button
            PulldownButtonData spaceData = new PulldownButtonData("VelbeDor.ClaritySpace.Space", "Spaces");
            spaceData.Image = getImage("ClarityClient.Images.spaces16x16.png");
            spaceData.LargeImage = getImage("ClarityClient.Images.spaces32x32.png");
            spaceData.ToolTip = "Create/Check geometric elements for the program";
            spaceData.LongDescription = "Create geometric elements necessary to model the program requirements, and check if all requirements are met.";
           
            // AddItem returns a general RibbonItem, so the cast is needed before push buttons can
            // be added to the pulldown.
            PulldownButton spaceButton = _SpacePanel.AddItem(spaceData) as PulldownButton;

            PushButtonData spaceDataMass = new PushButtonData("VelbeDor.ClaritySpace.SpaceMass", "Spaces By Mass",
                this.GetType().Assembly.Location, "ClarityClient.Commands.Space.SpaceCommand");
            spaceDataMass.Image = getImage("ClarityClient.Images.spaces16x16.png");
            spaceDataMass.LargeImage = getImage("ClarityClient.Images.spaces32x32.png");
            spaceDataMass.ToolTip = "Create/Check geometric elements for the program with Mass Families";
            spaceDataMass.AvailabilityClassName = "ClarityClient.Commands.Space.SpaceCommand";
            spaceButton.AddPushButton(spaceDataMass);

            PushButtonData spaceDataGeneric = new PushButtonData("VelbeDor.ClaritySpace.SpaceGeneric", "Spaces By Generic Model",
                this.GetType().Assembly.Location, "ClarityClient.Commands.Space.SpaceCommandGeneric");
            spaceDataGeneric.Image = getImage("ClarityClient.Images.spaces16x16.png");
            spaceDataGeneric.LargeImage = getImage("ClarityClient.Images.spaces32x32.png");
            spaceDataGeneric.ToolTip = "Create/Check geometric elements for the program with Generic Model Families";
            spaceDataGeneric.AvailabilityClassName = "ClarityClient.Commands.Space.SpaceCommandGeneric";
            spaceButton.AddPushButton(spaceDataGeneric);

            PushButtonData spaceDataAreas = new PushButtonData("VelbeDor.ClaritySpace.SpaceArea", "Spaces By Area Elements",
                this.GetType().Assembly.Location, "ClarityClient.Commands.Space.SpaceCommandAreas");
            spaceDataAreas.Image = getImage("ClarityClient.Images.spaces16x16.png");
            spaceDataAreas.LargeImage = getImage("ClarityClient.Images.spaces32x32.png");
            spaceDataAreas.ToolTip = "Create/Check geometric elements for the program with Area Boundary Lines and Areas";
            spaceDataAreas.AvailabilityClassName = "ClarityClient.Commands.Space.SpaceCommandAreas";
            spaceButton.AddPushButton(spaceDataAreas);

            PushButtonData spaceDataRooms = new PushButtonData("VelbeDor.ClaritySpace.RoomArea", "Spaces By Unplaced Rooms",
               this.GetType().Assembly.Location, "ClarityClient.Commands.Space.SpaceCommandRooms");
            spaceDataRooms.Image = getImage("ClarityClient.Images.spaces16x16.png");
            spaceDataRooms.LargeImage = getImage("ClarityClient.Images.spaces32x32.png");
            spaceDataRooms.ToolTip = "Create/Check geometric elements for the program with Rooms (unplaced)";
            spaceDataRooms.AvailabilityClassName = "ClarityClient.Commands.Space.SpaceCommandRooms";
            spaceButton.AddPushButton(spaceDataRooms);


            // The "FFE" button
            PushButtonData ffeData = new PushButtonData("VelbeDor.ClaritySpace.FFE", "FFE",
                this.GetType().Assembly.Location, "ClarityClient.Commands.Space.FFECommand");
            ffeData.Image = getImage("ClarityClient.Images.furniture_16x16.png");
            ffeData.LargeImage = getImage("ClarityClient.Images.furniture_32x32.png");
            ffeData.ToolTip = "Checks the furniture requirements";
            ffeData.LongDescription = "Checks the furniture requirements.";
            ffeData.AvailabilityClassName = "ClarityClient.Commands.Space.FFECommand";
            _SpacePanel.AddItem(ffeData);

            // The "Sync" Button
            PulldownButtonData syncPdData = new PulldownButtonData("VelbeDor.ClaritySpace.SyncPulldown", "Sync");
            syncPdData.Image = getImage("ClarityClient.Images.spacesync16x16.png");
            syncPdData.LargeImage = getImage("ClarityClient.Images.spacesync32x32.png");
            syncPdData.ToolTip = "Synchronize the ACTUAL data back to the Clarity Server";
            PulldownButton syncButton = _SpacePanel.AddItem(syncPdData) as PulldownButton;

            PushButtonData syncData = new PushButtonData("VelbeDor.ClaritySpace.Sync", "Sync Spaces",
                this.GetType().Assembly.Location, "ClarityClient.Commands.Space.SyncCommand");
            syncData.Image = getImage("ClarityClient.Images.sync_spaces_16x16.png");
            syncData.LargeImage = getImage("ClarityClient.Images.sync_spaces_32x32.png");
            syncData.ToolTip = "Synchronize the ACTUAL data back to the Clarity Server";
            syncData.LongDescription = "Synchronizes the actuals and requirements.";
            syncData.AvailabilityClassName = "ClarityClient.Commands.Space.SyncCommand";
            syncButton.AddPushButton(syncData);

            PushButtonData syncFFEData = new PushButtonData("VelbeDor.ClaritySpace.SyncFFE", "Sync FFE",
                this.GetType().Assembly.Location, "ClarityClient.Commands.Space.SyncFFECommand");
            syncFFEData.Image = getImage("ClarityClient.Images.sync_ffe_16x16.png");
            syncFFEData.LargeImage = getImage("ClarityClient.Images.sync_ffe_32x32.png");
            syncFFEData.ToolTip = "Synchronize the FFE data back to the Clarity Server";
            syncFFEData.LongDescription = "Synchronizes the actual FFE quantities.";
            syncFFEData.AvailabilityClassName = "ClarityClient.Commands.Space.SyncFFECommand";
            syncButton.AddPushButton(syncFFEData);

            PushButtonData syncUFPData = new PushButtonData("VelbeDor.ClaritySpace.UpdateModelFromProgramCommand", "Update Model From Program",
                this.GetType().Assembly.Location, "ClarityClient.Commands.Space.UpdateModelFromProgramCommand");
            syncUFPData.Image = getImage("ClarityClient.Images.get_changes_16x16.png");
            syncUFPData.LargeImage = getImage("ClarityClient.Images.get_changes_32x32.png");
            syncUFPData.ToolTip = "Synchronize the Model to the data in the Clarity Server";
            syncUFPData.LongDescription = "Synchronizes the actual elements.";
            syncUFPData.AvailabilityClassName = "ClarityClient.Commands.Space.UpdateModelFromProgramCommand";
            syncButton.AddPushButton(syncUFPData);

            PushButtonData updProgData = new PushButtonData("VelbeDor.ClaritySpace.UpdateProgramCommand", "Create/Update Program from Model",
                this.GetType().Assembly.Location, "ClarityClient.Commands.Space.UpdateProgramCommand");
            updProgData.Image = getImage("ClarityClient.Images.push_changes_16x16.png");
            updProgData.LargeImage = getImage("ClarityClient.Images.push_changes_32x32.png");
            updProgData.ToolTip = "Use Revit data to generate a program, or update your existing program.";
            updProgData.LongDescription = "NOTE: you must configure the parameter mapping in the Setup command before performing this operation.";
            updProgData.AvailabilityClassName = "ClarityClient.Commands.Space.UpdateProgramCommand";
            syncButton.AddPushButton(updProgData);

            // The whole space panel starts hidden. EnableSpace makes it visible later, and the
            // Utilities pulldown added below still belongs to the hidden panel.
            _SpacePanel.Visible = false;

            // Utility commands for advanced use
            PulldownButtonData utilData = new PulldownButtonData("VelbeDor.ClaritySpace.Utilities", "Utilities");
            utilData.Image = getImage("ClarityClient.Images.utility_16x16.png");
            utilData.LargeImage = getImage("ClarityClient.Images.utility_32x32.png");
            utilData.ToolTip = "Create/Check geometric elements for the program";
            utilData.LongDescription = "Create geometric elements necessary to model the program requirements, and check if all requirements are met.";

            PulldownButton utilButton = _SpacePanel.AddItem(utilData) as PulldownButton;
            PushButtonData ActualsReportsData = new PushButtonData("VelbeDor.ClaritySpace.ActualVSPlanned", "Actual vs. Planned Spaces",
                this.GetType().Assembly.Location, "ClarityClient.Commands.Space.ActualsReportsCommand");
            ActualsReportsData.Image = getImage("ClarityClient.Images.actual_vs_planned16x16.png");
            ActualsReportsData.LargeImage = getImage("ClarityClient.Images.actual_vs_planned32x32.png");
            ActualsReportsData.ToolTip = "Create/Check geometric elements for the program with Mass Families";
            ActualsReportsData.AvailabilityClassName = "ClarityClient.Commands.Space.ActualsReportsCommand";
            utilButton.AddPushButton(ActualsReportsData);

            PushButtonData adjacencyCheckData = new PushButtonData("VelbeDor.ClaritySpace.AdjacencyRuleCheck", "Adjacency Rule Check",
                this.GetType().Assembly.Location, "ClarityClient.Commands.Space.AdjacencyRuleCheckCommand");
            adjacencyCheckData.Image = getImage("ClarityClient.Images.adjacency_16x16.png");
            adjacencyCheckData.LargeImage = getImage("ClarityClient.Images.adjacency_32x32.png");
            
            adjacencyCheckData.ToolTip = "Create/Check geometric elements for the program with Mass Families";
            adjacencyCheckData.AvailabilityClassName = "ClarityClient.Commands.Space.AdjacencyRuleCheckCommand";
            utilButton.AddPushButton(adjacencyCheckData);

            PushButtonData convertRoomsData = new PushButtonData("VelbeDor.ClaritySpace.ConvertToRooms", "Convert To Rooms",
                this.GetType().Assembly.Location, "ClarityClient.Commands.Space.ConvertToRoomsCommand");

            convertRoomsData.Image = getImage("ClarityClient.Images.convert_to_rooms_16x16.png");
            convertRoomsData.LargeImage = getImage("ClarityClient.Images.convert_to_rooms_32x32.png");
            
            convertRoomsData.ToolTip = "Create/Check geometric elements for the program with Mass Families";
            convertRoomsData.AvailabilityClassName = "ClarityClient.Commands.Space.ConvertToRoomsCommand";
            utilButton.AddPushButton(convertRoomsData);

            PushButtonData alignSpaceData = new PushButtonData("VelbeDor.ClaritySpace.AlignSpacesCommand", "Align Spaces",
                this.GetType().Assembly.Location, "ClarityClient.Commands.Space.AlignSpacesCommand");
            alignSpaceData.Image = getImage("ClarityClient.Images.align_spaces_16x16.png");
            alignSpaceData.LargeImage = getImage("ClarityClient.Images.align_spaces_32x32.png");
            alignSpaceData.ToolTip = "Align space families in reference to a line.";
            alignSpaceData.AvailabilityClassName = "ClarityClient.Commands.Space.AlignSpacesCommand";
            utilButton.AddPushButton(alignSpaceData);

        }

        /// <summary>
        /// _Settings stays null if the constructor throws. Most later code dereferences it without
        /// a check, so OnStartup then stops.
        /// </summary>
        private void getConfiguration()
        {
            // The constructor reads the configuration. Any exception it throws is logged and
            // leaves _Settings null, but this runs before _uiControlledApp is set, so the log line
            // is dropped.
            try
            {
                // All of the different addin Settings for the first app - the Ribbon Settings..
                _Settings = new ClaritySettings();
            }
            catch (Exception ex)
            {
                // No big deal, swallow for now, just set to null...
                Log("ClarityClient: Configuration exception: " + ex.GetType().Name + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Any failure is logged and ignored, so update problems never block startup. A zero
        /// DaysBetweenCheck returns early but leaves the handler in place for later use.
        /// </summary>
        private void checkForUpdates()
        {
            try
            {
                // check to see if we should be polling for updates with this startup
                _UpdaterSettings = new UpdateHandler();

                // Zero days turns checking off. Otherwise the handler's own
                // IsTimeToCheckForUpdates decides whether enough time has passed since the last
                // check.
                if (_UpdaterSettings.DaysBetweenCheck == 0) return;    // do not check for updates
                if ( _UpdaterSettings.IsTimeToCheckForUpdates() )
                {
                    Log("It has been " + _UpdaterSettings.DaysSinceLastCheck.ToString() + " since the last software update check for " + _UpdaterSettings.ApplicationName + ". Checking for update.");
                    _UpdaterSettings.CheckForAvailableUpdates();
                }
            }
            catch (Exception ex)
            {
                // No big deal, swallow for now.
                Log("ClarityClient: Checking for Update exception: " + ex.GetType().Name + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Loads a PNG embedded as a manifest resource; the resource name must include the default
        /// namespace and folder, as in "ClarityClient.Images.x.png". A missing resource or decode
        /// error returns null, and the button then appears without an icon.
        /// </summary>
        private static ImageSource getImage(string imageFile)
        {
            try
            {
                Stream imageStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(imageFile);
                if (imageStream == null) return null;
                PngBitmapDecoder pbd = new PngBitmapDecoder(imageStream,
                    BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.Default);
                // Only the first frame is used; a PNG normally has just one.
                return pbd.Frames[0];
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Attaches the app-domain handlers and the Revit event handlers. Each group of handlers is
        /// attached only when its setting is on, except view-activation logging, which is always
        /// attached. The CAD description set here is later narrowed in
        /// ControlledApplication_ApplicationInitialized.
        /// </summary>
        private void buildOtherHandlers()
        {
            // for error/warning messages etc.

            // store this version of CAD in the customer error system so CER knows it.
            Sytatra.Services.CustomerErrorReport.DefaultCADInfo = _uiControlledApp.ControlledApplication.VersionName + " "
              + _uiControlledApp.ControlledApplication.VersionNumber + " " + _uiControlledApp.ControlledApplication.VersionBuild;

            // Attached to the whole app domain, so exceptions from any add-in reach the handler.
            // The handler itself filters by assembly.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

            // First-chance events fire for every thrown exception in the process, including ones
            // that are caught later. The handler therefore discards most of them quickly.
            AppDomain.CurrentDomain.FirstChanceException += CurrentDomain_FirstChanceException;

            // The dialog handler needs the cached server and model names, which are filled in by
            // view activation. That is why both are attached under the same setting.
            if (_Settings.SendRSMessages)
            {
                _uiControlledApp.DialogBoxShowing += _uiApp_DialogBoxShowing;
                _uiControlledApp.ViewActivated += _uiApp_ViewActivated;
            }

            if (_Settings.SendRSErrors)
            {
                _uiControlledApp.ControlledApplication.FailuresProcessing += ControlledApplication_FailuresProcessing;
            }

            if (_Settings.SendOpenAndSaveTimes)
            {
             
                // Open and sync timing needs both the start and the end events. If only one of a
                // pair were attached, the end handler would log a missing-start warning every
                // time.
                _uiControlledApp.ControlledApplication.DocumentOpening += ControlledApplication_DocumentOpening;
                _uiControlledApp.ControlledApplication.DocumentOpened += ControlledApplication_DocumentOpened;

                _uiControlledApp.ControlledApplication.DocumentSynchronizingWithCentral += ControlledApplication_DocumentSynchronizingWithCentral;
                _uiControlledApp.ControlledApplication.DocumentSynchronizedWithCentral += ControlledApplication_DocumentSynchronizedWithCentral;
            }

            // this is always on, when it is done, we capture the openned or restored file to have up to date info.
            _uiControlledApp.ViewActivated += Application_ViewActivated;

            // Depends on the setting alone and is applied once for the session.
            if (_Settings.EnableSelfSigned)
            {
                Controller.EnableSelfSignedSSL();
            }
        }

        // Any time a model view is activated, log the cloud model lookup information
        private void Application_ViewActivated(object sender, ViewActivatedEventArgs e)
        {
            // GetCloudModelUrn gives an empty result for non-cloud models, so only cloud-hosted
            // documents produce a lookup line.
            string modelUrn = string.Empty;
            modelUrn = e.Document.GetCloudModelUrn();
            if (string.IsNullOrEmpty(modelUrn)) return;

            // Now get the user name, we need it by which server we think the model is on....
            // so first the last server signed into, then that user name.
            string userName = CoreController.GetCurrentUser(CoreController.GetLastHost());
            // Falls back to the Windows account name when no user is signed in to the last host.
            if (userName == null) userName = Environment.UserName;

            // create the object for the lookup post..
            string cloudLookup = System.Text.Json.JsonSerializer.Serialize<ClarityLookup>(new ClarityLookup() {
                CloudUrn = modelUrn,
                UserName = userName,
                MachineName = Environment.MachineName,
                ModelPath = e.Document.PathName,
                DisplayName = e.Document.Title,
                Activated = DateTime.Now
            });

            // The record is serialized to JSON and written to the journal with a fixed
            // "CLARITYLOOKUP" marker, so it can be found by text search. Nothing is sent over the
            // network here.
            Log("CLARITYLOOKUP " + cloudLookup);
           
        }

        /// <summary>
        /// Journals first-chance exceptions raised while this assembly is on the recorded stack. It
        /// drops probes for serializer and resource assemblies, missing-file errors unless assembly
        /// logging is on, and URI format errors.
        /// </summary>
        private void CurrentDomain_FirstChanceException(object sender, FirstChanceExceptionEventArgs e)
        {
            if (!IsFromExecutingAssembly(e.Exception)) return;

            // File not found exceptions are common for optional files now.
            if (e.Exception.Message.Contains(".XmlSerializers")) return;
            // The text filters run on the message text. A real error whose message happens to
            // mention ".resources" is skipped too.
            if (e.Exception.Message.Contains(".resources")) return;

            // don't log FileNotFound's if the logging is turned off... too many normally due to missing optional assemblies.
            if (e.Exception.GetType().Name == "FileNotFoundException" && !_Settings.LogAssemblyLoading) return;

            // The type check compares the simple type name, so any UriFormatException is skipped,
            // whatever its namespace.
            if (e.Exception.GetType().Name == "UriFormatException") return;  // known Autodesk Issue
            Log("First Chance Exception: " + e.Exception.GetType().Name + " :  " + e.Exception.Message);

            if (e.Exception.InnerException != null) // log the exception
            {
                Log("First Chance Inner Exception: " + e.Exception.InnerException.GetType().Name + " : " + e.Exception.InnerException.Message);
            }

            if (e.Exception.StackTrace != null) // log the stacktrace
            {
                Log("First Chance Exception Stacktrace: " + e.Exception.StackTrace);
            }
        }

        /// <summary>
        /// Returns true when any frame recorded in the exception's stack trace has a method
        /// declared in this assembly. It returns false for null or when there are no frames.
        /// </summary>
        public static bool IsFromExecutingAssembly(Exception ex)
        {
            if (ex == null) return false;

            Assembly currentAssembly = Assembly.GetExecutingAssembly();

            // The false argument skips file and line information, which keeps building the trace
            // cheap.
            var stackTrace = new System.Diagnostics.StackTrace(ex, false);
            var frames = stackTrace.GetFrames();

            if (frames == null) return false;

            // Frames with no method or no declaring type give null through the ?. chain, which
            // never equals the current assembly.
            return frames.Any(frame =>
                frame.GetMethod()?.DeclaringType?.Assembly == currentAssembly);
        }


        /// <summary>
        /// Journals each assembly load with its name, version and file location, or marks it as
        /// dynamic because dynamic assemblies have no file location. It stays silent once shutdown
        /// has begun.
        /// </summary>
        private void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            if (args == null || args.LoadedAssembly == null) return;

            // No logging on shutdown..
            if (_IsShuttingDown) return;

            // Get the name of the loaded assembly..
            AssemblyName loadedAssemblyName = args.LoadedAssembly.GetName();

            // Handle Null or unexpected..
            if (loadedAssemblyName == null) return;

            // Check if the assembly is not dynamic (i.e., loaded from a file)
            if (!args.LoadedAssembly.IsDynamic)
            {
                // Output the name and version of the loaded assembly
                Log($"{loadedAssemblyName.Name} v{loadedAssemblyName.Version} was loaded from {args.LoadedAssembly.Location}");
            }
            else
            {
                // Handle dynamic assemblies that are created in memory
                Log($"{loadedAssemblyName.Name} v{loadedAssemblyName.Version} was loaded (dynamic)");
            }
        }

        /// <summary>
        /// Completes an open timing: it finds the start recorded under the document's PathName,
        /// picks a target server and a user, converts drive-letter paths, and either sends a single
        /// TimedAction or queues it. Cancelled or failed opens drop their start entry.
        /// </summary>
        private void ControlledApplication_DocumentOpened(object sender, DocumentOpenedEventArgs e)
        {
            try
            {
                // if we are cancelled or failed..
                if (e.Status != RevitAPIEventStatus.Succeeded)
                {
                    // On failure the start entry is removed so a stale time cannot pair with a
                    // later open. Successful opens leave their entry, and the next DocumentOpening
                    // overwrites it.
                    if (e != null && e.Document != null && _startedOpens.ContainsKey(e.Document.PathName)) _startedOpens.Remove(e.Document.PathName);
                    return;
                }

                // we only care about worksharing files..
                if (!e.Document.IsWorkshared) return;

                Autodesk.Revit.DB.ModelPath path = e.Document.GetWorksharingCentralModelPath();
                string location = Autodesk.Revit.DB.ModelPathUtils.ConvertModelPathToUserVisiblePath(path);

                string modelPath = location;

                // Starts are keyed by PathName in both handlers, so the local path matches even
                // though the timing itself reports the central path.
                if (!_startedOpens.ContainsKey(e.Document.PathName))
                {
                    Log("WARNING: Completed open of " + location + " but did not see corresponding start?");
                    return;
                }

                // DefaultServerForMetrics, when set, wins over the last signed-in host. With
                // neither available, nothing is recorded.
                string server = CoreController.GetLastHost();

                if (!string.IsNullOrEmpty(_Settings.DefaultServerForMetrics))
                    server = _Settings.DefaultServerForMetrics;

                if (string.IsNullOrEmpty(server))
                {
                    Log("Could not determine the server to send open/save info to...");
                    return;
                }

                // store it...
                TimeSpan duration = DateTime.Now - _startedOpens[e.Document.PathName];
                // Falls back to the Windows account name when no session user is known for the
                // chosen server.
                string user = CoreController.GetCurrentUser(server);
                if (user == null) user = System.Environment.UserName;

                // try to "MAC" the model ID...
                if (!string.IsNullOrEmpty(modelPath) &&
                  modelPath.Substring(1, 1) == @":")
                {
                    // A second character ':' means a drive path such as "P:\Models\A.rvt".
                    // Controller.GetUNCModelId rewrites it so the same model gets one id
                    // regardless of drive mapping.
                    Log("ModelId appears to have a drive letter: " + modelPath);
                    modelPath = Controller.GetUNCModelId(modelPath);
                    Log("Updated to: " + modelPath);
                }
                // Duration is local now minus the local start time; for example, a start at
                // 10:00:00 and this event at 10:00:42 give 42 seconds. ActionDate is the start
                // time converted to UTC. FileSize is -1 when getFileSize cannot determine the
                // size.
                var timedAction = new TimedAction()
                {
                    Action = TimedAction.ActionTypeEnum.Open,
                    ActionDate = _startedOpens[e.Document.PathName].ToUniversalTime(),
                    Duration = duration,
                    Accelerator = e.Document.Application.CurrentRevitServerAccelerator,
                    FileId = modelPath,
                    User = user,
                    Server = server,
                    FileSize = getFileSize(e.Document)
                };

                // Immediate sending passes a one-item list to the same method OnShutdown uses for
                // the queue. Otherwise the action waits in _timedActions until shutdown.
                if (_Settings.SendOpenSaveImmediately)
                {
                    var singleList = new List<ClarityClient.Objects.TimedAction>();
                    singleList.Add(timedAction);
                    Controller.SendOpenSaveTimes(_uiControlledApp, singleList);
                }
                else
                {
                    _timedActions.Add(timedAction);
                }

            }
            catch (Exception ex)
            {
                Log("Error attempting to process post-open event..." + ex.GetType().Name + ": " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Completes a sync timing much like ControlledApplication_DocumentOpened does. It pairs by
        /// central location, and it picks the server from the model's own host when the user is
        /// signed in there.
        /// </summary>
        private void ControlledApplication_DocumentSynchronizedWithCentral(object sender, DocumentSynchronizedWithCentralEventArgs e)
        {
            try
            {
                // The setting is always true here, because this handler is attached only under it.
                if (_Settings.SendOpenAndSaveTimes)
                    Log("Noted: End of Synch: " + e.Document.Title + ": " + e.Status.ToString());

                // if we are cancelled or failed..
                if (e.Status != RevitAPIEventStatus.Succeeded) return;

                // we only care about worksharing files..
                if (!e.Document.IsWorkshared) return;

                Autodesk.Revit.DB.ModelPath path = e.Document.GetWorksharingCentralModelPath();
                string location = Autodesk.Revit.DB.ModelPathUtils.ConvertModelPathToUserVisiblePath(path);
                string modelPath = location;

                // The lookup key is the user-visible central path. It matches only when that
                // string equals the Location recorded at sync start.
                if (!_startedSyncs.ContainsKey(location))
                {
                    Log("WARNING: Completed synch of " + location + " but did not see corresponding start?");
                    return;
                }

                // get the timespan..
                TimeSpan txferTime = DateTime.Now - _startedSyncs[location];

                // Server choice: the configured default if set. Otherwise the host parsed from the
                // location, kept only if signed in, and then the last signed-in host.
                string server = null;
                if (!string.IsNullOrEmpty(_Settings.DefaultServerForMetrics))
                {
                    server = _Settings.DefaultServerForMetrics;
                }
                else
                {
                    // use the server the model goes to, anytime across the network...
                    server = Controller.GetHostFromLocation(location);

                    // if this model is FROM a central Server we aren't signed into,
                    // then we need to our best signed in instance. Otherwise, if it is a local model, then go get
                    // the last host that was signed into... ( note if it's a different central host, we cannot get in any case )
                    if (server != null && !CoreController.IsServerSignedIn(server))
                    {
                        Log("NOTE: The model is from server " + server + " but we are not signed into that server. So fall back to the last signin or the default.");
                        server = null;
                    }
                    if (server == null)
                        server = CoreController.GetLastHost();

                }

                // Local central files parse to no host, and with no sign-in and no default the
                // sync is logged as unroutable and not recorded.
                if (string.IsNullOrEmpty(server))
                {
                    Log("Could not determine the server to send open/save info to...");
                    return;
                }

                // try to "MAC" the model ID...
                if (!string.IsNullOrEmpty(modelPath) &&
                  modelPath.Substring(1, 1) == @":")
                {
                    Log("ModelId appears to have a drive letter: " + modelPath);
                    modelPath = Controller.GetUNCModelId(modelPath);
                    Log("Updated to: " + modelPath);
                }

                Log("Will send STC time info to " + server + " for " + modelPath);
                string user = CoreController.GetCurrentUser(server);
                if (user == null) user = System.Environment.UserName;
                // ActionDate is the UTC form of the local start time. Duration is measured in
                // local time, which is unaffected by the time zone but can shift if the clock
                // changes during the sync.
                var timedAction = new TimedAction()
                {
                    Action = TimedAction.ActionTypeEnum.Sync,
                    ActionDate = _startedSyncs[location].ToUniversalTime(),
                    Duration = txferTime,
                    FileId = modelPath,
                    Accelerator = e.Document.Application.CurrentRevitServerAccelerator,
                    User = user,
                    Server = server,
                    FileSize = getFileSize(e.Document)
                };

                if (_Settings.SendOpenSaveImmediately)
                {
                    var singleList = new List<ClarityClient.Objects.TimedAction>();
                    singleList.Add(timedAction);
                    Controller.SendOpenSaveTimes(_uiControlledApp, singleList);
                }
                else
                {
                    _timedActions.Add(timedAction);
                }

            }
            catch (Exception ex)
            {
                Log("Error attempting to process post-synchronize event..." + ex.GetType().Name + ": " + ex.Message, ex);
            }
        }

        /// <summary>
        /// Records the start of a sync under its Location. Cancelled events and empty locations are
        /// ignored, so no timing can later pair with them.
        /// </summary>
        private void ControlledApplication_DocumentSynchronizingWithCentral(object sender, DocumentSynchronizingWithCentralEventArgs e)
        {

            if (e.IsCancelled()) return;
            if (string.IsNullOrEmpty(e.Location)) return;

            Log("Start of Synch: " + e.Location);

            // store this time.
            if (!_startedSyncs.ContainsKey(e.Location))
            {
                // A repeated sync of the same model replaces the earlier start time, so only the
                // latest start is ever paired.
                _startedSyncs.Add(e.Location, DateTime.Now);
            }
            else
            {
                _startedSyncs[e.Location] = DateTime.Now;
            }

        }

        /// <summary>
        /// Records the local start time of an open under the path being opened. A later open of the
        /// same path replaces the time.
        /// </summary>
        private void ControlledApplication_DocumentOpening(object sender, DocumentOpeningEventArgs e)
        {
            // if cancelled...
            if (e.IsCancelled()) return;
            // Creating a new document gives no path, and without a key there is nothing to pair
            // with the Opened event.
            if (string.IsNullOrEmpty(e.PathName)) return;

            // store this time.
            if (!_startedOpens.ContainsKey(e.PathName))
            {
                _startedOpens.Add(e.PathName, DateTime.Now);
            }
            else
            {
                _startedOpens[e.PathName] = DateTime.Now;
            }
        }

        /// <summary>
        /// Skips everything unless auto-login is configured. It needs _uiApp, so it runs from
        /// ApplicationInitialized and not from OnStartup.
        /// </summary>
        private void autoLogin()
        {
            if (!_Settings.AutoLogin) return;

            Log("Clarity: Trying Autologin...");

            Controller con = new Controller(_uiApp);

            con.AutoLogin();
        }

        /// <summary>
        /// Logs referenced assemblies that several loaded add-ins reference with more than one
        /// version entry. It only writes to the journal and changes nothing.
        /// </summary>
        private void documentAssemblyConflicts()
        {
            if (_uiApp == null) return;

            // collect the referenced assemblies of each loaded addin.
            Dictionary<string, AddinRefAsm> appAssemblyRefs = new Dictionary<string, AddinRefAsm>();

            int count;

            try
            {
                // Every loaded application is cast to IExternalApplication. One that is not will
                // throw, and the catch then keeps whatever references were collected up to that
                // point.
                foreach (object o in _uiApp.LoadedApplications)
                {
                    // Only the add-in's main assembly is examined, not the assemblies that it
                    // references in turn.
                    Assembly elassm = ((IExternalApplication)o).GetType().Assembly;
                    foreach (AssemblyName an in elassm.GetReferencedAssemblies())
                    {
                        AddinRefAsm era = null;
                        if (!appAssemblyRefs.ContainsKey(an.Name))
                        {
                            era = new AddinRefAsm() { Name = an.Name };
                            appAssemblyRefs[an.Name] = era;
                        }
                        else
                        {
                            era = appAssemblyRefs[an.Name];
                        }

                        // Each reference also records "AddinAssembly:Version", so the log line can
                        // show which add-in brought which version.
                        era.Versions.Add(an.Version.ToString());
                        era.VersionUsedByAddin.Add($"{elassm.GetName().Name}:{an.Version}");
                    }
                }
            }
            catch (Exception ex)
            {
                Log("Encountered exception trying to document assembly version conflicts in advance...", ex);
            }

            // The counter only controls writing the header line once, before the first conflicting
            // entry.
            count = 0;
            foreach (var kv in appAssemblyRefs)
            {
                if (kv.Value.Versions.Count > 1)
                {
                    if (count == 0) Log("Documentation of top-level version conflicts in addins:");
                    count++;
                    Log($"=> {kv.Value.Name}, Versions: {kv.Value.Versions.Count}, {string.Join(",", kv.Value.VersionUsedByAddin)}");
                }
            }
        }

        /// <summary>
        /// Returns the model's size in bytes, or -1 when it cannot be found. Revit Server paths
        /// always give -1; cloud paths use the local cache copy; other paths are read as files.
        /// </summary>
        private long getFileSize(Document doc)
        {
            // find the model on this drive or UNC path and report the length..
            try
            {
                string path = doc.PathName;

                if (path.ToUpper().StartsWith("RSN:"))
                {
                    Log("Unable to get the size of the Revit Server file. Skipping: " + path);
                    return -1;
                }

                FileInfo info = null;

                if (path.ToUpper().StartsWith("BIM360:") || path.ToUpper().StartsWith("BIM 360:") ||
                    path.ToUpper().StartsWith("ACC") || path.ToUpper().StartsWith("AUTODESK DOCS:"))
                {
                    // Cloud models are measured through their cached local copy, located by the
                    // Revit version number and the cloud model GUID.
                    string cachePath = Clarity.BIM360Utils.BIM360Path.GetCacheDirectory(doc.Application.VersionNumber);
                    string cacheFile = Clarity.BIM360Utils.BIM360Path.GetCachePath(doc.GetCloudModelPath().GetModelGUID().ToString(), cachePath, true);
                    info = new FileInfo(cacheFile);
                    if (info.Exists)
                    {

                        Log("Retrieved file size from BIM360 cache: " + cacheFile + " Size: " + info.Length.ToString("N0") + " bytes.");
                        return info.Length;
                    }
                    else
                    {
                        Log("Was unable to retrieve file size from BIM360 Cache: " + cacheFile + " File does not exist.");
                        return -1;
                    }
                }

                // Local or network file case..
                // normal file path
                info = new FileInfo(path);

                // A path that no longer exists, for example one on an unmapped drive, gives -1 and
                // not an exception.
                if (!info.Exists)
                {
                    Log("Unable to find file for size: " + path);
                    return -1;
                }

                return info.Length;
            }
            catch (Exception ex)
            {
                Log("Unable to find length of file: " + doc.PathName + " Exception: " + ex.GetType().Name + ": " + ex.Message);
                return -1;
            }
        }

        /// <summary>
        /// Keeps the latest-model cache used by dialog and failure logging in step with the active
        /// view. Non-workshared documents clear it.
        /// </summary>
        private void _uiApp_ViewActivated(object sender, Autodesk.Revit.UI.Events.ViewActivatedEventArgs e)
        {
            if (!e.Document.IsWorkshared)
            {
                // clear out - no workset.
                clearLatestInfo();
                return;
            }

            // Any view of an already cached model returns early, so switching between its views
            // does not re-parse the path.
            Autodesk.Revit.DB.ModelPath path = e.Document.GetWorksharingCentralModelPath();
            string location = Autodesk.Revit.DB.ModelPathUtils.ConvertModelPathToUserVisiblePath(path);

            // ignore it if we've already filled this out...
            if (location == _LastFullPath) return;

            updateLatestDocInfo(e.Document);

        }

        // call this to update static members for reporting on the latest model known about.
        private void updateLatestDocInfo(Document doc)
        {
            try
            {
                // Fills the cache only for Revit Server central models whose path matches the
                // expected pattern. Any other path, or any exception, clears it or leaves it as it
                // was.
                if (!doc.IsWorkshared) return;

                ModelPath path = doc.GetWorksharingCentralModelPath();

                if (path.ServerPath)
                {
                    string location = Autodesk.Revit.DB.ModelPathUtils.ConvertModelPathToUserVisiblePath(path);
                    Regex reRSN = new Regex(@"RSN://(.+)/Projects/([^/]+)/(.*/)?([^/]+\.rvt)$", RegexOptions.IgnoreCase);
                    Match mRSN = reRSN.Match(location);

                    if (mRSN.Success)
                    {
                        _LatestServer = mRSN.Groups[1].Value;   // server
                        _LatestProject = mRSN.Groups[2].Value; // project
                        _LatestModel = mRSN.Groups[4].Value;  // model

                        // _LastFullPath is set only on a match, so a non-matching server path is
                        // parsed again on each view activation.
                        _LatestGuid = doc.WorksharingCentralGUID;

                        // But remember what we set it from..
                        _LastFullPath = location;
                    }
                    else
                    {
                        clearLatestInfo();
                    }
                }
                else
                {
                    clearLatestInfo();
                }
            }
            catch
            {
                // eat it..
            }
        }

        private string extractProjectNameFromPath(ModelPath path)
        {
            string location = Autodesk.Revit.DB.ModelPathUtils.ConvertModelPathToUserVisiblePath(path);
            Regex reRSN = new Regex(@"RSN://(.+)/Projects/(.+)/.+/(.+\.rvt)", RegexOptions.IgnoreCase);
            Match mRSN = reRSN.Match(location);

            if (mRSN.Success)
            {
                return mRSN.Groups[2].Value;
            }
            return null;
        }

        private void clearLatestInfo()
        {
            // file not on RSN for latest (maybe local or BIM 360)
            _LatestModel = null;
            _LatestProject = null;
            _LatestServer = null;
            // A fresh random Guid guarantees the cached id cannot match any real central model
            // after clearing.
            _LatestGuid = Guid.NewGuid();             // always must be different
            _LastFullPath = null;
        }

        /// <summary>
        /// Logs one specific failure definition, identified by the GUID literal below, as a client
        /// issue for workshared models on Revit Server. Severities None and Warning are skipped,
        /// and any exception is only journaled.
        /// </summary>
        private void ControlledApplication_FailuresProcessing(object sender, FailuresProcessingEventArgs e)
        {
            try
            {
                string server = CoreController.GetLastHost();

                FailuresAccessor fa = e.GetFailuresAccessor();
                IList<FailureMessageAccessor> lfma = fa.GetFailureMessages();
                if (lfma != null && lfma.Count > 0)
                {
                    Document doc = fa.GetDocument();

                    if (!doc.IsWorkshared) return;

                    Autodesk.Revit.DB.ModelPath modelPath = doc.GetWorksharingCentralModelPath();

                    // Only server-hosted central models produce issue records. Local or cloud
                    // central models return here.
                    if (!modelPath.ServerPath) return;

                    foreach (FailureMessageAccessor message in lfma)
                    {
                        // just eat if not severity "error" or "warning"
                        FailureSeverity sev = message.GetSeverity();
                        if (sev == FailureSeverity.None || sev == FailureSeverity.Warning) continue;

                        // Get the assembly and Guid for this message..
                        FailureDefinitionId id = message.GetFailureDefinitionId();
                        string description = message.GetDescriptionText();
                        // The "B" format gives lower-case hex in braces, which is the exact form
                        // the literal below is compared against.
                        string guid = id.Guid.ToString("B");

                        if (guid == "{3b7fcaec-c01e-4c2e-819f-67ddd102ce1f}")
                        {
                            Log("Logging Failure: " + description);
                            // ProjectName is parsed from this document's path, but Model comes
                            // from the cache of the last activated view, which can belong to
                            // another document.
                            Controller.AddLog(new ClientIssue()
                            {
                                Date = System.DateTime.Now,
                                User = Environment.UserDomainName + @"\" + Environment.UserName,
                                InfoType = "Failure",
                                Server = modelPath.CentralServerPath,
                                ProjectName = extractProjectNameFromPath(modelPath),
                                Model = _LatestModel,
                                Detail = description
                            });
                        }
                        else
                        {
                            Log("Ignoring failure for log purposes: " + guid + " Desc: " + description);
                        }
                    }   // end foreach failure
                }
            }
            catch (Exception ex)
            {
                Log("Note: Failure Processing Exception: " + ex.GetType().Name + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Journals every dialog while a Revit Server model is cached. It queues a client issue
        /// only for the "could not be completed" task dialog, tagged with the cached server,
        /// project and model.
        /// </summary>
        private void _uiApp_DialogBoxShowing(object sender, Autodesk.Revit.UI.Events.DialogBoxShowingEventArgs e)
        {
            string server = _LatestServer;

            // With no cached Revit Server model nothing is logged at all, because issues need a
            // server to route to.
            if (string.IsNullOrEmpty(server)) return;

            string message = "";

            // The wrapper supplies a default DialogId. The two type checks below replace it, using
            // a message-box type label for Windows message boxes.
            ClarityDialogBoxShowingEventArgs ideventArgs = new ClarityDialogBoxShowingEventArgs(e);     // easy way to get the doc and/or id.
            string id = ideventArgs.DialogId;
            if (e is TaskDialogShowingEventArgs tde)
            {
                message = tde.Message;
                id = tde.DialogId;
            }
            if (e is MessageBoxShowingEventArgs mbe)
            {
                message = mbe.Message;
                id = "Windows Type: " + mbe.DialogType.ToString();
            }

            Log("DialogBoxShowing callback id: DialogId: " + id + " Message: " + message);
            // Only task dialogs can produce this id, because message boxes get the "Windows Type:"
            // form above.
            if (id == "TaskDialog_Operation_Could_Not_Be_Completed")
            {
                Controller.AddLog(new ClientIssue()
                {
                    Date = System.DateTime.Now,
                    User = Environment.UserDomainName + @"\" + Environment.UserName,
                    InfoType = "Dialog",
                    Server = server,
                    Detail = id,
                    Model = _LatestModel,
                    ProjectName = _LatestProject
                });
            }
        }

        /// <summary>
        /// Shows a top-most modal error-report form when the sender's type belongs to this
        /// assembly. A null sender, or one from elsewhere, is ignored.
        /// </summary>
        private void CurrentDomain_UnhandledException(object sender, System.UnhandledExceptionEventArgs e)
        {

            if (sender == null) return;

            // reliably check that the exception was thrown in our custom namespace
            Assembly ourAssembly = Assembly.GetExecutingAssembly();
            if (sender.GetType().Assembly == ourAssembly)
            {
               
                    Sytatra.Services.CustomerErrorReport.ApplicationName = "Clarity Addin";
                    Sytatra.Services.CustomerErrorReport.ApplicationVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    // A non-Exception ExceptionObject becomes null through the as-cast, and the
                    // report is built with that null.
                    Sytatra.Services.CustomerErrorReport CR = new Sytatra.Services.CustomerErrorReport(e.ExceptionObject as Exception, ourAssembly);
                    CR.CADInfo = _uiControlledApp.ControlledApplication.VersionName + " " + _uiControlledApp.ControlledApplication.VersionNumber + " " + _uiControlledApp.ControlledApplication.VersionBuild;
                    Form cer = new Sytatra.Services.WinForms.CustomerErrorReportForm(CR);
                    cer.TopMost = true;
                    cer.ShowDialog();
         
                
                
            }
        }
        private static string GetAssemblyName(ResolveEventArgs args)
        {
            string AssemblyName;

            if (args.Name.IndexOf(",") > -1)
            {
                AssemblyName = args.Name.Substring(0, args.Name.IndexOf(","));
            }
            else
            {
                AssemblyName = args.Name;
            }
            return AssemblyName;
        }

        /// <summary>
        /// Called by the runtime when it cannot find an assembly. Serializer and resource probes
        /// get null at once; every other name goes to CustomPathAssemblyLoad. Returning null lets
        /// the load fail as it normally would. It reads _Settings, so it must only be attached
        /// after settings load.
        /// </summary>
        public static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            bool logIt = _Settings.LogAssemblyLoading;

            // Matching below uses the simple name, so a request for any version of an assembly is
            // answered with whatever file is found.
            var AssemblyName = GetAssemblyName(args);

            var requestingAsm = args.RequestingAssembly;

            Assembly ExecutingAssembly = Assembly.GetExecutingAssembly();

            // I don't think their internal ones matter, we just find or fail.

            if (AssemblyName.ToLower().Contains("xmlserializers"))
            {
                if (logIt) Log("Assembly Resolve => Skipping: " + args.Name);
                return null;
            }
            if (AssemblyName.ToLower().Contains("resources"))
            {
                if (logIt) Log("Assembly Resolve => Skipping: " + args.Name);
                return null;
            }

            // Logged only with assembly logging on, since resolve requests can be frequent during
            // startup.
            if (logIt) Log("Assembly Resolve => " + args.Name);

            // our runtime handler...
            return CustomPathAssemblyLoad(AssemblyName, requestingAsm);

        }

        /// <summary>
        /// Searches folders in a fixed order and loads the first file found: the Revit install
        /// folder, the requesting assembly's folder, this assembly's folder, its parent, then the
        /// parent's ns20 and net80 subfolders. It returns null when none has the file.
        /// </summary>
        public static Assembly CustomPathAssemblyLoad(string asmName, Assembly requestedAssembly = null)
        {
            bool logIt = _Settings.LogAssemblyLoading;

            Assembly executingAssembly = Assembly.GetExecutingAssembly();

            // Prefer the Revit install folder if the DLL exists there
            var ns7Candidate = Path.Combine(GetRevitInstallPath(), asmName);

            // The Revit folder is checked first, so a copy shipped with Revit takes priority over
            // the add-in's own copies.
            if (File.Exists(ns7Candidate))
            {
                if (logIt) Log("Handling DLL Loading Fallback Revit install folder  => " + ns7Candidate);
                return Assembly.LoadFrom(ns7Candidate);
            }

            // if we can find the file in the same folder as the calling DLL - which is way more likely to work all the time...
            // Do this first, and it resolves problems with the installer.

            if (requestedAssembly != null && !string.IsNullOrEmpty(requestedAssembly.Location))
            {
                // The requesting assembly's folder comes next; this step is skipped for dynamic
                // assemblies, which have no location.
                var requestingAssemblyPath = Path.Combine(Path.GetDirectoryName(requestedAssembly.Location), asmName + ".dll");

                if (logIt) Log("Handling DLL Loading Fallback  => " + requestingAssemblyPath);
                if (File.Exists(requestingAssemblyPath))
                {
                    return Assembly.LoadFrom(requestingAssemblyPath);
                }
            }
            // Example: with this add-in at C:\A\bin\Add.dll and a request for Foo, the remaining
            // probes are C:\A\bin\Foo.dll, C:\A\Foo.dll, C:\A\ns20\Foo.dll and C:\A\net80\Foo.dll,
            // in that order.
            var candidatePath = Path.Combine(Path.GetDirectoryName(executingAssembly.Location), asmName + ".dll");
            if (logIt) Log("Handling DLL Loading Fallback executing location => " + candidatePath);
           
            if (!(File.Exists(candidatePath)))
            {
                // not in the runtime folder, so we will look in the "parent".
                candidatePath = Path.Combine(Directory.GetParent(Path.GetDirectoryName(executingAssembly.Location)).FullName, asmName + ".dll");
                if (logIt) Log("Handling DLL Loading Fallback parent  => " + candidatePath);
            }
           
            if (File.Exists(candidatePath))
            {
                var variant = asmName;
                if (logIt) Log("Assembly Resolve Loading: " + variant + " from " + candidatePath);
                return Assembly.LoadFrom(candidatePath);
            }
                
            // ns20, then net80 subfolders
            if (!File.Exists(candidatePath))
            {
                // This condition always holds here, because an existing candidate already returned
                // above. The same is true of the net80 step.
                candidatePath = Path.Combine(Path.Combine(Directory.GetParent(Path.GetDirectoryName(executingAssembly.Location)).FullName, "ns20"), asmName + ".dll");
                if (logIt) Log("Handling DLL Loading Fallback ns20  => " + candidatePath);
            }
            if (File.Exists(candidatePath))
            {
                Log("Assembly Resolve Loading: " + asmName + " from " + candidatePath);
                return Assembly.LoadFrom(candidatePath);
            }

            if (!File.Exists(candidatePath))
            {
                candidatePath = Path.Combine(Path.Combine(Directory.GetParent(Path.GetDirectoryName(executingAssembly.Location)).FullName, "net80"), asmName + ".dll");
                if (logIt) Log("Handling DLL Loading Fallback net80  => " + candidatePath);
            }
            if (File.Exists(candidatePath))
            {
                Log("Assembly Resolve Loading: " + asmName + " from " + candidatePath);
                return Assembly.LoadFrom(candidatePath);
            }

            // Null tells the runtime that this handler could not find the assembly.
            return null;
        }

        /// <summary>
        /// Loads, through the same search as the resolve handler, every file in the parent folder's
        /// net80 and ns20 subfolders whose file name is not already loaded. Runtime resolution then
        /// finds these assemblies already in memory.
        /// </summary>
        private static void PreloadDynamicLinkLibraries()
        {
            var executingAssembly = Assembly.GetExecutingAssembly();
            var referencedAssemblies = executingAssembly.GetReferencedAssemblies();
            // The parent of this assembly's folder is the base. The net80, net48 and ns20 folders
            // must exist there, because GetFiles throws for a missing directory and this code sits
            // outside any try.
            DirectoryInfo installPath = new DirectoryInfo(Path.GetDirectoryName(executingAssembly.Location));

            var winPath = Path.Combine(installPath.Parent.FullName, "net80");
            var revitPath = Path.Combine(installPath.Parent.FullName, "ns20");

            DirectoryInfo packagePath = new DirectoryInfo(winPath);
            FileInfo[] packagedDlls = packagePath.GetFiles();

            DirectoryInfo legacyPath = new DirectoryInfo(Path.Combine(installPath.Parent.FullName, "net48"));
            FileInfo[] legacyDlls = legacyPath.GetFiles();

            DirectoryInfo revitVersionPath = new DirectoryInfo(revitPath);
            FileInfo[] revitVersionDlls = revitVersionPath.GetFiles();

            var dllList = packagedDlls.Concat(revitVersionDlls).ToArray();

            // File names are compared case-insensitively. Dynamic assemblies have no location and
            // are left out before the names are built.
            var loaded = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).Select(a => Path.GetFileName(a.Location)).ToHashSet(StringComparer.OrdinalIgnoreCase);

            foreach (var item in dllList.Where(item => !loaded.Contains(item.Name)).ToArray())
            {
                try
                {
                    // The extension is stripped because CustomPathAssemblyLoad adds ".dll" itself
                    // when it builds the folder candidates.
                    CustomPathAssemblyLoad(Path.GetFileNameWithoutExtension(item.Name));
                }
                catch (Exception e)  // swallow, custom load will handle.
                {
                    Log("Unexpected error preloading DLL: " + item.Name + " - " + e.GetType().Name + ": " + e.Message, e);
                }
                
            }
        }

        /// <summary>
        /// Returns a fixed folder and does not ask the running Revit for its install location.
        /// </summary>
        private static string GetRevitInstallPath()
        {
            return @"C:\Program Files\Autodesk\Revit 2025";
        }
    }
}
