/*
 * Base description of a mocked stored procedure: its name, the table it targets, and the mappings
 * from command parameters to table columns. Subclasses supply the behaviour, and the Add overloads
 * return the same instance so mappings can be chained.
 */
using System.Collections.Generic;
using System.Linq;

namespace Belridor.Gulliver.DatabaseMockingFramework
{
    public class MockDBCommandInfo : IMockDBCommandInfo
    {
        private readonly List<IMockDBCommandParameterInfo> parameterInfos;
        /// <summary>
        /// The constructors are protected, so instances come only from subclasses; the shorter
        /// overloads pass null for the names they omit.
        /// </summary>
        protected MockDBCommandInfo() : this(default, default) { }
        protected MockDBCommandInfo(string? storedProcedureName) : this(storedProcedureName, default) { }

        protected MockDBCommandInfo(string? storedProcedureName, string? tableName)
        {
            StoredProcedureName = storedProcedureName;
            TableName = tableName;
            parameterInfos = new List<IMockDBCommandParameterInfo>();
        }

        public IEnumerable<IMockDBCommandParameterInfo> ParameterInfos { get => parameterInfos; }
        public string? StoredProcedureName { get; set; }
        public string? TableName { get; set; }

        public IMockDBCommandInfo Add(IMockDBCommandParameterInfo parameterInfo)
        {
            parameterInfos.Add(parameterInfo);
            return this;
        }

        public IMockDBCommandInfo Add(string parameterName, string columnName) => Add(new MockDBCommandParameterInfo(parameterName, columnName));

        public IMockDBCommandInfo Add(IEnumerable<IMockDBCommandParameterInfo> parameterInfos)
        {
            this.parameterInfos.AddRange(parameterInfos);
            return this;
        }

        public void ClearParameters() => parameterInfos.Clear();

        /// <summary>
        /// Returns a one-element array holding TableName, which may be null; the compound infos
        /// override this to list their children's tables.
        /// </summary>
        public virtual IEnumerable<string?> GetTableNames() => new[] { TableName };

        /// <summary>
        /// Returns the first mapping whose name is exactly equal to the argument; if none matches,
        /// it returns false and sets the out value to null.
        /// </summary>
        public bool TryGetParameterInfoByName(string parameterName, out IMockDBCommandParameterInfo? parameterInfo)
        {
            parameterInfo = parameterInfos.FirstOrDefault(mdcpi => mdcpi.ParameterName == parameterName);
            return parameterInfo != null;
        }

        /// <summary>
        /// MemberwiseClone is shallow, so the clone shares the same parameter list, and Add or
        /// ClearParameters on either object is seen by both.
        /// </summary>
        public object Clone() => MemberwiseClone();
    }
}
