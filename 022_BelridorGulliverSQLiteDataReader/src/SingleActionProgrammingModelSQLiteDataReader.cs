/*
 * Reads one single-action programming model row and passes its parent link to a pending
 * modification, adding the extended object id only for an Edit.
 */
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.SQLiteDataReaders;

public class SingleActionProgrammingModelSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
{
    public SingleActionProgrammingModelSQLiteDataReader(uint systemId) : base(systemId) { }

    public override SQLiteTables SQLiteTable => SQLiteTables.SingleActionProgrammingModel;

    public override IList<string> TableColumns => Enum.GetNames(typeof(SingleActionProgrammingModelTableColumns));

    protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
    {
        return new SingleActionProgrammingModelDBData(reader);
    }

    /// <summary>
    /// The row is fetched by the modification's ObjectID. Parent id and type are set for every
    /// action, and a missing row leaves everything unchanged. An Add therefore carries no
    /// properties from this table.
    /// </summary>
    public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
    {
        if (GetProcessorDBData(databaseModificationsDBData.ObjectID) is SingleActionProgrammingModelDBData singleActionProgrammingModelDBData)
        {
            databaseModificationsDBData.ParentID = singleActionProgrammingModelDBData.ParentID;
            databaseModificationsDBData.ParentType = singleActionProgrammingModelDBData.ParentType;

            if (databaseModificationsDBData.DatabaseUpdateAction == DatabaseUpdateActions.Update)
            {
                databaseModificationsDBData.AddProperty((uint)PropertySelection.ExtendedObjectID, singleActionProgrammingModelDBData.ExtendedObjectID);
            }
        }
    }
}
