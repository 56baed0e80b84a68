/*
 * A minimal ADO.NET transaction handed out for a mock connection. It only reports the isolation
 * level and the connection it was created with.
 */
using System;
using System.Data;
using System.Data.Common;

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
}
