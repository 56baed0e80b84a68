/*
 * Carries one optional yes/no setting for automatic test group assignment, kept in the
 * property-value store under PropertyType.AutoAssignTestGroups. XML and JSON both see it only as a
 * string produced by the integration-string helpers, and HasData and Clone work from the stored
 * bool.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DaliEmergencyResourceRepresentation;

using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;

[XmlType(TypeName = "DaliEmergencyTestGroupAutoAssignParameters")]
[DataContract]
public class DaliEmergencyTestGroupAutoAssignParameters : PropertyValueObjectBase
{
    public DaliEmergencyTestGroupAutoAssignParameters()
    {
    }

    public DaliEmergencyTestGroupAutoAssignParameters(PropertyValueDictionary values)
        : base(values)
    {
    }

    public DaliEmergencyTestGroupAutoAssignParameters(bool? autoAssignTestGroups)
        : this(values: null!)
    {
        // The store is built through the dictionary constructor with no dictionary, and then the
        // value is set.
        this.AutoAssignTestGroups = autoAssignTestGroups;
    }

    [XmlIgnore]
    public bool? AutoAssignTestGroups
    {
        get { return this.GetValue<bool?>(PropertyType.AutoAssignTestGroups); }
        set { this.UpdateValue(PropertyType.AutoAssignTestGroups, value); }
    }

    [XmlElement(ElementName = "AutoAssignTestGroups")]
    [DataMember(Name = "AutoAssignTestGroups", EmitDefaultValue = false)]
    public string? AutoAssignTestGroupsForSerializer
    {
        get
        {
            // With no value the getter returns null, which XmlSerializer leaves out for a string
            // element and DataContract serialization skips because EmitDefaultValue is false.
            if (this.AutoAssignTestGroups.HasValue)
            {
                return this.AutoAssignTestGroups.Value.ToIntegrationString();
            }

            return null;
        }

        set
        {
            // A null or empty string clears the setting; any other text goes through
            // ParseIntegrationString<bool>.
            if (!string.IsNullOrEmpty(value))
            {
                this.AutoAssignTestGroups = value!.ParseIntegrationString<bool>();
            }
            else
            {
                bool? nl = null;
                this.AutoAssignTestGroups = nl;
            }
        }
    }

    [XmlIgnore]
    public bool AutoAssignTestGroupsForXmlSerializerSpecified
    {
        get { return this.AutoAssignTestGroups.HasValue; }
    }

    public override bool HasData
    {
        get
        {
            return
                base.HasData ||
                this.AutoAssignTestGroups.HasValue;
        }
    }

    public override object Clone()
    {
        // Copies only the bool, the single key that GetAllowablePropertyTypes allows.
        return new DaliEmergencyTestGroupAutoAssignParameters(
            this.AutoAssignTestGroups);
    }

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        // Returns just this one key instead of adding to the base list.
        return new[]
        {
            PropertyType.AutoAssignTestGroups
        };
    }
}
