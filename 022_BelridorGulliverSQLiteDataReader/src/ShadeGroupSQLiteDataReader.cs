/*
 * Reads one shade group row and fills a pending modification with its parent link, adding the name
 * under the NameTKSTR id only when the group is being added.
 */
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.SQLiteDataReaders
{
    internal class ShadeGroupSQLiteDataReader : ProcessorDBDataReaderBase, ITweakedPropertyDataBuilder
    {
        public override SQLiteTables SQLiteTable => SQLiteTables.ShadeGroup;

        public override IList<string> TableColumns => Enum.GetNames(typeof(ShadeGroupTableColumns));

        public ShadeGroupSQLiteDataReader(uint systemId) : base(systemId) { }

        protected override IProcessorDBData GetProcessorDBData(IBelridorDataReader reader)
        {
            return new ShadeGroupDBData(reader);
        }

        /// <summary>
        /// Edit and other actions receive the parent id and type but no properties; an object id
        /// with no row leaves the modification untouched.
        /// </summary>
        public void PopulatePropertyData(DatabaseModificationsDBData databaseModificationsDBData)
        {
            if (GetProcessorDBData(databaseModificationsDBData.ObjectID) is ShadeGroupDBData shadeGroupDBData)
            {
                databaseModificationsDBData.ParentID = shadeGroupDBData.ParentID;
                databaseModificationsDBData.ParentType = shadeGroupDBData.ParentType;
                // The name is the only column carried for a new group.
                if (databaseModificationsDBData.DatabaseUpdateAction == DatabaseUpdateActions.Insert)
                {
                    databaseModificationsDBData.AddProperty((uint)PropertySelection.NameTKSTR, shadeGroupDBData.Name);
                }
            }
        }
    }
}
