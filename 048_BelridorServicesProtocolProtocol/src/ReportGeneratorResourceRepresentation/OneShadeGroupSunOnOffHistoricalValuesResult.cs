/*
 * Holds one shade group's sun on/off historical values as a report result, extending
 * ShadeGroupReportResultBase, which also holds the report parameters. The value is kept in the
 * base's keyed property store under PropertyType.ShadeGroupSunOnOffHistoricalValues. The main
 * property serves XML and is written only when its Specified flag holds. A DataMember twin serves
 * JSON and yields null, and so no member, for a missing or empty value.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using IPropertyTypeContainerCollection = System.Collections.Generic.IEnumerable<Belridor.Services.Protocol.ProtocolDataContract.PropertyType>;
using OperationPropertyTypeMapType = System.Collections.Generic.IDictionary<string, Belridor.Services.Protocol.ProtocolDataContract.PropertyType>;
using XmlToPropertyTypeMapType = System.Collections.Generic.IDictionary<string, Belridor.Services.Protocol.ProtocolDataContract.PropertyType>;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation;

[XmlType(TypeName = "OneShadeGroupSunOnOffHistoricalValuesResult")]
[DataContract]
public class OneShadeGroupSunOnOffHistoricalValuesResult : ShadeGroupReportResultBase
{
    #region Constructors

    /// <summary>
    ///     Create a zero argument instance of this class explicitly. Property values will remain null/uninitialized
    ///     until values are set.
    /// </summary>
    public OneShadeGroupSunOnOffHistoricalValuesResult() {}

    /// <summary>
    ///     Create an instance of this class using the specified dictionary for property values. Only the
    ///     PropertyValue values with exact match to this class property keynames will be used to initialize
    ///     specific property values.
    /// </summary>
    /// <param name="values"></param>
    public OneShadeGroupSunOnOffHistoricalValuesResult(PropertyValueDictionary values) : base(values) {}

    /// <summary>
    /// Clone builds its copy through this constructor, handing over cloned parameters or null.
    /// </summary>
    public OneShadeGroupSunOnOffHistoricalValuesResult(ShadeGroupReportParameters shadeGroupReportParameters)
        : base(shadeGroupReportParameters) {}

    #endregion


    #region Properties

    [XmlElement]
    public ShadeGroupSunOnOffHistoricalValues ShadeGroupSunOnOffHistoricalValues
    {
        get => GetValue<ShadeGroupSunOnOffHistoricalValues>(PropertyType.ShadeGroupSunOnOffHistoricalValues);
        // Stores by the same key the getter reads, so there is no backing field to keep in step.
        set => UpdateValue(PropertyType.ShadeGroupSunOnOffHistoricalValues, value);
    }

    /// <summary>
    /// XmlSerializer skips the element when this is false, which covers both null and a container
    /// whose HasData is false.
    /// </summary>
    [XmlIgnore]
    public bool ShadeGroupSunOnOffHistoricalValuesSpecified =>
        ShadeGroupSunOnOffHistoricalValues != null && ShadeGroupSunOnOffHistoricalValues.HasData;


    /// <summary>
    /// The DataMember name matches the XML element name. EmitDefaultValue = false drops the member
    /// when the getter yields null.
    /// </summary>
    [XmlIgnore]
    [DataMember(Name = "ShadeGroupSunOnOffHistoricalValues", EmitDefaultValue = false)]
    public ShadeGroupSunOnOffHistoricalValues ShadeGroupSunOnOffHistoricalValuesForJsonSerialization
    {
        get => ShadeGroupSunOnOffHistoricalValuesSpecified ? ShadeGroupSunOnOffHistoricalValues : null;
        // Routes JSON input into the main property and its store key.
        set => ShadeGroupSunOnOffHistoricalValues = value;
    }

    #endregion


    #region Methods

    /// <summary>
    /// An empty values container does not count; only specified values or base data make this true.
    /// </summary>
    public override bool HasData => base.HasData || ShadeGroupSunOnOffHistoricalValuesSpecified;

    /// <summary>
    /// The parameters and values in the copy each come from their own Clone, and nulls are carried
    /// over as null.
    /// </summary>
    public override object Clone() => new OneShadeGroupSunOnOffHistoricalValuesResult(ShadeGroupReportParameters == null ? null : (ShadeGroupReportParameters) ShadeGroupReportParameters.Clone())
    {
        ShadeGroupSunOnOffHistoricalValues = ShadeGroupSunOnOffHistoricalValues != null ? (ShadeGroupSunOnOffHistoricalValues) ShadeGroupSunOnOffHistoricalValues.Clone() : null
    };

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        // Base keys come first, then this result's key. Concat builds the sequence lazily.
        return base.GetAllowablePropertyTypes().Concat(new[]
        {
            PropertyType.ShadeGroupSunOnOffHistoricalValues

        });
    }

    protected override void Initialize()
    {
        base.Initialize();
    }
    #endregion


}
