/*
 * Holds one shade group's dark-position historical values as a report result, on top of the report
 * parameters kept by ShadeGroupReportResultBase. The value sits in the base class's property store
 * under PropertyType.ShadeGroupDarkPositionHistoricalValues and is exposed twice: as an XML
 * element gated by its Specified flag, and as a DataMember twin that yields null when empty so
 * JSON omits it. HasData, Clone and the allowable-key list each extend the base with this one key.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using IPropertyTypeContainerCollection = System.Collections.Generic.IEnumerable<Belridor.Services.Protocol.ProtocolDataContract.PropertyType>;
using OperationPropertyTypeMapType = System.Collections.Generic.IDictionary<string, Belridor.Services.Protocol.ProtocolDataContract.PropertyType>;
using XmlToPropertyTypeMapType = System.Collections.Generic.IDictionary<string, Belridor.Services.Protocol.ProtocolDataContract.PropertyType>;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation;

[XmlType(TypeName = "OneShadeGroupDarkPositionHistoricalValuesResult")]
[DataContract]
public class OneShadeGroupDarkPositionHistoricalValuesResult : ShadeGroupReportResultBase
{
    #region Constructors

    /// <summary>
    ///     Create a zero argument instance of this class explicitly. Property values will remain null/uninitialized
    ///     until values are set.
    /// </summary>
    public OneShadeGroupDarkPositionHistoricalValuesResult() {}

    /// <summary>
    ///     Create an instance of this class using the specified dictionary for property values. Only the
    ///     PropertyValue values with exact match to this class property keynames will be used to initialize
    ///     specific property values.
    /// </summary>
    /// <param name="values"></param>
    public OneShadeGroupDarkPositionHistoricalValuesResult(PropertyValueDictionary values) : base(values) {}

    public OneShadeGroupDarkPositionHistoricalValuesResult(ShadeGroupReportParameters shadeGroupReportParameters)
        : base(shadeGroupReportParameters) {}

    #endregion


    #region Properties

    [XmlElement] public ShadeGroupDarkPositionHistoricalValues ShadeGroupDarkPositionHistoricalValues
    {
        // Reads by key from the base's store rather than a field, so this getter and the JSON twin
        // below always agree.
        get => GetValue<ShadeGroupDarkPositionHistoricalValues>(PropertyType.ShadeGroupDarkPositionHistoricalValues);
        set => UpdateValue(PropertyType.ShadeGroupDarkPositionHistoricalValues, value);
    }

    /// <summary>
    /// Follows XmlSerializer's Specified convention, so the element is not written when this is
    /// false. A container whose HasData is false counts as unspecified, so it is dropped just like
    /// null.
    /// </summary>
    [XmlIgnore]
    public bool ShadeGroupDarkPositionHistoricalValuesSpecified =>
        ShadeGroupDarkPositionHistoricalValues != null && ShadeGroupDarkPositionHistoricalValues.HasData;


    [XmlIgnore]
    [DataMember(Name = "ShadeGroupDarkPositionHistoricalValues", EmitDefaultValue = false)]
    public ShadeGroupDarkPositionHistoricalValues ShadeGroupDarkPositionHistoricalValuesForJsonSerialization
    {
        // Yields null for a missing or empty container. With EmitDefaultValue = false, this keeps
        // the member out of JSON by the same rule as XML.
        get => ShadeGroupDarkPositionHistoricalValuesSpecified ? ShadeGroupDarkPositionHistoricalValues : null;
        // Writes through to the main property, so JSON input fills the same store key.
        set => ShadeGroupDarkPositionHistoricalValues = value;
    }

    #endregion


    #region Methods

    /// <summary>
    /// Either the base or this value may supply data. An instance holding only an empty container
    /// reports false.
    /// </summary>
    public override bool HasData => base.HasData || ShadeGroupDarkPositionHistoricalValuesSpecified;

    /// <summary>
    /// Parameters and values are each passed through their own Clone when non-null, so null stays
    /// null in the copy.
    /// </summary>
    public override object Clone() => new OneShadeGroupDarkPositionHistoricalValuesResult(ShadeGroupReportParameters == null ? null : (ShadeGroupReportParameters) ShadeGroupReportParameters.Clone())
    {
        ShadeGroupDarkPositionHistoricalValues = ShadeGroupDarkPositionHistoricalValues != null ? (ShadeGroupDarkPositionHistoricalValues) ShadeGroupDarkPositionHistoricalValues.Clone() : null
    };

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        // Base keys come first. Concat is lazy, so the base sequence is read only when the result
        // is enumerated.
        return base.GetAllowablePropertyTypes().Concat(new[]
        {
            PropertyType.ShadeGroupDarkPositionHistoricalValues

        });
    }

    protected override void Initialize()
    {
        base.Initialize();
    }
    #endregion

}
