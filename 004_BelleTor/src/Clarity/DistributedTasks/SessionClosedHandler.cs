/*
 * Handler signature receiving a session id string and event args.
 */
namespace Clarity.DistributedTasks;

using System;

internal delegate void SessionClosedHandler(string sessionId, EventArgs e);
