/*
 * Wraps a single ZoneCommandFeedbackDefinition as a message body, stored under
 * PropertyType.ZoneCommandFeedbackDefinition in the base property store. XML takes the element
 * from ZoneCommandFeedback, and XmlSerializer leaves it out when ZoneCommandFeedbackSpecified is
 * false. JSON goes through ZoneCommandFeedbackForJsonSerializer, which yields null in that case,
 * so EmitDefaultValue = false drops it.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneCommandFeedbackResourceRepresentation;

using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

[XmlType(TypeName = "OneZoneCommandFeedback")]
[DataContract(Name = "OneZoneCommandFeedback")]
public class OneZoneCommandFeedbackDefinition : PropertyValueObjectBase, ICommuniqueBody
{
    public OneZoneCommandFeedbackDefinition()
    { }

    public OneZoneCommandFeedbackDefinition(PropertyValueDictionary values)
        : base(values)
    { }

    /// <summary>
    /// Initializes a new instance of the OneZoneCommandFeedbackDefinition class
    /// </summary>
    /// <param name="zoneCommandFeedback"></param>
    public OneZoneCommandFeedbackDefinition(
        ZoneCommandFeedbackDefinition zoneCommandFeedback)
    {
        this.ZoneCommandFeedback = zoneCommandFeedback;
    }

    [XmlElement]
    public ZoneCommandFeedbackDefinition ZoneCommandFeedback
    {
        get { return this.GetValue<ZoneCommandFeedbackDefinition>(PropertyType.ZoneCommandFeedbackDefinition); }
        set { this.UpdateValue(PropertyType.ZoneCommandFeedbackDefinition, value); }
    }

    [XmlIgnore]
    public bool ZoneCommandFeedbackSpecified
    {
        // A feedback object with no data of its own counts as absent. A wrapper around an empty
        // definition therefore serializes without the element and reports HasData false unless the
        // base has data.
        get { return this.ZoneCommandFeedback != null && this.ZoneCommandFeedback.HasData; }
    }

    [XmlIgnore]
    [DataMember(Name = "ZoneCommandFeedback", EmitDefaultValue = false)]
    public ZoneCommandFeedbackDefinition ZoneCommandFeedbackForJsonSerializer
    {
        get { return this.ZoneCommandFeedbackSpecified ? this.ZoneCommandFeedback : null; }
        set { this.ZoneCommandFeedback = value; }
    }

    public override bool HasData
    {
        get
        {
            return base.HasData ||
                this.ZoneCommandFeedbackSpecified;
        }
    }

    /// <summary>
    /// Deep-copies the wrapped definition through its Clone; a null definition stays null in the
    /// copy.
    /// </summary>
    public override object Clone()
    {
        return new OneZoneCommandFeedbackDefinition(
            this.ZoneCommandFeedback == null ? null : (ZoneCommandFeedbackDefinition)this.ZoneCommandFeedback.Clone());
    }

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return new[]
        {
            PropertyType.ZoneCommandFeedbackDefinition
        };
    }
}
