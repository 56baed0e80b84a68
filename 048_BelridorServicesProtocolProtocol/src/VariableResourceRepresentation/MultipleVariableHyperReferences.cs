/*
 * Message body carrying a list of variable hyper-references under PropertyType.VariableHrefs, with
 * each item named Variable in XML. The constructors and the Initialize override all call
 * CreateCollections, so the list exists from construction onward. XmlSerializer skips the array
 * when VariablesSpecified is false. In that case VariablesForJsonSerialization returns null, which
 * EmitDefaultValue = false omits from JSON.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.VariableResourceRepresentation;

using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

/// <summary>
/// Represents a collection of VariableHyperReference resources.
/// </summary>
[XmlType(TypeName = "MultipleVariableHyperReferences")]
[DataContract(Name = "MultipleVariableHyperReferences")]
public class MultipleVariableHyperReferences : PropertyValueObjectBase, ICommuniqueBody
{
    /// <summary>
    /// The null argument still reaches CreateCollections through the chained constructor.
    /// </summary>
    public MultipleVariableHyperReferences()
        : this(null)
    { }

    public MultipleVariableHyperReferences(
        PropertyValueDictionary values)
        : base(values)
    {
        this.CreateCollections();
    }

    [XmlArray]
    [XmlArrayItem(ElementName = "Variable")]
    public List<VariableHyperReference> Variables
    {
        get { return this.GetValue<List<VariableHyperReference>>(PropertyType.VariableHrefs); }
        set { this.UpdateValue(PropertyType.VariableHrefs, value); }
    }

    [XmlIgnore]
    public bool VariablesSpecified
    {
        // True only for a non-empty list; Count on a null list would throw, so Variables must not
        // be assigned null.
        get { return this.Variables.Count > 0; }
    }

    [XmlIgnore]
    [DataMember(Name = "Variables", EmitDefaultValue = false)]
    public List<VariableHyperReference> VariablesForJsonSerialization
    {
        get { return this.VariablesSpecified ? this.Variables : null; }
        set { this.Variables = value; }
    }

    public override bool HasData
    {
        get
        {
            return
                base.HasData ||
                this.VariablesSpecified;
        }
    }

    public override object Clone()
    {
        // Copies item by item into the fresh instance's own list, and each reference is replaced
        // by its Clone instead of being shared.
        MultipleVariableHyperReferences multipleVariableHyperReferences = new();

        this.Variables.ForEach(delegate (VariableHyperReference VariableHyperReference) { multipleVariableHyperReferences.Variables.Add((VariableHyperReference)VariableHyperReference.Clone()); });

        return multipleVariableHyperReferences;
    }

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return new[]
        {
            PropertyType.VariableHrefs,
        };
    }

    protected override void Initialize()
    {
        // Base initialization first, then a fresh empty list.
        base.Initialize();

        this.CreateCollections();
    }

    private void CreateCollections()
    {
        this.Variables = new List<VariableHyperReference>();
    }
}
