using System.Collections.Generic;
using System.Linq;
using Clarity.FileAccessor;

namespace Telsavia.PluginAPI
{
	// The names that the older plug-in interfaces (ITaskProcessor, ICloudProcessor,
	// IWindowsPlugIn) and the add-in use for the classes of this API.

	/// <summary>The older name of <see cref="TaskProxy"/>.</summary>
	public class Task : TaskProxy
	{
		public Task(object taskToProxy) : base(taskToProxy) { }

		public Task(object taskToProxy, ITaskLogger taskLogger, EnvironmentType envType) : base(taskToProxy, taskLogger, envType) { }

		/// <summary>The older form, used inside Revit (the add-in's local task processing).</summary>
		public Task(object taskToProxy, ITaskLogger taskLogger) : base(taskToProxy, taskLogger, EnvironmentType.Revit) { }
	}

	/// <summary>The older name of <see cref="PluginDescriptor"/>.</summary>
	public class PlugIn : PluginDescriptor
	{
		public PlugIn(string version) : base(version) { }

		public PlugIn(string version, string hostName) : base(version, hostName) { }
	}

	/// <summary>The older name of <see cref="TaskRunOptions"/>.</summary>
	public class PluginExtraData : TaskRunOptions
	{
		public PluginExtraData(IDictionary<string, IProjectFileAccessor> fileAccessor, TaskSecurityManifest mft)
			: base(fileAccessor?.ToDictionary(a => a.Key, a => (IFileAccessor)a.Value), mft) { }
	}

	/// <summary>What a Windows plug-in is handed before it runs (it reads nothing from it yet).</summary>
	public class ExecuteContext
	{
	}
}
