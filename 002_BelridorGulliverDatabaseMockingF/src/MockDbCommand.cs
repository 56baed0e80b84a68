/*
 * Fake command that hands execution to MockDBProvider and to the command infos registered there.
 * It takes the provider's connection when it is created and owns its own parameter collection.
 * ExecuteNonQuery passes the whole command to the provider, while ExecuteReader looks up a command
 * info by CommandText and wraps that info's rows in a reader.
 */
using System.Data;
using System.Data.Common;

namespace Belridor.Gulliver.DatabaseMockingFramework
{
    public class MockDbCommand : DbCommand, IMockDbCommand
    {
        private MockDbConnection mockDbConnection;
        private readonly MockDataParameterCollection mockDbDataParameters;
        private readonly MockDBProvider mockDBProvider;
        private MockDbTransaction mockDbTransaction;

        public MockDbCommand(MockDBProvider mockDBProvider)
        {
            this.mockDBProvider = mockDBProvider;
            mockDbConnection = mockDBProvider.Connection;
            mockDbDataParameters = new MockDataParameterCollection();
        }

        public override bool DesignTimeVisible { get; set; }
        public override System.Data.CommandType CommandType { get; set; }
        public override int CommandTimeout { get; set; }
        public override string CommandText { get; set; }
        public string TableStoreName => mockDBProvider.TableStoreName;
        public override UpdateRowSource UpdatedRowSource { get; set; }
        /// <summary>
        /// Only a MockDbTransaction is accepted; any other value, null included, fails the type
        /// test and throws InvalidOperationException.
        /// </summary>
        protected override DbTransaction DbTransaction
        {
            get => mockDbTransaction;
            set
            {
                if (value is MockDbTransaction mockDbTransaction)
                {
                    this.mockDbTransaction = mockDbTransaction;
                }
                else
                    throw new System.InvalidOperationException("Value must be of type MockDbTransaction");
            }
        }

        protected override DbParameterCollection DbParameterCollection { get => mockDbDataParameters; }
        /// <summary>
        /// As with the transaction, only a MockDbConnection is accepted, so assigning null also
        /// throws.
        /// </summary>
        protected override DbConnection DbConnection
        {
            get => mockDbConnection;
            set
            {
                if (value is MockDbConnection mockDbConnection)
                {
                    this.mockDbConnection = mockDbConnection;
                }
                else
                    throw new System.InvalidOperationException("Value must be of type MockDbConnection");
            }
        }
        public void AddParameter(string parameterName, object value) => mockDbDataParameters.Add(new MockDbDataParameter(parameterName, value));
        public override void Cancel() => throw new System.NotImplementedException();
        /// <summary>
        /// The provider carries out the command. Its handlers do not count the rows they change, so
        /// the result is -1, ADO.NET's value for a count that is not known.
        /// </summary>
        public override int ExecuteNonQuery()
        {
            mockDBProvider.ExecuteNonQuery(this);
            return -1;
        }
        public override object ExecuteScalar() => throw new System.NotImplementedException();
        public override void Prepare() => throw new System.NotImplementedException();
        protected override DbParameter CreateDbParameter() => new MockDbDataParameter();

        /// <summary>
        /// Looks up the command info registered for CommandText in the provider's static
        /// CommandInfos. Only an info that returns a row set produces rows; an unregistered text or
        /// an info of another kind gives an empty MockBelridorDataReader. The behavior argument is
        /// not used.
        /// </summary>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {

            if (MockDBProvider.CommandInfos.TryGetValue(CommandText, out IMockDBCommandInfo? mockDBCommandInfo))
                if (mockDBCommandInfo is IMockDBReturnRowSetCommandInfo mockDBReturnRowSetCommandInfo)
                    return new MockBelridorDataReader(mockDBReturnRowSetCommandInfo.Execute(this));

            return new MockBelridorDataReader(null);
        }
    }
}
