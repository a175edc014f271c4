/*
 * Reads the request URI and sets the headers that make a WCF web response download as a file
 * attachment.
 */
using System;
using System.ServiceModel.Web;

namespace Lss.Sdk.FileServer.Infrastructure
{
    public static class HttpHelper
    {
        private const string ContentDispositionHeader = "Content-Disposition";
        /// <summary>
        /// The filename* form carries a percent-encoded UTF-8 name, so "a b.txt" is sent as
        /// a%20b.txt.
        /// </summary>
        private const string ContentDispositionHeaderTemplate = "attachment; filename*=UTF-8''{0}";

        public static Uri GetCurrentUri(WebOperationContext context)
        {
            // Returns the full URI of the current request, which for an upload is the URL of the
            // Files collection.
            return context.IncomingRequest.UriTemplateMatch.RequestUri;
        }

        public static void SetFileDownloadResponseHeaders(WebOperationContext context, string fileName)
        {
            context.OutgoingResponse.ContentType = ContentTypes.ApplicationOcteatStream;
            context.OutgoingResponse.Headers[ContentDispositionHeader] = CreateContentDispositionHeader(fileName);
        }

        private static string CreateContentDispositionHeader(string fileName)
        {
            // Поддержка длинных имен и русских букв в имени файла
            return string.Format(ContentDispositionHeaderTemplate, Uri.EscapeDataString(fileName));
        }
    }
}
