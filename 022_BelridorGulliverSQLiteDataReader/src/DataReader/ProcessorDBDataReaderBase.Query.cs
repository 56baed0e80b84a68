/*
 * Written for the build (the first commit holds only the query half of this partial class): the
 * system whose extracted data file the reader opens, and the lookup of one row by its ObjectID that
 * the change-record builders (PopulatePropertyData) call. The lookup fills the configured WHERE
 * format as the global readers and the date-list reader do; a missing row gives null.
 */
using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader
{
    public abstract partial class ProcessorDBDataReaderBase
    {
        public uint SystemID { get; private set; }

        protected override ISQLiteDataFile CreateDataFile() => new SQLiteProcessorSystemDataFile(SystemID);

        protected IProcessorDBData GetProcessorDBData(uint objectId)
        {
            using (IBelridorDataReader reader = GetDataReader(string.Format(WhereClauseFormat, GetSelectQuery(), TableDefaultColumns.ObjectID, objectId)))
            {
                return reader.Read() ? GetProcessorDBData(reader) : null;
            }
        }
    }
}
