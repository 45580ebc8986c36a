/*
 * Declares a single method that runs work and returns an untyped object result.
 */
using System.ServiceModel;
using Clarity.SysUtils;

namespace Clarity.SysUtils {
    internal interface IExecutable {
        object Execute();
    }
}
