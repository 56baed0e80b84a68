/*
 * Reads every table's columns and every database object's references from the live database, then
 * turns each ins_, upd_, sel_ or del_ procedure into an in-memory mock command bound to the first
 * known table it references. Load must run its four steps in order, because command building reads
 * both dictionaries and registration reads the built commands. Procedures that call other
 * procedures, or that touch more than one table, are folded into compound or inner-join commands.
 * Every procedure absorbed into one of those is recorded in handledCommands so it is not
 * registered a second time on its own.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Belridor.Gulliver.DatabaseMockingFramework;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects.Test
{
    public static class DatabaseSchemaLoader
    {
        /// <summary>
        /// Table name to column names, in ordinal order thanks to the ORDER BY in LoadTableMapping;
        /// the Prepare methods depend on this when they treat First() as the key column.
        /// </summary>
        private static Dictionary<string, List<string>> tableDefinitions = new Dictionary<string, List<string>>();
        /// <summary>
        /// Referencing object name to the names it references; a referenced name may be a table,
        /// another procedure or something else, and is resolved later by checking which dictionary
        /// holds it.
        /// </summary>
        private static Dictionary<string, List<string>> storedProcedureDependencies = new Dictionary<string, List<string>>();
        /// <summary>
        /// At most one simple command per procedure, built against its first referenced table.
        /// </summary>
        private static Dictionary<string, IMockDBCommandInfo> commands = new Dictionary<string, IMockDBCommandInfo>();
        /// <summary>
        /// Names already folded into a compound command; only Contains and Except read it, so
        /// repeated entries do no harm.
        /// </summary>
        private static List<string> handledCommands = new List<string>();

        public static void Load()
        {
            LoadTableMapping();
            LoadStoredProcedureMapping();
            CreateCommands();
            RegisterCommands();
        }

        private static void LoadTableMapping()
        {
            using (var dbProvider = DataAccessManager.NewProjectProvider("CreateTempTable"))
            {
                dbProvider.SetCommandType(CommandType.Text);
                // Ordering by ordinal position keeps each table's column list in declaration
                // order.
                dbProvider.SetCommandText("SELECT TABLE_NAME, COLUMN_NAME FROM INFORMATION_SCHEMA.COLUMNS ORDER BY Table_Name, ORDINAL_POSITION");

                var reader = dbProvider.ExecuteReader();
                while (reader.Read())
                {
                    // Columns are appended in reader order, so a table's list grows one column per
                    // row.
                    AddTableMapping(reader.GetString("Table_Name"), reader.GetString("Column_Name"));
                }
            }
        }

        private static void AddTableMapping(string tableName, string columnName)
        {
            if (!tableDefinitions.ContainsKey(tableName))
            {
                tableDefinitions.Add(tableName, new List<string>());
            }

            tableDefinitions[tableName].Add(columnName);
        }

        private static void LoadStoredProcedureMapping()
        {
            using (var dbProvider = DataAccessManager.NewProjectProvider("CreateTempSP"))
            {
                dbProvider.SetCommandType(CommandType.Text);
                // Returns one row per object-to-object or object-to-column reference; the
                // referencing object can be of any kind, and only the prefix checks in
                // CreateCommands narrow it to procedures.
                dbProvider.SetCommandText(@"SELECT SP_Name =  o1.name,
                                          Referenced_Object =  ed.referenced_entity_name
                                          FROM sys.sql_expression_dependencies ed
                                          INNER JOIN sys.objects o1
                                          ON ed.referencing_id = o1.object_id
	                                      WHERE referenced_class_desc like 'OBJECT_OR_COLUMN'");

                var reader = dbProvider.ExecuteReader();
                while (reader.Read())
                {
                    AddSPMapping(reader.GetString("SP_Name"), reader.GetString("Referenced_Object"));
                }
            }
        }

        private static void AddSPMapping(string spName, string referenceObjectName)
        {
            // These four procedure names are skipped case-insensitively, so they get no dependency
            // entry and therefore never get a mock command.
            if (string.Compare(spName, "del_ObjectByObject", ignoreCase: true) != 0 &&
                string.Compare(spName, "sel_NextObjectID", ignoreCase: true) != 0 &&
                string.Compare(spName, "sel_CheckIfProjectRequiresXFer", ignoreCase: true) != 0 &&
                string.Compare(spName, "SEL_ASGNDUSERIDSFORTEMPLATE", ignoreCase: true) != 0)
            {
                if (!storedProcedureDependencies.ContainsKey(spName))
                {
                    storedProcedureDependencies.Add(spName, new List<string>());
                }

                // A name that is referenced more than once is appended again rather than merged.
                storedProcedureDependencies[spName].Add(referenceObjectName);
            }
        }

        private static void CreateCommands()
        {
            // Only procedures that kept at least one dependency appear as keys here.
            foreach (var spName in storedProcedureDependencies.Keys)
            {
                var mockCommandInfo = default(IMockDBCommandInfo);

                if (spName.StartsWith("ins_", StringComparison.OrdinalIgnoreCase))
                {
                    // keep everything common to the mock commandInfo object - Insert
                    mockCommandInfo = PrepareInsertCommand(spName, returnSingle: true).FirstOrDefault();
                }
                else if (spName.StartsWith("upd_", StringComparison.OrdinalIgnoreCase))
                {
                    // keep everything common to the mock commandInfo object - Update
                    mockCommandInfo = PrepareUpdateCommand(spName, returnSingle: true).FirstOrDefault();
                }
                else if (spName.StartsWith("sel_", StringComparison.OrdinalIgnoreCase))
                {
                    // keep everything common to the mock commandInfo object - Select
                    mockCommandInfo = PrepareSelectCommand(spName, returnSingle: true).FirstOrDefault();
                }
                else if (spName.StartsWith("del_", StringComparison.OrdinalIgnoreCase))
                {
                    // keep everything common to the mock commandInfo object - Delete
                    mockCommandInfo = PrepareDeleteCommand(spName, returnSingle: true).FirstOrDefault();
                }

                // The result is null when the name has none of the four prefixes or none of its
                // dependencies is a known table, and then nothing is stored.
                if (mockCommandInfo != null)
                {
                    commands[spName] = mockCommandInfo;
                }
            }
        }

        /// <summary>
        /// Chooses candidates for compound registration first, so that names absorbed there can be
        /// excluded from the plain registration loop that follows.
        /// </summary>
        private static void RegisterCommands()
        {
            // register dependent compound commands
            var distinctInnerJoinCommands = storedProcedureDependencies.Keys
                .Where(spName => storedProcedureDependencies[spName].Any(dependency => storedProcedureDependencies.ContainsKey(dependency))).ToList();

            // certainly a hit & trial
            distinctInnerJoinCommands.AddRange(
                storedProcedureDependencies.Keys
                    .Where(spName => storedProcedureDependencies[spName].Where(dependency => tableDefinitions.ContainsKey(dependency)).Distinct().Count() > 1).ToList());

            // Distinct is needed because a procedure can satisfy both selection rules and appear
            // twice in the list.
            foreach (var commandName in distinctInnerJoinCommands.Distinct())
            {
                // An earlier compound command may already have absorbed this name as a dependency.
                if (!handledCommands.Contains(commandName))
                {
                    var mockCompoundCommandInfo = GetCompoundCommand(commandName);

                    // A null result means the candidate had no simple command, so it is neither
                    // registered nor marked as handled.
                    if (mockCompoundCommandInfo != null)
                    {
                        MockDBProvider.RegisterCommandInfo(mockCompoundCommandInfo);
                    }
                }
            }

            // Registers every simple command that no compound command took in, including select
            // commands whose compound form fell back to the plain select.
            foreach (var itemName in commands.Keys.Except(handledCommands))
            {
                MockDBProvider.RegisterCommandInfo(commands[itemName]);
            }
        }

        /// <summary>
        /// Returns null unless the procedure already has a simple command; otherwise it builds a
        /// compound, delete-compound or inner-join command according to the simple command's
        /// concrete type.
        /// </summary>
        private static IMockDBCommandInfo GetCompoundCommand(string compoundProcedureName)
        {
            IMockDBCommandInfo mockCommand = null;

            if (commands.ContainsKey(compoundProcedureName))
            {
                // Builds one command per known table referenced, instead of only the first.
                var mockCommandInfos = GetInnerTableCommands(compoundProcedureName);

                var command = commands.ContainsKey(compoundProcedureName) ?
                    commands[compoundProcedureName] : mockCommandInfos.First();

                // Every list entry carries this procedure's name, so the simple command is added
                // only when no command for this procedure was built.
                if (!mockCommandInfos.Any(cmd => cmd.StoredProcedureName == command.StoredProcedureName))
                {
                    mockCommandInfos.Add(command);
                }

                handledCommands.Add(command.StoredProcedureName);

                // deal with the dependency set
                foreach (var innerDependency in storedProcedureDependencies[command.StoredProcedureName]
                            .Where(dependency => storedProcedureDependencies.ContainsKey(dependency)))
                {
                    // The walk goes at most two levels deep: a dependent procedure with no command
                    // of its own contributes the commands of the procedures it references, and
                    // each name taken in is marked handled unless the outer command is a select.
                    if (commands.ContainsKey(innerDependency))
                    {
                        mockCommandInfos.Add(commands[innerDependency]);

                        if (!(command is MockDBSelectCommandInfo))
                            handledCommands.Add(innerDependency);
                    }
                    else
                    {
                        foreach (var innerDependency2 in storedProcedureDependencies[innerDependency]
                                     .Where(dependency => storedProcedureDependencies.ContainsKey(dependency)))
                        {
                            if (commands.ContainsKey(innerDependency2))
                            {
                                mockCommandInfos.Add(commands[innerDependency2]);

                                if (!(command is MockDBSelectCommandInfo))
                                    handledCommands.Add(innerDependency2);
                            }
                        }
                    }
                }

                // will be individual commands
                if (command is MockDBInsertCommandInfo insertCommand)
                {
                    // The compound insert receives the procedure's own commands together with all
                    // absorbed dependency commands.
                    mockCommand = new MockDBCompoundInsertCommandInfo(command.StoredProcedureName, mockCommandInfos.ToArray());
                }
                else if (command is MockDBUpdateCommandInfo updateCommand)
                {
                    mockCommand = new MockDBCompoundUpdateCommandInfo(command.StoredProcedureName, mockCommandInfos.ToArray());
                }
                else if (command is MockDBDeleteCommandInfo deleteCommand)
                {
                    // The delete command is removed from the list, if it is there, and passed as a
                    // separate primary argument; only the others go into the array.
                    mockCommandInfos.Remove(command);
                    mockCommand = new MockDBCompoundDeleteCommandInfo(command.StoredProcedureName, deleteCommand, mockCommandInfos.ToArray());
                }
                else if (command is MockDBSelectCommandInfo selectCommand)
                {
                    // try to detect the inner dependency then only add the command
                    foreach (var innerDependencyTableName in storedProcedureDependencies[command.StoredProcedureName]
                                 .Where(dependency => tableDefinitions.ContainsKey(dependency)))
                    {
                        // The outer select's own table is skipped, because only a second table can
                        // supply a join.
                        if (string.Compare(innerDependencyTableName, command.TableName, ignoreCase: true) != 0)
                        {
                            // The join column is the first of the inner table's columns that the
                            // outer table also has; for example, inner columns [T2ID, ID] against
                            // outer columns [ID, Name] give ID.
                            var joinColumnName = tableDefinitions[innerDependencyTableName].Intersect(tableDefinitions[command.TableName]).FirstOrDefault();

                            if (!string.IsNullOrWhiteSpace(joinColumnName))
                            {
                                var isSingleItemTable = false;

                                // A case-sensitive "All" suffix makes the inner side return its
                                // whole table instead of filtering on a parameter.
                                if (command.StoredProcedureName.EndsWith("All", StringComparison.Ordinal))
                                {
                                    isSingleItemTable = true;
                                }

                                // basically a copy paste from outer select query
                                var innerCommandToJoin = new MockDBSelectCommandInfo(string.Empty, innerDependencyTableName,
                                    isSingleItemTable ? FilterFuncs.AllInTable() : FilterFuncs.SingleColumnMatch(command.ParameterInfos.First().ParameterName));

                                // The outer command's first parameter is cloned so that the inner
                                // select filters on the same parameter name.
                                if (!isSingleItemTable)
                                {
                                    innerCommandToJoin.Add((IMockDBCommandParameterInfo)command.ParameterInfos.First().Clone());
                                }

                                mockCommand = new MockDBInnerJoinSelectCommandInfo(command.StoredProcedureName, joinColumnName, selectCommand, innerCommandToJoin);
                                // The first referenced table that shares a column wins, and any
                                // further tables are ignored.
                                break;
                            }
                        }
                    }

                    // If no second table shares a column, the plain select is returned, and its
                    // name has already been marked handled.
                    if (mockCommand == null)
                    {
                        mockCommand = selectCommand;
                    }
                }
            }

            return mockCommand;
        }

        /// <summary>
        /// Uses the same prefix dispatch as CreateCommands, but keeps a command for every known
        /// table; a name with none of the prefixes yields an empty list.
        /// </summary>
        private static List<IMockDBCommandInfo> GetInnerTableCommands(string spName)
        {
            var commandInfos = new List<IMockDBCommandInfo>();

            if (spName.StartsWith("ins_", StringComparison.OrdinalIgnoreCase))
            {
                // keep everything common to the mock command object - Insert
                commandInfos.AddRange(PrepareInsertCommand(spName, returnSingle: false).OfType<IMockDBCommandInfo>().ToList());
            }
            else if (spName.StartsWith("upd_", StringComparison.OrdinalIgnoreCase))
            {
                // keep everything common to the mock command object - Update
                commandInfos.AddRange(PrepareUpdateCommand(spName, returnSingle: false).OfType<IMockDBCommandInfo>().ToList());
            }
            else if (spName.StartsWith("sel_", StringComparison.OrdinalIgnoreCase))
            {
                // keep everything common to the mock command object - Select
                commandInfos.AddRange(PrepareSelectCommand(spName, returnSingle: false).OfType<IMockDBCommandInfo>().ToList());
            }
            else if (spName.StartsWith("del_", StringComparison.OrdinalIgnoreCase))
            {
                // keep everything common to the mock command object - Delete
                commandInfos.AddRange(PrepareDeleteCommand(spName, returnSingle: false).OfType<IMockDBCommandInfo>().ToList());
            }

            return commandInfos;
        }

        /// <summary>
        /// Builds one insert command per referenced known table, or only the first when
        /// returnSingle is set.
        /// </summary>
        private static IEnumerable<IMockDBCommandInfo> PrepareInsertCommand(string spName, bool returnSingle)
        {
            var commands = new List<MockDBInsertCommandInfo>();

            foreach (var dependency in storedProcedureDependencies[spName])
            {
                if (tableDefinitions.ContainsKey(dependency))
                {
                    var commandInfo = new MockDBInsertCommandInfo(spName, dependency);

                    foreach (var columnDefinition in tableDefinitions[dependency])
                    {
                        // Every column becomes a parameter named with an @ prefix; for example,
                        // column OrderID is bound to @OrderID.
                        commandInfo.Add("@" + columnDefinition, columnDefinition);
                    }

                    commands.Add(commandInfo);

                    if (returnSingle)
                        break;
                }
            }

            return commands;
        }

        private static IEnumerable<IMockDBCommandInfo> PrepareUpdateCommand(string spName, bool returnSingle)
        {
            var commands = new List<MockDBUpdateCommandInfo>();

            foreach (var dependency in storedProcedureDependencies[spName])
            {
                if (tableDefinitions.ContainsKey(dependency))
                {
                    var commandInfo = new MockDBUpdateCommandInfo(spName, dependency);

                    // Every column becomes a parameter, and the filter then matches rows on the
                    // first parameter, which is the first column in ordinal order.
                    foreach (var columnDefinition in tableDefinitions[dependency])
                    {
                        commandInfo.Add("@" + columnDefinition, columnDefinition);
                    }

                    // search for the primary key column
                    commandInfo.FilterFunc = FilterFuncs.SingleColumnMatch(commandInfo.ParameterInfos.First().ParameterName);

                    commands.Add(commandInfo);

                    if (returnSingle)
                        break;
                }
            }

            return commands;
        }

        private static IEnumerable<IMockDBCommandInfo> PrepareSelectCommand(string spName, bool returnSingle)
        {
            var commands = new List<MockDBSelectCommandInfo>();

            // A name ending in exactly "All" (ordinal, so case-sensitive) returns the whole table;
            // for example, sel_UsersAll gets no parameters.
            bool isSingleItemTable = spName.EndsWith("All", StringComparison.Ordinal);

            foreach (var dependency in storedProcedureDependencies[spName])
            {
                if (tableDefinitions.ContainsKey(dependency))
                {
                    var commandInfo = new MockDBSelectCommandInfo(spName, dependency);

                    if (isSingleItemTable)
                    {
                        commandInfo.FilterFunc = FilterFuncs.AllInTable();
                    }
                    else
                    {
                        // Other selects get a single parameter for the table's first column and
                        // return only the rows whose value in that column matches it.
                        var columnDefinition = tableDefinitions[dependency].First();
                        var parameterName = "@" + columnDefinition;
                        commandInfo.Add(parameterName, columnDefinition);

                        commandInfo.FilterFunc = FilterFuncs.SingleColumnMatch(parameterName);
                    }

                    commands.Add(commandInfo);

                    if (returnSingle)
                        break;
                }
            }

            return commands;
        }

        private static IEnumerable<IMockDBCommandInfo> PrepareDeleteCommand(string spName, bool returnSingle)
        {
            var commands = new List<MockDBDeleteCommandInfo>();

            // The delete commands follow the same rule: an "All" suffix means every row of the
            // table, otherwise rows are matched on the first column.
            bool isSingleItemTable = spName.EndsWith("All", StringComparison.Ordinal);

            foreach (var dependency in storedProcedureDependencies[spName])
            {
                if (tableDefinitions.ContainsKey(dependency))
                {
                    var commandInfo = new MockDBDeleteCommandInfo(spName, dependency);

                    if (isSingleItemTable)
                    {
                        commandInfo.FilterFunc = FilterFuncs.AllInTable();
                    }
                    else
                    {
                        var columnDefinition = tableDefinitions[dependency].First();
                        var parameterName = "@" + columnDefinition;
                        commandInfo.Add(parameterName, columnDefinition);

                        commandInfo.FilterFunc = FilterFuncs.SingleColumnMatch(parameterName);
                    }

                    commands.Add(commandInfo);

                    // With returnSingle set, only the first known table is kept.
                    if (returnSingle)
                        break;
                }
            }

            return commands;
        }
    }
}
