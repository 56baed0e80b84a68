/*
 * Represents a report result with one shade group's visor-position historical values, added to the
 * report parameters carried by ShadeGroupReportResultBase. Rather than a field, the value is held
 * in the base's property store under PropertyType.ShadeGroupVisorPositionHistoricalValues.
 * XmlSerializer writes it through the main property only when the Specified flag is true.
 * Data-contract JSON writes it through a twin property that otherwise returns null. HasData, Clone
 * and the allowable keys build on the base with this one entry.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using IPropertyTypeContainerCollection = System.Collections.Generic.IEnumerable<Belridor.Services.Protocol.ProtocolDataContract.PropertyType>;
using OperationPropertyTypeMapType = System.Collections.Generic.IDictionary<string, Belridor.Services.Protocol.ProtocolDataContract.PropertyType>;
using XmlToPropertyTypeMapType = System.Collections.Generic.IDictionary<string, Belridor.Services.Protocol.ProtocolDataContract.PropertyType>;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation;

[XmlType(TypeName = "OneShadeGroupVisorPositionHistoricalValuesResult")]
[DataContract]
public class OneShadeGroupVisorPositionHistoricalValuesResult : ShadeGroupReportResultBase
{
    #region Constructors

    /// <summary>
    ///     Create a zero argument instance of this class explicitly. Property values will remain null/uninitialized
    ///     until values are set.
    /// </summary>
    public OneShadeGroupVisorPositionHistoricalValuesResult() {}

    /// <summary>
    ///     Create an instance of this class using the specified dictionary for property values. Only the
    ///     PropertyValue values with exact match to this class property keynames will be used to initialize
    ///     specific property values.
    /// </summary>
    /// <param name="values"></param>
    public OneShadeGroupVisorPositionHistoricalValuesResult(PropertyValueDictionary values) : base(values) {}

    public OneShadeGroupVisorPositionHistoricalValuesResult(ShadeGroupReportParameters shadeGroupReportParameters)
        : base(shadeGroupReportParameters) {}

    #endregion


    #region Properties

    /// <summary>
    /// Not a DataMember, so only XML uses it directly; JSON goes through the twin.
    /// </summary>
    [XmlElement] public ShadeGroupVisorPositionHistoricalValues ShadeGroupVisorPositionHistoricalValues
    {
        get => GetValue<ShadeGroupVisorPositionHistoricalValues>(PropertyType.ShadeGroupVisorPositionHistoricalValues);
        set => UpdateValue(PropertyType.ShadeGroupVisorPositionHistoricalValues, value);
    }

    /// <summary>
    /// Follows the Specified convention for XmlSerializer: false for null or for a container with
    /// no data, in which case no element is written.
    /// </summary>
    [XmlIgnore]
    public bool ShadeGroupVisorPositionHistoricalValuesSpecified =>
        ShadeGroupVisorPositionHistoricalValues != null && ShadeGroupVisorPositionHistoricalValues.HasData;


    [XmlIgnore]
    [DataMember(Name = "ShadeGroupVisorPositionHistoricalValues", EmitDefaultValue = false)]
    public ShadeGroupVisorPositionHistoricalValues ShadeGroupVisorPositionHistoricalValuesForJsonSerialization
    {
        // Returns the value only when specified and null otherwise, which EmitDefaultValue = false
        // leaves out of JSON.
        get => ShadeGroupVisorPositionHistoricalValuesSpecified ? ShadeGroupVisorPositionHistoricalValues : null;
        set => ShadeGroupVisorPositionHistoricalValues = value;
    }

    #endregion


    #region Methods

    /// <summary>
    /// Combines base data with this value's own. For example, a base with no data and values
    /// present but empty gives false.
    /// </summary>
    public override bool HasData => base.HasData || ShadeGroupVisorPositionHistoricalValuesSpecified;

    /// <summary>
    /// Parameters go through the constructor and values through the initializer, each cloned only
    /// when non-null.
    /// </summary>
    public override object Clone() => new OneShadeGroupVisorPositionHistoricalValuesResult(ShadeGroupReportParameters == null ? null : (ShadeGroupReportParameters) ShadeGroupReportParameters.Clone())
    {
        ShadeGroupVisorPositionHistoricalValues = ShadeGroupVisorPositionHistoricalValues != null ? (ShadeGroupVisorPositionHistoricalValues) ShadeGroupVisorPositionHistoricalValues.Clone() : null
    };

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        // Keeps every key the base allows and adds this result's key after them.
        return base.GetAllowablePropertyTypes().Concat(new[]
        {
            PropertyType.ShadeGroupVisorPositionHistoricalValues

        });
    }

    /// <summary>
    /// Only calls the base, so no extra setup happens for this result type.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
    }
    #endregion

}
