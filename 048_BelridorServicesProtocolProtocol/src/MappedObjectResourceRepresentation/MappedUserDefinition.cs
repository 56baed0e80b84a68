/*
 * Represents one mapped user: the href, global href and user mapping come from its base, and this
 * class adds the full user definition, stored under the UserDefinition key. The user is written to
 * XML and JSON, counted by HasData and cloned only when it holds data.
 */
using Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.MappedObjectResourceRepresentation;

[XmlType(TypeName = "MappedUser")]
[System.Runtime.Serialization.DataContract(Name= "MappedUser")]
public class MappedUserDefinition : MappedUserHyperReference
{

    public MappedUserDefinition()
    {
    }
    public MappedUserDefinition(PropertyValueDictionary values) : base(values)
    {
    }
    /// <summary>
    /// Href and GlobalHref are read from the hyper reference; a null reference leaves both null.
    /// </summary>
    public MappedUserDefinition(MappedObjectHyperReference? mappedUserHyperReference, UserDefinition? user, UserHyperReference? mapping)
    {
        Href = mappedUserHyperReference?.Href;
        User = user;
        Mapping = mapping;
        GlobalHref = mappedUserHyperReference?.GlobalHref;

    }

    [XmlElement]
        public UserDefinition? User
    {
        get => this.GetValue<UserDefinition?>(PropertyType.UserDefinition);
        set => UpdateValue(PropertyType.UserDefinition, value);
    }
    /// <summary>
    /// Also XmlSerializer's Specified flag for User, so an empty user is left out of XML.
    /// </summary>
    [XmlIgnore]
     public bool UserSpecified => this.User != null && this.User.HasData;
    /// <summary>
    /// Null for an empty user, so EmitDefaultValue = false omits it from JSON; the setter writes
    /// straight to User.
    /// </summary>
    [XmlIgnore]
    [System.Runtime.Serialization.DataMember(Name= "User", EmitDefaultValue = false)]
    public UserDefinition? UserForJsonSerializer
    {
        get => UserSpecified ? User : null;
        set => User = value;
    }

    ///<inheritdoc/>
    public override bool HasData => base.HasData || UserSpecified;
    /// <summary>
    /// An empty user or mapping becomes null in the copy.
    /// </summary>
    public override object Clone()
    {
        return new MappedUserDefinition(new MappedObjectHyperReference(Href==null ? null : (string)Href.Clone(), GlobalHref==null ? null : (string)GlobalHref.Clone()),
            UserSpecified ? (UserDefinition?)User!.Clone() : null,
            MappingSpecified ? (UserHyperReference?)Mapping!.Clone() : null);
    }
    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return base.GetAllowablePropertyTypes().Concat([PropertyType.UserDefinition]);
    }
}
