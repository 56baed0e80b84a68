/*
 * Builds the row-selection delegates that mock commands call at execution time. Each delegate
 * looks up the command's table in the table store named by the executing command and filters its
 * rows using parameter values supplied at run time. A missing table, parameter or parameter info
 * yields an empty sequence instead of an error. The filtering uses a lazy Where, so matching and
 * any type-conversion failure occur only when the caller enumerates the result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Belridor.Gulliver.DatabaseMockingFramework
{
    public static class FilterFuncs
    {
        public static Func<IMockDBCommandInfo, IMockDbCommand, IEnumerable<IMockDBTableRow>> AllInTable()
        {
            return (commandInfo, command) =>
            {
                // get the whole table
                if (commandInfo is object && MockDBProvider.GetTableStore(command.TableStoreName).TryGetValue(commandInfo.TableName, out var table))
                {
                    // The live row collection is returned directly, with no copy made.
                    return table.Rows;
                }

                return System.Array.Empty<IMockDBTableRow>();
            };
        }

        /// <summary>
        /// A row matches only when every named parameter's column matches; if any one parameter is
        /// missing, the result is empty.
        /// </summary>
        public static Func<IMockDBCommandInfo, IMockDbCommand, IEnumerable<IMockDBTableRow>> MultipleColumnMatch(params string[] parameterNames)
        {
            return (commandInfo, command) =>
            {
                var expectedColumnValuePairs = new Dictionary<string, object>();

                // try to find the rows with all the parameters matching on them
                if (commandInfo is object && MockDBProvider.GetTableStore(command.TableStoreName).TryGetValue(commandInfo.TableName, out var table))
                {
                    foreach (var parameterName in parameterNames)
                    {
                        // Names are upper-cased before both lookups, so @Id is looked up as @ID.
                        var normalizedParameterName = NormalizeParameterName(parameterName);

                        if (commandInfo.TryGetParameterInfoByName(normalizedParameterName, out var parameterInfo) && command.Parameters.Contains(normalizedParameterName))
                        {
                            // Two parameter names that map to the same column make Dictionary.Add
                            // throw an ArgumentException.
                            expectedColumnValuePairs.Add(parameterInfo.ColumnName, ((IDbDataParameter)command.Parameters[normalizedParameterName]).Value);
                        }
                        else
                        {
                            // something has gone wrong
                            return System.Array.Empty<IMockDBTableRow>();
                        }
                    }

                    return table.Rows.Where(mdtr =>
                    {
                        // for all the expected column value pairs, find if all matches
                        return expectedColumnValuePairs.All(kvp =>
                        {
                            // Null matches only null; otherwise the parameter value is converted
                            // to the stored field's runtime type before comparison, so the string
                            // "5" matches an int field holding 5, and an unconvertible value makes
                            // Convert.ChangeType throw.
                            if (mdtr.TryGetFieldByName(kvp.Key, out var mdtf)
                                && ((mdtf.FieldValue is null && kvp.Value is null) || (mdtf.FieldValue is object && kvp.Value is object && object.Equals(mdtf.FieldValue, Convert.ChangeType(kvp.Value, mdtf.FieldValue.GetType())))))
                                return true;
                            return false;
                        });
                    });
                }

                // something has gone wrong
                return System.Array.Empty<IMockDBTableRow>();
            };
        }

        /// <summary>
        /// Callers get null here, not an empty sequence.
        /// </summary>
        public static Func<IMockDBCommandInfo, IMockDbCommand, IEnumerable<IMockDBTableRow>> NullResponse()
        {
            return (commandInfo, command) => null;
        }

        public static Func<IMockDBCommandInfo, IMockDbCommand, IEnumerable<IMockDBTableRow>> SingleColumnMatch(string parameterName)
        {
            return (commandInfo, command) =>
            {
                var normalizedParameterName = NormalizeParameterName(parameterName);

                if (commandInfo is object && commandInfo.TryGetParameterInfoByName(normalizedParameterName, out var parameterInfo) && command.Parameters.Contains(normalizedParameterName))
                {
                    // The parameter's current value is captured in the three-argument overload,
                    // and that delegate is invoked at once.
                    return SingleColumnMatch(commandInfo.TableName, parameterInfo.ColumnName, ((IDbDataParameter)command.Parameters[normalizedParameterName]).Value).Invoke(command);
                }

                // something has gone wrong
                return System.Array.Empty<IMockDBTableRow>();
            };
        }

        /// <summary>
        /// Matches on one column of a named table using the same rules: null matches null, and any
        /// other value is converted to the field's type.
        /// </summary>
        public static Func<IMockDbCommand, IEnumerable<IMockDBTableRow>> SingleColumnMatch(string tableName, string columnName, object value)
        {
            return (command) =>
            {
                // try to find the rows with all the parameters matching on them
                if (MockDBProvider.GetTableStore(command.TableStoreName).TryGetValue(tableName, out var table))
                {
                    return table.Rows.Where(mdtr =>
                    {
                        if (mdtr.TryGetFieldByName(columnName, out var mdtf)
                            && ((mdtf.FieldValue is null && value is null) || (mdtf.FieldValue is object && value is object && object.Equals(mdtf.FieldValue, Convert.ChangeType(value, mdtf.FieldValue.GetType())))))
                            return true;

                        return false;
                    });
                }

                // something has gone wrong
                return System.Array.Empty<IMockDBTableRow>();
            };
        }

        /// <summary>
        /// Invariant upper-casing gives the same key whatever the culture.
        /// </summary>
        private static string NormalizeParameterName(string parameterName)
        {
            return parameterName.ToUpperInvariant();
        }
    }
}
