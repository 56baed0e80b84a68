/*
 * Reads one preset assignment row and copies its parent link and, for Edit, its assignable object
 * and command fields. It then hands the same modification to a second builder chosen by the
 * assignment's command type. That second builder adds its own properties for both Add and Edit.
 */
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.SQLiteDataReaders;

public class PresetAssignmentSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
{
    public override SQLiteTables SQLiteTable => SQLiteTables.PresetAssignment;

    public override IList<string> TableColumns => Enum.GetNames(typeof(PresetAssignmentTableColumns));

    public PresetAssignmentSQLiteDataReader(uint systemId) : base(systemId) { }

    protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
    {
        return new PresetAssignmentDBData(reader);
    }

    public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
    {
        if (GetProcessorDBData(databaseModificationsDBData.ObjectID) is PresetAssignmentDBData presetAssignmentDBData)
        {
            databaseModificationsDBData.ParentID = presetAssignmentDBData.ParentID;
            databaseModificationsDBData.ParentType = presetAssignmentDBData.ParentType;
            if (databaseModificationsDBData.DatabaseUpdateAction == DatabaseUpdateActions.Update)
            {
                databaseModificationsDBData.AddProperty((uint)PropertySelection.AssignableObjectID, presetAssignmentDBData.AssignableObjectId);
                // The three enum-typed fields are sent as their uint values.
                databaseModificationsDBData.AddProperty((uint)PropertySelection.AssignableObjectType, (uint)presetAssignmentDBData.AssignableObjectType);
                databaseModificationsDBData.AddProperty((uint)PropertySelection.AssignmentCommandGroup, (uint)presetAssignmentDBData.AssignmentCommandGroup);
                databaseModificationsDBData.AddProperty((uint)PropertySelection.AssignmentCommandType, (uint)presetAssignmentDBData.AssignmentCommandType);
                databaseModificationsDBData.AddProperty((uint)PropertySelection.ExtendedObjectID, presetAssignmentDBData.ExtendedObjectID);
            }

            using ITweakedPropertyDataBuilder tweakedPropertyDataBuilder =
                TweakedPropertyDataReaderFactory.GetWriter(SystemId, presetAssignmentDBData.AssignmentCommandType);
            // When the factory returns no builder, the null-conditional call is skipped and the
            // modification keeps only the assignment's own fields; the builder is disposed on
            // leaving the block. The delegated builder looks up its row by this same ObjectID.
            tweakedPropertyDataBuilder?.PopulatePropertyData(databaseModificationsDBData);
        }
    }
}
