namespace TELRITRO.Brarara
{
    internal static class StringExtensions
    {
        /// <summary>
        /// String.Format with this string as the format.
        /// </summary>
        public static string FormatString(this string format, params object[] args)
        {
            return string.Format(format, args);
        }
    }
}
