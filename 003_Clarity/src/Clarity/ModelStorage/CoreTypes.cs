namespace Clarity.ModelStorage
{
        /// <summary>
        /// WS_MAX follows the real states, so it counts them and is not a state a model holds.
        /// </summary>
        public enum WorksharingState { WS_Central, WS_Local, WS_InProgress, WS_CreatedLocal, WS_MAX };

        public enum ModelDataStreamType
        {
            mdstGlobalData,
            mdstHistoryTable,
            mdstElementTable,
            mdstWorksetTable,
            mdstIncrementTable,
            mdstFormats,            // (optional)
            mdstContents,           // (optional)
            mdstPreview,            // (optional)
            mdstBasicFileInfo,      // (optional)      since Revit 10
            mdstContentDocuments,   // (optional)      since Revit 10    // Serialized table of references to loaded content files (external sketches, DWF underlays, etc.) with OLE streams of dwf data
            mdstTransmissionData,   // (optional)      since Revit 11    // Transmission Data (OLE Storage with DWF Data that can be updated separately of the RVT Stream)
            mdstProjectInformation, // (optional)      since Revit 11      // Store the location/orientation offset in OLE, for performance reasons, if someone does not care about this information
            mdstElementStream,

            /// <summary>
            /// These aliases share values with earlier members, so a switch over this enum cannot
            /// list both names.
            /// </summary>
            mdstFirstNonElementStream = mdstGlobalData,
            mdstLastNonElementStream2011 = mdstBasicFileInfo,
            mdstLastNonElementStream2012 = mdstTransmissionData,
            mdstLastNonElementStream2013 = mdstProjectInformation,
            /// <summary>
            /// Every stream type up to this value is a non-element stream; mdstElementStream is the
            /// first value past it.
            /// </summary>
            mdstLastNonElementStream = mdstProjectInformation,
        }
}
