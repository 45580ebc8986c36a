using log4net;
using System;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Clarity.DistributedTasks.TaskService;

namespace Clarity.DistributedTasks
{
	/// <summary>
	/// Base of the managers that call the central server's SOAP services. It holds the service
	/// token the calls send, and runs each call through a delegate so that a failed call can be
	/// retried.
	/// </summary>
	internal abstract class ManagerBase
	{
		private static readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>Shared by the REST calls of the derived managers.</summary>
		protected static readonly HttpClient _HttpClient = new HttpClient();

		/// <summary>The token sent as the first argument (or in the header) of each call.</summary>
		protected string _token;

		/// <summary>Failed attempts since the last call that succeeded.</summary>
		protected int _recentExceptions;

		/// <summary>
		/// Invokes <paramref name="call"/> with <paramref name="args"/>, making at most
		/// <paramref name="attempts"/> attempts, <paramref name="waitMs"/> milliseconds apart.
		/// Returns what the call returns; the last failure is rethrown as thrown by the call.
		/// </summary>
		protected object attemptCallWithRetry(int attempts, int waitMs, Delegate call, params object[] args)
		{
			for (int attempt = 1; ; attempt++)
			{
				try
				{
					var result = call.DynamicInvoke(args);
					_recentExceptions = 0;
					return result;
				}
				catch (TargetInvocationException tie) when (tie.InnerException != null)
				{
					Interlocked.Increment(ref _recentExceptions);
					_log.Warn($"Call {call.Method.Name} failed (attempt {attempt} of {attempts})", tie.InnerException);
					if (attempt >= attempts)
						System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(tie.InnerException).Throw();
				}
				Thread.Sleep(waitMs);
			}
		}

		// Signatures of the service methods called through attemptCallWithRetry. The type
		// parameter names the data the call deals in; only some of the signatures use it.
		protected delegate void FourStrings<T>(string token, string s1, string s2, string s3);
		protected delegate void FiveStrings<T>(string token, string s1, string s2, string s3, string s4);
		protected delegate T[] GivesArray<T>(string token);
		protected delegate T[] OneStringGivesArray<T>(string token, string s1);
		protected delegate T[] ThreeStringsGivesArray<T>(string token, string s1, string s2);
		protected delegate T[] FiveStringsGivesArray<T>(string token, string s1, string s2, string s3, string s4);
		protected delegate string ThreeStringsGivesString(string token, string s1, string s2);
		protected delegate T GetObjectById<T>(string token, int id);
		protected delegate T LookupObjectById<T>(string token, int id);
		protected delegate bool StringAndIdBoolRet<T>(string token, int id);
		protected delegate bool OneStringAndObject<T>(string token, T item);
		protected delegate bool OneStringAndObjectCloudTask<T>(string token, T item, float externalJobTime, string externalJobData);
		protected delegate T OddballSignature2<T>(string token, string server, string name, int processId, string journalFile, int[] ids);
		protected delegate void OneStringOneIntOneArray<T>(string token, int id, T[] items);
		protected delegate Task TaskReturnedArrayAndTaskId<T>(string token, int id, T[] items);
		protected delegate void ThreeStringsAndAnIntReturnsNothing<T>(string token, string s1, string s2, int value);
		protected delegate void CleanFolderDelegate(string token, UploadDestination destination, string location);
		protected delegate void FileUploadDelegate(string token, UploadDestination destination, byte[] contents, string location);
	}
}
