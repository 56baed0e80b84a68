/*
 * Builds the JSON request bodies that start a configuration session with the external configurator
 * and later update or save it. The start request nests a stateful session flag, partner data
 * naming the configured product and the quote, and the pagination to use in the response. The
 * update request lists the field values to change and may add pagination for sets. Every key is
 * fixed by JsonProperty, so renaming a C# property does not change the JSON.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Belridor.Gulliver.TelsaTra
{
    public class LogikIoStartConfigV2RequestDto
    {
        [JsonProperty("sessionContext")]
        public LogikIoInitConfigV2SessionContext SessionContext { get; set; }

        [JsonProperty("partnerData")]
        public LogikIoInitConfigV2PartnerData PartnerData { get; set; }

        [JsonProperty("configurableProduct")]
        public LogikIoInitConfigV2ConfigurableProduct ConfigurableProduct { get; set; }

        /// <summary>
        /// Nullable, so it can be left unset when the configured product in PartnerData is enough.
        /// </summary>
        [JsonProperty("productId")]
        public string? ProductId { get; set; }
    }

    public class LogikIoInitConfigV2SessionContext
    {
        [JsonProperty("stateful")]
        public bool Stateful { get; set; } = true;
    }

    public class LogikIoInitConfigV2ConfigurationAttributes
    {
        /// <summary>
        /// These JSON keys follow the configurator's own field names and must match them exactly,
        /// underscores included.
        /// </summary>
        [JsonProperty("LGK_Logik_Id_c")]
        public string ConfigurationId { get; set; }
    }

    public class LogikIoInitConfigV2Product
    {
        [JsonProperty("configuredProductId")]
        public string ConfiguredProductId { get; set; }
        [JsonProperty("configurationAttributes")]
        public LogikIoInitConfigV2ConfigurationAttributes ConfigurationAttributes { get; set; }
    }

    public class LogikIoStartConfigV2RequestContext
    {
        /// <summary>
        /// The pricebook and edit-access values are sent as strings under the configurator's quote
        /// field names.
        /// </summary>
        [JsonProperty("SBQQ__PricebookId__c")]
        public string PricebookId { get; set; }
        [JsonProperty("LGK_QueriedEditAccess_c")]
        public string QueriedEditAccess { get; set; }
    }

    public class LogikIoInitConfigV2PartnerData
    {
        [JsonProperty("product")]
        public LogikIoInitConfigV2Product Product { get; set; }

        [JsonProperty("quote")]
        public LogikIoStartConfigV2RequestContext Quote { get; set; }
    }

    public class LogikIoDefaultPagination
    {
        /// <summary>
        /// Page size and number are floats, so whole numbers may appear as 10.0 in the JSON.
        /// </summary>
        [JsonProperty("pageSize")]
        public float PageSize { get; set; }
        [JsonProperty("pageNumber")]
        public float PageNumber { get; set; }
    }

    public class LogikIoResponseStateDto
    {
        [JsonProperty("defaultPagination")]
        public LogikIoDefaultPagination DefaultPagination { get; set; }
    }

    public class LogikIoInitConfigV2ConfigurableProduct
    {
        [JsonProperty("responseState")]
        public LogikIoResponseStateDto ResponseState { get; set; }
    }
    /// <summary>
    /// Body of a request that updates or saves a configuration. It pairs the changed fields with
    /// the response pagination that is wanted.
    /// </summary>
    public class LogikIoUpdateOrSaveConfigRequestDto
    {
        [JsonProperty("fields")]
        public List<LogikIoV2FieldPayload> Fields { get; set; }
        [JsonProperty("responseState")]
        public UpdateConfigV2ResponseStateDto ResponseState { get; set; }
    }

    public class LogikIoV2FieldPayload
    {
        [JsonProperty("variableName")]
        public string VariableName { get; set; }
        /// <summary>
        /// Typed as object, so a string, a number or a bool each keeps its JSON kind when
        /// serialised.
        /// </summary>
        [JsonProperty("value")]
        public object Value { get; set; }
        [JsonProperty("index")]
        public float Index { get; set; }
        [JsonProperty("set")]
        public string Set { get; set; }
        [JsonProperty("uniqueName")]
        public string UniqueName { get; set; }
    }

    public class LogikIoSetPagination
    {
        /// <summary>
        /// Pagination for sets travels under the key "additionalProperties", reusing the page size
        /// and number shape.
        /// </summary>
        [JsonProperty("additionalProperties")]
        public LogikIoDefaultPagination AdditionalProperties { get; set; }
    }
    /// <summary>
    /// Adds set pagination to the default pagination that it inherits, so both are sent in the same
    /// responseState.
    /// </summary>
    public class UpdateConfigV2ResponseStateDto : LogikIoResponseStateDto
    {
        [JsonProperty("setPagination")]
        public LogikIoSetPagination SetPagination { get; set; }
    }
}
