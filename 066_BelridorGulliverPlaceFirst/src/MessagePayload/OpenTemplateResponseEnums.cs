/*
 * Status codes for a request's progress, success or error, and an enum naming the two template
 * kinds.
 */
using Newtonsoft.Json;

namespace Belridor.Gulliver.PlaceFirst.MessagePayload
{
    public enum StatusCode
    {
        Success,
        Error,
        InProgress,
    }

    [System.Text.Json.Serialization.JsonConverter(typeof(System.Text.Json.Serialization.JsonStringEnumConverter))]
    public enum TemplateType
    {
        BelridorDefined,
        UserDefined
    }
}
