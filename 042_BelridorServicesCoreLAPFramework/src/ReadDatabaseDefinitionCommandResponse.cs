/*
 * Reply to a database definition read; its body holds the returned DatabaseDefinition.
 */
namespace Belridor.Services.Core.LAPFramework
{
	public class ReadDatabaseDefinitionCommandResponse : LeapCommandResponse
	{
		public ReadDatabaseDefinitionCommandResponseBody Body { get; set; }
	}

	public class ReadDatabaseDefinitionCommandResponseBody : LeapCommandResponseBody
	{
		public DatabaseDefinition Database { get; set; }
	}
}
