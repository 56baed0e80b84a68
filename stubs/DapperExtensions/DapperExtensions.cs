/*
 * Stand-in for DapperExtensions (not served here), written from this project's callers: GetMap finds
 * the class map of an entity type (a ClassMapper<T> subclass in the type's own assembly, else
 * DefaultMapper), and InsertAsync, UpdateAsync and DeleteAsync build the statements from that map
 * and run them through Dapper. An integer key left empty is filled by the database on insert
 * (SQLite's last_insert_rowid) and written back to the entity.
 */
using System.Collections.Concurrent;
using System.Data;
using Dapper;
using DapperExtensions.Mapper;

namespace DapperExtensions
{
    public static class DapperExtensions
    {
        private static readonly ConcurrentDictionary<Type, IClassMapper> maps = new();
        private static Type defaultMapper = typeof(AutoClassMapper<>);

        /// <summary>
        /// The mapper for types without a ClassMapper of their own: a generic type definition is
        /// closed over the entity type, any other mapper type is used as it is. Setting it drops the
        /// maps made so far.
        /// </summary>
        public static Type DefaultMapper
        {
            get => defaultMapper;
            set
            {
                defaultMapper = value;
                maps.Clear();
            }
        }

        public static IClassMapper GetMap(Type entityType)
        {
            return maps.GetOrAdd(entityType, type =>
            {
                Type mapperInterface = typeof(ClassMapper<>).MakeGenericType(type);
                Type? ownMapper = type.Assembly.GetTypes().FirstOrDefault(t => !t.IsAbstract && !t.IsGenericTypeDefinition && mapperInterface.IsAssignableFrom(t));
                Type mapperType = ownMapper ?? (DefaultMapper.IsGenericTypeDefinition ? DefaultMapper.MakeGenericType(type) : DefaultMapper);
                return (IClassMapper)Activator.CreateInstance(mapperType)!;
            });
        }

        internal static IEnumerable<IMemberMap> Columns(IClassMapper map) => map.Properties.Where(p => !p.Ignored);

        internal static IMemberMap Key(IClassMapper map)
        {
            return Columns(map).FirstOrDefault(p => p.IsKey)
                ?? throw new ArgumentException($"No key is mapped for {map.EntityType}.");
        }

        internal static DynamicParameters Parameters(object entity, IEnumerable<IMemberMap> columns)
        {
            DynamicParameters parameters = new DynamicParameters();
            foreach (IMemberMap column in columns)
            {
                parameters.Add(column.ColumnName, column.PropertyInfo.GetValue(entity));
            }
            return parameters;
        }
    }

    public static class DapperAsyncExtensions
    {
        /// <summary>Inserts the entity and returns its key.</summary>
        public static async Task<dynamic> InsertAsync<T>(this IDbConnection connection, T entity, IDbTransaction? transaction = null) where T : class
        {
            IClassMapper map = DapperExtensions.GetMap(typeof(T));
            IMemberMap? key = DapperExtensions.Columns(map).FirstOrDefault(p => p.IsKey);
            Type? keyType = key == null ? null : Nullable.GetUnderlyingType(key.PropertyInfo.PropertyType) ?? key.PropertyInfo.PropertyType;
            object? keyValue = key?.PropertyInfo.GetValue(entity);
            bool identity = keyType != null && (keyType == typeof(int) || keyType == typeof(long))
                && (keyValue == null || Convert.ToInt64(keyValue) == 0);

            List<IMemberMap> columns = DapperExtensions.Columns(map).Where(p => !(identity && p.IsKey)).ToList();
            string sql = $"INSERT INTO {map.TableName} ({string.Join(", ", columns.Select(c => c.ColumnName))}) VALUES ({string.Join(", ", columns.Select(c => "@" + c.ColumnName))})";
            if (!identity)
            {
                await connection.ExecuteAsync(sql, DapperExtensions.Parameters(entity, columns), transaction);
                return keyValue!;
            }

            long newId = await connection.ExecuteScalarAsync<long>(sql + "; SELECT last_insert_rowid();", DapperExtensions.Parameters(entity, columns), transaction);
            key!.PropertyInfo.SetValue(entity, Convert.ChangeType(newId, keyType!));
            return Convert.ChangeType(newId, keyType!);
        }

        /// <summary>Updates the row with the entity's key; true when a row was changed.</summary>
        public static async Task<bool> UpdateAsync<T>(this IDbConnection connection, T entity, IDbTransaction? transaction = null) where T : class
        {
            IClassMapper map = DapperExtensions.GetMap(typeof(T));
            IMemberMap key = DapperExtensions.Key(map);
            List<IMemberMap> columns = DapperExtensions.Columns(map).Where(p => !p.IsKey).ToList();
            string sql = $"UPDATE {map.TableName} SET {string.Join(", ", columns.Select(c => c.ColumnName + " = @" + c.ColumnName))} WHERE {key.ColumnName} = @{key.ColumnName}";
            return await connection.ExecuteAsync(sql, DapperExtensions.Parameters(entity, DapperExtensions.Columns(map)), transaction) > 0;
        }

        /// <summary>Deletes the row with the entity's key; true when a row was removed.</summary>
        public static async Task<bool> DeleteAsync<T>(this IDbConnection connection, T entity, IDbTransaction? transaction = null) where T : class
        {
            IClassMapper map = DapperExtensions.GetMap(typeof(T));
            IMemberMap key = DapperExtensions.Key(map);
            string sql = $"DELETE FROM {map.TableName} WHERE {key.ColumnName} = @{key.ColumnName}";
            return await connection.ExecuteAsync(sql, DapperExtensions.Parameters(entity, new[] { key }), transaction) > 0;
        }
    }
}
