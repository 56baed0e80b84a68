/*
 * Stored procedure whose rows come entirely from the ExecuteFunc delegate; no constructor sets
 * that delegate, so it must be assigned before Execute.
 */
using System;
using System.Collections.Generic;

namespace Belridor.Gulliver.DatabaseMockingFramework
{
    public class MockDBFreeFormRowSetCommandInfo : MockDBCommandInfo, IMockDBFreeFormRowSetCommandInfo
    {
        public MockDBFreeFormRowSetCommandInfo() { }
        public MockDBFreeFormRowSetCommandInfo(string storedProcedureName) : base(storedProcedureName) { }
        public MockDBFreeFormRowSetCommandInfo(string storedProcedureName, string? tableName) : base(storedProcedureName, tableName) { }

        public Func<IMockDbCommand, IEnumerable<IMockDBTableRow>> ExecuteFunc { get; set; }

        public IEnumerable<IMockDBTableRow> Execute(IMockDbCommand command) => ExecuteFunc(command);
    }
}
