/*
 * Wraps a single ShadeGroupReportParameters object as a message body, derived directly from
 * PropertyValueObjectBase rather than from a result base. The parameters live in the base's keyed
 * store. They reach XML through the main property, gated by its Specified flag, and JSON through a
 * DataMember twin that returns null when empty.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using IPropertyTypeContainerCollection = System.Collections.Generic.IEnumerable<Belridor.Services.Protocol.ProtocolDataContract.PropertyType>;
using OperationPropertyTypeMapType = System.Collections.Generic.IDictionary<string, Belridor.Services.Protocol.ProtocolDataContract.PropertyType>;
using XmlToPropertyTypeMapType = System.Collections.Generic.IDictionary<string, Belridor.Services.Protocol.ProtocolDataContract.PropertyType>;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation;

[XmlType]
[DataContract]
public class OneShadeGroupReportParameter : PropertyValueObjectBase, ICommuniqueBody
{
    #region Constructors

    // default constructor for serializer.
    public OneShadeGroupReportParameter() {}

    public OneShadeGroupReportParameter(PropertyValueDictionary values) : base(values) {}

    public OneShadeGroupReportParameter(
        ShadeGroupReportParameters areaReportParameters
        ) {
        // Assigns through the setter, so the value goes into the keyed store under
        // PropertyType.ShadeGroupReportParameters.
        ShadeGroupReportParameters = areaReportParameters;
    }

    #endregion


    #region Properties

    [XmlElement]
    public ShadeGroupReportParameters ShadeGroupReportParameters
    {
        get => GetValue<ShadeGroupReportParameters>(PropertyType.ShadeGroupReportParameters);
        set => UpdateValue(PropertyType.ShadeGroupReportParameters, value);
    }

    /// <summary>
    /// Under XmlSerializer's Specified convention, null or parameters with no data produce no
    /// element.
    /// </summary>
    [XmlIgnore]
    public bool ShadeGroupReportParametersSpecified =>
        ShadeGroupReportParameters != null && ShadeGroupReportParameters.HasData;


    [XmlIgnore]
    [DataMember(Name = "ShadeGroupReportParameters", EmitDefaultValue = false)]
    public ShadeGroupReportParameters ShadeGroupReportParametersForJsonSerializer
    {
        // Returns null when not specified, so EmitDefaultValue = false keeps the member out of
        // JSON.
        get => ShadeGroupReportParametersSpecified ? ShadeGroupReportParameters : null;
        set => ShadeGroupReportParameters = value;
    }

    #endregion


    #region Methods
    /// <summary>
    /// An instance whose parameters are present but empty reports false unless the base has data.
    /// </summary>
    public override bool HasData => base.HasData || ShadeGroupReportParametersSpecified;

    /// <summary>
    /// The clone passes cloned parameters, or null, through the single-argument constructor.
    /// </summary>
    public override object Clone() => new OneShadeGroupReportParameter(ShadeGroupReportParameters == null
        ? null
        : (ShadeGroupReportParameters)ShadeGroupReportParameters.Clone());

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        // Unlike the result types, this list does not include the base keys: the parameters key is
        // the only one.
        return new[] { PropertyType.ShadeGroupReportParameters };
    }

    #endregion
}
