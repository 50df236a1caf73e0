// Stand-in for the string helpers of the maker's framework library, which cannot be had here.
namespace BellaLin.Framework.Net5.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Wraps each item in prefix and suffix and joins them with the separator; the default
        /// prefix "@" makes a list of parameter names.
        /// </summary>
        public static string ToEnumerationString(this IEnumerable<string> items, string separator = ",",
            string prefix = "@", string suffix = "")
            => string.Join(separator, items.Select(item => prefix + item + suffix));
    }

    public static class GuidExtensions
    {
        /// <summary>The 32 hex digits in upper case, without dashes.</summary>
        public static string ToUpperCaseUndashedString(this Guid guid) => guid.ToString("N").ToUpperInvariant();
    }
}
