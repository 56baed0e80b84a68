/*
 * Reads a scene row. After the base class fills its columns, the record's only column of its own,
 * the name, is read with GetString from the column named by SceneTableColumns.Name.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.DBDataProviders
{
    public class SceneDBData : ProcessorDBDataBase
    {
        public SceneDBData(IBelridorDataReader reader) : base(reader)
        { }

        public string Name{ get; private set; }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // initialize the data from the DB tables in lower base classes
            base.InitializeFromDatabase(reader);

            // initialize the data from the DB tables in this class
            this.Name = reader.GetString(SceneTableColumns.Name.ToString());
        }
    }
}
