/*
 * Declares the REST endpoints under Files. GET Files/{fileId} streams a stored file, POST Files
 * takes a Base64 JSON upload and returns its download URL, and OPTIONS Files returns an empty
 * response.
 */
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace Lss.Sdk.FileServer.Services.Contracts
{
    [ServiceContract]
    public interface IFileService
    {
        [OperationContract]
        [WebGet(UriTemplate = "Files/{fileId}")]
        Stream ConsumeFile(string fileId);

        [OperationContract]
        [WebInvoke(Method = "OPTIONS", UriTemplate = "Files")]
        void GetOptions();

        [OperationContract]
        [WebInvoke(Method = "POST", UriTemplate = "Files", RequestFormat = WebMessageFormat.Json, ResponseFormat = WebMessageFormat.Json)]
        UploadResponse UploadBase64File(UploadRequest uploadRequest);
    }
}
