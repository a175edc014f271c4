namespace Lss.Sdk.FileServer.Infrastructure
{
    public class UriHelper
    {
        public static string CombineUri(string absoluteUri, string extraPath)
        {
            return string.Format("{0}/{1}", absoluteUri.TrimEnd('/'), extraPath.TrimStart('/'));
        }
    }
}
