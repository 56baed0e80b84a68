/*
 * Gives BeforePageChangeEvent handlers the target and current page indexes and lets them answer.
 * SelectPage reads both replies after the handlers return: Cancel stops the change, and a new
 * NewPage redirects it.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System;

namespace Belridor.Gulliver.CommonWpfControls
{
    [BelridorLogging]
    public class BeforePageChangeEventArgs : EventArgs
    {
        public BeforePageChangeEventArgs(int newPage, int currentPage)
        {
            this.newPage = newPage;
            this.currentPage = currentPage;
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

        private int newPage;
        public int NewPage
        {
            get
            {
                return this.newPage;
            }
            set
            {
                this.newPage = value;
            }
        }


        /// <summary>
        /// CurrentPage is -1 while no page is shown.
        /// </summary>
        private int currentPage;
        public int CurrentPage
        {
            get
            {
                return this.currentPage;
            }
        }

        private static ILogger<BeforePageChangeEventArgs> Log
        {
            get
            {
                return BelridorLogging<BeforePageChangeEventArgs>.Log;
            }
        }
    }
}
