/*
 * Reads one level-step parameter row by object id and copies its level, fade and delay into a
 * pending database modification. Add actions receive the TKINT property ids and Edit actions the
 * plain ones, with the same three values. Any other action, or an object id with no row, leaves
 * the modification unchanged.
 */
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.SQLiteDataReaders;

public class GoToLevelParameterSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
{
    public override SQLiteTables SQLiteTable => SQLiteTables.AssignmentCommandGoToLevelParameter;

    public override IList<string> TableColumns => Enum.GetNames(typeof(GoToLevelParamTableColumns));

    public GoToLevelParameterSQLiteDataReader(uint systemId) : base(systemId) { }

    protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
    {
        return new GoToLevelParameterDBData(reader);
    }

    /// <summary>
    /// Looks the row up with the modification's own ObjectID, so the parameter row must carry that
    /// id; ParentID and ParentType are left as the caller set them.
    /// </summary>
    public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
    {
        if (GetProcessorDBData(databaseModificationsDBData.ObjectID) is GoToLevelParameterDBData goToLevelParameterDBData)
        {
            switch (databaseModificationsDBData.DatabaseUpdateAction)
            {
                case DatabaseUpdateActions.Insert:
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.LevelTKINT, goToLevelParameterDBData.Level);
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.FadeTKINT, goToLevelParameterDBData.Fade);
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.DelayTKINT, goToLevelParameterDBData.Delay);
                    break;
                case DatabaseUpdateActions.Update:
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.Level, goToLevelParameterDBData.Level);
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.Fade, goToLevelParameterDBData.Fade);
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.Delay, goToLevelParameterDBData.Delay);
                    break;
            }
        }
    }
}
