/*
 * Defines the JSON contracts exchanged with the designer backend for configuring products and
 * translating them into designer properties. A configure request sends name/value properties, an
 * optional configuration id and a product family id. The configure and translate responses return
 * properties together with messages about individual settings. DesignerTranslatorProperty is the
 * name/value pair shared by all three, and DesignerConfigureResponseMessage, which can point at a
 * property set by name and index, is the shared message shape. The snake_case wire names come from
 * the JsonProperty attributes, so renaming a C# property leaves the JSON format unchanged.
 */
using Belridor.Gulliver.Infrastructure.Debouncer;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;

namespace Belridor.Gulliver.TelsaTra.Dto.PolarisProductTranslator
{
    /// <summary>
    /// ConfigurationID may be left out of the request, while ProductFamilyID is a uint and so
    /// cannot carry a negative value.
    /// </summary>
    [Serializable]
    public record DesignerConfigureRequest : IRequest
    {
        /// <summary>
        /// List of the properties and their values.
        /// </summary>
        [JsonProperty("properties")]
        public required List<DesignerTranslatorProperty> Properties { get; init; }

        /// <summary>
        /// The product configuration id.
        /// </summary>
        [JsonProperty("configuration_id")]
        public string? ConfigurationID { get; init; }

        /// <summary>
        /// The product family id.
        /// </summary>
        [JsonProperty("product_family_id")]
        public required uint ProductFamilyID { get; init; }
    }

    /// <summary>
    /// Unlike in the request, ConfigurationID is required here, while UpdatedProperties and
    /// Messages stay null when the JSON omits them.
    /// </summary>
    [Serializable]
    public record DesignerConfigureResponse : IResponse
    {
        /// <summary>
        /// List of the updated properties and their values.
        /// </summary>
        [JsonProperty("updated_properties")]
        public List<DesignerTranslatorProperty>? UpdatedProperties { get; init; }

        /// <summary>
        /// The product configuration id.
        /// </summary>
        [JsonProperty("configuration_id")]
        public required string ConfigurationID { get; init; }

        /// <summary>
        /// List of messages from Designer backend regarding the returned information
        /// </summary>
        [JsonProperty("messages")]
        public List<DesignerConfigureResponseMessage>? Messages { get; init; }
    }

    /// <summary>
    /// Only Message is marked Required.Always, which makes Newtonsoft.Json throw when it is missing
    /// or null. Property, type and set may all be absent, so a message does not have to refer to
    /// any particular setting.
    /// </summary>
    public record DesignerConfigureResponseMessage
    {
        /// <summary>
        /// message displayed on UI
        /// </summary>
        [JsonProperty("message", Required = Required.Always)]
        public required string Message { get; init; }

        /// <summary>
        /// name of the property that the message refers to
        /// </summary>
        [JsonProperty("property_name")]
        public string? Property { get; init; }

        /// <summary>
        /// short name of message type, e.g. {"INFO", "WARN", "DANGER", "LOCKED_MODIFIED", etc.}
        /// </summary>
        [JsonProperty("message_type")]
        public string? MessageType { get; init; }

        /// <summary>
        /// Details of the set of configurable property that the message pertains to
        /// </summary>
        [JsonProperty("set")]
        public DesignerResponseMessageSetDetails? Set { get; init; }
    }

    /// <summary>
    /// Index is nullable, so null means the JSON carried no index at all, which is not the same as
    /// index zero.
    /// </summary>
    public record DesignerResponseMessageSetDetails
    {
        /// <summary>
        /// The configurable property set name
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; init; }

        /// <summary>
        /// The index of the configurable property set
        /// </summary>
        [JsonProperty("index")]
        public int? Index { get; init; }
    }

    /// <summary>
    /// Both fields use Required.Always, so a property that arrives without a name or value, or with
    /// either one null, fails deserialization instead of producing a half-filled pair.
    /// </summary>
    public record DesignerTranslatorProperty
    {
        /// <summary>
        /// The name of the property.
        /// </summary>
        [JsonProperty("name", Required = Required.Always)]
        public required string Name { get; init; }

        /// <summary>
        /// The value of the property.
        /// </summary>
        [JsonProperty("value", Required = Required.Always)]
        public required string Value { get; init; }
    }

    /// <summary>
    /// Pairs a designer product family id, held as an int, with the legacy product id string for
    /// the same family; both are required members.
    /// </summary>
    [Serializable]
    public record GetDesignerConfigurableProductsResponse
    {
        /// <summary>
        /// The polaris product family id.
        /// </summary>
        [JsonProperty("designer_product_family_id")]
        public required int DesignerProductFamilyId { get; init; }

        /// <summary>
        /// The salesforce product id (legacy id for the product family).
        /// </summary>
        [JsonProperty("salesforce_product_id")]
        public required string SalesforceProductId { get; init; }
    }

    /// <summary>
    /// Only DesignerProductFamilyId is enforced with Required.Always and is read from the JSON name
    /// product_family_id. Properties, Messages and SetProperties may all be missing, so readers
    /// should expect any of these lists to be null.
    /// </summary>
    public record TranslateToDesignerResponse : IResponse
    {
        /// <summary>
        /// List of properties and their values, derived from the belridor (SFAPI) products and designer properties settings.
        /// </summary>
        [JsonProperty("properties")]
        public List<DesignerTranslatorProperty>? Properties { get; init; }

        /// <summary>
        /// List of messages from the designer backend regarding the returned information
        /// </summary>
        [JsonProperty("messages")]
        public List<DesignerConfigureResponseMessage>? Messages { get; init; }

        /// <summary>
        /// The designer product family id of the inverted product.
        /// </summary>
        [JsonProperty("product_family_id", Required = Required.Always)]
        public required int DesignerProductFamilyId { get; init; }

        /// <summary>
        /// List of designer set properties, derived from properties
        /// </summary>
        [JsonProperty("set_properties")]
        public List<SetProperties>? SetProperties { get; init; }
    }
}
