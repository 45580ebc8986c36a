using Clarity.PathMigration.Models;
using System;
using System.IO;
using System.Xml;

namespace Clarity.PathMigration.Helpers
{
    public class SQLHelper
    {
        public static string? FindConnectionString()
        {
            //in theory our connectionstring would probably be in the Central Administrator's web.config
            string? l_Root = lookupIISRoot();
            // lookupIISRoot throws rather than returning null, so this combine only runs with a
            // real IIS root.
            string l_SolutionRoot = Path.Combine(l_Root, @"CentralAdministrator", "web.config");

            if (!File.Exists(l_SolutionRoot))
            {
                throw new FileNotFoundException("The web.config file for Clarity is not found: " + l_SolutionRoot);
            }

            XmlDocument l_XmlDocument = new XmlDocument();
            l_XmlDocument.Load(l_SolutionRoot);
            // Only the entry named SelvaTiaConnectionString is read; any other connection strings
            // in the file are ignored.
            XmlNode l_ConnectionString = l_XmlDocument.SelectSingleNode(@"/configuration/connectionStrings/add[@name='SelvaTiaConnectionString']");
            if (l_ConnectionString == null)
            {
                throw new MissingFieldException("Unable to find SelvaTia Connection string entry in web config: " + l_SolutionRoot);
            }
            // If the add element lacks a connectionString attribute, the indexer yields null and
            // this line throws NullReferenceException.
            string? l_Value = l_ConnectionString.Attributes["connectionString"].Value;
            Logger.WriteLine($"Database Connection String found.");
            return l_Value;
        }

        private static string lookupIISRoot()
        {
            try
            {
                // Retrieve the PathWWWRoot value from the IIS node
                return Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\InetStp").GetValue("PathWWWRoot").ToString();
            }
            catch (Exception e)
            {
                Logger.WriteLine($"Unable to get the IIS Root Folder...{e.GetType().Name}: {e.Message}");
                throw;
            }
        }
    }
}
