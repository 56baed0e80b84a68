/*
 * A reference to one variable state: the identifier, name and href from IdHyperReferenceBase plus
 * an optional state number stored under PropertyType.StateNumber. JSON writes StateNumber directly
 * and omits it when null. XML writes it as an attribute through StateNumberForXmlSerializer, which
 * StateNumberForXmlSerializerSpecified gates.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.VariableStateResourceRepresentation;

using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

[XmlType]
[DataContract(Name = "VariableState")]
public class VariableStateHyperReference : IdHyperReferenceBase
{
    public VariableStateHyperReference()
    { }

    public VariableStateHyperReference(PropertyValueDictionary values)
        : base(values)
    { }

    /// <summary>
    /// Initializes a new instance of the VariableStateHyperReference class
    /// </summary>
    /// <param name="id"></param>
    /// <param name="name"></param>
    /// <param name="href"></param>
    /// <param name="stateNumber"></param>
    public VariableStateHyperReference(
        int? id,
        string name,
        string href,
        int? stateNumber)
    {
        this.Id = id;
        this.Name = name;
        this.Href = href;
        this.StateNumber = stateNumber;
    }

    [XmlIgnore]
    [DataMember(EmitDefaultValue = false)]
    public int? StateNumber
    {
        get { return this.GetValue<int?>(PropertyType.StateNumber); }
        set { this.UpdateValue(PropertyType.StateNumber, value); }
    }

    [XmlAttribute(AttributeName = "StateNumber")]
    public int StateNumberForXmlSerializer
    {
        // Reading Value throws InvalidOperationException when StateNumber is null; XmlSerializer
        // reads this only when the Specified property below is true.
        get { return this.StateNumber.Value; }
        set { this.StateNumber = value; }
    }

    [XmlIgnore]
    public bool StateNumberForXmlSerializerSpecified
    {
        // XmlSerializer matches this to StateNumberForXmlSerializer by name, so a null state
        // number writes no attribute.
        get { return this.StateNumber.HasValue; }
    }

    public override object Clone()
    {
        // string.Clone returns the same instance, so Name and Href are shared, which for immutable
        // strings acts as a copy; the nullable ints are copied by value.
        return new VariableStateHyperReference(
            this.Id,
            this.Name == null ? null : (string)this.Name.Clone(),
            this.Href == null ? null : (string)this.Href.Clone(),
            this.StateNumber);
    }

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return base.GetAllowablePropertyTypes().Concat(
            new[]
            {
                PropertyType.StateNumber,
            });
    }
}
