/*
 * Wraps one VariableStatus as a message body, stored under PropertyType.VariableStatus. A status
 * that is null or holds no data is left out of XML through VariableStatusSpecified and out of JSON
 * through the null that VariableStatusForJsonSerializer then returns.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.VariableResourceRepresentation;

using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

[XmlType]
[DataContract]
public class OneVariableStatus : PropertyValueObjectBase, ICommuniqueBody
{
    public OneVariableStatus()
    { }

    public OneVariableStatus(
        PropertyValueDictionary values)
        : base(values)
    { }

    /// <summary>
    /// Initializes a new instance of the OneVariableStatus class
    /// </summary>
    public OneVariableStatus(VariableStatus variableStatus)
    {
        this.VariableStatus = variableStatus;
    }

    [XmlElement]
    public VariableStatus VariableStatus
    {
        get { return this.GetValue<VariableStatus>(PropertyType.VariableStatus); }
        set { this.UpdateValue(PropertyType.VariableStatus, value); }
    }

    [XmlIgnore]
    public bool VariableStatusSpecified
    {
        // Needs both a non-null status and that status's own HasData to be true.
        get { return this.VariableStatus != null && this.VariableStatus.HasData; }
    }

    [XmlIgnore]
    [DataMember(Name = "VariableStatus", EmitDefaultValue = false)]
    public VariableStatus VariableStatusForJsonSerializer
    {
        get { return this.VariableStatusSpecified ? this.VariableStatus : null; }
        set { this.VariableStatus = value; }
    }

    public override bool HasData
    {
        get
        {
            return
                base.HasData ||
                this.VariableStatusSpecified;
        }
    }

    public override object Clone()
    {
        // Deep-copies the status through its Clone; null stays null.
        return new OneVariableStatus(this.VariableStatus == null ? null : (VariableStatus)this.VariableStatus.Clone());
    }

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return new[]
        {
            PropertyType.VariableStatus
        };
    }
}
