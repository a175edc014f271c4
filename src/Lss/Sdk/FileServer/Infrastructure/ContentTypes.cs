/*
 * Holds the MIME type set on file download responses.
 */
namespace Lss.Sdk.FileServer.Infrastructure
{
    public static class ContentTypes
    {
        public const string ApplicationOcteatStream = "application/octet-stream";
    }
}
