using System;

namespace ClarityClient
{
    /// <summary>
    /// Server Connection 
    /// </summary>
    public enum ServerTypeEnum
    {
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown,
        /// <summary>
        /// Local
        /// </summary>
        Local,
        /// <summary>
        /// Central
        /// </summary>
        Central,
        /// <summary>
        /// Both Local and Central
        /// </summary>
        Both,
        /// <summary>
        /// Local without Revit Server
        /// </summary>
        NoRevitServer
    }

    /// <summary>
    /// Server connection info
    /// </summary>
    public enum ServerSoftwareEnum
    {
        /// <summary>
        /// Not Available
        /// </summary>
        NotApplicable,
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown,
        /// <summary>
        /// Vanilla Revit Server
        /// </summary>
        Vanilla,
        /// <summary>
        /// Clarity Revit Enterprtise Suite
        /// </summary>
        Clarity,
        /// <summary>
        /// Clarity Revit Server for MDE-Enterprise Software
        /// </summary>
        ClaritySecurity,
        /// <summary>
        /// Clarity Object Data Provider
        /// </summary>
        ClarityODP
    }

    /// <summary>
    /// Server Connection status
    /// </summary>
    public enum ServerStatusEnum
    {
        /// <summary>
        /// N/A
        /// </summary>
        NotApplicable,
        /// <summary>
        /// Unknown
        /// </summary>
        Unknown,
        /// <summary>
        /// Attempting to connect, status unknown.
        /// </summary>
        Connecting,
        /// <summary>
        /// All is good
        /// </summary>
        Good,
        /// <summary>
        /// Software not be all it can be
        /// </summary>
        Warning,
        /// <summary>
        /// Something is wrong with the software.
        /// </summary>
        Problem,
    };
}
