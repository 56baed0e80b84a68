/*
 * Inserts one row, built from the command's parameters, into the table named by TableName in the
 * command's table store.
 */
using System.Data;
using System.Linq;

namespace Belridor.Gulliver.DatabaseMockingFramework
{
    public class MockDBInsertCommandInfo : MockDBCommandInfo, IMockDBInsertCommandInfo
    {
        public MockDBInsertCommandInfo() { }
        public MockDBInsertCommandInfo(string storedProcedureName) : base(storedProcedureName) { }
        public MockDBInsertCommandInfo(string storedProcedureName, string? tableName) : base(storedProcedureName, tableName) { }

        public virtual void Execute(IMockDbCommand command)
        {
            // If the store has no table with that name, nothing is inserted and no error is
            // raised.
            if (MockDBProvider.GetTableStore(command.TableStoreName).TryGetValue(TableName, out IMockDBTable mockDBTable))
            {
                IMockDBTableRow row = new MockDBTableRow();
                // Only parameters with a mapping in ParameterInfos become fields, named after the
                // mapped column. For example, @ID=5 and @NAME="x" with only @ID mapped to ID give
                // the row {ID: 5}. The row is added even when no parameter matched.
                foreach (IDbDataParameter dataParameter in command.Parameters)
                    if (ParameterInfos.FirstOrDefault(pI => pI.ParameterName == dataParameter.ParameterName) is IMockDBCommandParameterInfo parameterInfo)
                        row.AddField(parameterInfo.ColumnName, dataParameter.Value);
                mockDBTable.AddRow(row);
            }
        }
    }
}
