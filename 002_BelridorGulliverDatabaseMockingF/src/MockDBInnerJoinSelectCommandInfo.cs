/*
 * Joins the rows of two select command infos on a shared column and returns the combined rows.
 * Both selects run against the same command. Each matching pair gives a new row with the primary
 * row's fields plus the joined row's fields, minus the joined row's join column.
 */
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DatabaseMockingFramework
{
    public class MockDBInnerJoinSelectCommandInfo : MockDBCommandInfo, IMockDBReturnRowSetCommandInfo
    {
        private string joinColumnName;
        private IMockDBSelectCommandInfo joinedSelectCommandInfo;
        private IMockDBSelectCommandInfo primarySelectCommandInfo;

        public IMockDBSelectCommandInfo PrimarySelectCommandInfo { get => primarySelectCommandInfo; }
        public IMockDBSelectCommandInfo JoinedSelectCommandInfo { get => joinedSelectCommandInfo; }

        /// <summary>
        /// This overload leaves JoinColumnName null until it is assigned.
        /// </summary>
        public MockDBInnerJoinSelectCommandInfo(string storedProcedureName, IMockDBSelectCommandInfo primarySelectCommandInfo, IMockDBSelectCommandInfo joinedSelectCommandInfo) : this(storedProcedureName, null, primarySelectCommandInfo, joinedSelectCommandInfo) { }

        public MockDBInnerJoinSelectCommandInfo(string storedProcedureName, string joinColumnName, IMockDBSelectCommandInfo primarySelectCommandInfo, IMockDBSelectCommandInfo joinedSelectCommandInfo) : base(storedProcedureName)
        {
            JoinColumnName = joinColumnName;
            this.primarySelectCommandInfo = primarySelectCommandInfo;
            this.joinedSelectCommandInfo = joinedSelectCommandInfo;
        }

        /// <summary>
        /// Upper-cased when set, so "Id" is stored as "ID".
        /// </summary>
        public string JoinColumnName
        {
            get => joinColumnName;
            set => joinColumnName = value?.ToUpperInvariant();
        }

        /// <summary>
        /// A primary row without the join column is dropped. If the joined select returns no rows
        /// at all, every primary row that has the join column is passed through unchanged. Example:
        /// primary IDs 1 and 2 with two joined rows for ID 1 give two rows for ID 1 and none for ID
        /// 2; with no joined rows, rows 1 and 2 both come back.
        /// </summary>
        public IEnumerable<IMockDBTableRow> Execute(IMockDbCommand command)
        {
            IEnumerable < IMockDBTableRow> primarySelectCommandInfoResults = primarySelectCommandInfo.Execute(command);
            IEnumerable<IMockDBTableRow> joinedSelectCommandInfoResults = joinedSelectCommandInfo.Execute(command);

            List<IMockDBTableRow> returnRows = new List<IMockDBTableRow>();
            foreach (IMockDBTableRow primaryTableRow in primarySelectCommandInfoResults)
                if (primaryTableRow.TryGetFieldByName(JoinColumnName, out IMockDBTableField primaryJoinColumn))
                {
                    if (joinedSelectCommandInfoResults.Any())
                    {
                        foreach (IMockDBTableRow joinedTableRow in joinedSelectCommandInfoResults)
                            if (joinedTableRow.TryGetFieldByName(JoinColumnName, out IMockDBTableField joinedJoinColumn) &&
                                joinedJoinColumn.FieldValue.Equals(primaryJoinColumn.FieldValue))
                            {
                                IMockDBTableRow row = new MockDBTableRow(primaryTableRow.Fields);
                                // Leaves out the joined row's join column, so the join column
                                // appears only once in the result, with the value from the primary
                                // row.
                                row.AddFields(joinedTableRow.Fields.Where(jTF=> jTF.FieldName != JoinColumnName));
                                returnRows.Add(row);
                            }
                    }
                    else
                        returnRows.Add(new MockDBTableRow(primaryTableRow.Fields));
                }
            return returnRows;
        }
    }
}
