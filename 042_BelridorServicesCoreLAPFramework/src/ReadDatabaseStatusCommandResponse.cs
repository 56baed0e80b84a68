/*
 * Reply to a database status read; its body holds the returned DatabaseStatus.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class ReadDatabaseStatusCommandResponse : LeapCommandResponse
	{
		public ReadDatabaseStatusCommandResponseBody Body { get; set; }
	}

	public class ReadDatabaseStatusCommandResponseBody : LeapCommandResponseBody
	{
		public DatabaseStatus DatabaseStatus { get; set; }
	}
}
