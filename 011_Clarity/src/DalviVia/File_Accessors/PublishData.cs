/*
 * Parameters for publishing a project's models. The model constructor chains to the project one
 * with waitForCompletion false and then sets the model id and name. With the project constructor
 * alone, both stay empty.
 */
namespace DalviVia.File_Accessors
{
public class PublishData
	{
		public PublishData(string projectId, string modelId, string modelName, System.Action<string, bool> log) : this(projectId, false, log)
		{
			ModelId = modelId;
			ModelName = modelName;
		}

		private bool _waitForCompletion = false;

		public PublishData(string projectId, bool waitForCompletion, System.Action<string, bool> log)
		{
			ModelId = string.Empty;
			ModelName = string.Empty;
			Log = log;
			ProjectId = projectId;
			NoPublishNeeded = false;
			_waitForCompletion = waitForCompletion;
		}

		public string ModelName { get; private set; }

		public string ModelId { get; private set; }

		public string ProjectId { get; private set; }

		/// <summary>
		/// Starts false and, unlike the identifiers, can be changed after construction.
		/// </summary>
		public bool NoPublishNeeded { get; set; }

		public System.Action<string, bool> Log { get; set; }
	}
}
