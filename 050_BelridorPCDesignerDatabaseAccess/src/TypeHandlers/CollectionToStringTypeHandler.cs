/*
 * Stores a reference type T as JSON text for Dapper, with a null object and DBNull standing for
 * each other.
 */
using Dapper;
using Newtonsoft.Json;
using System.Data;

namespace Belridor.PCDesigner.DatabaseAccessServices.TypeHandlers
{
    public class CollectionToStringTypeHandler<T> : SqlMapper.TypeHandler<T> where T : class
    {
        public override T Parse(object value)
        {

            if (value == null || value is DBNull)
            {
                return null;
            }

            try
            {
                // A non-string value fails this cast and, like any deserialization error, is
                // rethrown as JsonSerializationException carrying the raw value, the type and the
                // inner exception.
                return JsonConvert.DeserializeObject<T>((string)value);
            }
            catch (Exception ex)
            {
                throw new JsonSerializationException($"Error parsing value '{value}' to {typeof(T)}: {ex.Message}", ex);
            }
        }

        public override void SetValue(IDbDataParameter parameter, T value)

        {
            if (value == null)
            {
                parameter.Value = DBNull.Value;
                return;
            }

            parameter.Value = JsonConvert.SerializeObject(value);
        }
    }
}
