/*
 * Supplies SQL Server connections and a SQL Server script processor to the shared conversion logic
 * in DBConversionInformationBase. The base constructor stores the connection string, the
 * transaction flag and the optional command timeout.
 */
using Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer.Conversion;

using Microsoft.Data.SqlClient;

using System.Data;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework.SQLServer
{
    /// <summary>
    /// This class contains all the conversion information that is required to convert a project/application database
    /// </summary>
    internal class SQLConversionInformation : DBConversionInformationBase, IDBConversionInformation
    {
        internal SQLConversionInformation(string connectionString, bool useTransaction, int? commandTimeout) : base(connectionString, useTransaction, commandTimeout) { }

        /// <summary>
        /// Passes a null timeout, leaving the command timeout unset for callers that do not give
        /// one.
        /// </summary>
        internal SQLConversionInformation(string connectionString, bool useTransaction) : this(connectionString, useTransaction, null) { }

        internal override IDbConnection CreateNewConnection()
        {
            return new SqlConnection(this.ConnectionString);
        }

        protected override IDbConnection CreateNewConnectionWithMARSDisabled()
        {
            string connectionString = this.ConnectionString;
            string marsString = "MultipleActiveResultSets";
            // The keyword is matched case-insensitively. Only the setting from the keyword up to and
            // including its ';' is removed, so any settings after it are kept. A match at position 0,
            // or no match at all, leaves the string unchanged.
            int index = this.ConnectionString.IndexOf(marsString, StringComparison.InvariantCultureIgnoreCase);
            if (index > 0)
            {
                int end = this.ConnectionString.IndexOf(';', index);
                connectionString = end < 0 ? this.ConnectionString.Remove(index) : this.ConnectionString.Remove(index, end - index + 1);
            }
            return new SqlConnection(connectionString);
        }

        internal override IConversionScriptProcessor CreateScriptProcessor()
        {
            return new SQLServerConversionScriptProcessor();
        }
    }
}
