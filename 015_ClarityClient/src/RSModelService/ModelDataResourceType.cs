namespace ClarityClient.RSModelService
{
    using System.Xml.Serialization;


    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.8.3761.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.Model")]
    public enum ModelDataResourceType
    {
        
        /// <remarks/>
        Invalid,
        
        /// <remarks/>
        GlobalData,
        
        /// <remarks/>
        HistoryTable,
        
        /// <remarks/>
        ElementTable,
        
        /// <remarks/>
        ContentDocuments,
        
        /// <remarks/>
        WorksetTable,
        
        /// <remarks/>
        IncrementTable,
        
        /// <remarks/>
        Formats,
        
        /// <remarks/>
        Contents,
        
        /// <remarks/>
        Preview,
        
        /// <remarks/>
        BasicFileInfo,
        
        /// <remarks/>
        TransmissionData,
        
        /// <remarks/>
        ProjectInformation,
        
        /// <remarks/>
        ElementStream,
        
        /// <remarks/>
        PermissionsData,
        
        /// <remarks/>
        SteelIncrementStream,
    }
}
