/*
 * Event data for an identify response: one constructor records whether the command is still in
 * progress, the other records a message and marks the command finished.
 */
using System;

namespace Belridor.Gulliver.ModelViews.Utilities.LeapCommunication.RequestHandlers
{
    public class IdentifyResponseRecievedEventArgs(bool commandInProgress) : EventArgs
    {
        public bool CommandInProgress { get; set; } = commandInProgress;

        public string Message { get; set; } = string.Empty;

		public IdentifyResponseRecievedEventArgs(string message) : this(false)
		{
			CommandInProgress = false;
			Message = message;
		}     

       
    }
}
