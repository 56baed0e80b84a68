/*
 * Stand-in for the class maps of DapperExtensions (not served here), written from this project's
 * callers: a map names the table an entity type is stored in and the columns its properties fill.
 * Table sets the table name, Map(x => x.P).Ignore() keeps a property out of every statement, and
 * AutoMap maps each remaining public read/write property to a column of the same name. The key is
 * the property named Id, or else the first one whose name ends in Id.
 */
using System.Linq.Expressions;
using System.Reflection;

namespace DapperExtensions.Mapper
{
    public interface IMemberMap
    {
        string Name { get; }
        string ColumnName { get; }
        bool Ignored { get; }
        bool IsKey { get; }
        PropertyInfo PropertyInfo { get; }
    }

    public interface IClassMapper
    {
        Type EntityType { get; }
        string TableName { get; }
        IList<IMemberMap> Properties { get; }
    }

    public class MemberMap : IMemberMap
    {
        public MemberMap(PropertyInfo propertyInfo)
        {
            PropertyInfo = propertyInfo;
            ColumnName = propertyInfo.Name;
        }

        public string Name => PropertyInfo.Name;
        public string ColumnName { get; }
        public bool Ignored { get; private set; }
        public bool IsKey { get; internal set; }
        public PropertyInfo PropertyInfo { get; }

        public MemberMap Ignore()
        {
            Ignored = true;
            return this;
        }
    }

    public class ClassMapper<T> : IClassMapper where T : class
    {
        public ClassMapper()
        {
            TableName = typeof(T).Name;
        }

        public Type EntityType => typeof(T);
        public string TableName { get; private set; }
        public IList<IMemberMap> Properties { get; } = new List<IMemberMap>();

        public void Table(string tableName) => TableName = tableName;

        public MemberMap Map(Expression<Func<T, object>> expression)
        {
            Expression body = expression.Body is UnaryExpression unary ? unary.Operand : expression.Body;
            PropertyInfo propertyInfo = (PropertyInfo)((MemberExpression)body).Member;
            MemberMap map = Properties.OfType<MemberMap>().FirstOrDefault(p => p.Name == propertyInfo.Name) ?? new MemberMap(propertyInfo);
            if (!Properties.Contains(map))
            {
                Properties.Add(map);
            }
            return map;
        }

        protected virtual void AutoMap()
        {
            foreach (PropertyInfo propertyInfo in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (propertyInfo.CanRead && propertyInfo.CanWrite && propertyInfo.GetIndexParameters().Length == 0
                    && Properties.All(p => p.Name != propertyInfo.Name))
                {
                    Properties.Add(new MemberMap(propertyInfo));
                }
            }

            MemberMap? key = Properties.OfType<MemberMap>().Where(p => !p.Ignored).FirstOrDefault(p => p.Name.Equals("Id", StringComparison.OrdinalIgnoreCase))
                ?? Properties.OfType<MemberMap>().Where(p => !p.Ignored).FirstOrDefault(p => p.Name.EndsWith("Id", StringComparison.OrdinalIgnoreCase));
            if (key != null)
            {
                key.IsKey = true;
            }
        }
    }

    /// <summary>The map used for a type that has no ClassMapper of its own.</summary>
    public class AutoClassMapper<T> : ClassMapper<T> where T : class
    {
        public AutoClassMapper()
        {
            AutoMap();
        }
    }
}
