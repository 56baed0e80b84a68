/*
 * Data adapter whose commands are fake commands. One constructor takes a ready-made select
 * command. The other calls the factory once for each of the delete, insert, select and update
 * commands, in that order, marks each one as a stored procedure, and uses the given name as its
 * CommandText.
 */
using System;
using System.Data;
using System.Data.Common;

namespace Belridor.Gulliver.DatabaseMockingFramework
{
    public class MockDbDataAdapter : DbDataAdapter, IMockDbDataAdapter
    {
        public MockDbDataAdapter(DbCommand dbCommand) => SelectCommand = dbCommand;

        public MockDbDataAdapter(string deleteStoredProcedureName, string insertStoredProcedureName, string selectStoredProcedureName, string updateStoredProcedureName,Func<DbCommand> commandFactoryFunc)
        {
            DeleteCommand = getDbCommand(deleteStoredProcedureName); 
            InsertCommand = getDbCommand(insertStoredProcedureName);
            SelectCommand = getDbCommand(selectStoredProcedureName);
            UpdateCommand = getDbCommand(updateStoredProcedureName);

            DbCommand getDbCommand(string storedProcedureName)
            {
                DbCommand dbCommand = commandFactoryFunc();
                dbCommand.CommandType = CommandType.StoredProcedure;
                dbCommand.CommandText = storedProcedureName;
                return dbCommand;
            }
        }
    }
}
