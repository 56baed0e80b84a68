/*
 * Fake connection that only records whether it is open, and creates commands and transactions tied
 * to the same MockDBProvider. No server is contacted: Open and Close just set the state, which
 * starts as Closed, the default ConnectionState value.
 */
using System;
using System.Data;
using System.Data.Common;

namespace Belridor.Gulliver.DatabaseMockingFramework
{
    public class MockDbConnection : DbConnection, IMockDbConnection
    {
        private ConnectionState connectionState;
        private readonly MockDBProvider mockDBProvider;

        public MockDbConnection(MockDBProvider mockDBProvider) : this(mockDBProvider, string.Empty) { }

        public MockDbConnection(MockDBProvider mockDBProvider, string connectionString)
        {
            this.mockDBProvider = mockDBProvider;
            ConnectionString = connectionString;
        }

        public override string ServerVersion { get; }
        public override string DataSource { get; }
        public override string Database { get; }
        public override string ConnectionString { get; set; }
        public override ConnectionState State { get => connectionState; }
        public string TableStoreName => mockDBProvider.TableStoreName;

        public override void ChangeDatabase(string databaseName) => throw new System.NotImplementedException();
        public override void Close() => connectionState = ConnectionState.Closed;
        public override void Open() => connectionState = ConnectionState.Open;
        /// <summary>
        /// The isolation level is ignored; the transaction refers back to this connection and its table store.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => new MockDbTransaction(this);
        /// <summary>
        /// The new command takes its connection from the provider's Connection property, not from
        /// this instance.
        /// </summary>
        protected override DbCommand CreateDbCommand() => new MockDbCommand(mockDBProvider);
    }
}
