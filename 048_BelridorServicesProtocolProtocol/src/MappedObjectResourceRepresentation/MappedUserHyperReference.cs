/*
 * Represents a mapped user by reference: the mapped object's href and global href plus a hyper
 * reference to the user it maps to, stored under the UserHyperReference key. The mapping counts
 * for HasData, XML, JSON and Clone only when it holds data.
 */
using Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.MappedObjectResourceRepresentation;

[XmlType]
[System.Runtime.Serialization.DataContract(Name = "MappedUser")]
public class MappedUserHyperReference : MappedObjectHyperReference
{
    public MappedUserHyperReference() { }
    public MappedUserHyperReference(PropertyValueDictionary values) : base(values)
    {
    }
    /// <summary>
    /// Takes the mapping first and the href source second, the reverse of MappedUserDefinition's
    /// constructor.
    /// </summary>
    public MappedUserHyperReference(UserHyperReference? mapping, MappedObjectHyperReference? mappedObjectHyperReference)
    {
        Href = mappedObjectHyperReference?.Href;
        Mapping = mapping;
        GlobalHref = mappedObjectHyperReference?.GlobalHref;
    
    }

    [XmlElement]
    public UserHyperReference? Mapping
    {
    
        get => this.GetValue<UserHyperReference?>(PropertyType.UserHyperReference);
        set => UpdateValue(PropertyType.UserHyperReference, value);
    }

    /// <summary>
    /// XmlSerializer's Specified flag for Mapping, so an empty mapping is not written.
    /// </summary>
    [XmlIgnore]
    public bool MappingSpecified => Mapping != null && Mapping.HasData;

    /// <summary>
    /// Null unless the mapping holds data, so JSON omits it.
    /// </summary>
    [XmlIgnore]
    [System.Runtime.Serialization.DataMember(Name = "Mapping", EmitDefaultValue = false)]
    public UserHyperReference? MappingForJsonSerializer
    {
        get => MappingSpecified ? Mapping : null;
        set => Mapping = value;
    }
    ///<inheritdoc/>
    public override bool HasData => base.HasData || MappingSpecified;
    /// <summary>
    /// An empty mapping becomes null in the copy.
    /// </summary>
    public override object Clone()
    {
        return new MappedUserHyperReference(MappingSpecified ? (UserHyperReference?)Mapping!.Clone() : null, new MappedObjectHyperReference(Href == null ? null : (string)Href.Clone(), GlobalHref == null ? null : (string)GlobalHref.Clone()));
    }
    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return base.GetAllowablePropertyTypes().Concat([PropertyType.UserHyperReference]);
    }
}
