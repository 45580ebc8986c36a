/*
 * Callback that receives an allocation's stack trace as one string.
 */
namespace Callbacks;

internal delegate void AllocationHandler(string allocationStackTrace);
