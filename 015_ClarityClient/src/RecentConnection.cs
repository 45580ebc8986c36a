/*
 * Keeps a shared list of server connections, most recent first, and stores it in a text file with
 * one '!'-separated line per connection. ReadRecentConnections rebuilds the static list from the
 * file and moves a server named in a user environment variable to the front. AddConnection changes
 * the list only in memory. SaveRecentConnections writes the list back and opens the file's access
 * to local users. Connections count as equal when their names match ignoring case, and the list
 * lookups depend on that.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace ClarityClient
{
    internal class RecentConnection
    {
        /// <summary>
        /// ReadRecentConnections replaces this list, and the other static methods read or change it
        /// in place.
        /// </summary>
        public static List<RecentConnection> _RecentConnections = new List<RecentConnection>();
        /// <summary>
        /// A fixed path under the machine-wide application data folder, so every user account on
        /// the machine shares the same file.
        /// </summary>
        private static string _ConnectionFile = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), 
            "VelbeDor Technologies", 
            "ClarityClient", 
            "RecentServers2013.txt");
        public String Name { get; set; }
        public ServerSoftwareEnum ServerType { get; set; }
        public Boolean UseSSL { get; set; }
        public Boolean UseSSO { get; set; }

        internal RecentConnection()
        {
            this.UseSSL = false;
            this.UseSSO = false;
        }

        public static string ConnectionFile
        {
            get { return _ConnectionFile; }
        }
        /// <summary>
        /// Returns null when the file is missing and leaves the current list as it is. On any read
        /// or parse error, it logs the error and returns a new empty list, while the static list
        /// may keep the entries read before the failure.
        /// </summary>
        public static List<RecentConnection> ReadRecentConnections()
        {
            try
            {
                if (!File.Exists(_ConnectionFile))
                {
                    return null;
                }

                var tLines = File.ReadAllLines(_ConnectionFile);
                _RecentConnections = new List<RecentConnection>();

                foreach (var tLine in tLines)
                {
                    if (tLine.Contains("!"))
                    {
                        var tParts = tLine.Split('!');
                        // Enum.Parse throws on an unknown type name, which stops the whole read
                        // through the catch block.
                        var tType = (ServerSoftwareEnum)Enum.Parse(typeof(ServerSoftwareEnum), tParts[1]);
                        var tConn = new RecentConnection()
                        {
                            Name = tParts[0],
                            ServerType = tType
                        };

                        // Lines with only a name and a type keep SSL and SSO false. Any text other
                        // than exactly SSL or SSO also gives false.
                        if (tParts.Length > 2)
                        {
                            tConn.UseSSL = (tParts[2] == "SSL");
                            
                        }
                        if (tParts.Length > 3)
                        {
                            tConn.UseSSO = (tParts[3] == "SSO");
                        }
                        _RecentConnections.Add(tConn);
                    }
                    else
                    {
                        // A line without '!' is treated as a bare server name of unknown type. A
                        // blank line also becomes an entry, with an empty name.
                        var tConn = new RecentConnection()
                        {
                            Name = tLine,
                            ServerType = ServerSoftwareEnum.Unknown
                        };
                        _RecentConnections.Add(tConn);
                    }
                }

                // A server named in this user environment variable is moved to the front, or
                // inserted there if it is not in the list. The match uses the case-insensitive
                // Equals, and an index of 0 means it is already first.
                var tnewName = Environment.GetEnvironmentVariable("REVIT2012SERVER", EnvironmentVariableTarget.User);
                if (!String.IsNullOrEmpty(tnewName))
                {
                    var tConn = new RecentConnection()
                    {
                        Name = tnewName,
                        ServerType = ServerSoftwareEnum.Unknown
                    };
                    if (_RecentConnections.Contains(tConn))
                    {
                        var tIdx = _RecentConnections.IndexOf(tConn);
                        if (tIdx > 0)
                        {
                            var tTemp = _RecentConnections[tIdx];
                            _RecentConnections.RemoveAt(tIdx);
                            _RecentConnections.Insert(0, tTemp);
                        }
                    }
                    else
                    {
                        _RecentConnections.Insert(0, tConn);
                    }
                }
                
                return RecentConnection._RecentConnections;
            }
            catch (Exception e)
            {
                ExternalApp.Log("Error Reading Recent Clarity Connections: " + e.GetType().Name + ": " + e.Message);
                return new List<RecentConnection>();
            }
        }

        /// <summary>
        /// Puts the connection first. An existing entry with the same name, ignoring case, is
        /// removed, and the new object is inserted at index 0, so the name's casing comes from this
        /// call. Nothing is written to disk.
        /// </summary>
        public static void AddConnection(String name, ServerSoftwareEnum server, 
            Boolean ssl, Boolean sso)
        {
            var tConn = new RecentConnection()
            {
                Name = name,
                ServerType = server,
                UseSSL = ssl,
                UseSSO = sso
            };
            var tIdx = _RecentConnections.IndexOf(tConn);
            if (tIdx >= 0)
            {
                _RecentConnections[tIdx].ServerType = server;
                _RecentConnections[tIdx].UseSSL = ssl;
                _RecentConnections[tIdx].UseSSO = sso;
                _RecentConnections.RemoveAt(tIdx);
                _RecentConnections.Insert(0, tConn);
            }
            else
            {
                _RecentConnections.Insert(0, tConn);
            }
        }

        /// <summary>
        /// Creates the folder if needed and writes each entry as
        /// name!type!SSL-or-NoSSL!SSO-or-NoSSO, for example srv!Unknown!NoSSL!NoSSO. Errors from
        /// the write itself are not caught here.
        /// </summary>
        public static void SaveRecentConnections()
        {
            if (_RecentConnections == null)
            {
                _RecentConnections = new List<RecentConnection>();
            }

            string dir = Path.GetDirectoryName(_ConnectionFile);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            var tLines = new List<String>();
            foreach (var tConn in _RecentConnections)
            {
                string tLine = tConn.Name + "!" + tConn.ServerType.ToString() + "!" + (tConn.UseSSL ? "SSL" : "NoSSL") + "!" + (tConn.UseSSO ? "SSO" : "NoSSO");
                tLines.Add(tLine);
            }
            File.WriteAllLines(_ConnectionFile, tLines.ToArray());
            setFileAccess(_ConnectionFile);
        }

        /// <summary>
        /// Names are compared after uppercasing, so 'srv' and 'SRV' are the same connection.
        /// Contains, IndexOf and AddConnection depend on this. A null Name throws.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is RecentConnection)
            {
                var objRecentConn = obj as RecentConnection;
                return this.Name.ToUpper() == objRecentConn.Name.ToUpper();
            }
            return false;
        }

        public override int GetHashCode()
        {
            return this.Name.GetHashCode();
        }

        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Adds a full-control allow rule for the well-known Local SID to the file. If the file is
        /// missing it returns without doing anything. Any failure while reading or setting the
        /// access list is logged and not thrown, so saving still completes.
        /// </summary>
        private static void setFileAccess(String filename)
        {
            if (!File.Exists(filename))
            {
                return;
            }
            try
            {
                FileInfo fileInfo = new FileInfo(filename);
                FileSystemAccessRule rule = new FileSystemAccessRule(new SecurityIdentifier(WellKnownSidType.LocalSid, null),
                        FileSystemRights.FullControl, AccessControlType.Allow);
                FileSecurity acl = fileInfo.GetAccessControl();
                acl.AddAccessRule(rule);
                fileInfo.SetAccessControl(acl);
            }
            catch (Exception e)
            {
                ExternalApp.Log("An error occurred setting open security on the connections file: " + filename + ", Exception: " + e.GetType().Name + ": " + e.Message);
            }
        }
    }
}
