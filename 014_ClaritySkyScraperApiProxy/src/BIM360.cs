using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Clarity.Misc.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RestSharp;
using log4net;
using Clarity.ProjectMonitorBase;

namespace Clarity.SkyScraperApiProxy
{
	/// <summary>
	/// Builds results of BIM360 files/folders that are common
	/// between A360 and Revit cloud
	/// 
	/// We have one instance of this per project the search lands in...and will only treat deleted flags...
	/// as deleted in that project....there is a BIM direct bug where files are flagged as deleted in A360...
	/// instead of rvt in a Revit cloud project...one instance per project will force the search to mark...
	/// files as deleted in a project that are really not if there is an error in the search response for a 
	/// deleted flag
	/// </summary>
	internal class BIM360ProjectSearchCache
	{
		private SkyScraperApiProject a360Project;

		private List<string> hiddenUploadedFiles = new List<string>();

		private List<string> wrongFileType = new List<string>();
		private IDictionary<string, bool> deletedFiles = new Dictionary<string, bool>();

		public BIM360ProjectSearchCache(SkyScraperApiProject a360Project)
		{
			this.a360Project = a360Project;
		}

		public int HiddenCount
		{
			get { return hiddenUploadedFiles.Count; }
		}

		/// <summary>
		/// Duplicate names are ignored, so HiddenCount counts distinct names. Contains is a linear
		/// scan of the list.
		/// </summary>
		internal void AddHidden(string name)
		{
			if (!hiddenUploadedFiles.Contains(name))
			{
				hiddenUploadedFiles.Add(name);
			}
		}

		public int DeletedCount
		{
			get { return deletedFiles.Count; }
		}

		/// <summary>
		/// Only the first flag recorded for a name is kept. Later calls with the same name never
		/// change its file value.
		/// </summary>
		internal void AddDeleted(string name, bool file)
		{
			if (!deletedFiles.ContainsKey(name))
			{
				deletedFiles.Add(name, file);
			}
		}

		public int WrongFileTypeCount
		{
			get { return wrongFileType.Count; }
		}

		/// <summary>
		/// Duplicate names are ignored, so WrongFileTypeCount counts distinct names.
		/// </summary>
		internal void AddWrongFileType(string name)
		{
			if (!wrongFileType.Contains(name))
			{
				wrongFileType.Add(name);
			}
		}


		/// <summary>
		/// Each log call writes nothing when its collection is empty. The output always comes in
		/// the order hidden, deleted, then wrong type.
		/// </summary>
		internal void LogSearchDetails(string fileType)
		{
			logHidden();
			logDeleted();
			logFileType(fileType);
		}

		private void logHidden()
		{
			if (hiddenUploadedFiles.Count > 0)
			{
				_log.DebugExt(" => Several Revit uploaded documents were hidden : " + string.Join(",", hiddenUploadedFiles) + ".");
			}
		}

		private void logDeleted()
		{
			if (deletedFiles.Count > 0)
			{
				// Only the names are logged. The file flag stored with each name does not appear
				// in the output.
				_log.DebugExt(" => Several documents were returned as deleted from API : " + string.Join(",", deletedFiles.Keys) + ".");
			}
		}

		private void logFileType(string fileType)
		{
			if (wrongFileType.Count > 0)
			{
				_log.InfoExt(" => Several BIM360 documents were not the expected file type " + fileType + "  : " + string.Join(",", wrongFileType) + ".");
			}
		}

		static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
	}

	/// <summary>
	/// Data captured on searches of ALL projects "deleted files"
	/// That are not in a project because they were deleted by an 
	/// error in BIM360 api...
	/// 
	/// Keep a seperate load and always search for these deleted files
	/// in any project searched
	/// Will keep track of these across all projects and will remove
	/// the flag from any file in any project if it is flagged as deleted
	/// for a non-project
	/// </summary>
	internal class BIM360AllProjectsDeletedItemsCache
	{
		IList<string> deletedItems = new List<string>();

		/// <summary>
		/// Log items that are deleted in a non-project so that we remove the deleted flag from it
		/// in a project if that is the only search results it lands in
		/// </summary>
		/// <param name="projId"></param>
		/// <param name="itemId"></param>
		internal void AddDeleted(string projId, string itemId)
		{
			// A null or empty id on either side gives an empty key, and the call then records
			// nothing.
			string key = getKey(projId, itemId);

			if (string.IsNullOrEmpty(key))
			{
				return;
			}
			
			//only add new strings...
			if (!deletedItems.Contains(key))
			{
				deletedItems.Add(key);
			}
		}

