/*
 * Builds the column values for rows of the SwitchLeg table. GetDataDictionary turns each
 * SwitchLegData record into one named value per column: identity and parent link, naming and zone
 * and controller links, level limits and timings, night-light and emergency settings, load and
 * feed details, lamp-life values and Xid. SQLiteTable fixes the table, and Instance returns one
 * shared writer.
 */
using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.SQLiteDataWriters
{
    /// <summary>
    /// Data writer for writing switch leg data from RAMSES.
    /// </summary>
    public class SwitchLegSQLiteDataWriter : SQLiteDataWriterBase
    {
        public override SQLiteDBInfo.SQLiteTables SQLiteTable
        {
            // This fixed value ties the writer to one table, and every key below must name a
            // column of it.
            get { return SQLiteDBInfo.SQLiteTables.SwitchLeg; }
        }

        public SwitchLegSQLiteDataWriter()
        {
        }

        private static SwitchLegSQLiteDataWriter instance;
        private static readonly object objectLock = new object();

        public static SwitchLegSQLiteDataWriter Instance
        {
            get
            {
                // The first null test avoids locking after the writer exists. The second test,
                // inside the lock, keeps racing threads from each storing a new writer.
                if (instance == null)
                {
                    lock (objectLock)
                    {
                        if (instance == null)
                        {
                            instance = new SwitchLegSQLiteDataWriter();
                        }
                    }
                }

                return instance;
            }
        }

        protected override Dictionary<string, object> GetDataDictionary(IDataObject dataObject)
        {
            var data = new Dictionary<string, object>();

            // A wrong record type or null input leaves the cast null, and the method then returns
            // an empty dictionary.
            var switchLegData = dataObject as SwitchLegData;

            if (switchLegData != null)
            {
                // Keys are enum member names from ToString, so the column names equal the
                // identifiers. No key repeats, so Add never throws here.
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.ObjectID.ToString(), switchLegData.ObjectID);
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.ParentID.ToString(), switchLegData.ParentID);
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.ParentType.ToString(), switchLegData.ParentType);
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.Etag.ToString(), switchLegData.Etag);
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.SortOrder.ToString(), switchLegData.SortOrder);
                // IntegrationID, Name and the links to zone, controller and gain group are copied
                // as they stand, with no lookup to confirm the linked objects exist.
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.IntegrationID.ToString(), switchLegData.IntegrationID);
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.Name.ToString(), switchLegData.Name);
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.AssociatedZoneId.ToString(), switchLegData.AssociatedZoneId);
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.OutputNumberOnLink.ToString(), switchLegData.OutputNumberOnLink);
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.ControllerId.ToString(), switchLegData.ControllerID);
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.GainGroupAssignedToID.ToString(), switchLegData.GainGroupAssignedToID);
                // The maximum and minimum levels are copied unchecked. Nothing here enforces that
                // the minimum is not above the maximum.
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.AbsoluteMaximumLevel.ToString(), switchLegData.AbsoluteMaximumLevel);
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.AbsoluteMinimumLevel.ToString(), switchLegData.AbsoluteMinimumLevel);
                // The timing and threshold values (burn-in, inrush delay, run-hours threshold) go
                // in unconverted, in whatever units the record uses.
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.BurnInTime.ToString(), switchLegData.BurnInTime);
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.ElectronicBypassLevel.ToString(), switchLegData.ElectronicBypassLevel);
                // HighEnd and LowEnd are likewise stored with no ordering or range check.
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.HighEnd.ToString(), switchLegData.HighEnd);
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.InrushDelay.ToString(), switchLegData.InrushDelay);
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.LampRunHoursThreshold.ToString(), switchLegData.LampRunHoursThreshold);
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.LowEnd.ToString(), switchLegData.LowEnd);
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.ManualOverrideLevel.ToString(), switchLegData.ManualOverrideLevel);
                // The night-light flag and level, and the emergency mode and level, are stored
                // independently. No rule here ties a level to its flag or mode.
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.IsNightLight.ToString(), switchLegData.IsNightLight);
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.EmergencyModeType.ToString(), switchLegData.EmergencyModeType);
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.EmergencyLevel.ToString(), switchLegData.EmergencyLevel);
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.NightlightLevel.ToString(), switchLegData.NightlightLevel);
                // LoadType and ProcessorLoadType are separate columns, each copied from its own
                // property with no mapping between them.
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.LoadType.ToString(), switchLegData.LoadType);
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.ProcessorLoadType.ToString(), switchLegData.ProcessorLoadType);
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.ControllableOutputNumber.ToString(), switchLegData.ControllableOutputNumber);
                // Feed, AFCI and BallastInterfaceID are boxed as they are, with no conversion at
                // this step.
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.Feed.ToString(), switchLegData.Feed);
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.AFCI.ToString(), switchLegData.AFCI);
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.BallastInterfaceID.ToString(), switchLegData.BallastInterfaceID);
                // The lamp-life values and the tuning-support flag are copied straight from the
                // record.
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.LifeExpectancy.ToString(), switchLegData.LifeExpectancy);
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.EndOfLifeWarningTime.ToString(), switchLegData.EndOfLifeWarningTime);
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.IsTuningSettingsSupported.ToString(), switchLegData.IsTuningSettingsSupported);
                // Xid is the last value added. Column order does not matter, because each value is
                // found by its key.
                data.Add(SQLiteDBInfo.SwitchLegTableColumns.Xid.ToString(), switchLegData.Xid);
            }

            return data;
        }
    }
}
