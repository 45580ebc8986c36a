/*
 * Adapts a TextWriter to a log delegate: each WriteLine(string) is sent as "prefix: text", and
 * nothing is sent when the delegate is null.
 */
using System;
using System.IO;
using System.Text;

namespace Clarity.SysUtils
{
	class PrefixedLogWriter : TextWriter
	{
		readonly Action<string> _log;
		string _prefix;

		public PrefixedLogWriter(string prefix, Action<string> log)
		{
			_prefix = prefix;
			_log = log;
		}

		public override void WriteLine(string value)
		{
			if (_log != null)
				_log(_prefix + ": " + value);
		}

		public override Encoding Encoding
		{
			get { return Encoding.UTF8; }
		}
	}
}
