/*
 * Reads the highest schema version from the VersionInfo table on first use and caches it for the
 * reader's lifetime.
 */
using System;
using System.Collections.Generic;

using Belridor.Gulliver.DBDataProviders;
using Belridor.Gulliver.InfoObjects.SQLiteDBInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.SQLiteDataReaders
{
    public class VersionInfoSQLiteDataReader : SQLiteDataReaderBase
    {
        protected VersionInfoDBData versionInfoDBData;

        public override SQLiteTables SQLiteTable => SQLiteTables.VersionInfo;
        public override IList<string> TableColumns => typeof(VersionInfoTableColumns).GetEnumNames();

        /// <summary>
        /// Gets the latest schema version from VersionInfo table.
        /// </summary>
        /// <value>
        /// The latest schema version.
        /// </value>
        public uint LatestSchemaVersion => Convert.ToUInt32(VersionInfoDBData?.Version);

        private VersionInfoDBData VersionInfoDBData
        {
            get
            {
                // If the query returns no row, the field stays null, so every later access runs
                // the query again.
                if (versionInfoDBData == null)
                {
                    PopulateVersionDBData();
                }

                return versionInfoDBData;
            }
        }

        protected override string GetSelectQuery()
        {
            // Casting to FLOAT sorts versions numerically. As text, "9" would rank above "10", but
            // as numbers 10 comes first, and Limit 1 keeps only that row.
            return string.Format("{0} Order By Cast({1} AS FLOAT) Desc Limit 1", base.GetSelectQuery(), VersionInfoTableColumns.Version);
        }

        private void PopulateVersionDBData()
        {
            using (IBelridorDataReader dataReader = GetDataReader(GetSelectQuery()))
            {
                // With Limit 1 the loop runs at most once, and it keeps the last row read.
                while (dataReader.Read())
                {
                    versionInfoDBData = new VersionInfoDBData(dataReader);
                }
            }
        }
    }
}
