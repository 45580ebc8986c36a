/*
 * Reports a batch of setting updates as success and failure counts plus the items in each group.
 * Both lists start empty, and the counts are separate fields, not computed from the lists.
 */
using System.Collections.Generic;

namespace CentralServerWebServices.Models.REST
{
	public class TaskServerSettingResponse
	{
		public int Success { get; set; }
		public int Failure { get; set; }
		public List<UpdateTaskSettingModel> SuccessItems { get; set; }
		public List<UpdateTaskSettingModel> FailureItems { get; set; }

		public TaskServerSettingResponse()
		{
			SuccessItems = new List<UpdateTaskSettingModel>();
			FailureItems = new List<UpdateTaskSettingModel>();
		}
	}
}
