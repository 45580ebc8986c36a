using System;

namespace Core.BelleTor.Text
{
    /// <summary>
    /// A font whose data is cached for a limited period.
    /// </summary>
    class CachedFont : TrueTypeFont
    {
        #region Fields
        /// <summary>
        /// Stores the cache time in milli-seconds.
        /// </summary>
        private static int cachePeriod = 300000; // 5 Minutes;
        /// <summary>
        /// Gets or sets the LastAccessed
        /// </summary>
        internal DateTime LastAccessed
        {
            get { return lastAccessed; }
            set { lastAccessed = value; }
        }
        private DateTime lastAccessed = DateTime.UtcNow;

        #endregion

        #region Properties (public)

        /// <summary>
        /// Gets or sets the font cache period in milli-seconds.
        /// </summary>
        public static int CachePeriod
        {
            get
            {
                return cachePeriod;
            }
            // Changes the period for every cached font at once, since the field is static and
            // CacheUntil reads it on each call.
            set
            {
                cachePeriod = value;
            }
        }

        #endregion
        /// <summary>
        ///  Gets the CacheUntil date.
        /// </summary>
        internal DateTime CacheUntil
        {
            get
            {
                // Expiry is measured from the last access; with the default 300000 ms an access at
                // 12:00:00 keeps the font until 12:05:00 UTC.
                return LastAccessed.AddMilliseconds(CachePeriod);
            }
        }
        #region Constructors

        /// <summary>
        ///  Initializes a new instance of the CachedFont
        /// </summary>
        /// <param name="bytes">The font data.</param>
        internal CachedFont(byte[] bytes)
            : base(bytes)
        {
        }

        #endregion

    }
}
