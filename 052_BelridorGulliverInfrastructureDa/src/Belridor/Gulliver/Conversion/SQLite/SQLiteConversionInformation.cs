/*
 * Supplies the SQLite side of a conversion run. It passes the data file's connection string to the
 * base class with the flag set to true, and builds new connections through a connection provider
 * for that same file. These connections are paired with a script processor that runs
 * delimiter-separated scripts.
 */
using System;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLite;
using System.Data;
using Belridor.Gulliver.SQLiteDataWriterService;

namespace Belridor.Gulliver.Conversion.SQLite
{
    public class SQLiteConversionInformation : DBConversionInformationBase
    {
        readonly SQLiteDatabaseConnectionProvider sqliteConnectionProvider;
        public SQLiteConversionInformation(ISQLiteDataFile sqliteDataFile)
            : base(sqliteDataFile.ConnectionString, true)
        {
            sqliteConnectionProvider = new SQLiteDatabaseConnectionProvider(sqliteDataFile);
        }

        internal override IDbConnection CreateNewConnection()
        {
            return sqliteConnectionProvider.GetConnection();
            
        }

        protected override IDbConnection CreateNewConnectionWithMARSDisabled()
        {
            // SQLite connections here have no MARS-disabled variant, so any caller asking for one
            // gets NotSupportedException.
            throw new NotSupportedException();
        }

        internal override IConversionScriptProcessor CreateScriptProcessor()
        {
            return new SQLiteConversionScriptProcessor();
        }

    }
}
