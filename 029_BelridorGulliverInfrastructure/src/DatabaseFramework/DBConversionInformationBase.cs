/*
 * Holds the settings one conversion run needs: a connection string, whether to wrap the work in a
 * transaction, and an optional command timeout. It also manages the connection and transaction
 * that conversion steps share. Derived classes supply the concrete connection and script-processor
 * types, while this class opens the connection, starts the transaction when requested and exposes
 * both through CurrentConnection and CurrentTransaction. When UseTransaction is true,
 * CreateNewOpenConnectionWithOptionalTransaction must run before CommitTransactionIfExists or
 * RollbackTransactionIfExists, because the transaction is created only there.
 */
using System;
using System.Data;


namespace Belridor.Gulliver.Infrastructure.DatabaseFramework
{
    /// <summary>
    /// Db converter base class
    /// </summary>
    public abstract class DBConversionInformationBase : IDBConversionInformation
    {

        #region Instance Fields

        /// <summary>
        /// DB connection string
        /// </summary>
        private string connectionString = null;
        /// <summary>
        /// DB transaction setting
        /// </summary>
        private bool useTransaction = false;
        /// <summary>
        /// DB command timeout settings
        /// </summary>
        private int? commandTimeout = null;
        /// <summary>
        /// DB connection object
        /// </summary>
        private IDbConnection currentConnection = null;
        /// <summary>
        /// DB transaction object
        /// </summary>
        private IDbTransaction transaction = null;
        /// <summary>
        /// DB script processor
        /// </summary>
        private IConversionScriptProcessor scriptProcessor = null;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor with commandTimeout
        /// </summary>
        /// <param name="connectionString">Connection string</param>
        /// <param name="useTransaction">Use transaction</param>
        /// <param name="commandTimeout">DB command timeout setting</param>
        internal protected DBConversionInformationBase(String connectionString, bool useTransaction, int? commandTimeout)
        {
            this.connectionString = connectionString;
            this.useTransaction = useTransaction;
            this.commandTimeout = commandTimeout;

            // The connection and transaction stay null until
            // CreateNewOpenConnectionWithOptionalTransaction is called.
            currentConnection = null;
            transaction = null;
        }

        /// <summary>
        /// Constructor without command timeout parameter
        /// </summary>
        /// <param name="connectionString">Connection string</param>
        /// <param name="useTransaction">Use transaction</param>
        internal protected DBConversionInformationBase(String connectionString, bool useTransaction)
            : this(connectionString, useTransaction, null)
        {
        }

        #endregion

        #region Instance Methods

        /// <summary>
        /// Creates a new DB connection open and associated that with transaction-if set in conversion object
        /// </summary>
        /// <returns></returns>
        public IDbConnection CreateNewOpenConnectionWithOptionalTransaction()
        {
            // Each call replaces the stored connection, and the transaction as well when
            // UseTransaction is true, so CurrentConnection and CurrentTransaction always describe
            // the latest call.
            currentConnection = CreateNewConnection();
            currentConnection.Open();
            if (UseTransaction)
            {
                // The transaction is created only when UseTransaction is true; otherwise the
                // stored transaction is left as it was.
                transaction = currentConnection.BeginTransaction();
            }

            return currentConnection;
        }

        /// <summary>
        /// Creates and opens a new DB connection with MARS disabled
        /// </summary>
        /// <returns></returns>
        public IDbConnection CreateNewOpenConnectionWithMARSDisabled()
        {
            // This connection is neither stored nor tied to the transaction, so the caller owns it
            // and must close it.
            var connectionToReturn = CreateNewConnectionWithMARSDisabled();
            connectionToReturn.Open();

            return connectionToReturn;
        }

        /// <summary>
        /// Commits the transaction is transaction is to be used
        /// </summary>
        public void CommitTransactionIfExists()
        {
            if (UseTransaction)
            {
                // Commits the transaction from the latest
                // CreateNewOpenConnectionWithOptionalTransaction call; without that call the field
                // is still null.
                transaction.Commit();
            }
        }

        /// <summary>
        /// Rolls back the transaction is transaction is to be used
        /// </summary>
        public void RollbackTransactionIfExists()
        {
            if (UseTransaction)
            {
                // Rolls back that same transaction, with the same precondition as the commit.
                transaction.Rollback();
            }
        }

        #endregion

        #region Instance Properties

        /// <summary>
        /// DB connecetion string
        /// </summary>
        protected string ConnectionString
        {
            get { return connectionString; }
        }

        /// <summary>
        /// Use transaction field
        /// </summary>
        public bool UseTransaction
        {
            get { return useTransaction; }
        }

        /// <summary>
        /// DB command timeout field
        /// </summary>
        public int? CommandTimeout
        {
            get { return commandTimeout; }
            // The timeout is settable after construction, so it can change between steps.
            set { commandTimeout = value; }
        }

        /// <summary>
        /// Current open connection object
        /// </summary>
        public IDbConnection CurrentConnection
        {
            get { return currentConnection; }
        }

        /// <summary>
        /// Current transaction object
        /// </summary>
        public IDbTransaction CurrentTransaction
        {
            get { return transaction; }
        }

        /// <summary>
        /// Script processing object associated with this conversion class
        /// </summary>
        public IConversionScriptProcessor ScriptProcessor
        {
            get
            {
                // Created on first access through the derived class's CreateScriptProcessor and
                // reused afterwards.
                if (scriptProcessor == null)
                    scriptProcessor = CreateScriptProcessor();
                return scriptProcessor;
            }
        }

        #endregion

        #region Abstract Methods

        /// <summary>
        /// Create the object of parser to be used to process sql script
        /// </summary>
        /// <returns></returns>
        internal abstract IConversionScriptProcessor CreateScriptProcessor();

        /// <summary>
        /// Create a connection to be used for the conversion purposes
        /// </summary>
        /// <returns></returns>
        internal abstract IDbConnection CreateNewConnection();

        /// <summary>
        /// Create a connection with MARS disabled to be used for the conversion purposes
        /// </summary>
        /// <returns></returns>
        protected abstract IDbConnection CreateNewConnectionWithMARSDisabled();

        #endregion
    }
}
