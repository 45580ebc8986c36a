using System.Runtime.CompilerServices;

// The task server's start (TaskServer/) creates the core's task managers and plug-ins, which are internal.
[assembly: InternalsVisibleTo("Clarity.TaskServerWinService")]
// The central server stand-in (stubs/CentralServer) hosts the core's own task-service and sign-in contracts.
[assembly: InternalsVisibleTo("CentralServer")]
