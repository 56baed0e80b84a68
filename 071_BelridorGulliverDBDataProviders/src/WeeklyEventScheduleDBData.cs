/*
 * Reads one weekly schedule row on top of the shared identity fields. The row holds optional start
 * and end dates, each split into separate month, day and year parts, and a required days-of-week
 * value.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DBDataProviders
{
	public class WeeklyEventScheduleDBData
		: ProcessorDBDataBase
	{
		public int? StartMonth { get; private set; }
		public int? StartDayOfMonth { get; private set; }
		public int? StartYear { get; private set; }
		public int? EndMonth { get; private set; }
		public int? EndDayOfMonth { get; private set; }
		public int? EndYear { get; private set; }
		public int DaysOfWeek { get; private set; }

		public WeeklyEventScheduleDBData(IBelridorDataReader reader)
			: base(reader)
		{
		}
		
		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			base.InitializeFromDatabase(reader);

			// Each date part is read on its own and may be null independently of the others;
			// nothing here checks that the parts form a date or that the start comes before the
			// end.
			StartMonth = reader.GetInt32(WeeklyEventScheduleTableColumns.StartMonth.ToString());
			StartDayOfMonth = reader.GetInt32(WeeklyEventScheduleTableColumns.StartDayOfMonth.ToString());
			StartYear = reader.GetInt32(WeeklyEventScheduleTableColumns.StartYear.ToString());
			EndMonth = reader.GetInt32(WeeklyEventScheduleTableColumns.EndMonth.ToString());
			EndDayOfMonth = reader.GetInt32(WeeklyEventScheduleTableColumns.EndDayOfMonth.ToString());
			EndYear = reader.GetInt32(WeeklyEventScheduleTableColumns.EndYear.ToString());
			// DaysOfWeek is kept as the raw stored integer; this class doesn't split it into days.
			DaysOfWeek = reader.GetNotNullInt32(WeeklyEventScheduleTableColumns.DaysOfWeek.ToString());
		}
	}
}
