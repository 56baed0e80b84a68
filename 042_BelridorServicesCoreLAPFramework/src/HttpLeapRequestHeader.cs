/*
 * Carries HTTP request headers as a map from header type to value, filled in by the caller.
 */
using System.Collections.Generic;
using System.Net;

// This class used to set the http request header for web requests through the program.
namespace Belridor.Services.Core.LAPFramework
{
    public class HttpLeapRequestHeader
    {
        public Dictionary<HttpRequestHeader, string> HeaderTypeValueMap { get; set; }

        public HttpLeapRequestHeader()
        {
        }
    }
}
