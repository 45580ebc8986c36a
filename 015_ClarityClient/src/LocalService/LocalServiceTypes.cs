// Data and fault contracts of the Revit Server local service (LocalService), in the generated style.
namespace ClarityClient.LocalService
{
    /// <summary>
    /// Name and Namespace, not the class name, are what DataContractSerializer matches on the wire,
    /// so the class can be renamed freely but changing either string stops the reply from being
    /// read.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "ServerVersion", Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.Local")]
    internal class ServerVersion
    {
        [System.Runtime.Serialization.DataMemberAttribute]
        public string ProductVersion { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public string BuildVersion { get; set; }
    }

    [System.Runtime.Serialization.DataContractAttribute(Name = "LocalFault", Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.Local")]
    internal class LocalFault
    {
        [System.Runtime.Serialization.DataMemberAttribute]
        public string Message { get; set; }
    }

    /// <summary>
    /// Unlike the two contracts above, this fault sits in the DataContract.System namespace, so
    /// moving it to DataContract.Local would stop it matching a fault sent under System.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "MissingRoleEnvironmentVariableFault", Namespace = "http://Autodesk.RevitServer.Enterprise.DataContract.System")]
    internal class MissingRoleEnvironmentVariableFault
    {
        [System.Runtime.Serialization.DataMemberAttribute]
        public string VariableName { get; set; }
    }
}
