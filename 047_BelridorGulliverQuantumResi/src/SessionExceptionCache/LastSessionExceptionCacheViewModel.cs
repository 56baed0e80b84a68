/*
 * Backs the session error notice with two commands: one opens a fixed web page in the default
 * browser, and the other closes the dialog.
 */
using Belridor.Gulliver.UIFramework.WpfCore;
using System;
using System.Diagnostics;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.SessionExceptionCache
{
    public class LastSessionExceptionCacheViewModel : ViewModelBase
    {
        public ICommand CloseCommand { get; private set; }

        public ICommand OpenWebLinkCommand { get; private set; }

        private const string webLink = "https://learn.microsoft.com/en-us/troubleshoot/developer/dotnet/framework/general/wpf-render-thread-failures#common-causes-of-the-failures";

        /// <summary>
        /// Base setup runs first, then both commands are created.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            OpenWebLinkCommand = new DelegateCommand<Object>(OnOpenWebLinkCommand);

            CloseCommand = new DelegateCommand<Object>(OnCloseCommand);
        }

        private void OnOpenWebLinkCommand(object arg)
        {
            // UseShellExecute is needed for a web address to open in the default browser; without
            // it, .NET tries to start the address as a program and fails.
            Process.Start(new ProcessStartInfo(webLink) { UseShellExecute = true });
        }

        private void OnCloseCommand(object arg)
        {
            // The dialog to close is identified by the view's type name.
            CloseDialog(nameof(LastSessionExceptionCacheView));
        }

    }
}
