/*
 * Defines the JSON bodies of the upload call: a file name with Base64 content goes in, and the
 * download URL comes out.
 */
using System.Runtime.Serialization;

namespace Lss.Sdk.FileServer.Services.Contracts
{
    [DataContract]
    public sealed class UploadRequest
    {
        [DataMember]
        public string Base64Data { get; set; }
        [DataMember]
        public string FileName { get; set; }
    }

    [DataContract]
    public sealed class UploadResponse
    {
        [DataMember]
        public string DownloadUrl { get; set; }
    }
}
