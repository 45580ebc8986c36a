// Client of the data-sheet service (IDataSheetService in
// DistributedTasks/DataSheetService/IDataSheetService.cs); its calls take plain parameters.
namespace Clarity.DistributedTasks.DataSheetService
{
	using System.Data;
	using System.ServiceModel;
	using System.ServiceModel.Channels;

	/// <summary>
	/// Hands each call to the WCF channel with its arguments unchanged and returns the channel's
	/// reply as is. Unlike the other clients here, it implements the service interface itself, so
	/// it needs no request or response wrapper classes.
	/// </summary>
	internal class DataSheetServiceClient : ClientBase<IDataSheetService>, IDataSheetService
	{
		public DataSheetServiceClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
		{
		}

		/// <summary>
		/// Every call of this client sends the service token first, then category, template and
		/// project id.
		/// </summary>
		public string[] GetDataSheetItems(string serviceToken, string category, string template, string projectId)
			=> Channel.GetDataSheetItems(serviceToken, category, template, projectId);

		public DataSet GetDataSheetTables(string serviceToken, string category, string template, string projectId)
			=> Channel.GetDataSheetTables(serviceToken, category, template, projectId);

		/// <summary>
		/// Takes the same four arguments as GetDataSheetItems plus uniqueId, which is sent last.
		/// </summary>
		public string GetDataSheetPrintable(string serviceToken, string category, string template, string projectId, string uniqueId)
			=> Channel.GetDataSheetPrintable(serviceToken, category, template, projectId, uniqueId);

		/// <summary>
		/// Takes no template, so its argument list is one shorter than the other calls.
		/// </summary>
		public string[] GetDataSheetTemplates(string serviceToken, string category, string projectId)
			=> Channel.GetDataSheetTemplates(serviceToken, category, projectId);
	}
}
