namespace Lantevan.Lss.Common.DotNet4Emulation
{
    /// <summary>
    /// String helpers that .NET 4 added to System.String.
    /// </summary>
    public static class StringUtils
    {
        /// <summary>
        /// True for null, an empty string or a string of white-space characters only, as .NET 4's
        /// string.IsNullOrWhiteSpace.
        /// </summary>
        public static bool IsNullOrWhiteSpace(string value)
        {
            if (value == null)
            {
                return true;
            }

            foreach (char character in value)
            {
                if (!char.IsWhiteSpace(character))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
