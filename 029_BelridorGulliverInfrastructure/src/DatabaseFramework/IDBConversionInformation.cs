/*
 * Holds the shared state of one database conversion: the open connection, an optional transaction,
 * a default command timeout, and the script processor that runs SQL. A conversion opens a
 * connection through one of the two create methods and runs its scripts. It then finishes with
 * CommitTransactionIfExists or RollbackTransactionIfExists, and both are declared to act only when
 * a transaction is active, so they can be called whether or not UseTransaction produced one. A
 * null CommandTimeout means this object supplies no default timeout.
 */
using System;
using System.Data;

namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    /// <summary>
    /// Defines the interface for a container of database conversion information.
    /// </summary>
    public interface IDBConversionInformation
    {
        /// <summary>
        /// Gets whether or not conversions performed via this instance are always in a single transaction.
        /// </summary>
        bool UseTransaction { get; }

        /// <summary>
        /// Gets the command timeout for conversion activities.
        /// </summary>
        /// <remarks>
        /// If provided, this value will be used by default when executing commands.
        /// </remarks>
        Nullable<int> CommandTimeout { get; set; }

        /// <summary>
        /// Gets the current connection.
        /// </summary>
        IDbConnection CurrentConnection { get; }
        
        /// <summary>
        /// Gets the current transaction.
        /// </summary>
        IDbTransaction CurrentTransaction { get; }

        /// <summary>
        /// Each of the processor's methods takes an IDBConversionInformation, so a script run
        /// receives a context like this one to draw its connection, transaction and timeout from.
        /// </summary>
        IConversionScriptProcessor ScriptProcessor { get; }

        /// <summary>
        /// Creates and opens a new connection with an optional transaction, if transactions are enabled.
        /// </summary>
        IDbConnection CreateNewOpenConnectionWithOptionalTransaction();
        
        /// <summary>
        /// Creates and opens a new connection with an optional transaction, if transactions are enabled.
        /// MARS on connction is disabled.
        /// </summary>
        IDbConnection CreateNewOpenConnectionWithMARSDisabled();
        
        /// <summary>
        /// Commit the transaction if one is active in the instance.
        /// </summary>
        void CommitTransactionIfExists();

        /// <summary>
        /// Rolls back the transaction if one is active in the instance.
        /// </summary>
        void RollbackTransactionIfExists();
    }
}
