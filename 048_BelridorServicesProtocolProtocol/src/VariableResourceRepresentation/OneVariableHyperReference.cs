/*
 * Wraps one VariableHyperReference as a message body, stored under
 * PropertyType.VariableHyperReference. A reference that is null or reports no data counts as
 * unspecified. XML then drops the element through the VariableSpecified pairing, and JSON drops it
 * because VariableForJsonSerializer returns null.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.VariableResourceRepresentation;

using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

/// <summary>
/// Represents a single VariableHyperReference resource.
/// </summary>
[XmlType(TypeName = "OneVariableHyperReference")]
[DataContract(Name = "OneVariableHyperReference")]
public class OneVariableHyperReference : PropertyValueObjectBase, ICommuniqueBody
{
    public OneVariableHyperReference()
    { }

    public OneVariableHyperReference(PropertyValueDictionary values)
        : base(values)
    { }

    /// <summary>
    /// Initializes a new instance of the OneVariableHyperReference class
    /// </summary>
    /// <param name="sequenceHyperReference"></param>
    public OneVariableHyperReference(
        VariableHyperReference sequenceHyperReference)
    {
        this.Variable = sequenceHyperReference;
    }

    /// <summary>
    /// In XML the reference is written as a VariableHyperReference element, while JSON names it
    /// Variable through the DataMember below.
    /// </summary>
    [XmlElement(ElementName = "VariableHyperReference")]
    public VariableHyperReference Variable
    {
        get { return this.GetValue<VariableHyperReference>(PropertyType.VariableHyperReference); }
        set { this.UpdateValue(PropertyType.VariableHyperReference, value); }
    }

    [XmlIgnore]
    public bool VariableSpecified
    {
        // A reference object that exists but is empty is treated the same as a null one.
        get { return this.Variable != null && this.Variable.HasData; }
    }

    [XmlIgnore]
    [DataMember(Name = "Variable", EmitDefaultValue = false)]
    public VariableHyperReference VariableForJsonSerializer
    {
        get { return this.VariableSpecified ? this.Variable : null; }
        set { this.Variable = value; }
    }

    public override bool HasData
    {
        get
        {
            return
                base.HasData ||
                this.VariableSpecified;
        }
    }

    public override object Clone()
    {
        // The copy holds a Clone of the reference, or null when there is none.
        return
            new OneVariableHyperReference(
                this.Variable == null ?
                    null :
                    (VariableHyperReference)this.Variable.Clone());
    }

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return new[]
        {
            PropertyType.VariableHyperReference
        };
    }
}
