/*
 * Carries the new value for a key-value store entry.
 */
namespace CentralServerWebServices.Models.REST
{
	public class UpdateKeyValueStoreModel
	{
		public string Value { get; set; }
	}
}
