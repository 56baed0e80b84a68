/*
 * Contract for string messages exchanged with an embedded web view. It handles incoming requests,
 * sending responses, source-URL changes and log-message filtering, with events for created
 * responses and set source URLs.
 */
using System;

namespace Belridor.Gulliver.Infrastructure.WebViewCommunication
{
    public interface IWebViewRequestService
    {
        event EventHandler<string> ResponseCreated;
        event EventHandler<string> SourceUrlSet;

        string GetFilteredLogMessage(string message);

        void ProcessRequest(string request);

        void SendResponse(string response);

        void HandleSourceChanged(string newSourceUrl);
    }
}
