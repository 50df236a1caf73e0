/*
 * Defines square-bracket string constants for opening and closing brackets.
 */
namespace BellaLin.Bridgemate3.DapperGeneralSupport
{
    public static class Constants
    {
        public const string openBracket = "[";
        public const string closeBracket = "]";
    }
}
