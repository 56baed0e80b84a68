/*
 * Disposable connection to one processor IP that sends LEAP requests and raises ResponseReceived
 * when replies arrive.
 */
using System;
using System.Net;

namespace Belridor.Services.Core.LAPFramework
{
    public interface ICommunicationClient : IDisposable
	{
        event EventHandler<ResponseReceivedEventArgs> ResponseReceived;
		bool IsConnected { get; }
        CommunicationClientType CommunicationClientType { get;}
		bool SendRequest(LeapCommandRequest request);
		IPAddress IPAddress { get; }
	}
}
