/*
 * Wraps one VariableDefinition as a message body written as OneVariable, with the definition
 * stored under PropertyType.VariableDefinition. A definition that is null or has no data is
 * treated as absent. XmlSerializer then skips the Variable element through VariableSpecified, and
 * JSON gets null from VariableForJsonSerializer and omits it.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.VariableResourceRepresentation;

using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

[XmlType(TypeName = "OneVariable")]
[DataContract(Name = "OneVariable")]
public class OneVariableDefinition : PropertyValueObjectBase, ICommuniqueBody
{
    public OneVariableDefinition()
    { }

    public OneVariableDefinition(PropertyValueDictionary values)
        : base(values)
    { }

    /// <summary>
    /// Initializes a new instance of the OneVariableDefinition class
    /// </summary>
    /// <param name="sequenceDefinition"></param>
    public OneVariableDefinition(
        VariableDefinition sequenceDefinition)
    {
        this.Variable = sequenceDefinition;
    }

    [XmlElement]
    public VariableDefinition Variable
    {
        get { return this.GetValue<VariableDefinition>(PropertyType.VariableDefinition); }
        set { this.UpdateValue(PropertyType.VariableDefinition, value); }
    }

    [XmlIgnore]
    public bool VariableSpecified
    {
        get { return this.Variable != null && this.Variable.HasData; }
    }

    [XmlIgnore]
    [DataMember(Name = "Variable", EmitDefaultValue = false)]
    public VariableDefinition VariableForJsonSerializer
    {
        get { return this.VariableSpecified ? this.Variable : null; }
        set { this.Variable = value; }
    }

    public override bool HasData
    {
        get
        {
            // Reports data when the base does or when the wrapped definition has data of its own.
            return
                base.HasData ||
                this.VariableSpecified;
        }
    }

    public override object Clone()
    {
        // Deep-copies through the definition's Clone; a null definition gives a wrapper with none.
        return
            new OneVariableDefinition(
                this.Variable == null ?
                    null :
                    (VariableDefinition)this.Variable.Clone());
    }

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return new[]
        {
            PropertyType.VariableDefinition
        };
    }
}
