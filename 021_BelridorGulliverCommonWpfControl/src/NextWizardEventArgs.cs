/*
 * Hands NextWizardEvent handlers the page object reached with the next button, not an index.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System;

namespace Belridor.Gulliver.CommonWpfControls
{
    [BelridorLogging]
    public class NextWizardEventArgs : EventArgs
    {

        public NextWizardEventArgs(IWizardPageControl currentPage)
        {
            this.currentPage = currentPage;
        }

        /// <summary>
        /// Set once at construction and read-only afterwards.
        /// </summary>
        private IWizardPageControl currentPage;
        public IWizardPageControl CurrentPage
        {
            get
            {
                return this.currentPage;
            }
        }

        private static ILogger<NextWizardEventArgs> Log
        {
            get
            {
                return BelridorLogging<NextWizardEventArgs>.Log;
            }
        }
    }
}
