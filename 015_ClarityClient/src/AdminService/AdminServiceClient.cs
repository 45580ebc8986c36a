/*
 * Exposes the remote admin operations as ordinary methods by forwarding each call unchanged to the
 * channel that ClientBase provides for the IAdminService contract. Every operation takes a session
 * token and the name of the executing server, returns a result object, and hands back an
 * AdminFault through an out parameter filled by the service call. The class keeps no state of its
 * own: binding, endpoint and channel lifetime all belong to ClientBase, so the caller creates the
 * client, makes calls, then closes or aborts it.
 */
namespace ClarityClient.AdminService {
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    public class AdminServiceClient : global::System.ServiceModel.ClientBase<IAdminService>, IAdminService {
        
        /// <summary>
        /// With no arguments, ClientBase reads the endpoint for the contract from the application
        /// configuration and throws if it cannot settle on exactly one.
        /// </summary>
        public AdminServiceClient() {
        }
        
        /// <summary>
        /// Builds the client from the given binding and address, with no configuration-file entry
        /// needed.
        /// </summary>
        public AdminServiceClient(global::System.ServiceModel.Channels.Binding binding, global::System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        /// <summary>
        /// Reaching base.Channel opens the connection on first use, so the first call made through
        /// this client may raise communication or timeout exceptions, which no method here catches.
        /// </summary>
        public ServerProperties ServerProperties(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName) {
            return base.Channel.ServerProperties(out adminFault, sessionToken, executingServerName);
        }
        
        /// <summary>
        /// Paths and names are passed through as given. This class does no validation or
        /// normalisation, so null or empty values reach the service unchanged.
        /// </summary>
        public FolderContents Contents(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativeFolderPath) {
            return base.Channel.Contents(out adminFault, sessionToken, executingServerName, relativeFolderPath);
        }
        
        public DirectoryData DirectoryData(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativePath) {
            return base.Channel.DirectoryData(out adminFault, sessionToken, executingServerName, relativePath);
        }
        
        public ModelTordaLora ModelTordaLora(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativeModelPath) {
            return base.Channel.ModelTordaLora(out adminFault, sessionToken, executingServerName, relativeModelPath);
        }
        
        public NewFolderData NewFolder(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativeFolderPath, string newFolderName) {
            return base.Channel.NewFolder(out adminFault, sessionToken, executingServerName, relativeFolderPath, newFolderName);
        }
        
        public DeleteData Delete(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativePath) {
            return base.Channel.Delete(out adminFault, sessionToken, executingServerName, relativePath);
        }
        
        /// <summary>
        /// oldName and newName travel separately from relativePath, and nothing here checks that
        /// they differ.
        /// </summary>
        public RenameData Rename(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativePath, string oldName, string newName) {
            return base.Channel.Rename(out adminFault, sessionToken, executingServerName, relativePath, oldName, newName);
        }
        
        /// <summary>
        /// pasteAction and replaceExisting are forwarded as given, and what each PasteAction value
        /// does is decided by the service.
        /// </summary>
        public PasteData Paste(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativeSourcePath, string relativeDestinationPath, PasteAction pasteAction, bool replaceExisting) {
            return base.Channel.Paste(out adminFault, sessionToken, executingServerName, relativeSourcePath, relativeDestinationPath, pasteAction, replaceExisting);
        }
        
        /// <summary>
        /// Unlike Paste, this takes another server's name alongside executingServerName, plus a
        /// PasteEvent. Any ordering between the source-side and destination-side calls is left to
        /// the caller.
        /// </summary>
        public PasteOnDestinationData PasteOnDestination(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string sourceServer, string relativeSourcePath, string relativeDestinationPath, PasteAction pasteAction, PasteEvent pasteEvent) {
            return base.Channel.PasteOnDestination(out adminFault, sessionToken, executingServerName, sourceServer, relativeSourcePath, relativeDestinationPath, pasteAction, pasteEvent);
        }
        
        /// <summary>
        /// Takes exactly the same arguments as PasteOnDestination, so a caller can cancel by
        /// repeating the values it sent.
        /// </summary>
        public PasteOnDestinationData PasteOnDestinationCancel(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string sourceServer, string relativeSourcePath, string relativeDestinationPath, PasteAction pasteAction, PasteEvent pasteEvent) {
            return base.Channel.PasteOnDestinationCancel(out adminFault, sessionToken, executingServerName, sourceServer, relativeSourcePath, relativeDestinationPath, pasteAction, pasteEvent);
        }
        
        public PasteOnSourceData PasteOnSource(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativeSourcePath, string destinationServer, string relativeDestinationPath, PasteAction pasteAction, PasteEvent pasteEvent) {
            return base.Channel.PasteOnSource(out adminFault, sessionToken, executingServerName, relativeSourcePath, destinationServer, relativeDestinationPath, pasteAction, pasteEvent);
        }
        
        /// <summary>
        /// Each lock call is its own request. The client records no locked paths, so releasing them
        /// through Unlock or CancelLock is up to the caller.
        /// </summary>
        public LockData Lock(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativePath) {
            return base.Channel.Lock(out adminFault, sessionToken, executingServerName, relativePath);
        }

        /// <summary>
        /// How pathMustExist treats a missing path is decided by the service; it is only forwarded
        /// here.
        /// </summary>
        public UnlockData Unlock(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativePath, bool pathMustExist) {
            return base.Channel.Unlock(out adminFault, sessionToken, executingServerName, relativePath, pathMustExist);
        }
        
        public CancelLockData CancelLock(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativePath) {
            return base.Channel.CancelLock(out adminFault, sessionToken, executingServerName, relativePath);
        }
        
        public LockStateData CurrentLockState(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativePath) {
            return base.Channel.CurrentLockState(out adminFault, sessionToken, executingServerName, relativePath);
        }
        
        /// <summary>
        /// Works on a folder and its descendants in one request, rather than one path at a time as
        /// Lock and Unlock do.
        /// </summary>
        public LockedDescendentsData LockedDescendents(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativeFolderPath) {
            return base.Channel.LockedDescendents(out adminFault, sessionToken, executingServerName, relativeFolderPath);
        }
        
        public UnlockDescendentsData UnlockDescendents(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativeFolderPath) {
            return base.Channel.UnlockDescendents(out adminFault, sessionToken, executingServerName, relativeFolderPath);
        }
        
        public ModelHistoryData ModelHistory(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativeModelPath) {
            return base.Channel.ModelHistory(out adminFault, sessionToken, executingServerName, relativeModelPath);
        }
        
        /// <summary>
        /// previewSize is a System.Drawing.Size value serialized with the request; no size limits
        /// are checked on the client.
        /// </summary>
        public ImageData ModelThumbnail(out AdminFault adminFault, ServiceSessionToken sessionToken, string executingServerName, string relativeModelPath, System.Drawing.Size previewSize) {
            return base.Channel.ModelThumbnail(out adminFault, sessionToken, executingServerName, relativeModelPath, previewSize);
        }
    }
}
