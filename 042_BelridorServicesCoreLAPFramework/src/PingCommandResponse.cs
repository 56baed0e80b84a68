/*
 * Ping reply whose body gives the peer's protocol version as a number.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class PingCommandResponse : LeapCommandResponse
	{
		public PingCommandResponseBody Body { get; set; }

		/// <summary>
		/// Needs the base checks to pass and a status code of exactly "200 OK"; any other text
		/// fails.
		/// </summary>
		public override bool IsValid()
		{
			return (base.IsValid() && Header.StatusCode == "200 OK");
		}
	}

	public class PingCommandResponseBody
	{
		public PingResponse PingResponse { get; set; }
	}
	
	public class PingResponse
	{
		public float LEAPVersion { get; set; }
	}
}
