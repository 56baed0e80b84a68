/*
 * Maps one command parameter name to one table column name. Both are upper-cased when set,
 * matching the upper-cased names of MockDbDataParameter, so "@id" to "Id" is stored as "@ID" to
 * "ID"; null stays null.
 */
using System;

namespace Belridor.Gulliver.DatabaseMockingFramework
{
    public class MockDBCommandParameterInfo : IMockDBCommandParameterInfo
    {
        private string columnName;
        private string parameterName;

        public MockDBCommandParameterInfo() : this(default, default) { }
        public MockDBCommandParameterInfo(string parameterName, string columnName)
        {
            ParameterName = parameterName;
            ColumnName = columnName;
        }

        public string ColumnName
        {
            get => columnName;
            set => columnName = value?.ToUpperInvariant();
        }
        public string ParameterName
        {
            get => parameterName;
            set => parameterName = value?.ToUpperInvariant();
        }

        public object Clone() => MemberwiseClone();
    }
}
