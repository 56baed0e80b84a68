/*
 * Wraps one shade group's dark-threshold historical values as a report result message, layered on
 * ShadeGroupReportResultBase, which also carries the report parameters. No field backs the value:
 * it is stored in the base's property store under
 * PropertyType.ShadeGroupDarkThresholdHistoricalValues. XML output goes through the main property
 * and its Specified flag, and JSON output goes through a DataMember twin. Both drop the value when
 * it is null or has no data.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using IPropertyTypeContainerCollection = System.Collections.Generic.IEnumerable<Belridor.Services.Protocol.ProtocolDataContract.PropertyType>;
using OperationPropertyTypeMapType = System.Collections.Generic.IDictionary<string, Belridor.Services.Protocol.ProtocolDataContract.PropertyType>;
using XmlToPropertyTypeMapType = System.Collections.Generic.IDictionary<string, Belridor.Services.Protocol.ProtocolDataContract.PropertyType>;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation;

[XmlType(TypeName = "OneShadeGroupDarkThresholdHistoricalValuesResult")]
[DataContract]
public class OneShadeGroupDarkThresholdHistoricalValuesResult : ShadeGroupReportResultBase
{
    #region Constructors

    /// <summary>
    ///     Create a zero argument instance of this class explicitly. Property values will remain null/uninitialized
    ///     until values are set.
    /// </summary>
    public OneShadeGroupDarkThresholdHistoricalValuesResult() {}

    /// <summary>
    ///     Create an instance of this class using the specified dictionary for property values. Only the
    ///     PropertyValue values with exact match to this class property keynames will be used to initialize
    ///     specific property values.
    /// </summary>
    /// <param name="values"></param>
    public OneShadeGroupDarkThresholdHistoricalValuesResult(PropertyValueDictionary values) : base(values) {}

    /// <summary>
    /// Clone calls this with a cloned copy of the parameters, or with null when the source has
    /// none.
    /// </summary>
    public OneShadeGroupDarkThresholdHistoricalValuesResult(ShadeGroupReportParameters shadeGroupReportParameters)
        : base(shadeGroupReportParameters) {}

    #endregion


    #region Properties

    /// <summary>
    /// Has no DataMember, so data-contract (JSON) serialization skips it and uses the twin below.
    /// </summary>
    [XmlElement] public ShadeGroupDarkThresholdHistoricalValues ShadeGroupDarkThresholdHistoricalValues
    {
        get => GetValue<ShadeGroupDarkThresholdHistoricalValues>(PropertyType.ShadeGroupDarkThresholdHistoricalValues);
        set => UpdateValue(PropertyType.ShadeGroupDarkThresholdHistoricalValues, value);
    }

    /// <summary>
    /// XmlSerializer reads this by name and leaves the element out when it is false. Both null and
    /// an empty container (HasData false) therefore produce no element.
    /// </summary>
    [XmlIgnore]
    public bool ShadeGroupDarkThresholdHistoricalValuesSpecified =>
        ShadeGroupDarkThresholdHistoricalValues != null && ShadeGroupDarkThresholdHistoricalValues.HasData;


    /// <summary>
    /// Keeps the JSON member name equal to the XML element name. EmitDefaultValue = false removes
    /// the member whenever the getter returns null.
    /// </summary>
    [XmlIgnore]
    [DataMember(Name = "ShadeGroupDarkThresholdHistoricalValues", EmitDefaultValue = false)]
    public ShadeGroupDarkThresholdHistoricalValues ShadeGroupDarkThresholdHistoricalValuesForJsonSerialization
    {
        // For example, an instance that is set but has HasData false returns null here and never
        // reaches JSON, although the main property still returns it.
        get => ShadeGroupDarkThresholdHistoricalValuesSpecified ? ShadeGroupDarkThresholdHistoricalValues : null;
        set => ShadeGroupDarkThresholdHistoricalValues = value;
    }

    #endregion


    #region Methods

    /// <summary>
    /// Because of the OR, this value alone is enough to make the result count as holding data.
    /// </summary>
    public override bool HasData => base.HasData || ShadeGroupDarkThresholdHistoricalValuesSpecified;

    /// <summary>
    /// The clone gets new parameter and value instances from their own Clone methods, each only
    /// when the source is non-null.
    /// </summary>
    public override object Clone() => new OneShadeGroupDarkThresholdHistoricalValuesResult(ShadeGroupReportParameters == null ? null : (ShadeGroupReportParameters) ShadeGroupReportParameters.Clone())
    {
        ShadeGroupDarkThresholdHistoricalValues = ShadeGroupDarkThresholdHistoricalValues != null ? (ShadeGroupDarkThresholdHistoricalValues) ShadeGroupDarkThresholdHistoricalValues.Clone() : null
    };

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return base.GetAllowablePropertyTypes().Concat(new[]
        {
            PropertyType.ShadeGroupDarkThresholdHistoricalValues

        });
    }

    /// <summary>
    /// Only defers to the base, so setup is the same as in ShadeGroupReportResultBase.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
    }
    #endregion

}
