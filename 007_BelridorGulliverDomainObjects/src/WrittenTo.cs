/*
 * Where a command was written: Database 1, Processor 2, Both 3. Both equals Database | Processor,
 * so Both.HasFlag(Database) is true even without a Flags attribute.
 */
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.DomainObjects
{
	public enum WrittenTo  //Enum made to ProcessorSendCommandsRes FB-99367
	{
		None = 0,
		/// <summary>
		/// Database indicates command successfully sent to database
		/// </summary>
		Database = 1,

		/// <summary>
		/// Processor indicates command successfully sent to processor
		/// </summary>
		Processor = 2,
		/// <summary>
		/// Both indicates command successfully sent to database and to processor
		/// </summary>
		Both = 3
	}
}
