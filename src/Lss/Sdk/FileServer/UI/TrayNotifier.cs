/*
 * Shows a notification-area icon that displays a status balloon when clicked and has a menu item
 * that exits the application. The balloon shows info until SetErrorState records an error. After
 * that, every click shows the error for a longer time, and the error state is never cleared. Start
 * replaces any existing icon, and Stop disposes it.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Forms;
using Application = System.Windows.Application;
using MenuItem = System.Windows.Forms.MenuItem;
using Resources = Lantevan.Lss.Sdk.FileServer.Properties.Resources;

namespace Lss.Sdk.FileServer.UI
{
    public sealed class TrayNotifier
    {
        private const int ErrorTimeInMilliSeconds = 30000;
        private const string ErrorTitle = "Ошибка";
        private const int InfoTimeInMilliSeconds = 5000;
        private const string InfoTitle = "LSS SDK File Server";

        private string critialErrorMessage;
        private bool hasCritialError;
        private NotifyIcon notifyIcon;

        public void SetErrorState(Exception ex)
        {
            this.hasCritialError = true;
            this.critialErrorMessage = ex.Message;
            // Start must already have created the icon, because ShowError dereferences notifyIcon.
            this.ShowStatus();
        }

        public void Start()
        {
            // Disposing any previous icon first keeps repeated Start calls from leaving a second
            // icon in the tray.
            this.Stop();
            this.notifyIcon = this.CreateNotifyIcon();
        }

        public void Stop()
        {
            if (this.notifyIcon == null)
            {
                return;
            }
            this.notifyIcon.Dispose();
        }

        private static ContextMenu CreateContextMenu()
        {
            var result = new ContextMenu();
            var exitMenuItem = new MenuItem("Выход");
            exitMenuItem.Click += ShutdownApplication;
            result.MenuItems.Add(exitMenuItem);

            return result;
        }

        private static void ShutdownApplication(object sender, EventArgs e)
        {
            // The App runs in OnExplicitShutdown mode, so this call is what ends it. It then
            // raises OnExit, which stops the services.
            Application.Current.Shutdown();
        }

        private NotifyIcon CreateNotifyIcon()
        {
            var result = new NotifyIcon();

            // Builds the icon at the system's small icon size from the embedded resource.
            result.Icon = new Icon(Resources.LocalSignService, SystemInformation.SmallIconSize);
            result.Click += this.ShowStatus;
            result.ContextMenu = CreateContextMenu();
            result.Visible = true;

            return result;
        }

        private void ShowError()
        {
            this.notifyIcon.ShowBalloonTip(ErrorTimeInMilliSeconds, ErrorTitle, this.critialErrorMessage, ToolTipIcon.Error);
        }

        private void ShowInfo()
        {
            this.notifyIcon.ShowBalloonTip(InfoTimeInMilliSeconds, InfoTitle, "Запущен", ToolTipIcon.Info);
        }

        private void ShowStatus(object sender, EventArgs e)
        {
            this.ShowStatus();
        }

        private void ShowStatus()
        {
            if (this.hasCritialError)
            {
                this.ShowError();
                return;
            }

            this.ShowInfo();
        }
    }
}
