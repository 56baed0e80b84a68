/*
 * Turns response text into a LeapCommandResponse, given an existing response object.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public interface IResponseParser
    {
		LeapCommandResponse Parse(string responseString, LeapCommandResponse leapResponse);
	}
}
