/*
 * Passes the current page index to SaveCloseWizardEvent handlers and takes back their reply. If
 * Cancel is set, the wizard keeps its current page and selected label; otherwise it unselects the
 * label and drops the page.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System;

namespace Belridor.Gulliver.CommonWpfControls
{
    [BelridorLogging]
    public class SaveCloseWizardEventArgs : EventArgs
    {

        public SaveCloseWizardEventArgs(int currentPage)
        {
            this.currentPage = currentPage;
            // Starts uncancelled, so a handler that ignores Cancel lets the close go ahead.
            this.cancel = false;
        }
        
        private int currentPage;
        public int CurrentPage
        {
            get
            { 
                return this.currentPage;
            }
        }

        private bool cancel;
        public bool Cancel
        {
            get
            {
                return this.cancel;
            }
            set
            {
                this.cancel = value;
            }
        }

        private static ILogger<SaveCloseWizardEventArgs> Log
        {
            get
            {
                return BelridorLogging<SaveCloseWizardEventArgs>.Log;
            }
        }


    }
}
