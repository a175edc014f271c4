/*
 * Starts the tray icon and file service when the application starts and stops them when it exits.
 */
using System.Windows;
using Lss.Sdk.FileServer.UI;

namespace Lss.Sdk.FileServer
{
    public sealed partial class App : Application
    {
        private readonly ApllicationServiceProvider controller = new ApllicationServiceProvider(new TrayNotifier(), new WcfFileService()); 

        public App()
        {
            // The application has no window to close, so only an explicit Shutdown call ends it,
            // such as the one from the tray menu's exit item.
            ShutdownMode = ShutdownMode.OnExplicitShutdown;
        }

        protected override void OnExit(ExitEventArgs e)
        {
            this.controller.StopServices();
            base.OnExit(e);
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            this.controller.StartServices();
            base.OnStartup(e);
        }
    }
}
