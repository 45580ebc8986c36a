namespace ClarityClient.RSModelService
{
    using System.Xml.Serialization;


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.Locks")]
    public enum LockStatus
    {
        
        /// <remarks/>
        Unknown,
        
        /// <remarks/>
        Locked,
        
        /// <remarks/>
        Unlocked,
        
        /// <remarks/>
        Busy,
        
        /// <remarks/>
        Missing,
        
        /// <remarks/>
        GaveUp,
        
        /// <remarks/>
        WasLocked,
        
        /// <remarks/>
        WasNotLocked,
    }
}
