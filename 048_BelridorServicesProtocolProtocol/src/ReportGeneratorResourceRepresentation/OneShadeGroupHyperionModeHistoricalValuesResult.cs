/*
 * Carries one shade group's Hyperion mode historical values as a report result, on top of what
 * ShadeGroupReportResultBase holds, including the report parameters. The value is kept under
 * PropertyType.ShadeGroupHyperionModeHistoricalValues in the base's keyed store, not in a field of
 * this class. It is emitted to XML through the main property, guarded by its Specified flag, and
 * to JSON through a DataMember twin. An empty or null value is left out of both.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using IPropertyTypeContainerCollection = System.Collections.Generic.IEnumerable<Belridor.Services.Protocol.ProtocolDataContract.PropertyType>;
using OperationPropertyTypeMapType = System.Collections.Generic.IDictionary<string, Belridor.Services.Protocol.ProtocolDataContract.PropertyType>;
using XmlToPropertyTypeMapType = System.Collections.Generic.IDictionary<string, Belridor.Services.Protocol.ProtocolDataContract.PropertyType>;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation;

[XmlType(TypeName = "OneShadeGroupHyperionModeHistoricalValuesResult")]
[DataContract]
public class OneShadeGroupHyperionModeHistoricalValuesResult : ShadeGroupReportResultBase
{
    #region Constructors

    /// <summary>
    ///     Create a zero argument instance of this class explicitly. Property values will remain null/uninitialized
    ///     until values are set.
    /// </summary>
    public OneShadeGroupHyperionModeHistoricalValuesResult() {}

    /// <summary>
    ///     Create an instance of this class using the specified dictionary for property values. Only the
    ///     PropertyValue values with exact match to this class property keynames will be used to initialize
    ///     specific property values.
    /// </summary>
    /// <param name="values"></param>
    public OneShadeGroupHyperionModeHistoricalValuesResult(PropertyValueDictionary values) : base(values) {}

    public OneShadeGroupHyperionModeHistoricalValuesResult(ShadeGroupReportParameters shadeGroupReportParameters)
        : base(shadeGroupReportParameters) {}

    #endregion


    #region Properties

    [XmlElement] public ShadeGroupHyperionModeHistoricalValues ShadeGroupHyperionModeHistoricalValues
    {
        get => GetValue<ShadeGroupHyperionModeHistoricalValues>(PropertyType.ShadeGroupHyperionModeHistoricalValues);
        // Goes through UpdateValue with the same key the getter reads, so a value set here is what
        // XML, JSON, HasData and Clone all see.
        set => UpdateValue(PropertyType.ShadeGroupHyperionModeHistoricalValues, value);
    }

    /// <summary>
    /// False for null and for a container without data, in which case XmlSerializer writes no
    /// element for the property.
    /// </summary>
    [XmlIgnore]
    public bool ShadeGroupHyperionModeHistoricalValuesSpecified =>
        ShadeGroupHyperionModeHistoricalValues != null && ShadeGroupHyperionModeHistoricalValues.HasData;


    /// <summary>
    /// Uses the same element name as the XML side, so both formats name the value alike.
    /// </summary>
    [XmlIgnore]
    [DataMember(Name = "ShadeGroupHyperionModeHistoricalValues", EmitDefaultValue = false)]
    public ShadeGroupHyperionModeHistoricalValues ShadeGroupHyperionModeHistoricalValuesForJsonSerialization
    {
        // Returning null for empty input lets EmitDefaultValue = false drop the member from JSON.
        get => ShadeGroupHyperionModeHistoricalValuesSpecified ? ShadeGroupHyperionModeHistoricalValues : null;
        set => ShadeGroupHyperionModeHistoricalValues = value;
    }

    #endregion


    #region Methods

    /// <summary>
    /// For example, if the base reports no data and the value is present but empty, the result is
    /// false.
    /// </summary>
    public override bool HasData => base.HasData || ShadeGroupHyperionModeHistoricalValuesSpecified;

    /// <summary>
    /// Copies through the parameters constructor and an object initializer, cloning each part only
    /// when it is non-null.
    /// </summary>
    public override object Clone() => new OneShadeGroupHyperionModeHistoricalValuesResult(ShadeGroupReportParameters == null ? null : (ShadeGroupReportParameters) ShadeGroupReportParameters.Clone())
    {
        ShadeGroupHyperionModeHistoricalValues = ShadeGroupHyperionModeHistoricalValues != null ? (ShadeGroupHyperionModeHistoricalValues) ShadeGroupHyperionModeHistoricalValues.Clone() : null
    };

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        // Extends the base keys rather than replacing them, so the inherited keys stay allowable
        // alongside this one.
        return base.GetAllowablePropertyTypes().Concat(new[]
        {
            PropertyType.ShadeGroupHyperionModeHistoricalValues

        });
    }

    protected override void Initialize()
    {
        base.Initialize();
    }
    #endregion

}
