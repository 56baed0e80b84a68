/*
 * Maps rows of the HvacScheduleEvent table to HvacScheduleEventDBData objects and fills
 * modification records for that table. The base class turns each row into an object through the
 * GetProcessorDBData(reader) override. PopulatePropertyData looks the object up again by its id
 * and copies its parent. For an addition it also copies the cool and heat set points, the event
 * minute and the enabled flag.
 */
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.PCDesigner.DatabaseAccessServices;
using System.Collections.Generic;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader
{
    internal class HvacScheduleEventSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
    {
        #region Public Properties
        public override SQLiteDBInfo.SQLiteTables SQLiteTable { get { return SQLiteDBInfo.SQLiteTables.HvacScheduleEvent; } }

        /// <summary>
        /// Column names come from the HvacScheduleEventTableColumns enum, so adding a member there
        /// changes this list, and a new array is built on every read.
        /// </summary>
        public override IList<string> TableColumns { get { return typeof(SQLiteDBInfo.HvacScheduleEventTableColumns).GetEnumNames(); } }
        #endregion

        #region Constructors
        public HvacScheduleEventSQLiteDataReader(uint systemId)
                : base(systemId)
        {

        }
        #endregion

        #region Public Functions
        /// <summary>
        /// Populates the processor DB data properties.
        /// </summary>
        public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
        {
            // The as cast yields null both when no row matches the id and when the lookup returns
            // another data type. In either case the record is left unchanged.
            HvacScheduleEventDBData hvacScheduleEventDBData = GetProcessorDBData(databaseModificationsDBData.ObjectID) as HvacScheduleEventDBData;
            if (hvacScheduleEventDBData != null)
            {
                databaseModificationsDBData.ParentID = hvacScheduleEventDBData.ParentID;
                databaseModificationsDBData.ParentType = hvacScheduleEventDBData.ParentType;

                // Only ADD copies values. Updates and every other action get the parent fields and
                // nothing more, and no action throws here.
                if (databaseModificationsDBData.DatabaseUpdateAction == SQLiteDBInfo.DatabaseUpdateActions.Insert)
                {
                    // Each enum member is cast to uint to act as the property id, so the record's
                    // keys follow the enum's numeric values.
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.HvacScheduleEventTableColumns.CoolSetPoint, hvacScheduleEventDBData.CoolSetPoint);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.HvacScheduleEventTableColumns.HeatSetPoint, hvacScheduleEventDBData.HeatSetPoint);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.HvacScheduleEventTableColumns.EventMinute, hvacScheduleEventDBData.EventMinute);
                    databaseModificationsDBData.AddProperty((uint)SQLiteDBInfo.HvacScheduleEventTableColumns.EventEnabled, hvacScheduleEventDBData.EventEnabled);
                }
            }
        }
        #endregion

        #region Overridable Functions
        protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
        {
            return new HvacScheduleEventDBData(reader);
        }
        #endregion
    }
}
