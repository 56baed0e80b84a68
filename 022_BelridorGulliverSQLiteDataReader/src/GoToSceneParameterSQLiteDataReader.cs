/*
 * Reads one scene-step parameter row by object id and hands its scene number and delay to a
 * pending modification. It uses the TKINT property ids for Add and the plain Scene and Delay ids
 * for Edit. Other actions, or an id with no row, add nothing and leave the parent fields
 * untouched.
 */
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.SQLiteDataReaders;

public class GoToSceneParameterSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
{
    public override SQLiteTables SQLiteTable => SQLiteTables.AssignmentCommandGoToSceneParameter;

    public override IList<string> TableColumns => Enum.GetNames(typeof(GoToSceneParamTableColumns));

    public GoToSceneParameterSQLiteDataReader(uint systemId) : base(systemId) { }

    protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
    {
        return new GoToSceneParameterDBData(reader);
    }

    /// <summary>
    /// The row is fetched with the modification's ObjectID, one query per call; the cached
    /// ProcessorDBDataCollection is not consulted.
    /// </summary>
    public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
    {
        if (GetProcessorDBData(databaseModificationsDBData.ObjectID) is GoToSceneParameterDBData goToSceneParameterDBData)
        {
            switch (databaseModificationsDBData.DatabaseUpdateAction)
            {
                case DatabaseUpdateActions.Insert:
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.SceneTKINT, goToSceneParameterDBData.SceneNumber);
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.DelayTKINT, goToSceneParameterDBData.Delay);
                    break;
                case DatabaseUpdateActions.Update:
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.Scene, goToSceneParameterDBData.SceneNumber);
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.Delay, goToSceneParameterDBData.Delay);
                    break;
            }
        }
    }
}
