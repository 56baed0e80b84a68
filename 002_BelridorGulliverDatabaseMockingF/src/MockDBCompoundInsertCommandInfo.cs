/*
 * Runs several child command infos as one stored procedure, whatever order they were given in:
 * inserts first, then updates, then deletes. Because this class is itself an insert info, it can
 * be nested inside another compound and runs in that compound's insert pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DatabaseMockingFramework
{
    public class MockDBCompoundInsertCommandInfo : MockDBCommandInfo, IMockDBInsertCommandInfo, IMockDBReturnNothingCommandInfo
    {
        private IList<IMockDBCommandInfo> mockDBCommandInfos;
        public IList<IMockDBCommandInfo> MockDBCommandInfos { get => mockDBCommandInfos; }

        /// <summary>
        /// Copies the params array into a List, so Add can grow the set of children later.
        /// </summary>
        public MockDBCompoundInsertCommandInfo(string storedProcedureName, params IMockDBCommandInfo[] mockDBCommandInfos) : base(storedProcedureName) => this.mockDBCommandInfos = mockDBCommandInfos.ToList();
        /// <summary>
        /// Skips a child that is already in the list, judged by its Equals, so adding the same
        /// instance twice still runs it only once.
        /// </summary>
        public void Add(IMockDBCommandInfo command)
        {
            if (!mockDBCommandInfos.Contains(command))
                mockDBCommandInfos.Add(command);

        }

        public void Execute(IMockDbCommand command)
        {
            foreach (IMockDBInsertCommandInfo mockDBInsertCommandInfo in mockDBCommandInfos.OfType<IMockDBInsertCommandInfo>())
                mockDBInsertCommandInfo.Execute(command);

            foreach (IMockDBUpdateCommandInfo mockDBUpdateCommandInfo in mockDBCommandInfos.OfType<IMockDBUpdateCommandInfo>())
                mockDBUpdateCommandInfo.Execute(command);

            foreach (IMockDBDeleteCommandInfo mockDBDeleteCommandInfo in mockDBCommandInfos.OfType<IMockDBDeleteCommandInfo>())
                mockDBDeleteCommandInfo.Execute(command);
        }

        public override IEnumerable<string?> GetTableNames() => mockDBCommandInfos.Select(mockDBInsertCommandInfo => mockDBInsertCommandInfo.TableName).ToArray();
    }
}
