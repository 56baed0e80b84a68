/*
 * Builds the change record for a saved button. The base class reads the row by ObjectID, and the
 * reader overload of GetProcessorDBData wraps it in a ButtonDBData. PopulatePropertyData then
 * copies the parent link and, for an update, the extended object id, the backlight level and
 * ButtonInfoId.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader;

public class ButtonSQLiteDataReader: ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
{

    public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.Button;
    /// <summary>
    /// Column names from ButtonTableColumns in declaration order, rebuilt on each read.
    /// </summary>
    public override IList<string> TableColumns => Enum.GetNames(typeof(SQLiteDBInfo.ButtonTableColumns));
    
    public ButtonSQLiteDataReader(uint systemId):base(systemId)
    {
    }
        
    protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
    {
        return new ButtonDBData(reader);
    }


    public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
    {
        // A null after the as-cast ends the call quietly with the change record unchanged.
        ButtonDBData buttonDBData = GetProcessorDBData(databaseModificationsDBData.ObjectID) as ButtonDBData;
        if (buttonDBData == null)
        {
            //Do not populate anything
            return;
        }

        databaseModificationsDBData.ParentID = buttonDBData.ParentID;
        databaseModificationsDBData.ParentType = buttonDBData.ParentType;

        // Only Update is handled here; Insert and every other action throw below, after the parent
        // link has been set.
        if (databaseModificationsDBData.DatabaseUpdateAction == SQLiteDBInfo.DatabaseUpdateActions.Update)
        {
            databaseModificationsDBData.AddProperty((uint)ButtonTableColumns.ExtendedObjectID, buttonDBData.ExtendedObjectID);
            databaseModificationsDBData.AddProperty((uint)ButtonTableColumns.BacklightLevel, buttonDBData.BacklightLevel);
            databaseModificationsDBData.AddProperty((uint)ButtonTableColumns.ButtonInfoId, buttonDBData.ButtonInfoId);
        }
        else
        {
            throw new NotImplementedException($"Action {databaseModificationsDBData.DatabaseUpdateAction} not defined for Button {databaseModificationsDBData.ObjectID}");
        }
    }
}
