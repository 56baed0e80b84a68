/*
 * Stored procedure that returns one value computed by ExecuteFunc from the command; no constructor
 * sets the delegate, so it must be assigned before ExecuteScalar.
 */
using System;

namespace Belridor.Gulliver.DatabaseMockingFramework
{
    public class MockDBFreeFormScalarCommandInfo : MockDBCommandInfo, IMockDBFreeFormScalarCommandInfo
    {
        public MockDBFreeFormScalarCommandInfo() { }
        public MockDBFreeFormScalarCommandInfo(string storedProcedureName) : base(storedProcedureName) { }
        public MockDBFreeFormScalarCommandInfo(string storedProcedureName, string? tableName) : base(storedProcedureName, tableName) { }

        public Func<IMockDbCommand, object?> ExecuteFunc { get; set; }

        public object? ExecuteScalar(IMockDbCommand command) => ExecuteFunc(command);
    }
}
