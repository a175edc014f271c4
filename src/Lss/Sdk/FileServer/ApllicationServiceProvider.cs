/*
 * Coordinates the tray icon and the web file service. Starting shows the tray icon first and then
 * opens the service, and a failure to open the service is shown in the tray instead of
 * propagating. Stopping closes both and swallows any exception.
 */
using System;
using Lss.Sdk.FileServer.UI;

namespace Lss.Sdk.FileServer
{
    public sealed class ApllicationServiceProvider
    {
        private readonly TrayNotifier trayNotifier;
        private readonly WcfFileService wcfFileService;

        public ApllicationServiceProvider(TrayNotifier trayNotifier, WcfFileService wcfFileService)
        {
            if (trayNotifier == null)
            {
                throw new ArgumentNullException("trayNotifier");
            }

            if (wcfFileService == null)
            {
                throw new ArgumentNullException("wcfFileService");
            }

            this.trayNotifier = trayNotifier;
            this.wcfFileService = wcfFileService;
        }

        public void StartServices()
        {
            // The tray icon must exist before TryStartWcf runs, because that method reports a
            // failure through it.
            this.trayNotifier.Start();
            this.TryStartWcf();
        }

        public void StopServices()
        {
            try
            {
                this.trayNotifier.Stop();
                this.wcfFileService.Stop();
            }
            catch
            {
            }
        }

        private void TryStartWcf()
        {
            try
            {
                this.wcfFileService.Start();
            }
            catch (Exception ex)
            {
                this.trayNotifier.SetErrorState(ex);
            }
        }
    }
}
