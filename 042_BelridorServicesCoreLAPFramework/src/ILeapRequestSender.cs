/*
 * Sends a LEAP request and returns the typed response, optionally with a response wait timeout.
 */
namespace Belridor.Services.Core.LAPFramework
{
    public interface ILeapRequestSender
    {
        T SendRequestAndGetBackResponse<T>(LeapCommandRequest request) where T : LeapCommandResponse;
        T SendRequestAndGetBackResponse<T>(LeapCommandRequest request, int responseWaitTimeOut) where T : LeapCommandResponse;
    }
}
