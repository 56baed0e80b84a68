/*
 * Builds the column/value map for one UpdateHvacDataParameterData record for the
 * UpdateHvacDataParameter table. A row holds the object id and HVAC settings: heat and cool set
 * points, operating, fan and eco modes, schedule status, and the emergency, restore, lock and
 * power-loss states. It has no parent, etag or sort-order columns. Callers use the single
 * Instance.
 */
namespace Belridor.Gulliver.SQLiteDataWriters;

using Belridor.Gulliver.DataProviderObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using System.Collections.Generic;

public class UpdateHvacDataParameterSQLiteDataWriter : SQLiteDataWriterBase
{
    #region properties
    /// <summary>
    /// The outer null test skips the lock after creation, and the inner test under objectLock stops
    /// a duplicate build.
    /// </summary>
    public static UpdateHvacDataParameterSQLiteDataWriter Instance
    {
        get
        {
            if (instance == null)
            {
                lock (objectLock)
                {
                    if (instance == null)
                    {
                        instance = new UpdateHvacDataParameterSQLiteDataWriter();
                    }
                }
            }

            return instance;
        }
    }

    public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.AssignmentCommandUpdateHvacDataParameter;
    #endregion properties

    #region methods
    protected override Dictionary<string, object> GetDataDictionary(IDataObject? dataObject)
    {
        // A null or mismatched input leaves the cast null, and the method returns an empty
        // dictionary.
        UpdateHvacDataParameterData? updateHvacDataParameterData = dataObject as UpdateHvacDataParameterData;

        Dictionary<string, object> updateHvacDataParameterCollection = new();

        if (updateHvacDataParameterData != null)
        {
            // A matching record always yields eleven keys, one per column below, whatever the
            // values are.
            updateHvacDataParameterCollection.Add(UpdateHvacDataParameterTableColumns.ObjectID.ToString(), updateHvacDataParameterData.ObjectID);
            // Set points and modes are copied unchanged. No check here ensures, for example, that
            // HeatSetPoint is below CoolSetPoint.
            updateHvacDataParameterCollection.Add(UpdateHvacDataParameterTableColumns.HeatSetPoint.ToString(), updateHvacDataParameterData.HeatSetPoint);
            updateHvacDataParameterCollection.Add(UpdateHvacDataParameterTableColumns.CoolSetPoint.ToString(), updateHvacDataParameterData.CoolSetPoint);
            updateHvacDataParameterCollection.Add(UpdateHvacDataParameterTableColumns.OperatingMode.ToString(), updateHvacDataParameterData.OperatingMode);
            updateHvacDataParameterCollection.Add(UpdateHvacDataParameterTableColumns.FanMode.ToString(), updateHvacDataParameterData.FanMode);
            updateHvacDataParameterCollection.Add(UpdateHvacDataParameterTableColumns.EcoMode.ToString(), updateHvacDataParameterData.EcoMode);
            updateHvacDataParameterCollection.Add(UpdateHvacDataParameterTableColumns.ScheduleStatus.ToString(), updateHvacDataParameterData.ScheduleStatus);
            updateHvacDataParameterCollection.Add(UpdateHvacDataParameterTableColumns.EmergencyState.ToString(), updateHvacDataParameterData.EmergencyState);
            updateHvacDataParameterCollection.Add(UpdateHvacDataParameterTableColumns.RestoreState.ToString(), updateHvacDataParameterData.RestoreState);
            updateHvacDataParameterCollection.Add(UpdateHvacDataParameterTableColumns.LockState.ToString(), updateHvacDataParameterData.LockState);
            updateHvacDataParameterCollection.Add(UpdateHvacDataParameterTableColumns.PowerLossState.ToString(), updateHvacDataParameterData.PowerLossState);
        }

        return updateHvacDataParameterCollection;
    }
    #endregion methods

    #region fields
    private static readonly object objectLock = new();
    private static UpdateHvacDataParameterSQLiteDataWriter? instance;
    #endregion fields
}
