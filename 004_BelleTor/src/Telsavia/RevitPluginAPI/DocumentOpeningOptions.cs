using System.Linq;
using System.Runtime.InteropServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.IFC;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB.Events;

namespace Telsavia.RevitPluginAPI
{
    // <summary>
    // Optional Open Option to indicate a workset subset of models should be opened.  Useful for opening Existing Conditions vs Proposal Models within a single central file
    // or opening private or public context zones from a single central file.  
    // </summary>

    public class DocumentOpeningOptions
    {
        /// <summary>
        /// Creates the default DocumentOpeningOptions.
        /// </summary>
        /// <returns>A DocumentOpeningOptions with DetachModel set to true.</returns>
        public static DocumentOpeningOptions DefaultOpeningOptions()
        {
            return new DocumentOpeningOptions();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentOpeningOptions"/> class.
        /// Sets DetachModel to true by default, DetachDiscardWorksets to false by default
        /// Sets standalone to false by default
        /// </summary>
        public DocumentOpeningOptions()
        {
            Audit = false;
            Standalone = false;
            WorksetSubsetNames = string.Empty;
            DetachModel = true;
            DetachDiscardWorksets = false;
            ChangesTheModel = false;
            ActivateView = false;
        }
        public bool DetachModel { get; set; }
        public bool DetachDiscardWorksets { get; set; }
        public bool ChangesTheModel { get; set; }
        public bool Audit { get; set; }
        public bool Standalone { get; set; }
        public bool ActivateView { get; set; }
        /// <summary>
        /// An empty string is the default value of this property.
        /// </summary>
        public string WorksetSubsetNames { get; set; }

    }
}
