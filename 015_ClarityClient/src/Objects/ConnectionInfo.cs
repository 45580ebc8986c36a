using ClarityAPI;

namespace ClarityClient.Objects
{
    /// <summary>The Clarity server that REST calls go to: its host, whether it takes https, and the REST sign-in (null when not signed in).</summary>
    internal class ConnectionInfo
    {
        public string Host { get; set; }
        public bool UseSSL { get; set; }
        public ClarityAuthProvider Auth { get; set; }
    }
}
