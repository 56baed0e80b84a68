/*
 * Turns one time clock event row into a read-only record with a required name, offset and time,
 * plus the shared identity fields from the processor base.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DBDataProviders
{
	public class TimeClockEventDBData
		: ProcessorDBDataBase
	{
		public string Name { get; private set; }
		public long Offset { get; private set; }
		public long Time { get; private set; }

		public TimeClockEventDBData(IBelridorDataReader reader)
			: base(reader)
		{
		}
		
		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			base.InitializeFromDatabase(reader);

			Name = reader.GetNotNullString(nameof(TimeClockEventTableColumns.Name));
			// Offset comes from a signed 32-bit column and Time from an unsigned one; both are
			// widened to long.
			Offset = reader.GetNotNullInt32(nameof(TimeClockEventTableColumns.Offset));
			Time = reader.GetNotNullUInt32(nameof(TimeClockEventTableColumns.Time));
		}
	}
}
