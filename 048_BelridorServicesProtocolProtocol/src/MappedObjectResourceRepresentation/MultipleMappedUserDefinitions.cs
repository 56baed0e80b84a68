/*
 * Holds a list of mapped user definitions as a message body under the MappedUserDefinitions key.
 * The list is set to empty at construction and again in Initialize. An empty list counts as no
 * data and is omitted from JSON. Clone copies each user in order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.MappedObjectResourceRepresentation;

[XmlType(TypeName = "MultipleMappedUsers")]
[System.Runtime.Serialization.DataContract(Name = "MultipleMappedUsers")]
public class MultipleMappedUserDefinitions : PropertyValueObjectBase, ICommuniqueBody
{
    /// <summary>
    /// The cast selects the dictionary constructor for a null argument.
    /// </summary>
    public MultipleMappedUserDefinitions() :
        this((PropertyValueDictionary)null)
    { }
    public MultipleMappedUserDefinitions(PropertyValueDictionary values) : base(values)
    {
        CreateCollections();
    }
    [XmlArray]
    [XmlArrayItem(ElementName = "MappedUser")]
    public List<MappedUserDefinition> MappedUsers
    {
        get => GetValue<List<MappedUserDefinition>>(PropertyType.MappedUserDefinitions);
        set => UpdateValue(PropertyType.MappedUserDefinitions, value);
    }

    /// <summary>
    /// True once the list has at least one user.
    /// </summary>
    [XmlIgnore]
    public bool MappedUsersSpecified => MappedUsers.Count != 0;

    [XmlIgnore]
    [System.Runtime.Serialization.DataMember(Name= "MappedUsers", EmitDefaultValue = false)]
    public List<MappedUserDefinition>? MappedUsersForJsonSerialization
    {
        get => MappedUsersSpecified ? MappedUsers : null;
        set => MappedUsers = value;
    }
    ///<inheritdoc/>
    public override bool HasData => base.HasData || MappedUsersSpecified;

    /// <summary>
    /// Replaces the base key list instead of extending it.
    /// </summary>
    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return [PropertyType.MappedUserDefinitions];
    }

    public override object Clone()
    {
        var multipleMappedUserDefinitions = new MultipleMappedUserDefinitions();
        // Each clone goes into the empty list that the new instance's constructor creates.
        MappedUsers.ForEach(mappedUserDefinition => { multipleMappedUserDefinitions.MappedUsers.Add((MappedUserDefinition)mappedUserDefinition.Clone()); });
        return multipleMappedUserDefinitions;
    }
    /// <summary>
    /// Resets the list to empty after the base initialization.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        this.CreateCollections();
    }
    private void CreateCollections()
    {
        this.MappedUsers = [];
    }
}
