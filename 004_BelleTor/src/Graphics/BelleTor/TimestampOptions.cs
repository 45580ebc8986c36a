namespace Graphics.BelleTor
{
	/// <summary>
	/// Holds the settings used to request a timestamp from a timestamp server.
	/// </summary>
	internal class TimestampOptions
	{
		private string url;
		private string userName;
		private string password;
		private int timeout;
		/// <summary>
		/// Default digest algorithm OID, which can be replaced through HashAlgorithmOid.
		/// </summary>
		private string hashAlgorithmOid = "2.16.840.1.101.3.4.2.1";

		/// <summary>
		/// Constructs an instance of this class.
		/// </summary>
		/// <param name="tsUrl">The URL of the timestamp server.</param>
		public TimestampOptions( string tsUrl )
		{
			url = tsUrl;
			// This constructor sets the credentials to empty strings rather than null. The
			// three-argument constructor stores whatever it is given, including null.
			userName = string.Empty;
			password = string.Empty;
			// Both constructors start with a timeout of 0. How 0 is read is up to the code that
			// sends the request.
			timeout = 0;
		}

		/// <summary>
		/// Constructs an instance of this class with credentials.
		/// </summary>
		/// <param name="tsUrl">The URL of the timestamp server.</param>
		/// <param name="userName">The user name for the timestamp server.</param>
		/// <param name="password">The password for the timestamp server.</param>
		public TimestampOptions( string tsUrl, string userName, string password )
		{
			url = tsUrl;
			this.userName = userName;
			this.password = password;
			timeout = 0;
		}

		/// <summary>
		/// Gets or sets the URL of the timestamp server.
		/// </summary>
		public string Url
		{
			get
			{
				return url;
			}
			set
			{
				url = value;
			}
		}

		/// <summary>
		/// Gets or sets the user name for the timestamp server.
		/// </summary>
		public string UserName
		{
			get
			{
				return userName;
			}
			set
			{
				userName = value;
			}
		}

		/// <summary>
		/// Gets or sets the password for the timestamp server.
		/// </summary>
		public string Password
		{
			get
			{
				return password;
			}
			set
			{
				password = value;
			}
		}

		/// <summary>
		/// Gets or sets the timeout of the request.
		/// </summary>
		public int Timeout
		{
			get
			{
				return timeout;
			}
			set
			{
				timeout = value;
			}
		}

		/// <summary>
		/// Gets or sets the OID of the hash algorithm.
		/// </summary>
		public string HashAlgorithmOid
		{
			get
			{
				return hashAlgorithmOid;
			}
			set
			{
				hashAlgorithmOid = value;
			}
		}
	}
}
