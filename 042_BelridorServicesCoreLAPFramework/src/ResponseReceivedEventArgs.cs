/*
 * Event data carrying one received response as raw text, set once through the constructor.
 */
namespace Belridor.Services.Core.LAPFramework
{
    using System;

    public class ResponseReceivedEventArgs : EventArgs
    {
        public ResponseReceivedEventArgs(string response)
        {
            Response = response;
        }

        public string Response
        {
            get;
            private set;
        }
    }
}
