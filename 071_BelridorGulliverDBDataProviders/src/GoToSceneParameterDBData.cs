/*
 * Reads a go-to-scene parameter row. After the base class fills its shared columns, the scene
 * number and the delay are read as required unsigned values, using the GoToSceneParamTableColumns
 * member names as column names.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.PCDesigner.DatabaseAccessServices;
using Belridor.Gulliver.InfoObjects;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;

namespace Belridor.Gulliver.DBDataProviders
{
    public class GoToSceneParameterDBData : ProcessorDBDataBase
    {
        public GoToSceneParameterDBData(IBelridorDataReader reader) : base(reader)
        { }

        /// <summary>
        /// Both properties are non-nullable, which matches the GetNotNullUInt32 reads that fill
        /// them.
        /// </summary>
        public uint SceneNumber { get; private set; }
        public uint Delay { get; private set; }

        protected override void InitializeFromDatabase(IBelridorDataReader reader)
        {
            // initialize the data from the DB tables in lower base classes
            base.InitializeFromDatabase(reader);

            // initialize the data from the DB tables in this class
            this.SceneNumber = reader.GetNotNullUInt32(GoToSceneParamTableColumns.SceneNumber.ToString());
            this.Delay = reader.GetNotNullUInt32(GoToSceneParamTableColumns.Delay.ToString());
        }
    }
}
