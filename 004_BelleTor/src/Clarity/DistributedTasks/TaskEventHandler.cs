/*
 * Sender-and-args handler shape, declared as its own delegate type.
 */
namespace Clarity.DistributedTasks;

using System;

internal delegate void TaskEventHandler(object sender, EventArgs e);
