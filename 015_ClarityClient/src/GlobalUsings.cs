// 003's Revit Server model types stand for the model-service proxy's ModelIdentity, VersionNumber and GUIDValue.
global using ModelIdentity = Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Model.ModelIdentity;
global using VersionNumber = Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Model.VersionNumber;
global using GUIDValue = Autodesk.RevitServer.Enterprise.Common.ClientServer.DataContract.Model.GUIDValue;
// The central server's REST models (013) that the ClarityAPI client returns.
global using ManifestModel = CentralServerWebServices.Models.REST.ManifestModel;
global using LaunchableTaskTargetModel = CentralServerWebServices.Models.REST.LaunchableTaskTargetModel;
global using ClarityProject = CentralServerWebServices.Models.ClarityProject;
// 012's SOAP client factory (CoreController calls it by its short name).
global using ClientFactory = ClaritySOAP.ClientFactory;
