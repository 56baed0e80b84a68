/*
 * Contract for the client end of a local pipe link: connect in either style, send text, await one
 * reply, then stop.
 */
using System;
using System.Threading.Tasks;

namespace Belridor.Gulliver.PlaceFirst.ConnectSyncCommunication
{
    public interface IIpcClient
    {
        //used by gui to confirm a connection before initiating a transfer via the pipe link
        public bool IsConnected { get; }
        public void Start();
        public Task StartAsync();
        public void Stop();
        public void Send(String message);
        public Task<string> Receive();
    }
}
