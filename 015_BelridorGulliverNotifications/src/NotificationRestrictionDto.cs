/*
 * Lets a notice restriction carry key values whose CLR type depends on the restriction kind.
 * RestrictionConverter reads the kind first and asks GetValueType for the type named by a
 * ValueTypeAttribute on that enum member. It converts the key values into that type, or keeps the
 * raw JToken when the member has no attribute. Writing always uses camelCase keys, and reading
 * accepts both camelCase and PascalCase.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Belridor.Gulliver.Notifications
{
    /// <summary>
    /// This struct defines the restrictions applied to a notification
    /// </summary>
    [JsonConverter(typeof(RestrictionConverter))]
    public struct NotificationRestrictionDto
    {
        [JsonProperty("RestrictionType")]
        public NotificationRestrictionType RestrictionType { get; set; }

        [JsonProperty("KeyValues")]
        public object KeyValues { get; set; }
    }

    /// <summary>
    /// It is attached at type level, so this converter, not the PascalCase property attributes
    /// above, decides the JSON shape of every read and write of the struct.
    /// </summary>
    internal sealed class RestrictionConverter : JsonConverter<NotificationRestrictionDto>
    {
        public override NotificationRestrictionDto ReadJson(JsonReader reader, Type objectType,
            NotificationRestrictionDto existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            var restrictionObject = JObject.Load(reader);
            // Either casing is accepted. If the camelCase key is absent the PascalCase one is
            // tried, and if neither exists SelectToken yields null and the ToObject call below
            // throws.
            var restrictionTypeKey = restrictionObject.ContainsKey("restrictionType")
                ? "restrictionType"
                : "RestrictionType";
            var keyValuesKey = restrictionObject.ContainsKey("keyValues") ? "keyValues" : "KeyValues";
            var restrictionType = (NotificationRestrictionType)restrictionObject
                .SelectToken(restrictionTypeKey)
                .ToObject(typeof(NotificationRestrictionType));

            object keyValues;
            Type valueType;
            // Example: a kind whose member carries ValueTypeAttribute(typeof(string[])) turns a
            // JSON array into string[]. Kinds without the attribute keep a JToken, or null when no
            // keyValues key exists.
            if (restrictionType.GetValueType(out valueType))
            {
                keyValues = restrictionObject.SelectToken(keyValuesKey).ToObject(valueType);
            }
            else
            {
                keyValues = restrictionObject.SelectToken(keyValuesKey);
            }

            return new NotificationRestrictionDto
            {
                RestrictionType = restrictionType,
                KeyValues = keyValues
            };
        }

        public override void WriteJson(JsonWriter writer, NotificationRestrictionDto value,
            JsonSerializer serializer)
        {
            var jRestriction = new JObject
            {
                { "restrictionType", JToken.FromObject(value.RestrictionType) },
                { "keyValues", value.KeyValues != null ? JToken.FromObject(value.KeyValues) : null }
            };
            jRestriction.WriteTo(writer);
        }
    }

    internal static class NotificationRestrictionTypeExtensions
    {
        /// <summary>
        /// Reflects on the enum member's field, so restrictionType must be a named member: an
        /// unnamed numeric value gives Enum.GetName a null result and no field can be looked up.
        /// </summary>
        public static bool GetValueType(this NotificationRestrictionType restrictionType, out Type valueType)
        {
            var type = typeof(NotificationRestrictionType);
            var name = Enum.GetName(type, restrictionType);
            var field = type.GetField(name);

            if (Attribute.GetCustomAttribute(field, typeof(ValueTypeAttribute)) is ValueTypeAttribute attribute)
            {
                valueType = attribute.Type;
                return true;
            }

            valueType = null;
            return false;
        }
    }

    internal class ValueTypeAttribute : Attribute
    {
        public Type Type;

        public ValueTypeAttribute(Type t)
        {
            Type = t;
        }
    }
}
