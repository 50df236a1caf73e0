namespace BellaLin.Bridgemate3.Infrastructure.Properties
{
    /// <summary>
    /// Texts of the program.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// Name of a section that has none of its own; {0} is the section letter.
        /// </summary>
        public static string Section_Name => "Section {0}";
    }
}
