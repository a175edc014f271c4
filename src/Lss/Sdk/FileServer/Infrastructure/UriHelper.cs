namespace Lss.Sdk.FileServer.Infrastructure
{
    public class UriHelper
    {
        public static string CombineUri(string absoluteUri, string extraPath)
        {
            var template = "{0}/{1}";
            return string.Format(template, absoluteUri.TrimEnd('/'), extraPath.TrimStart('/'));
        }
    }
}
