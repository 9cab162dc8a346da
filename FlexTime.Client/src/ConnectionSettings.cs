/*
 * Holds the endpoint setup for reaching a server in one of three modes: none, one endpoint, or a
 * primary plus a redundant endpoint. Every field except ActiveConnection is private and is written
 * only by the static factories. The factories take one entry, chosen by selectedServer, from
 * parallel arrays of addresses, ports and names, and build a display name from it. Any parse or
 * index failure falls back to NoServerSetup instead of throwing.
 */
using System.Net;

namespace FlexTime.Client
{
    public class ConnectionSettings
    {
        private ConnectionType connectionType;

        private IPAddress primaryIP;
        private int primaryPort;

        private IPAddress redundantIP;
        private int redundantPort;

        private string serverName;
        /// <summary>
        /// Holds only the entry from serverNames, or an empty string. serverName holds
        /// "address:port", with the name in parentheses when there is one.
        /// </summary>
        private string serverNameOnly;

        private ActiveConnectionType activeConnection;

        public ConnectionType ConnectionType { get { return connectionType; } }
        public string ServerName { get { return serverName; } }
        public string ServerNameOnly { get { return serverNameOnly; } }

        public IPAddress PrimaryIP { get { return primaryIP; } }
        public int PrimaryPort { get { return primaryPort; } }

        public IPAddress RedundantIP { get { return redundantIP; } }
        public int RedundantPort { get { return redundantPort; } }

        /// <summary>
        /// This is the only settable member. Nothing in this class reads it.
        /// </summary>
        public ActiveConnectionType ActiveConnection { get { return activeConnection; } set { activeConnection = value; } }

        /// <summary>
        /// Initial connection settings. not connected to server
        /// </summary>
        /// <returns></returns>
        public static ConnectionSettings NoServerSetup()
        {
            // Only connectionType is set, so both addresses stay null, both ports 0 and both name
            // strings null.
            return new ConnectionSettings()
            {
                connectionType = FlexTime.Client.ConnectionType.NONE
            };
        }

        /// <summary>
        /// Setup for for single connection to server
        /// </summary>
        /// <param name="ip"></param>
        /// <param name="port"></param>
        /// <param name="serverNames"></param>
        /// <param name="selectedServer"></param>
        /// <returns></returns>
        public static ConnectionSettings SingleSetup(string[] ip, int[] port, string[] serverNames, int selectedServer)
        {
            // The catch covers several failures: a selectedServer out of range for ip or port, a
            // null array, and IPAddress.Parse rejecting the text. Each of them yields a
            // NoServerSetup result.
            try
            {
                ConnectionSettings cs = new ConnectionSettings();

                cs.connectionType = FlexTime.Client.ConnectionType.SINGLE;
                cs.primaryIP = IPAddress.Parse(ip[selectedServer]);
                cs.primaryPort = port[selectedServer];
                // For port 502 and the name "Main", the display name becomes "<ip>:502", then
                // "<ip>:502(Main)" in the next step.
                cs.serverName = ip[selectedServer] + ":" + port[selectedServer].ToString();

                // serverNames may be shorter than ip and port. A missing name just leaves the
                // address-only display name instead of failing.
                if (selectedServer >= 0 && selectedServer < serverNames.GetLength(0))
                {
                    cs.serverName = cs.serverName + "(" + serverNames[selectedServer] + ")";
                }
                // When no name exists at selectedServer, serverNameOnly becomes an empty string
                // rather than staying null.
                if ((serverNames.GetLength(0) > 0) && (selectedServer >= 0 && selectedServer < serverNames.GetLength(0)))
                {
                    cs.serverNameOnly = serverNames[selectedServer];
                }
                else
                {
                    cs.serverNameOnly = "";
                }

                return cs;
            }
            catch
            {
                return ConnectionSettings.NoServerSetup();
            }

        }

        /// <summary>
        /// Setup for redundant server
        /// </summary>
        /// <param name="ip1"></param>
        /// <param name="port1"></param>
        /// <param name="ip2"></param>
        /// <param name="port2"></param>
        /// <returns></returns>
        public static ConnectionSettings RedundantSetup(string[] ip1, int[] port1, string[] ip2, int[] port2, string[] serverNames, int selectedServer)
        {
            try
            {
                ConnectionSettings cs = new ConnectionSettings();

                cs.connectionType = FlexTime.Client.ConnectionType.REDUNDANT;
                // All four address and port arrays are indexed by the same selectedServer, so they
                // must be parallel.
                cs.primaryIP = IPAddress.Parse(ip1[selectedServer]);
                cs.primaryPort = port1[selectedServer];
                cs.redundantIP = IPAddress.Parse(ip2[selectedServer]);
                cs.redundantPort = port2[selectedServer];
                // Both endpoints go into the display name, joined by " / ", before any server name
                // is appended.
                cs.serverName = ip1[selectedServer] + ":" + port1[selectedServer].ToString() + " / " + ip2[selectedServer] + ":" + port2[selectedServer].ToString();

                if (selectedServer >= 0 && selectedServer < serverNames.GetLength(0))
                {
                    cs.serverName = cs.serverName + "(" + serverNames[selectedServer] + ")";
                }
                if ((serverNames.GetLength(0) > 0) && (selectedServer >= 0 && selectedServer < serverNames.GetLength(0)))
                {
                    cs.serverNameOnly = serverNames[selectedServer];
                }
                else
                {
                    cs.serverNameOnly = "";
                }

                return cs;
            }
            catch
            {
                return ConnectionSettings.NoServerSetup();
            }

        }

    }
}
