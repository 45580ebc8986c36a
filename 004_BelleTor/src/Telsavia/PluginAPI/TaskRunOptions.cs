/*
 * Bundles the inputs for one task run: file accessors keyed by string, the security manifest, a
 * cancellation token and an optional progress callback. The two-argument constructor uses
 * CancellationToken.None, so such runs cannot be cancelled through the token. ProgressCallback
 * starts null and is the only property settable afterwards, so code that reports progress has to
 * check it for null.
 */
using System.Collections.Generic;
using System.Threading;
using Clarity.FileAccessor;

namespace Telsavia.PluginAPI
{
    public class TaskRunOptions
    {
        public interface ITaskProgressCallback
        {
            void OnProgress(int percentFinished, string progressMsg);
            void Reset();
        }

        public IDictionary<string, IFileAccessor> ProjectFileAccessor { get; private set; }
        public CancellationToken CancelToken { get; private set; }
        public TaskSecurityManifest SecurityManifest { get; private set; }
        public ITaskProgressCallback ProgressCallback { get; set; }

        public TaskRunOptions(IDictionary<string, IFileAccessor> fileAccessor, TaskSecurityManifest mft)
        {
            ProjectFileAccessor = fileAccessor;
            SecurityManifest = mft;
            ProgressCallback = null;
            CancelToken = CancellationToken.None;
        }

        public TaskRunOptions(IDictionary<string, IFileAccessor> fileAccessor, TaskSecurityManifest mft, CancellationToken token) : this(fileAccessor, mft)
        {
            CancelToken = token;
        }
    }
}
