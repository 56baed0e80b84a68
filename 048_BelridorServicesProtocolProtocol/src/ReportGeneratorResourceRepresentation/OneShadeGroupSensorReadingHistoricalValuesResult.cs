/*
 * Represents a report result holding one shade group's sensor-reading historical values, next to
 * the report parameters that ShadeGroupReportResultBase keeps. The value is read and written by
 * key (PropertyType.ShadeGroupSensorReadingHistoricalValues) in the base's property store. For
 * XML, the main property is written only when its Specified flag is true. For JSON, a DataMember
 * twin returns null in the same cases, so the value is omitted. HasData, Clone and
 * GetAllowablePropertyTypes each add this key's part to the base behaviour.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using IPropertyTypeContainerCollection = System.Collections.Generic.IEnumerable<Belridor.Services.Protocol.ProtocolDataContract.PropertyType>;
using OperationPropertyTypeMapType = System.Collections.Generic.IDictionary<string, Belridor.Services.Protocol.ProtocolDataContract.PropertyType>;
using XmlToPropertyTypeMapType = System.Collections.Generic.IDictionary<string, Belridor.Services.Protocol.ProtocolDataContract.PropertyType>;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation;

[XmlType(TypeName = "OneShadeGroupSensorReadingHistoricalValuesResult")]
[DataContract]
public class OneShadeGroupSensorReadingHistoricalValuesResult : ShadeGroupReportResultBase
{
    #region Constructors

    /// <summary>
    ///     Create a zero argument instance of this class explicitly. Property values will remain null/uninitialized
    ///     until values are set.
    /// </summary>
    public OneShadeGroupSensorReadingHistoricalValuesResult() {}

    /// <summary>
    ///     Create an instance of this class using the specified dictionary for property values. Only the
    ///     PropertyValue values with exact match to this class property keynames will be used to initialize
    ///     specific property values.
    /// </summary>
    /// <param name="values"></param>
    public OneShadeGroupSensorReadingHistoricalValuesResult(PropertyValueDictionary values) : base(values) {}

    public OneShadeGroupSensorReadingHistoricalValuesResult(ShadeGroupReportParameters shadeGroupReportParameters)
        : base(shadeGroupReportParameters) {}

    #endregion


    #region Properties

    /// <summary>
    /// XmlSerializer writes this under its own name. Data-contract serialization ignores it because
    /// it has no DataMember.
    /// </summary>
    [XmlElement] public ShadeGroupSensorReadingHistoricalValues ShadeGroupSensorReadingHistoricalValues
    {
        get => GetValue<ShadeGroupSensorReadingHistoricalValues>(PropertyType.ShadeGroupSensorReadingHistoricalValues);
        set => UpdateValue(PropertyType.ShadeGroupSensorReadingHistoricalValues, value);
    }

    /// <summary>
    /// For example, a values container that is present but has HasData false makes this false, so
    /// XmlSerializer omits the element just as it would for null.
    /// </summary>
    [XmlIgnore]
    public bool ShadeGroupSensorReadingHistoricalValuesSpecified =>
        ShadeGroupSensorReadingHistoricalValues != null && ShadeGroupSensorReadingHistoricalValues.HasData;


    [XmlIgnore]
    [DataMember(Name = "ShadeGroupSensorReadingHistoricalValues", EmitDefaultValue = false)]
    public ShadeGroupSensorReadingHistoricalValues ShadeGroupSensorReadingHistoricalValuesForJsonSerialization
    {
        // Mirrors the Specified rule, so JSON and XML omit the same empty or missing value.
        get => ShadeGroupSensorReadingHistoricalValuesSpecified ? ShadeGroupSensorReadingHistoricalValues : null;
        // Setting through the main property means JSON input and direct code share one store
        // entry.
        set => ShadeGroupSensorReadingHistoricalValues = value;
    }

    #endregion


    #region Methods

    /// <summary>
    /// True when either the base or this value holds data.
    /// </summary>
    public override bool HasData => base.HasData || ShadeGroupSensorReadingHistoricalValuesSpecified;

    /// <summary>
    /// Each part of the copy comes from its own Clone, and a null part stays null rather than being
    /// cloned.
    /// </summary>
    public override object Clone() => new OneShadeGroupSensorReadingHistoricalValuesResult(ShadeGroupReportParameters == null ? null : (ShadeGroupReportParameters) ShadeGroupReportParameters.Clone())
    {
        ShadeGroupSensorReadingHistoricalValues = ShadeGroupSensorReadingHistoricalValues != null ? (ShadeGroupSensorReadingHistoricalValues) ShadeGroupSensorReadingHistoricalValues.Clone() : null
    };

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        // The base keys are kept and this key is appended. Concat defers reading them until
        // enumeration.
        return base.GetAllowablePropertyTypes().Concat(new[]
        {
            PropertyType.ShadeGroupSensorReadingHistoricalValues

        });
    }

    /// <summary>
    /// Adds nothing beyond the base initialization.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
    }
    #endregion

}
