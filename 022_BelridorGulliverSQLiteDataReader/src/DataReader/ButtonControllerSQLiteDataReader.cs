/*
 * Turns a saved button controller record into the change record sent on for the control processor.
 * The base class reads the row by ObjectID, and the reader overload of GetProcessorDBData wraps
 * that row in a ButtonControllerDBData. PopulatePropertyData then copies the parent link and, for
 * an update, the changed columns, each keyed by its column enum value.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader;

public class ButtonControllerSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
{ 
    public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.ButtonController;
    public override IList<string> TableColumns => Enum.GetNames(typeof(SQLiteDBInfo.ButtonControllerTableColumns));

    public ButtonControllerSQLiteDataReader(uint systemId) : base(systemId)
    {
    }

    protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
    {
        return new ButtonControllerDBData(reader);
    }

    public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
    {
        // If the lookup by ObjectID yields null or an object of another type, the as-cast gives
        // null and the change record is left as it came in.
        var buttonControllerDBData = GetProcessorDBData(databaseModificationsDBData.ObjectID) as ButtonControllerDBData;
        if (buttonControllerDBData == null)
        {
            //Do not populate anything
            return;
        }

        databaseModificationsDBData.ParentID = buttonControllerDBData.ParentID;
        databaseModificationsDBData.ParentType = buttonControllerDBData.ParentType;

        if (databaseModificationsDBData.DatabaseUpdateAction == SQLiteDBInfo.DatabaseUpdateActions.Update)
        {
            databaseModificationsDBData.AddProperty((uint)ButtonControllerTableColumns.ExtendedObjectID, buttonControllerDBData.ExtendedObjectID);
            databaseModificationsDBData.AddProperty((uint)ButtonControllerTableColumns.SortOrder, buttonControllerDBData.SortOrder);
            databaseModificationsDBData.AddProperty((uint)ButtonControllerTableColumns.MultitapTime, buttonControllerDBData.MultitapTime);
        }
        else
        {
            // Every action but Update, Insert included, ends here, and ParentID and ParentType
            // have already been written by then.
            throw new NotImplementedException($"Action {databaseModificationsDBData.DatabaseUpdateAction} not defined for Button Controller {databaseModificationsDBData.ObjectID}");
        }

    }
}
