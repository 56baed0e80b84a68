/*
 * Fills the change record for a saved button group. The base class fetches the row by ObjectID,
 * and the reader overload of GetProcessorDBData wraps it in a ButtonGroupDBData.
 * PopulatePropertyData copies the parent link first. Then, only for an update, it adds eight
 * column values keyed by the uint value of their ButtonGroupTableColumns entry. Any other action
 * throws.
 */
using System;
using System.Collections.Generic;
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader;

public class ButtonGroupSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
{
    public override SQLiteDBInfo.SQLiteTables SQLiteTable => SQLiteDBInfo.SQLiteTables.ButtonGroup;

    /// <summary>
    /// Names of the column enum in declaration order, built as a new array on each read; these are
    /// the columns the base reader works with.
    /// </summary>
    public override IList<string> TableColumns => Enum.GetNames(typeof(SQLiteDBInfo.ButtonGroupTableColumns));

    public ButtonGroupSQLiteDataReader(uint systemId) : base(systemId)
    {
    }

    protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
    {
        return new ButtonGroupDBData(reader);
    }

    public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
    {
        var buttonGroupDBData = GetProcessorDBData(databaseModificationsDBData.ObjectID) as ButtonGroupDBData;
        // A null after the as-cast leaves the change record untouched, so no exception is raised
        // here even for an action that is not handled.
        if (buttonGroupDBData == null)
        {
            // Do not populate anything
            return;
        }

        databaseModificationsDBData.ParentID = buttonGroupDBData.ParentID;
        databaseModificationsDBData.ParentType = buttonGroupDBData.ParentType;

        if (databaseModificationsDBData.DatabaseUpdateAction == DatabaseUpdateActions.Update)
        {
            // Keys are the uint value of each ButtonGroupTableColumns entry, so the keys sent
            // follow that enum's numbering.
            databaseModificationsDBData.AddProperty((uint)ButtonGroupTableColumns.ExtendedObjectID,
                buttonGroupDBData.ExtendedObjectID);
            databaseModificationsDBData.AddProperty((uint)ButtonGroupTableColumns.SortOrder, buttonGroupDBData.SortOrder);
            databaseModificationsDBData.AddProperty((uint)ButtonGroupTableColumns.Note, buttonGroupDBData.Note);
            databaseModificationsDBData.AddProperty((uint)ButtonGroupTableColumns.ButtonGroupProgrammingType,
                buttonGroupDBData.ButtonGroupProgrammingType);
            databaseModificationsDBData.AddProperty((uint)ButtonGroupTableColumns.GroupType, buttonGroupDBData.GroupType);
            databaseModificationsDBData.AddProperty((uint)ButtonGroupTableColumns.AllowRaiseLowerEvent,
                buttonGroupDBData.AllowRaiseLowerEvent);
            databaseModificationsDBData.AddProperty(
                (uint)ButtonGroupTableColumns.StandaloneQsTemplateButtonGroupInfoIdProcessor,
                buttonGroupDBData.StandaloneQsTemplateButtonGroupInfoIdProcessor);
            databaseModificationsDBData.AddProperty((uint)ButtonGroupTableColumns.ButtonGroupInfoId,
                buttonGroupDBData.ButtonGroupInfoID);
        }
        else
        {
            // Insert and any other action land here after the parent link has already been set on
            // the record.
            throw new NotImplementedException($"Action {databaseModificationsDBData.DatabaseUpdateAction} is not defined for ButtonGroup {databaseModificationsDBData.ObjectID}");
        }

    }
}
