namespace Serialization;

/// <summary>
/// Converts using the supplied entropy provider and returns a work item result.
/// </summary>
internal interface IPayloadConverter
{
	du.WorkItemResult Convert(Security.Drbg.IEntropyProvider provider);
}
