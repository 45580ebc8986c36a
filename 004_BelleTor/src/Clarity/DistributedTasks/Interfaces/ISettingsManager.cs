namespace Clarity.DistributedTasks.Interfaces;

using System.Collections.Generic;
using Proxies;

/// <summary>
/// Access the clarity settings
/// </summary>
internal interface ISettingsManager
{
	/// <summary>
	/// Get Server settings from the current telsavia instance for the specified catergory
	/// </summary>
	/// <param name="category">The mnemonic for the category</param>
	/// <param name="logAsError">If the exception is thrown, should it be logged as a warning or an error</param>
	/// <returns>An dictionary of key/value pairs (effectively, the list of SETTING entries from the database</returns>
	IList<NameValuePair> GetServerSettings(string category, bool logAsError = true);

	/// <summary>
	/// Looks up an individual Server Setting, or returns empty string
	/// </summary>
	/// <param name="name">The name of the setting</param>
	/// <returns>The setting value</returns>
	string LookupServerSetting(string name);

	/// <summary>
	/// Looks up an individual boolean Server Setting
	/// </summary>
	/// <param name="name">The name of the setting</param>
	/// <param name="defaultValue">The default value to return</param>
	/// <returns>The setting value</returns>
	bool LookupServerSettingBool(string name, bool defaultValue);

	/// <summary>
	/// Gets a list of the Project Settings for the specified project and category
	/// </summary>
	/// <param name="projectId">The project to query</param>
	/// <param name="category">The category of setting, e.g. RevitWebAccess</param>
	/// <param name="names">relevent property names</param>
	/// <returns>A corresponding array of values based on the names array. Values may be empty strings</returns>
	string[] LookupProjectSettings(string projectId, string category, string[] names);

	/// <summary>
	/// Gets a list of all the Project Settings for the specified project and category
	/// </summary>
	/// <param name="projectId">The project to query</param>
	/// <returns>A corresponding Dictionary of values</returns>
	Dictionary<string,string> LookupClarityProjectSettings(string projectId);

	/// <summary>
	/// Expands the server url pattern from the server settings
	/// </summary>
	/// <param name="t">The task determines the file type and are therefore needed</param>
	/// <param name="pattern">The Clarity setting or pattern matching hash keywords e.g. @drawingname@</param>
	/// <returns>A valid server url</returns>
	string ParseServerUrl(DistributedTask t, string pattern);
}
