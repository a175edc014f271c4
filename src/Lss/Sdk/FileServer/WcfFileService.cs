/*
 * Hosts FileService as a web service, opening a new host on Start and aborting it on Stop.
 */
using System.ServiceModel.Web;
using Lss.Sdk.FileServer.Services.Implementation;

namespace Lss.Sdk.FileServer
{
    public sealed class WcfFileService
    {
        private WebServiceHost service;

        public void Start()
        {
            this.service = new WebServiceHost(typeof(FileService));
            this.service.Open();
        }

        public void Stop()
        {
            // Abort closes the host at once, without waiting for requests that are still running.
            this.service.Abort();
        }
    }
}
