/*
 * Implements the file endpoints over one static FileStorage that every per-call service instance
 * shares. An upload is validated, decoded from Base64 and saved under a new id, and the reply
 * holds a download URL built from the request URI. A download looks up the stored name, sets the
 * attachment headers and streams the file, which is removed once read. Failures are logged and
 * thrown as FaultException<string>, with the HTTP status set to 400 for bad input and 500
 * otherwise.
 */
using System;
using System.IO;
using System.Net;
using System.ServiceModel;
using System.ServiceModel.Web;
using Lantevan.Lss.Common.DotNet4Emulation;
using Lss.Sdk.FileServer.Infrastructure;
using Lss.Sdk.FileServer.Services.Contracts;
using NLog;

namespace Lss.Sdk.FileServer.Services.Implementation
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerCall)]
    public sealed class FileService : IFileService
    {
        /// <summary>
        /// The field is static because a new service instance is created for each call, and an
        /// instance field would lose the upload's metadata before the download request arrives.
        /// </summary>
        private static readonly FileStorage fileStorage = new FileStorage(new BinaryDataStorage(), new FileMetadataStorage());
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        public Stream ConsumeFile(string fileId)
        {
            try
            {
                return GetStream(fileId);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                SetResponseHttpStatusCode(HttpStatusCode.InternalServerError);
                // The status is set before the throw so that the web response carries 500 along
                // with the fault message.
                throw new FaultException<string>(ex.Message);
            }
        }

        public void GetOptions()
        {
        }

        public UploadResponse UploadBase64File(UploadRequest uploadRequest)
        {
            try
            {
                ValidateRequest(uploadRequest);

                byte[] fileData = ConvertToBinaryData(uploadRequest.Base64Data);
                return SaveFile(uploadRequest, fileData);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                // Rethrows the exception unchanged, since the inner steps have already set the
                // status and wrapped the error.
                throw;
            }
        }

        private static byte[] ConvertToBinaryData(string base64Data)
        {
            try
            {
                return Convert.FromBase64String(base64Data);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
                logger.Error("Invalid Base64: " + base64Data);
                SetResponseHttpStatusCode(HttpStatusCode.BadRequest);
                throw new FaultException<string>("Неверный формат данных. Ожидаются данные в формате Base64.");
            }
        }

        private static string GetDownloadUrl(string fileId)
        {
            Uri currentUri = HttpHelper.GetCurrentUri(WebOperationContext.Current);
            return UriHelper.CombineUri(currentUri.AbsoluteUri, fileId);
        }

        private static Stream GetStream(string fileId)
        {
            // The metadata is read before Consume so the headers can be set while the name is
            // still stored, because Consume deletes that metadata.
            FileMetadata metadata = fileStorage.GetMetadata(fileId);

            HttpHelper.SetFileDownloadResponseHeaders(WebOperationContext.Current, metadata.Name);

            return fileStorage.Consume(fileId);
        }

        private static UploadResponse SaveFile(UploadRequest uploadRequest, byte[] fileData)
        {
            try
            {
                string fileId = fileStorage.SaveFileAndGetId(uploadRequest.FileName, fileData);
                string downloadUrl = GetDownloadUrl(fileId);
        
                return new UploadResponse { DownloadUrl = downloadUrl };
            }
            catch (Exception ex)
            {
                // Any storage or URL failure, such as an id collision in CreateNew, is returned as
                // a 500.
                SetResponseHttpStatusCode(HttpStatusCode.InternalServerError);
                throw new FaultException<string>(ex.Message);
            }
        }

        private static void SetResponseHttpStatusCode(HttpStatusCode statusCode)
        {
            var context = WebOperationContext.Current;
            if (context == null)
            {
                // Outside a web request there is no context, so the status is left unset and only
                // the fault is thrown.
                return;
            }

            context.OutgoingResponse.StatusCode = statusCode;
        }

        private static void AssertFalse(bool condition, string errorMessage)
        {
            if (condition)
            {
                SetResponseHttpStatusCode(HttpStatusCode.BadRequest);
                throw new FaultException<string>(errorMessage);
            }
        }

        private static void ValidateRequest(UploadRequest uploadRequest)
        {
            AssertFalse(uploadRequest == null, "Невозможно обработать пустой запрос.");
            // This line runs only for a non-null request, because AssertFalse throws on the null
            // case before uploadRequest is dereferenced.
            AssertFalse(StringUtils.IsNullOrWhiteSpace(uploadRequest.FileName), "Не задано имя файла.");
            AssertFalse(StringUtils.IsNullOrWhiteSpace(uploadRequest.Base64Data), "Не задано содержимое файла.");
        }
    }
}
