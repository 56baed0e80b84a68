/*
 * Wraps a single mapped object definition as a message body, stored under the
 * MappedObjectDefinition key. The object is written to XML and JSON, and counted by HasData, only
 * when it holds data.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.MappedObjectResourceRepresentation;

[XmlType(TypeName = "OneMappedObject")]
[System.Runtime.Serialization.DataContract(Name= "OneMappedObject")]
public class OneMappedObjectDefinition: PropertyValueObjectBase, ICommuniqueBody
{
    public OneMappedObjectDefinition() { }
    public OneMappedObjectDefinition(PropertyValueDictionary values) : base(values)
    {

    }
    public OneMappedObjectDefinition(MappedObjectDefinition? MappedObjectDefinition)
    {
        MappedObject = MappedObjectDefinition;
    }

    [XmlElement]
        public MappedObjectDefinition? MappedObject
    {
        get => this.GetValue<MappedObjectDefinition?>(PropertyType.MappedObjectDefinition);
        set => UpdateValue(PropertyType.MappedObjectDefinition, value);
    }

    /// <summary>
    /// XmlSerializer's Specified flag for MappedObject, so an empty object is not written to XML.
    /// </summary>
    [XmlIgnore]
    public bool MappedObjectSpecified => this.MappedObject != null && this.MappedObject.HasData;

    /// <summary>
    /// Null for an empty object, so JSON omits it.
    /// </summary>
    [XmlIgnore]
    [System.Runtime.Serialization.DataMember(Name= "MappedObject", EmitDefaultValue =false)]
    public MappedObjectDefinition? MappedObjectForJsonSerializer
    {
        get => MappedObjectSpecified ? MappedObject : null;
        set => MappedObject = value;
    }
    ///<inheritdoc/>
    public override bool HasData => base.HasData || MappedObjectSpecified;

    /// <summary>
    /// Clones MappedObject whenever it is non-null, even when it holds no data; a null object stays
    /// null.
    /// </summary>
    public override object Clone()
    {
        return new OneMappedObjectDefinition(MappedObject == null ? null : (MappedObjectDefinition?)MappedObject.Clone());
    }
    /// <summary>
    /// Lists only this class's key, not the base list.
    /// </summary>
    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return [PropertyType.MappedObjectDefinition];
    }
}
