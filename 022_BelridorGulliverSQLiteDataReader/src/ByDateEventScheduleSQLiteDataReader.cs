/*
 * Supplies the sync feed with date-based schedule details: it looks the schedule up by the
 * change-log entry's ObjectID, copies the schedule's parent onto the entry and, for updates only,
 * adds the weekly-override flag.
 */
namespace Belridor.Gulliver.SQLiteDataReaders
{
    using System;
    using System.Collections.Generic;

    using Belridor.Gulliver.DBDataProviders;
    using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
    using Belridor.PCDesigner.DatabaseAccessServices;

    public class ByDateEventScheduleSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
    {
        #region Properties

        public override SQLiteTables SQLiteTable => SQLiteTables.ByDateEventSchedule;

        public override IList<string> TableColumns => Enum.GetNames(typeof(ByDateEventScheduleTableColumns));

        #endregion

        #region Constructors

        public ByDateEventScheduleSQLiteDataReader(UInt32 systemId) : base(systemId)
        { }

        #endregion

        #region Methods

        protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader) => new ByDateEventScheduleDBData(reader);

        public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
        {
            // If the lookup yields nothing of this type, null included, the entry keeps no parent
            // and no properties, and nothing is logged.
            if (GetProcessorDBData(databaseModificationsDBData.ObjectID) is ByDateEventScheduleDBData byDateEventScheduleDBData)
            {
                databaseModificationsDBData.ParentID = byDateEventScheduleDBData.ParentID;
                databaseModificationsDBData.ParentType = byDateEventScheduleDBData.ParentType;

                // Insert and Delete entries carry only the parent. An Insert that the change-log
                // reader turned into an Update also gets the flag.
                if (databaseModificationsDBData.DatabaseUpdateAction == DatabaseUpdateActions.Update)
                {
                    databaseModificationsDBData.AddProperty((uint)ByDateEventScheduleObjectProperties.DoesOverrideWeeklyEvents, byDateEventScheduleDBData.DoesOverrideWeeklyEvents);
                }
            }
        }
        #endregion
    }
}
