/*
 * Holds one SystemActivityReportParameters object as a message body on PropertyValueObjectBase.
 * The parameters sit in the base's keyed store under PropertyType.SystemActivityReportParameters.
 * They are written to XML through the main property only when its Specified flag holds. They are
 * written to JSON through a DataMember twin that returns null, and so nothing, when they are
 * missing or empty.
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
public class OneSystemActivityReportParameters : PropertyValueObjectBase, ICommuniqueBody
{
    #region Constructors

    // default constructor for serializer.
    public OneSystemActivityReportParameters() {}

    public OneSystemActivityReportParameters(PropertyValueDictionary values) : base(values) {}

    public OneSystemActivityReportParameters(
        SystemActivityReportParameters systemActivityReportParameters
        ) {
        // Stores through the setter, putting the value under the key the getter reads.
        SystemActivityReportParameters = systemActivityReportParameters;
    }

    #endregion


    #region Properties

    [XmlElement]
    public SystemActivityReportParameters SystemActivityReportParameters
    {
        get => GetValue<SystemActivityReportParameters>(PropertyType.SystemActivityReportParameters);
        // Writes into the keyed store; the JSON twin's setter ends here too.
        set => UpdateValue(PropertyType.SystemActivityReportParameters, value);
    }

    /// <summary>
    /// Follows XmlSerializer's Specified convention: false for null or empty parameters, so the
    /// element is omitted.
    /// </summary>
    [XmlIgnore]
    public bool SystemActivityReportParametersSpecified =>
        SystemActivityReportParameters != null && SystemActivityReportParameters.HasData;


    /// <summary>
    /// Uses the same name as the XML element. EmitDefaultValue = false omits the member when the
    /// getter returns null.
    /// </summary>
    [XmlIgnore]
    [DataMember(Name = "SystemActivityReportParameters", EmitDefaultValue = false)]
    public SystemActivityReportParameters SystemActivityReportParametersForJsonSerializer
    {
        get => SystemActivityReportParametersSpecified ? SystemActivityReportParameters : null;
        set => SystemActivityReportParameters = value;
    }

    #endregion


    #region Methods

    /// <summary>
    /// For example, parameters that are present but have HasData false give false unless the base
    /// itself has data.
    /// </summary>
    public override bool HasData => base.HasData || SystemActivityReportParametersSpecified;

    /// <summary>
    /// The copy holds a clone of the parameters, or null when there are none.
    /// </summary>
    public override object Clone() => new OneSystemActivityReportParameters(SystemActivityReportParameters == null
        ? null
        : (SystemActivityReportParameters)SystemActivityReportParameters.Clone());

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        // This is the single allowed key; base keys are not added.
        return new[] { PropertyType.SystemActivityReportParameters };
    }
    #endregion
}
