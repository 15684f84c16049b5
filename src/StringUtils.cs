using System.Globalization;

namespace DALTETEC.Core
{
    public static class StringUtils
    {
        /// <summary>Formats a number with a thousands separator: 12345 gives "12,345".</summary>
        public static string FormatGroupSeparator(this int value)
        {
            return value.ToString("N0", CultureInfo.InvariantCulture);
        }
    }
}
