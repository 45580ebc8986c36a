/*
 * Handler receiving a session id string and event args, the same shape as SessionClosedHandler.
 */
namespace Clarity.DistributedTasks;

using System;

internal delegate void SessionEventHandler(string sessionId, EventArgs e);
