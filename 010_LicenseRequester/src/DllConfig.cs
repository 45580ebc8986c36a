/*
 * Reads appSettings from an XML configuration file next to the executing assembly and serves the
 * values through static state. setFile must be called first. The first getValue or
 * GetConfigObjects call then loads the file and fills both the parsed document and a key/value
 * collection, which later calls reuse without reading the file again.
 */
using System.IO;
using System.Xml;
using System.Collections.Specialized;
using System.Reflection;
using System.Collections.Generic;
using System;

namespace LicenseRequester
{
	public class DllConfig
	{
		private static string configFile;
		private static NameValueCollection values;
		private static XmlDocument xml;

		public static void setFile(string strFilename)
		{
			// The name is resolved against the assembly's folder, and a missing file throws here
			// rather than at the first read.
			string fullPath = Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location.ToString()), strFilename);
			if(!File.Exists(fullPath))
			{
				throw new System.Exception("Configuration file " + fullPath + " does not exist.");
			}

			configFile = fullPath;
		}

		private static void readData()
		{
			if (configFile == null)
			{
				throw new System.Exception("The Configuration File is not set. Please set it before calling this...");
			}
			xml = new XmlDocument();
			xml.Load(configFile);
			XmlNodeList nodes = xml.SelectNodes("/configuration/appSettings/add");
			values = new NameValueCollection(nodes.Count);
			foreach (XmlNode node in nodes)
			{
				XmlAttribute key = node.Attributes["key"];
				XmlAttribute value = node.Attributes["value"];
				// NameValueCollection.Add appends on a repeated key, so Get returns all values for
				// that key joined by commas.
				values.Add(key.InnerText, value.InnerText);
			}
		}

		public static string getValue(string key)
		{
			if (values == null)
			{
				readData();
			}
			return values.Get(key);
		}

		public static IList<T> GetConfigObjects<T>(string keyName, bool throwIfNotExist)
		{
			if (xml == null)
			{
				readData();
			}

			PropertyInfo[] fields = typeof(T).GetProperties();

			XmlNodeList nodes = xml.SelectNodes("/configuration/appSettings/" + keyName);

			if (nodes == null)
			{
				if (throwIfNotExist)
					throw new Exception("Configuration Information for " + keyName + " not found!");
				return new List<T>();
			}

			List<T> retArray = new List<T>();

			// Each matching element becomes one new T. Its attributes are matched to public
			// property names ignoring case, so an attribute named version sets Version. Values are
			// assigned as strings.
			for (int j = 0; j < nodes.Count; j++)
			{
				object item = Activator.CreateInstance(typeof(T));
				retArray.Add((T)item);
				foreach (XmlAttribute field in nodes[j].Attributes)
				{
					foreach (PropertyInfo info in fields)
					{
						if (info.Name.ToUpper() == field.Name.ToUpper())
						{
							info.SetValue(item, field.InnerText);
						}
					}
				}
			}

			return retArray;
		}
	}
}
