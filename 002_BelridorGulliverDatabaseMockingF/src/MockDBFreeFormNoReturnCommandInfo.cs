/*
 * Stored procedure with no result, whose only behaviour is the ExecuteAction delegate; the
 * delegate receives the command and can read its parameters.
 */
using System;

namespace Belridor.Gulliver.DatabaseMockingFramework
{
    public class MockDBFreeFormNoReturnCommandInfo : MockDBCommandInfo, IMockDBReturnNothingCommandInfo
    {
        public MockDBFreeFormNoReturnCommandInfo() { }
        public MockDBFreeFormNoReturnCommandInfo(string storedProcedureName) : base(storedProcedureName) { }
        public MockDBFreeFormNoReturnCommandInfo(string storedProcedureName, string? tableName) : base(storedProcedureName, tableName) { }
        public MockDBFreeFormNoReturnCommandInfo(string storedProcedureName, Action<IMockDbCommand> executeAction) : this(storedProcedureName, default, executeAction) { }
        public MockDBFreeFormNoReturnCommandInfo(string storedProcedureName, string? tableName, Action<IMockDbCommand> executeAction) : base(storedProcedureName, tableName) => ExecuteAction = executeAction;

        /// <summary>
        /// Only the constructors that take an action set this delegate; with the other constructors
        /// it must be assigned before Execute is called.
        /// </summary>
        public Action<IMockDbCommand> ExecuteAction { get; set; }

        public void Execute(IMockDbCommand command) => ExecuteAction(command);
    }
}
