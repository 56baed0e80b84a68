/*
 * Describes a select-style stored procedure whose rows come from a caller-supplied filter
 * function. MockDBProvider.ExecuteReader wraps the result in a reader. The function receives this
 * info object and the executing command, so it can combine what was configured here with the
 * command's parameters and store name.
 */
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DatabaseMockingFramework;

/// <summary>
/// Mocked database return row commands.
/// </summary>
/// <seealso cref="Belridor.Gulliver.DatabaseMockingFramework.MockDBCommandInfo" />
/// <seealso cref="Belridor.Gulliver.DatabaseMockingFramework.IMockDBSelectCommandInfo" />
public class MockDBSelectCommandInfo : MockDBCommandInfo, IMockDBSelectCommandInfo
{
    /// <summary>
    /// Initializes a new instance of the <see cref="MockDBSelectCommandInfo" /> class.
    /// </summary>
    public MockDBSelectCommandInfo()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MockDBSelectCommandInfo" /> class.
    /// </summary>
    /// <param name="storedProcedureName">Name of the stored procedure.</param>
    public MockDBSelectCommandInfo(string storedProcedureName) : base(storedProcedureName)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MockDBSelectCommandInfo" /> class.
    /// </summary>
    /// <param name="storedProcedureName">Name of the stored procedure.</param>
    /// <param name="tableName">Name of the table.</param>
    public MockDBSelectCommandInfo(string storedProcedureName, string tableName) : base(storedProcedureName, tableName)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MockDBSelectCommandInfo" /> class.
    /// </summary>
    /// <param name="storedProcedureName">Name of the stored procedure.</param>
    /// <param name="tableName">Name of the table.</param>
    /// <param name="filterFunc">The filter function, which receives command info and command as argument and returns matches rows from actual 
    /// table mocked using respective table name created for the test class on demand.</param>
    public MockDBSelectCommandInfo(string storedProcedureName, string tableName, Func<IMockDBCommandInfo, IMockDbCommand, IEnumerable<IMockDBTableRow>> filterFunc)
        : base(storedProcedureName, tableName)
    {
        FilterFunc = filterFunc;
    }

    /// <summary>
    /// Gets or sets the filter function.
    /// </summary>
    /// <value>
    /// The filter function.
    /// </value>
    public Func<IMockDBCommandInfo, IMockDbCommand, IEnumerable<IMockDBTableRow>> FilterFunc { get; set; }

    /// <summary>
    /// Executes the command.
    /// </summary>
    /// <param name="command">The command.</param>
    /// <returns></returns>
    public virtual IEnumerable<IMockDBTableRow> Execute(IMockDbCommand command)
    {
        // The filter runs on every execution and nothing is cached. The first three constructors
        // leave FilterFunc null, so it must be set before execution, otherwise this delegate call
        // throws NullReferenceException. The method is virtual, so a subclass can replace how rows
        // are produced.
        return FilterFunc(this, command);
    }
}
