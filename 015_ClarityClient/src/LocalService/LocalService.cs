using System;
using System.CodeDom.Compiler;
using System.ServiceModel;

namespace ClarityClient.LocalService;


[GeneratedCode("System.ServiceModel", "4.0.0.0")]
[ServiceContract(Namespace="http://Autodesk.RevitServer.Enterprise.Services.Protected.Local", ConfigurationName="LocalService.LocalService")]
internal interface LocalService
{

    [OperationContract(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Local/LocalService/IsServiceAlive"
        , ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Local/LocalService/IsServiceAliveResponse")]
    bool IsServiceAlive();

    [OperationContract(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Local/LocalService/GetLocalServerVersion"
        , ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Local/LocalService/GetLocalServerVersionResponse")]
    [FaultContract(typeof(LocalFault), Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Local/LocalService/GetLocalServerVersionLocalFaultFault"
        , Name="LocalFault", Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.Local")]
    ServerVersion GetLocalServerVersion();

    [OperationContract(Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Local/LocalService/IsAcceleratorNode"
        , ReplyAction="http://Autodesk.RevitServer.Enterprise.Services.Protected.Local/LocalService/IsAcceleratorNodeResponse")]
    [FaultContract(typeof(MissingRoleEnvironmentVariableFault), Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Local/LocalService/IsAcceleratorNodeMissingRoleEnvironmentVariableFaultFault"
        , Name="MissingRoleEnvironmentVariableFault", Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.System")]
    [FaultContract(typeof(LocalFault), Action="http://Autodesk.RevitServer.Enterprise.Services.Protected.Local/LocalService/IsAcceleratorNodeLocalFaultFault"
        , Name="LocalFault", Namespace="http://Autodesk.RevitServer.Enterprise.DataContract.Local")]
    bool IsAcceleratorNode();
}
