/*
 * Runs a group of child command infos and then one main delete, as a single stored procedure with
 * no result. Children run grouped by kind, whatever order they were passed in: updates first, then
 * inserts, then deletes. Children of any other kind are skipped.
 */
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DatabaseMockingFramework
{
    public class MockDBCompoundDeleteCommandInfo : MockDBCommandInfo, IMockDBReturnNothingCommandInfo
    {
        private readonly IEnumerable<IMockDBCommandInfo> mockDBCommandInfos;
        private readonly IMockDBDeleteCommandInfo deleteCommandInfo;
        public IMockDBDeleteCommandInfo DeleteCommandInfo { get => deleteCommandInfo; }

        public MockDBCompoundDeleteCommandInfo(string storedProcedureName, IMockDBDeleteCommandInfo deleteCommandInfo, params IMockDBCommandInfo[] mockDBCommandInfos) : base(storedProcedureName)
        {
            this.mockDBCommandInfos = mockDBCommandInfos;
            this.deleteCommandInfo = deleteCommandInfo;
        }

        public void Execute(IMockDbCommand command)
        {
            foreach (IMockDBUpdateCommandInfo mockDBUpdateCommandInfo in mockDBCommandInfos.OfType<IMockDBUpdateCommandInfo>())
                mockDBUpdateCommandInfo.Execute(command);

            foreach (IMockDBInsertCommandInfo mockDBInsertCommandInfo in mockDBCommandInfos.OfType<IMockDBInsertCommandInfo>())
                mockDBInsertCommandInfo.Execute(command);

            foreach (IMockDBDeleteCommandInfo mockDBDeleteCommandInfo in mockDBCommandInfos.OfType<IMockDBDeleteCommandInfo>())
                mockDBDeleteCommandInfo.Execute(command);

            // The main delete runs only after all the children have run, so its filter sees the
            // tables as the children left them.
            deleteCommandInfo.Execute(command);
        }
        /// <summary>
        /// Lists only the children's tables; the main delete's table is not included.
        /// </summary>
        public override IEnumerable<string?> GetTableNames() => mockDBCommandInfos.Select(mockDBInsertCommandInfo => mockDBInsertCommandInfo.TableName).ToArray();
    }
}
