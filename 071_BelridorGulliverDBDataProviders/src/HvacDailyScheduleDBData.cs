/*
 * Reads one HVAC daily schedule row: a name plus seven flags, one per weekday, that record which
 * days the schedule is assigned to. The base class fills its shared columns first. Each flag is
 * then read with GetBool from the column named after the matching HvacDailyScheduleTableColumns
 * member.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DBDataProviders
{
    public class HvacDailyScheduleDBData : ProcessorDBDataBase
    {
        public HvacDailyScheduleDBData(IBelridorDataReader reader) : base(reader)
        { }

        public string Name { get; private set; }
        /// <summary>
        /// Each day's flag is read on its own, so a schedule can be marked for several days, for
        /// one day, or for none.
        /// </summary>
        public bool HvacDaysAssignedToMonday { get; private set; }
        public bool HvacDaysAssignedToTuesday { get; private set; }
        public bool HvacDaysAssignedToWednesday { get; private set; }
        public bool HvacDaysAssignedToThursday { get; private set; }
        public bool HvacDaysAssignedToFriday { get; private set; }
        public bool HvacDaysAssignedToSaturday { get; private set; }
        public bool HvacDaysAssignedToSunday { get; private set; }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // The base is called first so that its columns are read before this record's own
            // columns. Every record in this set keeps that order.
            base.InitializeFromDatabase(reader);
            // The name is read with GetString rather than the not-null string accessor used for
            // required text elsewhere.
            Name = reader.GetString(HvacDailyScheduleTableColumns.Name.ToString());
            HvacDaysAssignedToMonday = reader.GetBool(HvacDailyScheduleTableColumns.AssignedToMonday.ToString());
            HvacDaysAssignedToTuesday = reader.GetBool(HvacDailyScheduleTableColumns.AssignedToTuesday.ToString());
            HvacDaysAssignedToWednesday = reader.GetBool(HvacDailyScheduleTableColumns.AssignedToWednesday.ToString());
            HvacDaysAssignedToThursday = reader.GetBool(HvacDailyScheduleTableColumns.AssignedToThursday.ToString());
            HvacDaysAssignedToFriday = reader.GetBool(HvacDailyScheduleTableColumns.AssignedToFriday.ToString());
            HvacDaysAssignedToSaturday = reader.GetBool(HvacDailyScheduleTableColumns.AssignedToSaturday.ToString());
            HvacDaysAssignedToSunday = reader.GetBool(HvacDailyScheduleTableColumns.AssignedToSunday.ToString());
        }
    }
}
