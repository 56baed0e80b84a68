/*
 * Message body holding a list of variable definitions under PropertyType.VariableDefinitions,
 * written as a MultipleVariables element. Every constructor path creates the list empty and
 * Initialize creates it again, and VariablesSpecified relies on it never being null. An empty list
 * is left out of XML by the Specified pairing and out of JSON because
 * VariablesForJsonSerialization then returns null.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.VariableResourceRepresentation;

using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

[XmlType(TypeName = "MultipleVariables")]
[DataContract(Name = "MultipleVariables")]
public class MultipleVariableDefinitions : PropertyValueObjectBase, ICommuniqueBody
{
    /// <summary>
    /// Passes null values to the other constructor so that CreateCollections always runs.
    /// </summary>
    public MultipleVariableDefinitions()
        : this(null)
    { }

    public MultipleVariableDefinitions(
        PropertyValueDictionary values)
        : base(values)
    {
        this.CreateCollections();
    }

    [XmlArray]
    [XmlArrayItem(ElementName = "Variable")]
    public List<VariableDefinition> Variables
    {
        get { return this.GetValue<List<VariableDefinition>>(PropertyType.VariableDefinitions); }
        set { this.UpdateValue(PropertyType.VariableDefinitions, value); }
    }

    [XmlIgnore]
    public bool VariablesSpecified
    {
        // No null check here: if Variables is null, this throws NullReferenceException.
        get { return this.Variables.Count > 0; }
    }

    [XmlIgnore]
    [DataMember(Name = "Variables", EmitDefaultValue = false)]
    public List<VariableDefinition> VariablesForJsonSerialization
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
        // Starts from an empty list and appends a Clone of each definition in order; an empty
        // source gives an empty copy.
        MultipleVariableDefinitions multipleVariableDefinitions = new();

        this.Variables.ForEach(delegate (VariableDefinition VariableDefinition) { multipleVariableDefinitions.Variables.Add((VariableDefinition)VariableDefinition.Clone()); });

        return multipleVariableDefinitions;
    }

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return new[]
        {
            PropertyType.VariableDefinitions,
        };
    }

    protected override void Initialize()
    {
        // The base is initialized before the list is recreated, so Variables is empty after any
        // Initialize call.
        base.Initialize();

        this.CreateCollections();
    }

    private void CreateCollections()
    {
        this.Variables = new List<VariableDefinition>();
    }
}
