/*
 * Message body carrying a list of variable-state references, kept under
 * PropertyType.VariableStateHrefs in the base property store. Both constructors end with a list,
 * creating an empty one only when none was supplied, and Initialize recreates it after the base
 * initialization, so the list is expected never
 * to be null. XML writes the VariableStates array only when VariableStatesSpecified is true, and
 * JSON uses VariableStatesForJsonSerialization, which yields null for an empty list.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.VariableStateResourceRepresentation;

using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

[XmlType(TypeName = "MultipleVariableStateHyperReferences")]
[DataContract(Name = "MultipleVariableStateHyperReferences")]
public class MultipleVariableStateHyperReferences : PropertyValueObjectBase, ICommuniqueBody
{
    /// <summary>
    /// Chains to the values constructor with null, so the default path also runs CreateCollections.
    /// </summary>
    public MultipleVariableStateHyperReferences()
        : this(null)
    { }

    public MultipleVariableStateHyperReferences(PropertyValueDictionary values)
        : base(values)
    {
        if (this.VariableStates == null)
        {
            this.CreateCollections();
        }
    }

    [XmlArray]
    [XmlArrayItem(ElementName = "VariableState")]
    public List<VariableStateHyperReference> VariableStates
    {
        get { return this.GetValue<List<VariableStateHyperReference>>(PropertyType.VariableStateHrefs); }
        set { this.UpdateValue(PropertyType.VariableStateHrefs, value); }
    }

    [XmlIgnore]
    public bool VariableStatesSpecified
    {
        // Treats a null VariableStates, assigned through either setter, as not specified.
        get { return this.VariableStates != null && this.VariableStates.Count > 0; }
    }

    [XmlIgnore]
    [DataMember(Name = "VariableStates", EmitDefaultValue = false)]
    public List<VariableStateHyperReference> VariableStatesForJsonSerialization
    {
        get { return this.VariableStatesSpecified ? this.VariableStates : null; }
        set { this.VariableStates = value; }
    }

    public override bool HasData
    {
        get
        {
            return
                base.HasData ||
                this.VariableStatesSpecified;
        }
    }

    public override object Clone()
    {
        // The new instance starts with an empty list from its default constructor; each reference
        // is then cloned into it in order, so a source with three entries yields a copy holding
        // three new objects.
        MultipleVariableStateHyperReferences multipleVariableStateHyperReferences = new();

        this.VariableStates?.ForEach(delegate (VariableStateHyperReference VariableStateHyperReference) { multipleVariableStateHyperReferences.VariableStates.Add((VariableStateHyperReference)VariableStateHyperReference.Clone()); });

        return multipleVariableStateHyperReferences;
    }

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return new[]
        {
            PropertyType.VariableStateHrefs,
        };
    }

    protected override void Initialize()
    {
        // The base initialization runs first, and only then is the list replaced with a fresh
        // empty one.
        base.Initialize();

        this.CreateCollections();
    }

    private void CreateCollections()
    {
        this.VariableStates = new List<VariableStateHyperReference>();
    }
}
