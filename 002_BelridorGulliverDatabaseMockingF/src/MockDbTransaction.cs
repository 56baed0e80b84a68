/*
 * A minimal ADO.NET transaction handed out for a mock connection. It reports the isolation level
 * and the connection it was created with, and keeps the state of the connection's table store as
 * it was when the transaction began: Commit keeps every change made since, Rollback (or disposing
 * a transaction that was not committed) puts the store's tables, rows and field values back.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;

namespace Belridor.Gulliver.DatabaseMockingFramework;

/// <summary>
/// The mock database transaction.
/// </summary>
/// <seealso cref="DbTransaction" />
/// <seealso cref="System.Data.IDbTransaction" />
/// <seealso cref="System.IDisposable" />
public class MockDbTransaction : DbTransaction, IDbTransaction
{
    /// <summary>
    /// The isolation level
    /// </summary>
    private readonly IsolationLevel isolationLevel;

    /// <summary>
    /// The mock database connection
    /// </summary>
    private readonly MockDbConnection mockDbConnection;

    /// <summary>
    /// Puts the table store back as it was when the transaction began; null once the transaction
    /// has completed.
    /// </summary>
    private Action rollbackAction;

    /// <summary>
    /// Initializes a new instance of the <see cref="MockDbTransaction" /> class.
    /// </summary>
    public MockDbTransaction(MockDbConnection mockDbConnection) : this(mockDbConnection, IsolationLevel.ReadCommitted)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MockDbTransaction" /> class.
    /// </summary>
    /// <param name="mockDbConnection">The mock database connection.</param>
    /// <param name="isolationLevel">The isolation level.</param>
    public MockDbTransaction(MockDbConnection mockDbConnection, IsolationLevel isolationLevel)
    {
        this.mockDbConnection = mockDbConnection;
        // Both values are fixed at construction. The one-argument constructor supplies
        // ReadCommitted.
        this.isolationLevel = isolationLevel;
        rollbackAction = SaveTableStore(mockDbConnection.TableStoreName);
    }

    /// <summary>
    /// Specifies the isolation level.
    /// </summary>
    /// <value>
    /// The isolation level.
    /// </value>
    public override IsolationLevel IsolationLevel => isolationLevel;

    /// <summary>
    /// Gets the connection.
    /// </summary>
    /// <value>
    /// The connection.
    /// </value>
    protected override DbConnection DbConnection => mockDbConnection;

    /// <summary>
    /// Commits the transaction: the changes made since it began stay.
    /// </summary>
    public override void Commit() => Complete();

    /// <summary>
    /// Rolls the transaction back: the table store is put back as it was when it began.
    /// </summary>
    public override void Rollback() => Complete().Invoke();

    /// <summary>
    /// A transaction disposed before it completed is rolled back.
    /// </summary>
    /// <param name="disposing">if set to <c>true</c> [disposing].</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && rollbackAction != null)
        {
            Rollback();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Ends the transaction and hands back what rolls it back.
    /// </summary>
    /// <exception cref="InvalidOperationException">The transaction has already completed.</exception>
    private Action Complete()
    {
        Action action = rollbackAction ?? throw new InvalidOperationException("This transaction has completed; it is no longer usable.");
        rollbackAction = null;
        return action;
    }

    /// <summary>
    /// Saves which tables the store holds, which rows each table holds and each field's value.
    /// </summary>
    /// <param name="tableStoreName">Name of the table store.</param>
    /// <returns>The action that puts them back.</returns>
    private static Action SaveTableStore(string tableStoreName)
    {
        var tables = MockDBProvider.GetTableStore(tableStoreName).Values
            .Select(table => (table, rows: table.Rows
                .Select(row => (row, values: row.Fields.Select(field => (field, field.FieldValue)).ToArray()))
                .ToArray()))
            .ToArray();

        return () =>
        {
            MockDBProvider.SetTables(tableStoreName, tables.Select(savedTable => savedTable.table));
            foreach (var (table, rows) in tables)
            {
                foreach (var row in table.Rows.ToArray())
                {
                    table.RemoveRow(row);
                }

                foreach (var (row, values) in rows)
                {
                    foreach (var (field, value) in values)
                    {
                        field.SetValue(value);
                    }

                    table.AddRow(row);
                }
            }
        };
    }
}
