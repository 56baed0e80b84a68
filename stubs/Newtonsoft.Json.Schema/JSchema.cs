/*
 * Stand-in for Newtonsoft.Json.Schema (not used here for its licence), written from 029's one caller,
 * which builds a schema from a class and parses a reply into that class only when the reply's JSON
 * object fits it. A schema here is the set of JSON token types that each public property of the class
 * accepts; a JSON object is valid when every one of its properties that the class names (matched
 * without regard to case) holds a token of an accepted type. Properties the class lacks, and class
 * properties the object lacks, are allowed.
 */
using System.Collections;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace Newtonsoft.Json.Schema
{
    public class JSchema
    {
        internal JSchema(Type type)
        {
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetIndexParameters().Length == 0)
                {
                    Properties[property.Name] = AcceptedTokens(property.PropertyType);
                }
            }
        }

        internal Dictionary<string, JTokenType[]> Properties { get; } = new Dictionary<string, JTokenType[]>(StringComparer.OrdinalIgnoreCase);

        private static JTokenType[] AcceptedTokens(Type type)
        {
            Type underlying = Nullable.GetUnderlyingType(type);
            bool allowsNull = !type.IsValueType || underlying != null;
            type = underlying ?? type;

            var tokens = new List<JTokenType>();
            if (type == typeof(string) || type == typeof(char) || type == typeof(Guid) || type == typeof(DateTime) || type == typeof(DateTimeOffset) || type == typeof(TimeSpan) || type == typeof(Uri))
            {
                tokens.Add(JTokenType.String);
                if (type == typeof(DateTime) || type == typeof(DateTimeOffset))
                {
                    tokens.Add(JTokenType.Date);
                }
            }
            else if (type == typeof(bool))
            {
                tokens.Add(JTokenType.Boolean);
            }
            else if (type.IsEnum)
            {
                tokens.Add(JTokenType.Integer);
                tokens.Add(JTokenType.String);
            }
            else if (type == typeof(byte) || type == typeof(sbyte) || type == typeof(short) || type == typeof(ushort)
                || type == typeof(int) || type == typeof(uint) || type == typeof(long) || type == typeof(ulong))
            {
                tokens.Add(JTokenType.Integer);
            }
            else if (type == typeof(float) || type == typeof(double) || type == typeof(decimal))
            {
                tokens.Add(JTokenType.Integer);
                tokens.Add(JTokenType.Float);
            }
            else if (typeof(IDictionary).IsAssignableFrom(type))
            {
                tokens.Add(JTokenType.Object);
            }
            else if (typeof(IEnumerable).IsAssignableFrom(type))
            {
                tokens.Add(JTokenType.Array);
            }
            else if (type == typeof(object))
            {
                tokens.AddRange((JTokenType[])Enum.GetValues(typeof(JTokenType)));
            }
            else
            {
                tokens.Add(JTokenType.Object);
            }

            if (allowsNull)
            {
                tokens.Add(JTokenType.Null);
            }
            return tokens.ToArray();
        }
    }

    public static class SchemaExtensions
    {
        public static bool IsValid(this JToken source, JSchema schema)
        {
            if (source is not JObject jsonObject)
            {
                return false;
            }

            foreach (JProperty property in jsonObject.Properties())
            {
                if (schema.Properties.TryGetValue(property.Name, out JTokenType[] accepted) && Array.IndexOf(accepted, property.Value.Type) < 0)
                {
                    return false;
                }
            }
            return true;
        }
    }
}

namespace Newtonsoft.Json.Schema.Generation
{
    public class JSchemaGenerator
    {
        public JSchema Generate(Type type) => new JSchema(type);
    }
}
