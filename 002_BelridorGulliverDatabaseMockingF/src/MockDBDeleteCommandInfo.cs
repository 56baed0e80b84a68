/*
 * Deletes the rows picked by a filter delegate, optionally after running a callback, and returns
 * nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DatabaseMockingFramework
{
    public class MockDBDeleteCommandInfo : MockDBCommandInfo, IMockDBDeleteCommandInfo, IMockDBReturnNothingCommandInfo
    {
        public MockDBDeleteCommandInfo() { }
        public MockDBDeleteCommandInfo(string storedProcedureName) : base(storedProcedureName) { }
        public MockDBDeleteCommandInfo(string storedProcedureName, string? tableName) : base(storedProcedureName, tableName) { }
        public MockDBDeleteCommandInfo(string storedProcedureName, string tableName, Func<IMockDBCommandInfo, IMockDbCommand, IEnumerable<IMockDBTableRow>> filterFunc) : base(storedProcedureName, tableName) => FilterFunc = filterFunc;

        public Action<IMockDbCommand>? BeforeDeleteAction { get; set; }

        public Func<IMockDBCommandInfo, IMockDbCommand, IEnumerable<IMockDBTableRow>>? FilterFunc { get; set; }

        /// <summary>
        /// FilterFunc must be set before this runs. Its result is copied with ToArray before any
        /// row is removed, so the removals cannot disturb the sequence being walked. Each row is
        /// removed from its own Table, so the filter may return rows from any table.
        /// </summary>
        public virtual void Execute(IMockDbCommand command)
        {
            BeforeDeleteAction?.Invoke(command);
            foreach (IMockDBTableRow row in FilterFunc!(this, command).ToArray())
                row.Table.RemoveRow(row);
        }
    }
}
