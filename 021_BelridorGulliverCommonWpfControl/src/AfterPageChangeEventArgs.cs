/*
 * Carries the index that SelectPage has just made current to AfterPageChangeEvent handlers; the
 * value is read-only.
 */
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Microsoft.Extensions.Logging;
using System;

namespace Belridor.Gulliver.CommonWpfControls
{
    [BelridorLogging]
    public class AfterPageChangeEventArgs : EventArgs
    {
    
        /// <summary>
        /// newPage is the page's position in the wizard's step order.
        /// </summary>
        public AfterPageChangeEventArgs(int newPage)
        { 
            this.newPage = newPage;
        }


        private int newPage;
        public int NewPage
        {
            get
            {
                return this.newPage;
            }
        }

        private static ILogger<AfterPageChangeEventArgs> Log
        {
            get
            {
                return BelridorLogging<AfterPageChangeEventArgs>.Log;
            }
        }
    
    }
}
