// Namespaces that files of this part import; nothing of them is used here.
namespace Clarity.Misc.Extensions { }
namespace Clarity.ProjectMonitorBase { }
