/*
 * Wraps one shade group's visor-threshold historical values as a report result message, built on
 * ShadeGroupReportResultBase and its report parameters. The value is stored by key
 * (PropertyType.ShadeGroupVisorThresholdHistoricalValues) in the base's property store, so every
 * accessor reads and writes the same entry. The main property is the XML element, suppressed by
 * its Specified flag when null or empty. A DataMember twin under the same name is the JSON form
 * and returns null in those cases, so the value is omitted.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using IPropertyTypeContainerCollection = System.Collections.Generic.IEnumerable<Belridor.Services.Protocol.ProtocolDataContract.PropertyType>;
using OperationPropertyTypeMapType = System.Collections.Generic.IDictionary<string, Belridor.Services.Protocol.ProtocolDataContract.PropertyType>;
using XmlToPropertyTypeMapType = System.Collections.Generic.IDictionary<string, Belridor.Services.Protocol.ProtocolDataContract.PropertyType>;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation;

[XmlType(TypeName = "OneShadeGroupVisorThresholdHistoricalValuesResult")]
[DataContract]
public class OneShadeGroupVisorThresholdHistoricalValuesResult : ShadeGroupReportResultBase
{
    #region Constructors

    /// <summary>
    ///     Create a zero argument instance of this class explicitly. Property values will remain null/uninitialized
    ///     until values are set.
    /// </summary>
    public OneShadeGroupVisorThresholdHistoricalValuesResult() {}

    /// <summary>
    ///     Create an instance of this class using the specified dictionary for property values. Only the
    ///     PropertyValue values with exact match to this class property keynames will be used to initialize
    ///     specific property values.
    /// </summary>
    /// <param name="values"></param>
    public OneShadeGroupVisorThresholdHistoricalValuesResult(PropertyValueDictionary values) : base(values) {}

    /// <summary>
    /// Used by Clone; the parameters, cloned or null, are handed to the base.
    /// </summary>
    public OneShadeGroupVisorThresholdHistoricalValuesResult(ShadeGroupReportParameters shadeGroupReportParameters)
        : base(shadeGroupReportParameters) {}

    #endregion


    #region Properties

    [XmlElement] public ShadeGroupVisorThresholdHistoricalValues ShadeGroupVisorThresholdHistoricalValues
    {
        // Reads the keyed entry each time, so a change made through the JSON twin is seen here at
        // once.
        get => GetValue<ShadeGroupVisorThresholdHistoricalValues>(PropertyType.ShadeGroupVisorThresholdHistoricalValues);
        set => UpdateValue(PropertyType.ShadeGroupVisorThresholdHistoricalValues, value);
    }

    /// <summary>
    /// When this is false, XmlSerializer writes no element. For example, a values container with
    /// HasData false is treated like null.
    /// </summary>
    [XmlIgnore]
    public bool ShadeGroupVisorThresholdHistoricalValuesSpecified =>
        ShadeGroupVisorThresholdHistoricalValues != null && ShadeGroupVisorThresholdHistoricalValues.HasData;


    [XmlIgnore]
    [DataMember(Name = "ShadeGroupVisorThresholdHistoricalValues", EmitDefaultValue = false)]
    public ShadeGroupVisorThresholdHistoricalValues ShadeGroupVisorThresholdHistoricalValuesForJsonSerialization
    {
        // Returns null whenever not specified, so with EmitDefaultValue = false an empty value is
        // dropped from JSON too.
        get => ShadeGroupVisorThresholdHistoricalValuesSpecified ? ShadeGroupVisorThresholdHistoricalValues : null;
        set => ShadeGroupVisorThresholdHistoricalValues = value;
    }

    #endregion


    #region Methods

    /// <summary>
    /// This value's data alone makes the whole result count as having data.
    /// </summary>
    public override bool HasData => base.HasData || ShadeGroupVisorThresholdHistoricalValuesSpecified;

    /// <summary>
    /// Each non-null part is cloned through its own Clone; null parts stay null.
    /// </summary>
    public override object Clone() => new OneShadeGroupVisorThresholdHistoricalValuesResult(ShadeGroupReportParameters == null ? null : (ShadeGroupReportParameters) ShadeGroupReportParameters.Clone())
    {
        ShadeGroupVisorThresholdHistoricalValues = ShadeGroupVisorThresholdHistoricalValues != null ? (ShadeGroupVisorThresholdHistoricalValues) ShadeGroupVisorThresholdHistoricalValues.Clone() : null
    };

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        // Base keys are kept and this one is appended. Concat evaluates lazily on enumeration.
        return base.GetAllowablePropertyTypes().Concat(new[]
        {
            PropertyType.ShadeGroupVisorThresholdHistoricalValues

        });
    }

    /// <summary>
    /// Has no setup of its own and behaves as the base initialization.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
    }
    #endregion

}
