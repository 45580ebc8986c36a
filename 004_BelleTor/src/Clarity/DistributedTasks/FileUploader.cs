using Clarity.Tasks.Helpers;
using log4net;
using System;
using System.ServiceModel;
using System.Reflection;
using System.Threading;

namespace Clarity.DistributedTasks {
	/// <summary>
	/// This class is for uploading files to the local service - it remembers the pieces
	/// of the file upload that need to be kept track of and uses the asynchronous service
	/// methods to upload a file.
	/// </summary>
	internal class FileUploader {

		internal enum StatusEnum {
			NotStarted,
			InProgress,
			Completed,
			Cancelled,
			Error
		}
		internal event TaskEventHandler OnCancelDownload;
		private TaskService.TaskServiceClient _service = null;
		private string _token;
		private string _filename;
		private TaskService.UploadDestination _destination;
		private string _location;
		private byte[] _contents = null;
		private string _uid;
		private int _numRetries;
		private int _maxRetries;
		private int _timeBetweenRetries;
		private static ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		private int _expiredTokenCount = 0;
		internal StatusEnum Status { get; private set; }

		internal FileUploader(int maxRetries, int timeBetween, TaskService.TaskServiceClient client, string filename, TaskService.UploadDestination destination, string location) {
			_service = client;
			_filename = filename;
			_token = ServiceTokenHelper.GenerateServiceToken();
			_destination = destination;
			_location = location;
			_timeBetweenRetries = timeBetween;
			_maxRetries = maxRetries;
			_numRetries = maxRetries;
			_uid = Guid.NewGuid().ToString();
			Status = StatusEnum.NotStarted;
			_contents = System.IO.File.ReadAllBytes(filename);
			// The handler is attached to a client that may be shared; cleanup must detach it, or
			// later completions would keep reaching this instance.
			_service.UploadFileCompleted += new Action<object, System.ComponentModel.AsyncCompletedEventArgs>(_service_UploadFileCompleted);
		}
		/// <summary>
		/// Start the Asynchronous Call
		/// </summary>
		internal void Start() {
			string line = "Starting async upload for: " + _filename + " bytes: " + _contents.Length.ToString() + " uid: " + _uid;
			log.Info(line);
			execute();
		}

		/// <summary>
		/// A Debug function.
		/// </summary>
		/// <returns></returns>
		public override string ToString() {
			return Status.ToString() + ": " + _filename;
		}

		/// <summary>
		/// Cause everything tracking this to quit.
		/// </summary>
		private void cancelDownload() {
			Status = StatusEnum.Error;
			if (OnCancelDownload != null) {
				OnCancelDownload(this, new EventArgs());
			}
		}
		/// <summary>
		/// When the asynchronous call completes, this even is raised. 
		/// And if there's an error, then we're going to try to 
		/// establish another call up to the number of retries.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _service_UploadFileCompleted(object sender, System.ComponentModel.AsyncCompletedEventArgs e) {
			// The event could come from any asynchronous call, so we want to filter out
			// those that aren't from this one.
			if (e.UserState == null || e.UserState.ToString() != _uid) {
				return;
			}
			// While I don't think the service actually supports this, it could return
			// this information.
			if (e.Cancelled) {
				Status = StatusEnum.Cancelled;
				cleanup();
				return;
			}
			// If there was an error, then we're going to do a retry
			if (e.Error != null) {
				string line = "Error Encountered: " + e.Error.GetType().Name + ": " + e.Error.Message + " File: " + _filename;
				log.Info(line);
				// An expired token does not use up a normal retry; more than 15 of them sets the
				// count to zero, so the following execute call gives up right away.
				if (isAnExpiredTokenException(e.Error)) {
					handleExpiredToken();
					if (_expiredTokenCount > 15) {
						log.Error("Giving up after " + _expiredTokenCount.ToString() + " expired service tokens...");
						_numRetries = 0;
					}
				} else {
					_numRetries--;
				}
				execute();
				return;
			}
			log.Info("Result: Completed: File: " + _filename);
			Status = StatusEnum.Completed;
			cleanup();
		}

		private void cleanup() {
			_service.UploadFileCompleted -= new Action<object, System.ComponentModel.AsyncCompletedEventArgs>(_service_UploadFileCompleted);
			_service = null;
			_contents = null;
		}

		/// <summary>
		/// This function attempts the Upload, up to the number of 
		/// maximum times. It waits in between tries.
		/// </summary>
		private async void execute() {
			// The post-decrement means maxRetries attempts in total; when the loop exits the count
			// has gone below zero, so a later execute call will not try again.
			while (_numRetries-- > 0) {
				try {
					log.Info("Starting upload: " + _filename + " uid: " + _uid);
					// Reaching the line after the await only means the call was started; the final
					// result arrives through the completion event, which may start execute again.
					await _service.UploadFileAsync(_token, _destination, _contents, _location);
					Status = StatusEnum.InProgress;
					return;
				} catch (Exception ex) {
					if (isAnExpiredTokenException(ex)) {
						handleExpiredToken();
						if (_expiredTokenCount > 15) {
							log.Error("Giving up after " + _expiredTokenCount.ToString() + " expired service tokens...");
							break;
						}
					} else {
						log.Error("An error occured during: Async File Upload: " + _filename, ex);
					}
				}
				// No wait follows the last failed attempt. The sleep blocks the thread running
				// this continuation.
				if (_numRetries > 0) {
					Thread.Sleep(_timeBetweenRetries);
					log.Info("Retrying Upload");
				}
			}
			// The message reports the configured maximum, not how many attempts were made, and it
			// also appears when the loop stopped early on expired tokens.
			log.Error("Unable to upload file: " + _filename + " after " + _maxRetries.ToString() + " retries. Giving up.");
			Status = StatusEnum.Error;
			cleanup();
			// Status is already Error here; cancelDownload sets it again and raises the cancel
			// event so that whatever is tracking this upload stops.
			cancelDownload();
		}
		
		private void handleExpiredToken() {
			log.Info("Our token has expired. Regenerating and Retrying...");
			// First expiry: a fresh token. Second: a token shifted one minute forward. Third: one
			// minute back. The second and third each return one retry, so clock skew in either
			// direction is tried without using up the budget.
			if (_expiredTokenCount == 0) {
				_token = ServiceTokenHelper.GenerateServiceToken();
			}
			if (_expiredTokenCount == 1) {  // 2nd retry
				log.Info("Second retry: perhaps the clocks are not synchronized?");
				_numRetries++;
				_token = ServiceTokenHelper.GenerateServiceToken(1);  // one minute later
			}
			if(_expiredTokenCount == 2) {  // 3rd retry try minus one
				log.Info("Third retry: perhaps the clocks are not synchronized still?");
				_numRetries++;
				_token = ServiceTokenHelper.GenerateServiceToken(-1);  // one minute earlier
			}
			_expiredTokenCount++;
		}

		/// <summary>
		/// An exception that is an invalid service token manifests as a fault exception.
		/// </summary>
		/// <param name="ex"></param>
		/// <returns></returns>
		private static bool isAnExpiredTokenException(Exception ex) {
			log.Info("Examining Exception to see if it is an invalid service token:" + ex.GetType().Name + ":" + ex.Message);
			if (ex is FaultException && ex.Message.ToUpper().Contains("INVALID SERVICE TOKEN")) {
				return true;
			}
			if (ex.InnerException == null) {
				return false;
			}
			return isAnExpiredTokenException(ex.InnerException);
		}
	}
}
