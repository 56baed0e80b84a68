/*
 * Reads one preset row and copies its parent link into a pending modification for any action. Only
 * an Edit also receives the extended object id, ETag, preset type, sort order and name. An object
 * id with no row adds nothing.
 */
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.SQLiteDataReaders;

public class PresetSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
{
    public override SQLiteTables SQLiteTable => SQLiteTables.Preset;

    public override IList<string> TableColumns => Enum.GetNames(typeof(PresetTableColumns));

    public PresetSQLiteDataReader(uint systemId) : base(systemId) { }

    protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
    {
        return new PresetDBData(reader);
    }

    /// <summary>
    /// Unlike the preset assignment reader, this one delegates to no further builder, and an Add
    /// carries no properties beyond the parent fields.
    /// </summary>
    public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
    {
        if (GetProcessorDBData(databaseModificationsDBData.ObjectID) is PresetDBData presetDBData)
        {
            databaseModificationsDBData.ParentID = presetDBData.ParentID;
            databaseModificationsDBData.ParentType = presetDBData.ParentType;
            if (databaseModificationsDBData.DatabaseUpdateAction == DatabaseUpdateActions.Update)
            {
                databaseModificationsDBData.AddProperty((uint)PropertySelection.ExtendedObjectID, presetDBData.ExtendedObjectID);
                // The row's Etag is sent unchanged under the ETag property id.
                databaseModificationsDBData.AddProperty((uint)PropertySelection.ETag, presetDBData.Etag);
                databaseModificationsDBData.AddProperty((uint)PropertySelection.PresetType, presetDBData.PresetType);
                databaseModificationsDBData.AddProperty((uint)PropertySelection.SortOrder, presetDBData.SortOrder);
                databaseModificationsDBData.AddProperty((uint)PropertySelection.Name, presetDBData.Name);
            }           
        }
    }
}
