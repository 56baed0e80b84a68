/*
 * Wraps one SpaceUtilizationReportParameters object as a message body, derived directly from
 * PropertyValueObjectBase. The parameters are kept in the base's keyed store under
 * PropertyType.SpaceUtilizationReportParameters. XML reaches them through the main property, gated
 * by its Specified flag. JSON reaches them through a DataMember twin that yields null when they
 * are missing or empty.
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
public class OneSpaceUtilizationReportParameter : PropertyValueObjectBase, ICommuniqueBody
{
    #region Constructors

    // default constructor for serializer.
    public OneSpaceUtilizationReportParameter() {}

    /// <summary>
    /// Builds the instance from a property-value dictionary handled by the base.
    /// </summary>
    public OneSpaceUtilizationReportParameter(PropertyValueDictionary values) : base(values) {}

    public OneSpaceUtilizationReportParameter(
        SpaceUtilizationReportParameters spaceUtilizationReportParameters
        ) {
        // Goes through the setter, so the value is stored under the same key the getter reads.
        SpaceUtilizationReportParameters = spaceUtilizationReportParameters;
    }

    #endregion


    #region Properties

    [XmlElement]
    public SpaceUtilizationReportParameters SpaceUtilizationReportParameters
    {
        get => GetValue<SpaceUtilizationReportParameters>(PropertyType.SpaceUtilizationReportParameters);
        set => UpdateValue(PropertyType.SpaceUtilizationReportParameters, value);
    }

    /// <summary>
    /// Null, or parameters whose HasData is false, make this false, and XmlSerializer then writes
    /// no element.
    /// </summary>
    [XmlIgnore]
    public bool SpaceUtilizationReportParametersSpecified =>
        SpaceUtilizationReportParameters != null && SpaceUtilizationReportParameters.HasData;


    [XmlIgnore]
    [DataMember(Name = "SpaceUtilizationReportParameters", EmitDefaultValue = false)]
    public SpaceUtilizationReportParameters SpaceUtilizationReportParametersForJsonSerializer
    {
        // Matches the XML rule: EmitDefaultValue = false drops the member whenever this returns
        // null.
        get => SpaceUtilizationReportParametersSpecified ? SpaceUtilizationReportParameters : null;
        set => SpaceUtilizationReportParameters = value;
    }

    #endregion


    #region Methods

    /// <summary>
    /// Parameters that exist but hold no data do not make this true.
    /// </summary>
    public override bool HasData => base.HasData || SpaceUtilizationReportParametersSpecified;

    /// <summary>
    /// Clones the parameters when present and passes null otherwise, through the single-argument
    /// constructor.
    /// </summary>
    public override object Clone() => new OneSpaceUtilizationReportParameter(SpaceUtilizationReportParameters == null
        ? null
        : (SpaceUtilizationReportParameters)SpaceUtilizationReportParameters.Clone());

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        // Only this key is allowed; the base list is not consulted.
        return new[] { PropertyType.SpaceUtilizationReportParameters };
    }
    #endregion

}
