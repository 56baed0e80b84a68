/*
 * Keeps a string-to-object dictionary as JSON text. Parse never returns null: null, DBNull, blank
 * text and a JSON null all become an empty dictionary. As a result, a null that SetValue writes as
 * DBNull reads back as an empty dictionary.
 */
using Dapper;
using Newtonsoft.Json;
using System.Data;

namespace Belridor.PCDesigner.DatabaseAccessServices.TypeHandlers
{
    public class ObjectToStringTypeHandler : SqlMapper.TypeHandler<Dictionary<string, object>>
    {
        public override Dictionary<string, object> Parse(object value)
        {
            if (value == null || value is DBNull)
            {
                return new Dictionary<string, object>();
            }

            var json = value.ToString();

            if (string.IsNullOrWhiteSpace(json))
            {
                return new Dictionary<string, object>();
            }

            // Newtonsoft fills object values with its own types, so integers come back as long and
            // nested objects as JObject.
            return JsonConvert.DeserializeObject<Dictionary<string, object>>(json)
                   ?? new Dictionary<string, object>();
        }

        public override void SetValue(IDbDataParameter parameter, Dictionary<string, object> value)
        {
            parameter.Value = value != null
                ? JsonConvert.SerializeObject(value)
                : DBNull.Value;
        }
    }
}
