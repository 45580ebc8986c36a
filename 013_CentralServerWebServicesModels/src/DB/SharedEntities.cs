// The database entities that the security data access (016) already maps serve the models too:
// one class per table. LogType is the SOAP models' enum.
global using Project = CentralServerSecurity.DataAccess.Project;
global using RevitUser = CentralServerSecurity.DataAccess.RevitUser;
global using LogType = CentralServerWebServices.Models.SOAP.LogType;
