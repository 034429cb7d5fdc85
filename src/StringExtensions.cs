namespace OpenWa
{
    public static class StringExtensions
    {
        /// <summary>
        /// Append a char to the string if it doesn't already end with it
        /// </summary>
        /// <param name="source">The string to complete</param>
        /// <param name="value">The char the result must end with</param>
        /// <returns>The string itself if it already ends with the char, else the string followed by the char</returns>
        public static string EnsureEndsWith(this string source, char value) => source.EndsWith(value) ? source : source + value;
    }
}
