/*
 * Declares a serializable exception for access token failures, whose constructors only forward
 * their arguments to Exception.
 */
using System;
using System.Web;
using Newtonsoft.Json.Linq;
using RestSharp;
using Clarity.Misc.Extensions;
using log4net;
using Newtonsoft.Json;
using Clarity.ProjectMonitorBase;
using System.Runtime.Serialization;


namespace Clarity.SkyScraperApiProxy
{
	[Serializable]
	public class AccessTokenException : Exception
	{
		public AccessTokenException() : base() { }
		public AccessTokenException(string message) : base(message) { }
		public AccessTokenException(string message, Exception innerException) : base(message, innerException) { }
		/// <summary>
		/// Rebuilds the exception from SerializationInfo when it is deserialized, which a type
		/// marked Serializable needs.
		/// </summary>
		protected AccessTokenException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
