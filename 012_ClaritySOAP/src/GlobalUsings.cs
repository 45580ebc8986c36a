// The payload types (WebTask, Plugin, WebProject, ProjectAssignment, WebMetric, ...) are the central
// server's own SOAP models (CentralServerWebServicesModels). Types named here in a proxy namespace
// (ClarityServiceHeader, CentralServerManifest, WebUser, WebTaskSchedule, ...) take precedence.
global using CentralServerWebServices.Models.SOAP;
