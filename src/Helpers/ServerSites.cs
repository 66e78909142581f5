using System;

namespace RalriVio.Helpers
{
    /// <summary>
    /// The base addresses that DataService, RestService and SignalRHelper send to. The constants
    /// in ConfigValues are the defaults; the environment variable RALRIVIO_SERVER (for example
    /// "http://127.0.0.1:5080/") points them all at the server stand-in on this machine: the
    /// coach API at RALRIVIO_SERVER + "coach/", the parent API at + "parent/", the chat hub at
    /// + "chat/".
    /// </summary>
    public static class ServerSites
    {
        public const string ServerVariable = "RALRIVIO_SERVER";

        /// <summary>
        /// The server named by RALRIVIO_SERVER, ending with '/', or null when it is not set.
        /// </summary>
        public static string Server
        {
            get
            {
                var server = Environment.GetEnvironmentVariable(ServerVariable);
                if (string.IsNullOrWhiteSpace(server))
                {
                    return null;
                }
                server = server.Trim();
                return server.EndsWith("/") ? server : server + "/";
            }
        }

        public static string CoachApiSite => Server == null ? ConfigValues.CoachApiSite : Server + "coach/";

        public static string ParentApiSite => Server == null ? ConfigValues.ParentApiSite : Server + "parent/";

        public static string SignalRServerUrl => Server == null ? ConfigValues.SignalRServerUrl : Server + "chat/";
    }
}
