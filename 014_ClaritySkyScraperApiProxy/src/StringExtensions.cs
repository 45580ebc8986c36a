namespace Clarity.SkyScraperApiProxy
{
    /// <summary>
    /// Extensions for strings useable in C#3.0.
    /// </summary>
    static class StringExtensions
    {
        /// <summary>
        /// Formats storage location for model items.
        /// </summary>
        /// <param name="input">The input.</param>
        /// <returns>Formatted version of the storage url.</returns>
        internal static string FormatStorageLocation(this string input)
        {
            // Example: the prefix followed by "/oss/x" gives "/oss/x", and "oss/x" also gives
            // "/oss/x".
            var prefixToRemove = "https://developer.api.autodesk.com";

            if (input.StartsWith(prefixToRemove))
            {
                return input.Remove(0, prefixToRemove.Length);
            }
            else
            {
                // Empty input throws IndexOutOfRangeException here. Null input throws earlier, at
                // StartsWith.
                if (input[0] != '/')
                {
                    input = "/" + input;
                }
            }

            return input;
        }

    }
}
