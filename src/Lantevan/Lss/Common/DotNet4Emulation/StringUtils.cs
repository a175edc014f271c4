namespace Lantevan.Lss.Common.DotNet4Emulation
{
    /// <summary>
    /// String helpers that .NET 4 added to System.String.
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        /// True for null, an empty string or a string of white-space characters only; on .NET 4 and
        /// later this is string.IsNullOrWhiteSpace itself.
        /// </summary>
        public static bool IsNullOrWhiteSpace(string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }
    }
}
