/*
 * Stream-level LAP exchange. It sends a request object or JSON text and reads back a raw or typed
 * response. It can also send without waiting, either synchronously or asynchronously with
 * cancellation.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public interface ILapStreamReader
	{
        LapRequestOrResponse SendRequestAndGetBackResponse(LapRequestOrResponse request);
        LapRequestOrResponse SendRequestAndGetBackResponse(string requestInJSON);
		T SendRequestAndGetBackResponse<T>(string requestInJSON);
		void SendRequest(string requestInJSON);
        System.Threading.Tasks.Task SendRequestAsync(string requestInJSON);
        System.Threading.Tasks.Task SendRequestAsync(string requestInJSON, System.Threading.CancellationToken cancellationToken);
		T GetResponse<T>();
        void Close();
    }
}
