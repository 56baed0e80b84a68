/*
 * Passes the current page index to CancelWizardEvent handlers. If a handler sets Cancel, the
 * wizard keeps its current page; otherwise it drops it.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System;

namespace Belridor.Gulliver.CommonWpfControls
{
    [BelridorLogging]
    public class CancelWizardEventArgs : EventArgs
    {
         
        public CancelWizardEventArgs(int currentPage)
        {
            this.currentPage = currentPage;
            // False by default, so cancelling the wizard goes ahead unless a handler objects.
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

        private static ILogger<CancelWizardEventArgs> Log
        {
            get
            {
                return BelridorLogging<CancelWizardEventArgs>.Log;
            }
        }
    }
}
