/*
 * Reads a shade group row. The ExtendedProcessorDBData base fills its columns, then the name is
 * read from the ShadeGroupTableColumns.Name column.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.DBDataProviders
{
    public class ShadeGroupDBData : ExtendedProcessorDBData
    {
        public ShadeGroupDBData(IBelridorDataReader reader) : base(reader) { }

        public string Name { get; private set; }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            base.InitializeFromDatabase(reader);
            Name = reader.GetString(ShadeGroupTableColumns.Name.ToString());
        }

        /// <summary>
        /// Supplies the column name that the base class asks for. This class itself never reads an
        /// extended object ID.
        /// </summary>
        protected override string ExtendedObjectIDColumnName => "ExtendedObjectID";
    }
}
