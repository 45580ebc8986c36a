/*
 * Supplies a TaskOverrides with every flag left false; the private constructor means the
 * CustomOverrides factory is the only way to get one.
 */
using Clarity.PluginAPI.Task_Api.Implementation;

namespace Clarity.PluginAPI;

internal class CustomTaskOverrides : TaskOverrides
{
	public static CustomTaskOverrides CustomOverrides()
	{
		return new CustomTaskOverrides();
	}

	private CustomTaskOverrides()
	{
	}
}
