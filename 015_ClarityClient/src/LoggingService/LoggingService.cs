using CentralServerWebServices.Models.REST;

namespace ClarityClient.LoggingService
{
    public enum LogType
    {
        Error
    }

    /// <summary>A client issue as the Clarity server logs it (POST /REST/ServerLog takes a list of them).</summary>
    public class ServerLog : ServerLogModel
    {
        public new LogType ServerLogType
        {
            get { return (LogType)(int)base.ServerLogType; }
            set { base.ServerLogType = (CentralServerWebServices.Models.SOAP.LogType)(int)value; }
        }
    }
}
