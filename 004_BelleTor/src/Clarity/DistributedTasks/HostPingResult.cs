/*
 * Caches ping results per host name for CacheTimeOutMinutes, so repeated lookups of one host
 * within that window reuse a single reply.
 */
using System;
using System.Collections.Generic;
using System.Net.NetworkInformation;

namespace Clarity.DistributedTasks {
	/// <summary>
	/// This class represents a sort of Ping Cache.
	/// </summary>
	internal class HostPingResult {
		/// <summary>
		/// 60 / 2 is evaluated as a double, which gives 30 minutes. As a public static field it can
		/// be changed at run time and affects every later lookup.
		/// </summary>
		public static double CacheTimeOutMinutes = (double)60 / 2;

		private static Dictionary<string, HostPingResult> _Cache = new Dictionary<string, HostPingResult>();

		public string HostName { get; set; }
		public PingReply Reply { get; set; }
		public DateTime ReplyDate { get; set; }
		public Boolean IsError { get; set; }
		public string ErrorMessage { get; set; }

		/// <summary>
		/// Overkill ping w/cache. 
		/// </summary>
		/// <param name="hostname"></param>
		/// <returns></returns>
		public static HostPingResult Get(string hostname) {
			// Upper-casing makes lookups case-insensitive, so "server1" and "SERVER1" share one
			// entry. The ping itself is sent to the upper-cased name.
			string lookup = hostname.ToUpper();
			if (_Cache.ContainsKey(lookup)) {
				HostPingResult ch = _Cache[lookup];
				if ((DateTime.Now - ch.ReplyDate).TotalMinutes < CacheTimeOutMinutes) {
					return ch;
				} else {
					_Cache.Remove(lookup);
				}
			}

			HostPingResult rv = new HostPingResult() { HostName = lookup };
			try {
				Ping sender = new Ping();
				rv.Reply = sender.Send(lookup);
				rv.ReplyDate = DateTime.Now;
				rv.IsError = false;
			} catch (Exception ex) {
				rv.IsError = true;
				rv.ErrorMessage = ex.GetType().Name + ": " + ex.Message;
			}
			_Cache.Add(lookup, rv);
			return rv;
		}
	}
}
