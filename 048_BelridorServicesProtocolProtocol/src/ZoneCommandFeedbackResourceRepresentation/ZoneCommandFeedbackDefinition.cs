/*
 * Describes the feedback for a command sent to one zone: a zone reference, an optional feedback
 * type and an optional exception response, added to the identifier properties of
 * IdHyperReferenceBase. Each value is kept in the base property store under its PropertyType key.
 * The feedback type is held as a nullable enum but travels as an integration string through
 * ZoneCommandFeedbackTypeForSerialization, which converts with ToIntegrationString and
 * ParseIntegrationString. HasData and GetAllowablePropertyTypes extend the base versions with
 * these three values.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneCommandFeedbackResourceRepresentation;

using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

[XmlType(TypeName = "ZoneCommandFeedback")]
[DataContract(Name = "ZoneCommandFeedback")]
public class ZoneCommandFeedbackDefinition : IdHyperReferenceBase
{
    public ZoneCommandFeedbackDefinition()
    { }

    public ZoneCommandFeedbackDefinition(PropertyValueDictionary values)
        : base(values)
    { }

    /// <summary>
    /// Initializes a new instance of the ZoneCommandFeedbackDefinition class
    /// </summary>
    /// <param name="zone"></param>
    /// <param name="zoneCommandFeedbackType"></param>
    /// <param name="exceptionResponse"></param>
    public ZoneCommandFeedbackDefinition(
        ZoneHyperReference zone,
        ZoneCommandFeedbackType? zoneCommandFeedbackType,
        ExceptionResponse exceptionResponse)
    {
        this.Zone = zone;
        this.ZoneCommandFeedbackType = zoneCommandFeedbackType;
        this.ExceptionResponse = exceptionResponse;
    }

    [XmlElement]
    public ZoneHyperReference Zone
    {
        get { return this.GetValue<ZoneHyperReference>(PropertyType.Zone); }
        set { this.UpdateValue(PropertyType.Zone, value); }
    }

    [XmlIgnore]
    public bool ZoneSpecified
    {
        // Unlike ExceptionResponseSpecified, any non-null zone counts, even one with no data of
        // its own.
        get { return this.Zone != null; }
    }

    [XmlIgnore]
    [DataMember(Name = "Zone", EmitDefaultValue = false)]
    public ZoneHyperReference ZoneForJsonSerialization
    {
        get { return this.ZoneSpecified ? this.Zone : null; }
        set { this.Zone = value; }
    }

    /// <summary>
    /// The enum is never serialized directly; XML and JSON both use the string form below.
    /// </summary>
    [XmlIgnore]
    public ZoneCommandFeedbackType? ZoneCommandFeedbackType
    {
        get { return this.GetValue<ZoneCommandFeedbackType?>(PropertyType.ZoneCommandFeedbackType); }
        set { this.UpdateValue(PropertyType.ZoneCommandFeedbackType, value); }
    }

    [XmlAttribute(AttributeName = "ZoneCommandFeedbackType")]
    [DataMember(Name = "ZoneCommandFeedbackType", EmitDefaultValue = false)]
    public string ZoneCommandFeedbackTypeForSerialization
    {
        // Returns null when no type is set, which leaves the attribute out of XML and, with
        // EmitDefaultValue = false, out of JSON.
        get
        {
            return this.ZoneCommandFeedbackType.HasValue ?
                ((ZoneCommandFeedbackType)this.ZoneCommandFeedbackType).ToIntegrationString() :
                null;
        }
        set
        {
            // Null or empty text clears the type instead of being parsed, so an empty attribute
            // round-trips to null.
            if (string.IsNullOrEmpty(value))
            {
                this.ZoneCommandFeedbackType = null;
            }
            else
            {
                // Any other text is converted by ParseIntegrationString and the result is cast to
                // the enum.
                this.ZoneCommandFeedbackType = (ZoneCommandFeedbackType)value.ParseIntegrationString<ZoneCommandFeedbackType>();
            }
        }
    }

    [XmlElement]
    public ExceptionResponse ExceptionResponse
    {
        get { return this.GetValue<ExceptionResponse>(PropertyType.ExceptionResponse); }
        set { this.UpdateValue(PropertyType.ExceptionResponse, value); }
    }

    [XmlIgnore]
    public bool ExceptionResponseSpecified
    {
        // An ExceptionResponse that is present but empty counts as missing, so it is omitted from
        // both XML and JSON.
        get { return this.ExceptionResponse != null && this.ExceptionResponse.HasData; }
    }

    [XmlIgnore]
    [DataMember(Name = "ExceptionResponse", EmitDefaultValue = false)]
    public ExceptionResponse ExceptionResponseForJsonSerializer
    {
        get { return this.ExceptionResponseSpecified ? this.ExceptionResponse : null; }
        set { this.ExceptionResponse = value; }
    }

    public override bool HasData
    {
        get
        {
            // True when the base has data or any of the three values is present; a feedback type
            // alone, with no zone, is enough.
            return base.HasData ||
                this.ZoneSpecified ||
                this.ZoneCommandFeedbackType != null ||
                this.ExceptionResponseSpecified;
        }
    }

    /// <summary>
    /// Zone and ExceptionResponse are deep-copied through their Clone methods, and the nullable
    /// enum is copied by value.
    /// </summary>
    public override object Clone()
    {
        return new ZoneCommandFeedbackDefinition(
            this.ZoneSpecified ? (ZoneHyperReference)this.Zone.Clone() : null,
            this.ZoneCommandFeedbackType,
            this.ExceptionResponse == null ? null : (ExceptionResponse)this.ExceptionResponse.Clone())
        {
            Id = this.Id,
            Name = this.Name,
            Href = this.Href,
            SortOrder = this.SortOrder
        };
    }

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        // Appends this type's three keys to the keys the base already accepts.
        return base.GetAllowablePropertyTypes().Concat(
            new[]
            {
                PropertyType.Zone,
                PropertyType.ZoneCommandFeedbackType,
                PropertyType.ExceptionResponse
            });
    }
}
