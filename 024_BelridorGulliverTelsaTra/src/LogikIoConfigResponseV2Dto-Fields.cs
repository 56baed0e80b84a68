/*
 * Models the configurator's description of fields. A field carries its value, visibility and
 * editability, and may hold an option set or a paged table of rows. Each row has its own fields
 * and product details. Messages, products with their bill-of-material level and price, layouts and
 * related-change keys arrive alongside the fields in the response.
 */
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Belridor.Gulliver.TelsaTra
{
    /// <summary>
    /// Shared by top-level fields and the fields inside a row. Visibility and editability arrive as
    /// strings, not as bools.
    /// </summary>
    public class LogikIoFieldProperties
    {
        [JsonProperty("userEdited")]
        public bool UserEdited { get; set; }
        [JsonProperty("dataType")]
        public string DataType { get; set; }
        [JsonProperty("visibilityState")]
        public string VisibilityState { get; set; }
        [JsonProperty("editable")]
        public string Editable { get; set; }
        [JsonProperty("variableName")]
        public string VariableName { get; set; }
        [JsonProperty("uniqueName")]
        public string UniqueName { get; set; }
        /// <summary>
        /// Typed as object because the JSON value can be text, a number or a bool, depending on
        /// DataType.
        /// </summary>
        [JsonProperty("value")]
        public object Value { get; set; }
    }
    //model class for field
    public class LogikIoFieldV2: LogikIoFieldProperties
    {
        [JsonProperty("optionSet")]
        public LogikIoV2OptionSet OptionSet { get; set; }
        [JsonProperty("selectAll")]
        public string SelectAll { get; set; }
        /// <summary>
        /// Present only for table-like fields. Each entry in Rows.Content is one row.
        /// </summary>
        [JsonProperty("rows")]
        public LogikIoRows Rows { get; set; }
    }

    //model class for fieldOption
    public class LogikIoFieldOption
    {
        [JsonProperty("label")]
        public string Label { get; set; }
        [JsonProperty("state")]
        public string State { get; set; }
        [JsonProperty("value")]
        public string Value { get; set; }
        [JsonProperty("imageUrl")]
        public string ImageUrl { get; set; }
        /// <summary>
        /// Nullable, so an option without an order reads as null instead of 0.
        /// </summary>
        [JsonProperty("orderNumber")]
        public float? OrderNumber { get; set; }
    }

    //model class for v2 optionSet
    public class LogikIoV2OptionSet
    {
        /// <summary>
        /// Lists all available options.
        /// </summary>
        [JsonProperty("options")]
        public List<LogikIoFieldOption> Options { get; set; }
        /// <summary>
        /// Read from the nested "optionSet" key, not from a key named after the property.
        /// </summary>
        [JsonProperty("optionSet")]
        public List<LogikIoFieldOption> SelectedOptions { get; set; }
    }


    public class RowContentField : LogikIoFieldProperties
    {
        /// <summary>
        /// Set and Index place the field within a repeated set. The update payload uses the same
        /// pair.
        /// </summary>
        [JsonProperty("set")]
        public string Set { get; set; }
        [JsonProperty("index")]
        public float Index { get; set; }
    }
    public class LogikIoProductDetails
    {
        [JsonProperty("price")]
        public float Price { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
    }

    //model class for row content
    public class LogikIoRowContent: LogikIoFieldOption
    {
        /// <summary>
        /// Index and Fields have no explicit key. Newtonsoft.Json matches "index" and "fields"
        /// case-insensitively when reading, but writes them as "Index" and "Fields".
        /// </summary>
        public float Index { get; set; }
        public List<RowContentField> Fields { get; set; }
        [JsonProperty("productDetails")]
        public LogikIoProductDetails ProductDetails { get; set; }
    }

    //model class for rowSortInfo
    public class LogikIoRowSortInfo
    {
        /// <summary>
        /// These lower-case property names are the C# names as well as the JSON keys.
        /// </summary>
        [JsonProperty("empty")]
        public bool empty { get; set; }
        [JsonProperty("sorted")]
        public bool sorted { get; set; }
        [JsonProperty("unsorted")]
        public bool unsorted { get; set; }
    }
    //model class for rows
    public class LogikIoRows
    {
        [JsonProperty("content")]
        public List<LogikIoRowContent> Content { get; set; }
        /// <summary>
        /// Read as a plain string, not as an object.
        /// </summary>
        [JsonProperty("pageable")]
        public string Pageable { get; set; }
        /// <summary>
        /// Page counts and sizes are floats. Number is the current page.
        /// </summary>
        [JsonProperty("totalPages")]
        public float TotalPages { get; set; }
        [JsonProperty("totalElements")]
        public float TotalElements { get; set; }
        [JsonProperty("last")]
        public bool Last { get; set; }
        [JsonProperty("size")]
        public float Size { get; set; }
        [JsonProperty("number")]
        public float Number { get; set; }
        [JsonProperty("sort")]
        public LogikIoRowSortInfo Sort { get; set; }
        [JsonProperty("numberOfElements")]
        public float NumberOfElements { get; set; }
        [JsonProperty("first")]
        public bool First { get; set; }
        /// <summary>
        /// True when this page has no rows.
        /// </summary>
        [JsonProperty("empty")]
        public bool Empty { get; set; }
    }
    //model class for message
    public class LogikIoMessage
    {
        [JsonProperty("message")]
        public string Message { get; set; }
        [JsonProperty("type")]
        public string Type { get; set; }
        [JsonProperty("error")]
        public bool Error { get; set; }
        [JsonProperty("field")]
        public string Field { get; set; }
    }
    //model class for product
    public class LogikIoProduct
    {
        [JsonProperty("id")]
        public string Id { get; set; }
        [JsonProperty("selectionType")]
        public string SelectionType { get; set; }
        [JsonProperty("quantity")]
        public int Quantity { get; set; }
        [JsonProperty("bomType")]
        public string BomType { get; set; }
        /// <summary>
        /// Depth in the bill of materials. ParentProduct and UniqueIdentifier are integers that
        /// relate products within this response.
        /// </summary>
        [JsonProperty("level")]
        public int Level { get; set; }
        [JsonProperty("parentProduct")]
        public int ParentProduct { get; set; }
        [JsonProperty("notes")]
        public string Notes { get; set; }
        [JsonProperty("uniqueIdentifier")]
        public int UniqueIdentifier { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }
        [JsonProperty("externalId")]
        public string ExternalId { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        [JsonProperty("price")]
        public float Price { get; set; }
        /// <summary>
        /// Extended price, kept apart from the unit Price above.
        /// </summary>
        [JsonProperty("extPrice")]
        public float ExtPrice { get; set; }
    }
    //model class for layout
    public class LogikIoV2Layout
    {
        [JsonProperty("url")]
        public string Url { get; set; }
        [JsonProperty("label")]
        public string Label { get; set; }
        [JsonProperty("variableName")]
        public string VariableName { get; set; }
    }
    public class LogikIoRelatedChangesValue
    {
        /// <summary>
        /// Key and type of one change that followed from the last update.
        /// </summary>
        [JsonProperty("key")]
        public string Key { get; set; }
        [JsonProperty("type")]
        public string Type { get; set; }
    }
}
