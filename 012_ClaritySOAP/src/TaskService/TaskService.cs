#pragma warning disable 1591

namespace ClaritySOAP.TaskService {
    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.Clarity.com/TaskService")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    public enum FileUploadDestination {
        
        /// <remarks/>
        Artifacts,
        
        /// <remarks/>
        Backups,
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.Clarity.com/TaskService")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.4084.0")]
    public enum TaskErrorType {
        
        /// <remarks/>
        Revit,
        
        /// <remarks/>
        System,
    }
}
#pragma warning restore 1591
