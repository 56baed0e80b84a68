/*
 * Runs several child command infos as one stored procedure with no result, whatever order they
 * were passed in: updates first, then inserts, then deletes. Children of other kinds are not run.
 */
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DatabaseMockingFramework
{
    public class MockDBCompoundUpdateCommandInfo : MockDBCommandInfo, IMockDBReturnNothingCommandInfo
    {
        private readonly IEnumerable<IMockDBCommandInfo> mockDBCommandInfos;
        public IEnumerable<IMockDBCommandInfo> MockDBCommandInfos { get => mockDBCommandInfos; }

        /// <summary>
        /// Stores the params array itself, so the set of children is fixed once the object is
        /// constructed.
        /// </summary>
        public MockDBCompoundUpdateCommandInfo(string storedProcedureName, params IMockDBCommandInfo[] mockDBCommandInfos) : base(storedProcedureName) => this.mockDBCommandInfos = mockDBCommandInfos;

        public void Execute(IMockDbCommand command)
        {
            foreach (IMockDBUpdateCommandInfo mockDBUpdateCommandInfo in mockDBCommandInfos.OfType<IMockDBUpdateCommandInfo>())
                mockDBUpdateCommandInfo.Execute(command);

            foreach (IMockDBInsertCommandInfo mockDBInsertCommandInfo in mockDBCommandInfos.OfType<IMockDBInsertCommandInfo>())
                mockDBInsertCommandInfo.Execute(command);

            foreach (IMockDBDeleteCommandInfo mockDBDeleteCommandInfo in mockDBCommandInfos.OfType<IMockDBDeleteCommandInfo>())
                mockDBDeleteCommandInfo.Execute(command);
        }

        /// <summary>
        /// Lists the TableName of every child, including children that Execute skips; entries may
        /// be null.
        /// </summary>
        public override IEnumerable<string?> GetTableNames() => mockDBCommandInfos.Select(mockDBInsertCommandInfo => mockDBInsertCommandInfo.TableName).ToArray();
    }
}
