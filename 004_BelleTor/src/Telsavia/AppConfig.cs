/*
 * Keeps two XML configuration files in static state: a main file whose add elements under
 * configuration/appSettings become a key/value dictionary, and a user file that can be read,
 * changed and written back. SetFile and SetUserFile must be called first. The getters load their
 * file lazily on first use and then serve from the cached dictionaries. The update methods only
 * change memory until SaveFile or SaveUserFile writes the kept XmlDocument to disk. Besides single
 * values, lists of objects are stored as elements named after a key under appSettings, one
 * attribute per public property, and are read back by reflection; all state is static and shared
 * by every caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace Telsavia {
    /// <summary>
    /// Access values in XML Configuration Files. Should only be used for configuration files
    /// which have limited entries/no structure.
    /// Note: Does not handle sections. Only AppSettings Element is supported
    /// </summary>
    class AppConfig {
        /// <summary>
        /// Full path resolved by SetFile; while it is null, readData throws.
        /// </summary>
        private static string configFile;
        /// <summary>
        /// Stored exactly as passed to SetUserFile with no resolution against the assembly folder,
        /// so a relative name is resolved against the process working directory by File.Exists and
        /// XmlDocument.Load.
        /// </summary>
        private static string userConfigFile;
        /// <summary>
        /// Set by SetUserFile to whether the given file is on disk at that moment, so readUserData
        /// only loads a path that existed when it was set.
        /// </summary>
        private static bool userFileExists;
        /// <summary>
        /// Null means the main file has not been read yet: the getters call readData on null, while
        /// UpdateValue and SaveFile throw on null.
        /// </summary>
        private static Dictionary<string, string> values;
        /// <summary>
        /// Null means the user file has not been loaded. If UpdateUserValue creates the dictionary
        /// first, the getters see it as non-null and never call readUserData, so values in the file
        /// are not merged in.
        /// </summary>
        private static Dictionary<string, string> userValues;
        /// <summary>
        /// Loaded DOM of the main file, kept so SaveFile changes value attributes in place and
        /// writes the rest of the file back unchanged.
        /// </summary>
        private static XmlDocument xml;
        /// <summary>
        /// DOM of the user file. SaveUserFile and SetUserConfigObjects write into this document,
        /// and SaveUserFile reloads or rebuilds it when it is null.
        /// </summary>
        private static XmlDocument userXml;

        /// <summary>
        /// Returns a copy, so changes made by the caller do not reach the cache; the Dictionary
        /// constructor throws ArgumentNullException while no user values exist.
        /// </summary>
        public static IDictionary<string, string> GetUserValues() {
            return new Dictionary<string, string>(userValues);
        }

        public static string FileName {
            get { return configFile; }
        }

        /// <summary>
        /// Also true after UpdateUserValue created the dictionary without the file ever being read.
        /// </summary>
        public static bool HasUserValues {
            get { return userValues != null; }
        }

        /// <summary>
        /// Reflects only the user file path; the main file set by SetFile is not considered.
        /// </summary>
        public static bool FileInitialized {
            get { return !String.IsNullOrEmpty(userConfigFile); }
        }

        /// <summary>
        /// Sets the filename of the Configuration File which will be used for this class's functions.
        /// </summary>
        /// <param name="strFilename"></param>
        public static void SetFile(string strFilename) {
            string filePath = null;

            // A relative name is joined to the folder of the executing assembly with a backslash,
            // e.g. "app.config" becomes "<assembly folder>\app.config".
            if(Path.IsPathRooted(strFilename)) {
                filePath = strFilename;
            } else {
                filePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\" + strFilename;
            }

            // Existence is checked only here; a file removed later fails in XmlDocument.Load on
            // the next read.
            if(File.Exists(filePath) == false) {
                throw new FileNotFoundException("Configuration file " + filePath + " does not exist.");
            }

            // Clearing the cache and DOM makes the next getter read the new file instead of
            // serving values of the previous one.
            configFile = filePath;
            values = null;
            xml = null;
        }

        public static void SetUserFile(string strFilename, bool resetUserValues = false) {
            // The existence check happens once, so a user file created later is ignored by
            // readUserData and SaveUserFile until SetUserFile is called again.
            userFileExists = File.Exists(strFilename);

            userConfigFile = strFilename; 
            // Without a reset, values cached from an earlier user file stay, and SaveUserFile
            // writes them into the new path.
            if(resetUserValues) {
                userValues = null;
                userXml = null;
            }
        }

        private static void readData() {
            if(configFile == null) {
                throw new Exception("The Configuration File is not set. Please set it before calling this...");
            }

            // Every call builds a new DOM and a new dictionary, replacing whatever was cached
            // before.
            xml = new XmlDocument();
            xml.Load(configFile);
            // Only add elements directly under configuration/appSettings are read; other sections
            // and elements are ignored here.
            XmlNodeList nodelist = xml.SelectNodes("/configuration/appSettings/add");
            values = new Dictionary<string, string>();
            // Counts add elements, not lines of text: an error on the third add element reports 3.
            int lineNum = 0;
            foreach(XmlNode nd in nodelist) {
                lineNum++;
                XmlAttribute attribute = nd.Attributes["key"];
                XmlAttribute attribute2 = nd.Attributes["value"];
                if(attribute == null){
                    throw new XmlException($"readData: Key attribute not found in user configuration file (Line Number: {lineNum}).");
                }
                if(attribute2 == null){
                    throw new XmlException($"readData: Val attribute not found in user configuration file (Line Number: {lineNum})");
                }
                if(attribute.InnerText == null) {
                    throw new XmlException($"readData: Key InnerText attribute not found in user configuration file (Line Number: {lineNum}).");
                }
                if(attribute2.InnerText == null) {
                    throw new XmlException($"readData: Key InnerText attribute not found in user configuration file (Line Number: {lineNum}).");
                }
                // A key that appears twice keeps the value of its last occurrence.
                if(values.ContainsKey(attribute.InnerText)) {
                    values[attribute.InnerText] = attribute2.InnerText;
                } else {
                    values.Add(attribute.InnerText, attribute2.InnerText);
                }
            }
        }

        private static void readUserData() {
            if(userConfigFile == null) {
                throw new Exception("The Configuration File is not set. Please set it before calling this...");
            }
            // A fresh document replaces any earlier userXml.
            userXml = new XmlDocument();
            // An existing dictionary is kept and the file's values are written over it, so keys
            // set earlier by UpdateUserValue and absent from the file survive.
            if(userValues == null) {
                userValues = new Dictionary<string, string>();
            }
            // Uses the existence recorded by SetUserFile rather than checking the disk again.
            if(userFileExists) {
                userXml.Load(userConfigFile);
                XmlNodeList nodelist = userXml.SelectNodes("/configuration/appSettings/add");
                int lineNum = 0;
                foreach(XmlNode nd in nodelist) {
                    lineNum++;
                    XmlAttribute attribute = nd.Attributes["key"];
                    XmlAttribute attribute2 = nd.Attributes["value"];
                    if(attribute == null){
                        throw new XmlException($"readUserData: Key attribute not found in user configuration file (Line Number: {lineNum}).");
                    }
                    if(attribute2 == null){
                        throw new XmlException($"readUserData: Val attribute not found in user configuration file (Line Number: {lineNum})");
                    }
                    if(attribute.InnerText == null) {
                        throw new XmlException($"readUserData: Key InnerText attribute not found in user configuration file (Line Number: {lineNum}).");
                    }
                    if(attribute2.InnerText == null) {
                        throw new XmlException($"readUserData: Key InnerText attribute not found in user configuration file (Line Number: {lineNum}).");
                    }
                    // A key that appears twice keeps the value of its last occurrence.
                    if(userValues.ContainsKey(attribute.InnerText)){
                        userValues[attribute.InnerText] = attribute2.InnerText;
                    } else {
                        userValues[attribute.InnerText] = attribute2.InnerText;
                    }
                }
            } else {
                // With no file, an empty configuration/appSettings skeleton is built so
                // SaveUserFile and SetUserConfigObjects find an appSettings node.
                initializeUserXml();
            }
        }

        /// <summary>
        /// Gets the Value given its Key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetValue(string key) {
            // The first call loads the main file; later calls use the cache.
            if(values == null) {
                readData();
            }

            if(values.ContainsKey(key)) {
                return values[key];
            }

            // A missing key yields an empty string, which the typed getters below treat as absent.
            return String.Empty;
        }
        
        /// <summary>
        /// Gets the Value given its Key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetValue(string key, string defaultValue) {
            // Same lazy load as the one-argument overload, but a missing key returns defaultValue,
            // while a key present with an empty value still returns that empty value.
            if(values == null) {
                readData();
            }
            
            if(values.ContainsKey(key)) {
                return values[key];
            }
            return defaultValue;

         
        }

        /// <summary>
        /// Case-insensitive: "yes" and "True" give true; "1", "no" or a missing key give false.
        /// </summary>
        public static bool GetValueBool(string key) {
            string value = GetValue(key);
            value = value.ToUpper();
            return value == "TRUE" || value == "YES";
        }

        public static int GetValueInt(string key, int defaultValue) {
            // "42" gives 42, and a missing or empty value gives defaultValue; Convert.ToInt32
            // parses with the current culture and throws FormatException on text such as "abc",
            // unlike the double getter.
            string value = GetValue(key);
            if(string.IsNullOrEmpty(value))
                return defaultValue;
            return Convert.ToInt32(value);
        }

        public static double GetValueDouble(string key, double defaultValue) {
            string value = GetValue(key);
            if(string.IsNullOrEmpty(value))
                return defaultValue;
            double result = -1.0;
            // NumberStyles.Any with the invariant culture accepts signs, thousands separators and
            // exponents, so "1,234.5" gives 1234.5; unparseable text falls back to defaultValue.
            if(double.TryParse(value, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture.NumberFormat, out result) == true) {
                return result;
            }
            return defaultValue;
        }

        /// <summary>
        /// Gets the Value given its Key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static bool GetValueBool(string key, bool defaultValue) {
            // Only a missing or empty value yields defaultValue; any other text that is not TRUE
            // or YES gives false.
            string value = GetValue(key);
            if(string.IsNullOrEmpty(value))
                return defaultValue;
            value = value.ToUpper();
            return value == "TRUE" || value == "YES";
        }

        /// <summary>
        /// Gets the User Value given its Key.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public static string GetUserValue(string key, string defaultValue) {
            // The first user getter loads the user file, unless UpdateUserValue already created
            // the dictionary.
            if(userValues == null) {
                readUserData();
            }

            if(userValues.ContainsKey(key)) {
                return userValues[key];
            }
            return defaultValue;
        }

        /// <summary>
        /// Does nothing until user values exist. The matching add element is also removed from the
        /// DOM, because SaveUserFile only writes keys present in userValues and would otherwise
        /// leave the old element in the file.
        /// </summary>
        public static void RemoveUserValue(string key) {
            if(userValues == null) {
                return;
            }

            if(userValues.ContainsKey(key)) {
                userValues.Remove(key);
            }

            if(userXml != null) {
                XmlNode node = userXml.SelectSingleNode("/configuration/appSettings/add[@key='" + key + "']");
                if(node != null) {
                    node.ParentNode.RemoveChild(node);
                }
            }
        }

        public static double GetUserValueDouble(string key, double defaultValue) {
            if(userValues == null) {
                readUserData();
            }

            if(userValues.ContainsKey(key)) {
                double result = -1.0;
                // Parses with the invariant culture, matching UpdateUserValue(string, double);
                // unparseable text gives defaultValue.
                if(double.TryParse(userValues[key], NumberStyles.Any, CultureInfo.InvariantCulture.NumberFormat, out result))
                    return result;
            }
            return defaultValue;
        }

        public static int GetUserValueInt(string key, int defaultValue) {
            if(userValues == null) {
                readUserData();
            }

            if(userValues.ContainsKey(key)) {
                int result = -1;
                // NumberStyles.Any lets "1,000" parse as 1000 and "12.0" as 12, while "12.5" fails
                // and defaultValue is returned.
                if(int.TryParse(userValues[key], NumberStyles.Any, CultureInfo.InvariantCulture.NumberFormat, out result))
                    return result;
            }
            return defaultValue;
        }

        public static DateTime GetUserValueTime(string key, DateTime defaultValue) {
            if(userValues == null) {
                readUserData();
            }

            if(userValues.ContainsKey(key)) {
                DateTime result = DateTime.MinValue;
                // Invariant culture; text with no zone information is taken as local time, and a
                // time-only text such as one written by UpdateUserValue(string, DateTime) parses
                // onto the current date.
                if(DateTime.TryParse(userValues[key], CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.AssumeLocal, out result)) {
                    return result;
                }
            }
            return defaultValue;
        }

        public static bool GetUserValueBool(string key, bool defaultValue) {
            if(userValues == null) {
                readUserData();
            }

            if(userValues.ContainsKey(key)) {
                bool result = false;
                // bool.TryParse accepts "true" and "false" in any case; other text such as "yes"
                // is treated like a missing key and defaultValue is returned.
                if(bool.TryParse(userValues[key], out result) == true) {
                    return result;
                } else {
                    if(userValues[key].ToUpper() == "TRUE")
                        return true;
                    if(userValues[key].ToUpper() == "FALSE")
                        return false;
                }
            }
            return defaultValue;
        }

        /// <summary>
        /// The stored value, or defaultValue when the key is missing, is split on commas with no
        /// trimming, so "a, b" gives "a" and " b"; a null source gives null.
        /// </summary>
        public static string[] GetUserList(string key, string defaultValue) {
            if(userValues == null) {
                readUserData();
            }
            try {
                string data = defaultValue;
                if(userValues.ContainsKey(key)) {
                    data = userValues[key];
                }
                if(data == null)
                    return null;
                return data.Split(',');
            } catch {
                return null;
            }
        }

        public static void UpdateValue(string key, string value) {
            // The main file must already have been read by a getter; the change stays in memory
            // until SaveFile.
            if(values == null) {
                throw new Exception("Please initialize first!");
            }

            if(values.ContainsKey(key)) {
                values[key] = value;
            } else {
                values.Add(key, value);
            }
        }

        public static void UpdateUserValue(string key, string value) {
            // Creating the dictionary here stops later getters from reading the user file.
            if(userValues == null) {
                userValues = new Dictionary<string, string>();
            }

            if(userValues.ContainsKey(key)) {
                userValues[key] = value;
            } else {
                userValues.Add(key, value);
            }
        }

        public static void UpdateUserValue(string key, double value) {
            // Written with the invariant culture so GetUserValueDouble, which also parses
            // invariant, reads it back; 0.5 is stored as "0.5" under any current culture.
            string sValue = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            UpdateUserValue(key, sValue);
        }


        public static void UpdateUserValue(string key, bool value) {
            // Stored as "True" or "False", which bool.TryParse in GetUserValueBool reads back.
            string sValue = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            UpdateUserValue(key, sValue);
        }

        public static void UpdateUserValue(string key, DateTime dt) {
            // Only the time of day is stored, formatted by the current culture; the date part of
            // dt is not kept.
            string sValue = dt.ToLongTimeString();
            UpdateUserValue(key, sValue);
        }


        /// <summary>
        /// Saves the loaded/updated values to the original XML file
        /// </summary>
        public static void SaveFile() {
            // Requires the main file to have been loaded by a getter, which also fills xml.
            if(values == null) {
                throw new Exception("Please initialize first!");
            }

            // Only keys that already have an add element in the DOM are written; keys added by
            // UpdateValue with no element stay in memory only.
            foreach(KeyValuePair<string, string> kvp in values) {
                XmlNode node = xml.SelectSingleNode("/configuration/appSettings/add[@key='" + kvp.Key + "']");
                if(node != null) {
                    node.Attributes["value"].InnerText = kvp.Value;
                }
            }
            // The whole DOM is saved, so other sections and comments in the file are kept.
            xml.Save(configFile);
        }

        /// <summary>
        /// Saves the loaded/updated values to the original XML file
        /// </summary>
        public static void SaveUserFile() {
            if(userValues == null) {
                throw new Exception("Please initialize first! UserValues is null!");
            }
            if(userConfigFile == null) {
                throw new Exception("Please initialize first - User Config file path not set!");
            }
            XmlElement appSettings = null;
            // With no document loaded, the existing user file is loaded, or a fresh
            // configuration/appSettings skeleton is created to write into.
            if(userXml == null) {
                userXml = new XmlDocument();
                // Relies on the existence recorded by SetUserFile.
                if(userFileExists)
                    userXml.Load(userConfigFile);
                else
                    initializeUserXml();
            }
            // Looked up after loading so the file's own appSettings element, or the skeleton from
            // initializeUserXml, receives new entries.
            appSettings = userXml.SelectSingleNode("/configuration/appSettings") as XmlElement;

            // Each cached key gets an add element, appended to appSettings if missing; elements
            // whose keys were removed only from the dictionary stay in the file.
            foreach(KeyValuePair<string, string> kvp in userValues) {
                XmlElement ele = getOrCreateSetting(userXml, appSettings, kvp.Key);
                ele.Attributes["value"].Value = kvp.Value;
            }
            // The folder is created first because XmlDocument.Save does not create missing
            // directories.
            string folder = Path.GetDirectoryName(userConfigFile);
            if(!Directory.Exists(folder)) {
                Directory.CreateDirectory(folder);
            }
            userXml.Save(userConfigFile);
        }

        /// <summary>
        /// Finds the add element whose key attribute equals key, or appends a new one with that key
        /// and an empty value attribute for the caller to fill; new nodes are created from userXml,
        /// so doc must be userXml, as SaveUserFile passes.
        /// </summary>
        private static XmlElement getOrCreateSetting(XmlDocument doc, XmlElement appSettings, string key) {
            XmlElement xmlElement = doc.SelectSingleNode("/configuration/appSettings/add[@key=\"" + key + "\"]") as XmlElement;
            if(xmlElement == null) {
                xmlElement = userXml.CreateElement("add");
                appSettings.AppendChild(xmlElement);
                XmlAttribute keyAttr = userXml.CreateAttribute("key");
                keyAttr.InnerText = key;
                xmlElement.Attributes.Append(keyAttr);
                XmlAttribute valAttr = userXml.CreateAttribute("value");
                xmlElement.Attributes.Append(valAttr);
                return xmlElement;

            } else {
                return xmlElement;
            }
        }

        /// <summary>
        /// Writes each object as an element named keyname under appSettings, with one attribute per
        /// public property. Only the DOM changes, so SaveUserFile must follow to reach the disk,
        /// and it keeps this DOM because userXml is no longer null.
        /// </summary>
        public static void SetUserConfigObjects<T>(string keyname, IEnumerable<T> objects) {
            if(userConfigFile == null) {
                throw new Exception("Please initialize first - User Config file path not set!");
            }
            if(userXml == null) {
                // Loads the file, or builds the empty skeleton when the file did not exist.
                readUserData();
            }
            XmlNode node = userXml.SelectSingleNode("/configuration/appSettings");
            if(node == null) {
                throw new XmlException("Missing the /configuration/appSettings node!");
            }

            // Existing elements with this name are removed first, so writing a list replaces it
            // instead of appending to it.
            XmlNodeList existingNodes = userXml.SelectNodes("/configuration/appSettings/" + keyname);
            if(existingNodes != null && existingNodes.Count > 0) {
                foreach(XmlNode exNode in existingNodes) {
                    exNode.ParentNode.RemoveChild(exNode);
                }
            }

            // Public properties are read by reflection; public fields are not written.
            PropertyInfo[] propinfo = typeof(T).GetProperties();

            foreach(T item in objects) {
                XmlElement nd = userXml.CreateElement(keyname);
                node.AppendChild(nd);
                foreach(var prop in propinfo) {
                    XmlAttribute attr = userXml.CreateAttribute(prop.Name);
                    object val = prop.GetValue(item, null);
                    // Array or generic-typed values that are enumerable are joined with "!!!": a
                    // List<string> of "a" and "b" becomes "a!!!b", which GetUserConfigObjects
                    // splits again for List<string> properties. A generic type that is not
                    // enumerable, such as a nullable number, is written with ToString.
                    if(prop.PropertyType.IsArray || prop.PropertyType.GetGenericArguments().Length > 0) {
                        if(val is System.Collections.IEnumerable) {
                            System.Collections.IEnumerable list = val as System.Collections.IEnumerable;
                            List<string> strs = new List<string>();
                            foreach(var item2 in list) {
                                strs.Add(item2.ToString());
                            }
                            val = string.Join("!!!", strs);
                        }
                    }
                    attr.Value = val == null ? null : val.ToString();

                    nd.Attributes.Append(attr);
                }
            }
        }

        /// <summary>
        /// Reads every element named keyName under the user file's appSettings into a new T,
        /// matching attribute names case-insensitively to the public fields and properties of T.
        /// </summary>
        public static List<T> GetUserConfigObjects<T>(string keyName, bool throwOnMissing) {
            if(userConfigFile == null) {
                throw new Exception("Please initialize first - User Config file path not set!");
            }
            if(userXml == null) {
                // Loads the file, or builds the empty skeleton when the file did not exist.
                readUserData();
            }
            var fields1 = typeof(T).GetFields();
            var props1 = typeof(T).GetProperties();

            string searchKeyName = "/configuration/appSettings/" + keyName;

            XmlNodeList nodeList = userXml.SelectNodes(searchKeyName);
            // SelectNodes returns an empty list when nothing matches, and the method then returns
            // an empty list.
            if(nodeList == null) {
                if(throwOnMissing)
                    throw new Exception("Configuration Information for " + keyName + " not found!");
                else
                    return null;
            }


            List<T> outList = new List<T>();
            //Convert each row into an object and insert into list.
            for(int i = 0; i < nodeList.Count; i++) {
                // T needs a public parameterless constructor for Activator.CreateInstance.
                object newObj = Activator.CreateInstance(typeof(T));
                T newT = (T)newObj;

                outList.Add(newT);

                foreach(XmlAttribute attribute in nodeList[i].Attributes) {
                    // Matching fields receive the raw attribute text.
                    foreach(var item2 in fields1) {
                        if(item2.Name.ToUpper() == attribute.Name.ToUpper()) {
                            item2.SetValue(newObj, attribute.InnerText);
                        }
                    }

                    foreach(var item2 in props1) {
                        if(item2.Name.ToUpper() == attribute.Name.ToUpper()) {
                            // Only the property types checked below are set; attributes for
                            // properties of other types are skipped.
                            if(item2.PropertyType == typeof(string)) {
                                item2.SetValue(newObj, attribute.InnerText, null);
                            }
                            if(item2.PropertyType == typeof(int)) {
                                int tmp = -1;
                                // A parse failure leaves the property at its constructor value;
                                // numbers here are parsed with the current culture, unlike the
                                // invariant parsing of the single-value getters.
                                if(int.TryParse(attribute.InnerText, out tmp)) {
                                    item2.SetValue(newObj, tmp, null);
                                }
                            }
                            if(item2.PropertyType == typeof(double)) {
                                double tmp = -1.0;
                                if(double.TryParse(attribute.InnerText, out tmp)) {
                                    item2.SetValue(newObj, tmp, null);
                                }
                            }
                            if(item2.PropertyType == typeof(float)) {
                                float tmp = -1f;
                                if(float.TryParse(attribute.InnerText, out tmp)) {
                                    item2.SetValue(newObj, tmp, null);
                                }
                            }
                            if(item2.PropertyType == typeof(bool)) {
                                string tmp = attribute.InnerText.ToUpper();
                                // bool.TrueString upper-cased is also "TRUE", so only that text in
                                // any case gives true, and any other text sets the property to
                                // false rather than leaving it unchanged.
                                bool tb = (tmp == "TRUE" || tmp == bool.TrueString.ToUpper());
                                item2.SetValue(newObj, tb, null);
                            }
                            // Reverses the "!!!" join of SetUserConfigObjects and drops empty
                            // pieces, so "a!!!!!!b" gives "a" and "b"; an empty attribute leaves
                            // the property unchanged.
                            if(item2.PropertyType == typeof(List<string>)) {
                                string tmp = attribute.InnerText;
                                if(!string.IsNullOrEmpty(tmp)) {
                                    var strs = tmp.Split(new string[] { "!!!" }, StringSplitOptions.RemoveEmptyEntries);
                                    item2.SetValue(newObj, strs.ToList(), null);
                                }
                            }
                        }
                    }
                }
            }
            return outList;
        }



        /// <summary>
        /// Convert Config File format into Generic List of Object.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="keyName"></param>
        /// <returns></returns>
        public static List<T> GetConfigObjects<T>(string keyName, string appSettingsName = "appSettings") {
            // Same conversion as GetUserConfigObjects but over the main file and the section named
            // appSettingsName; it also sets enum properties and does not handle List<string>.
            if(xml == null) {
                readData();
            }

            var fields1 = typeof(T).GetFields();
            var props1 = typeof(T).GetProperties();

            // The section path ends in a slash so keyName can be appended: section "servers" and
            // key "server" give "/configuration/servers/server".
            string searchKeyName = string.Format("/configuration/{0}/", appSettingsName);


            XmlNode rootNode = xml.SelectSingleNode("configuration");
            if(rootNode == null) {
                throw new Exception("Configuration Information for " + keyName + " not found!");
            }
            // If the root has no child with the requested section name, the search falls back to
            // appSettings.
            if(rootNode.SelectSingleNode(appSettingsName) == null) {
                searchKeyName = string.Format("/configuration/{0}/", "appSettings");
            }

            XmlNodeList nodeList = xml.SelectNodes(searchKeyName + keyName);
            // SelectNodes gives an empty list rather than null when nothing matches, so an absent
            // keyName yields an empty list.
            if(nodeList == null) {
                throw new Exception("Configuration Information for " + keyName + " not found!");
            }

            List<T> outList = new List<T>();
            //Convert each row into an object and insert into list.
            for(int i = 0; i < nodeList.Count; i++) {
                object newObj = Activator.CreateInstance(typeof(T));
                T newT = (T)newObj;

                outList.Add(newT);

                foreach(XmlAttribute attribute in nodeList[i].Attributes) {
                    foreach(var item2 in fields1) {
                        if(item2.Name.ToUpper() == attribute.Name.ToUpper()) {
                            item2.SetValue(newObj, attribute.InnerText);
                        }
                    }

                    foreach(var item2 in props1) {
                        if(item2.Name.ToUpper() == attribute.Name.ToUpper()) {
                            if(item2.PropertyType == typeof(string)) {
                                item2.SetValue(newObj, attribute.InnerText, null);
                            }
                            if(item2.PropertyType == typeof(int)) {
                                int tmp = -1;
                                if(int.TryParse(attribute.InnerText, out tmp)) {
                                    item2.SetValue(newObj, tmp, null);
                                }
                            }
                            if(item2.PropertyType == typeof(double)) {
                                double tmp = -1.0;
                                if(double.TryParse(attribute.InnerText, out tmp)) {
                                    item2.SetValue(newObj, tmp, null);
                                }
                            }
                            if(item2.PropertyType == typeof(float)) {
                                float tmp = -1f;
                                if(float.TryParse(attribute.InnerText, out tmp)) {
                                    item2.SetValue(newObj, tmp, null);
                                }
                            }
                            if(item2.PropertyType == typeof(bool)) {
                                string tmp = attribute.InnerText.ToUpper();
                                bool tb = (tmp == "TRUE" || tmp == bool.TrueString.ToUpper());
                                item2.SetValue(newObj, tb, null);
                            }
                            // Enum names are matched case-insensitively; text that is neither a
                            // member name nor a number makes Enum.Parse throw ArgumentException.
                            if(item2.PropertyType.IsEnum) {
                                string tmp = attribute.InnerText;
                                var evalue = Enum.Parse(item2.PropertyType, tmp, true);
                                item2.SetValue(newObj, evalue, null);
                            }
                        }
                    }
                }
            }
            return outList;
        }

        /// <summary>
        /// Appends a configuration root with an empty appSettings child; both callers use it on a
        /// freshly created document that has no root yet, since XmlDocument allows only one root
        /// element.
        /// </summary>
        private static void initializeUserXml() {
            if(userXml == null) {
                userXml = new XmlDocument();
            }
            var xConfig = userXml.CreateElement("configuration");
            userXml.AppendChild(xConfig);
            var xAppSettings = userXml.CreateElement("appSettings");
            xConfig.AppendChild(xAppSettings);

        }
    }
}
