/*
 * Makes every global reference reader connect to the shared global database file instead of the
 * data file the base class would create.
 */
using System.Data.SQLite;

namespace Belridor.Gulliver.SQLiteDataReaders.DataReader.GlobalDatabaseReaders
{
    public abstract class SQLiteGlobalDBDataReaderBase:SQLiteDataReaderBase
    {
        #region Overriden properties
        protected override SQLiteConnection SQLiteConnection
        {
            get
            {
                if (sqliteConnection == null)
                {
                    // The connection is opened once on first use and then reused until Dispose
                    // closes it and clears the field.
                    sqliteConnection = new SQLiteConnection(new SQLiteGlobalDBDataFile().ConnectionString);
                    sqliteConnection.Open();
                }

                return sqliteConnection;
            }
        }

        #endregion
    }
}