		/// <summary>
		/// When either id is null or empty the answer is always false, whatever has been recorded.
		/// </summary>
		internal bool IsDeleted(string projId, string itemId)
		{
			string key = getKey(projId, itemId);

			if (string.IsNullOrEmpty(key))
			{
				return false;
			}

			if (deletedItems.Contains(key))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// we catalogue deleted files as projId + "___" + itemId
		/// </summary>
		/// <param name="projId"></param>
		/// <param name="itemId"></param>
		/// <returns></returns>
		private string getKey(string projId, string itemId)
		{
			// Both ids must be present. For example, "p1" and "i9" give "p1___i9", and any empty
			// part gives "".
			if (string.IsNullOrEmpty(projId))
			{
				return "";
			}

			if (string.IsNullOrEmpty(itemId))
			{
				return "";
			}

			return projId + "___" + itemId;

		}

		static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
	}

	/// <summary>
	/// A crude wrapper around BIM360 APIs to provide some central abstractions
	/// </summary>
	public partial class BIM360Publish
	{
		private readonly Func<string> _getAccessToken;
		private HTTPClientRequest _reqRespHelper;
		private BIM360Api _contentApi;

		public BIM360Publish(Func<string> getAccessToken, HTTPClientRequest reqRespHelper, BIM360Api contentApi)
		{
			_getAccessToken = getAccessToken;
			_reqRespHelper = reqRespHelper;
			_contentApi = contentApi;
		}

		/// <summary>
		/// Returns true when the model needs no publish or the command reports an accepted status,
		/// and false only when the command returns some other status. A failed request or a
		/// response that cannot be parsed throws ForgeApiException instead.
		/// </summary>
		public bool PublishModel(SkyScraperApiModel m)
		{
			_log.InfoExt("Publishing " + m.Name);
			try
			{
				// Publishing stops here before a token is requested, so an already published model
				// costs no POST and counts as a success.
				if (!ModelNeedsPublish(m))
				{
					_log.InfoExt("Model " + m.Name + " is already published. Skipping...");
					return true;
				}

				var command = "commands:autodesk.bim360:C4RModelPublish";

				// The token is fetched on every call instead of being cached here, so each publish
				// uses whatever the delegate returns at that moment.
				var token = _getAccessToken();

				_log.InfoExt("Publishing " + m.Name);
				IRestResponse response = null;
				var requestBody = CreateJSONHelper.CreateCommandJSON(command, m.Urn);
				// The response is passed by ref so it stays available when the POST fails. The
				// else branch reads its status code for the error message.
				if (_reqRespHelper.SendPostRequest("/data/v1/projects/" + m.ProjectId + "/commands",
					token, requestBody, "application/vnd.api+json", ref response))
				{
					var result = JsonConvert.DeserializeObject<JObject>(response.Content);

					if (result == null)
					{
						throw new ForgeApiException("Unable to parse response for project commands: ", response);
					}

					var data = (JObject)result["data"];

					if (data == null)
					{
						throw new ForgeApiException("Unable to parse 'data' returned from BIM360 item api");
					}

					//return the result, but validate the item created...
					var cmdResult = JSONUtils.LookupJSONValue(data, "attributes.status", true);

					//if we get a status and it is not the ones required, we have a problem...
					if (!String.IsNullOrEmpty(cmdResult) && cmdResult.ToLower() != "committed"
						&& cmdResult.ToLower() != "complete")
					{
						_log.ErrorExt("Command response for" + command + "  request returned error content.");
						return false;
					}
					return true;
				}
				else
				{
					var msg = HTTPClientRequest.FormatResponseShort("Publishing BIM360 item " + m.Name + " returned error: ", response);
					_log.WarnExt(msg);
					throw new ForgeApiException($"Error attempting to publish {m.Name}({m.Urn}). Status Code: {response.StatusCode}.");
				}
			}
			catch (ForgeApiException)
			{
				throw;
			}
			catch (Exception autoEx)
			{
				_log.ErrorExt("Uncaught error while publishing BIM360 item: " + m.Name, autoEx);
				throw new ForgeApiException("Unknown Error attempting to get publish command for " + m.Name + "(" + m.Urn + "). Details: " + autoEx.Message + ".", autoEx);
			}
		}

		static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
	}

	/// <summary>
	/// I don't like needing class properties to match model for serialization...
	/// </summary>
	public class BIM360CustomAttribute
	{
		public int id { get; set; }
		public string type { get; set; }
		public string name { get; set; }
		public string value { get; set; }
	}


	/// <summary>
	/// I don't like needing class properties to match model for serialization...
	/// </summary>
	public class BIM360ApprovalStatus
	{
		public string label { get; set; }
		public string value { get; set; }
	}

	public class BIM360MetadataError
	{
		public string urn { get; set; }
		public string code { get; set; }
		public string title { get; set; }
		public string detail { get; set; }
	}

	public class BIM360MetadataGetResponse
	{
		public List<BIM360DocumentMetadata> results { get; set; }
		public List<BIM360MetadataError> errors { get; set; }
	}
}
