/*
 * Pairs a subsystem name with a reference to its active variable state, on top of the identifier
 * properties of IdHyperReferenceBase. Both values go through the base property store, under
 * PropertyType.SubsystemName and PropertyType.VariableStateHyperReference. In XML each value is an
 * element skipped by its Specified property. In JSON it goes through a ForJsonSerializer wrapper
 * that returns null when unspecified. HasData is not overridden here, so the base definition
 * decides it.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.VariableResourceRepresentation;

using Belridor.Services.Protocol.ProtocolDataContract.VariableStateResourceRepresentation;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

[XmlType]
[DataContract]
public class SubsystemActiveState : IdHyperReferenceBase
{
    public SubsystemActiveState()
    { }

    public SubsystemActiveState(
        PropertyValueDictionary values)
        : base(values)
    { }

    /// <summary>
    /// Initializes a new instance of the SubsystemActiveState class
    /// </summary>
    /// <param name="subsystemName"></param>
    /// <param name="activeState"></param>
    public SubsystemActiveState(
        string subsystemName,
        VariableStateHyperReference activeState)
    {
        this.SubsystemName = subsystemName;
        this.ActiveState = activeState;
    }

    [XmlElement]
    public string SubsystemName
    {
        get { return this.GetValue<string>(PropertyType.SubsystemName); }
        set { this.UpdateValue(PropertyType.SubsystemName, value); }
    }

    [XmlIgnore]
    public bool SubsystemNameSpecified
    {
        // Unlike the whitespace check used for names elsewhere, a name of only spaces still counts
        // as specified here; only null or empty is dropped.
        get { return !string.IsNullOrEmpty(this.SubsystemName); }
    }

    [XmlIgnore]
    [DataMember(Name = "SubsystemName", EmitDefaultValue = false)]
    public string SubsystemNameForJsonSerializer
    {
        get { return this.SubsystemNameSpecified ? this.SubsystemName : null; }
        set { this.SubsystemName = value; }
    }

    [XmlElement]
    public VariableStateHyperReference ActiveState
    {
        // The active state uses the PropertyType.VariableStateHyperReference key, which
        // GetAllowablePropertyTypes adds to the base keys.
        get { return this.GetValue<VariableStateHyperReference>(PropertyType.VariableStateHyperReference); }
        set { this.UpdateValue(PropertyType.VariableStateHyperReference, value); }
    }

    [XmlIgnore]
    public bool ActiveStateSpecified
    {
        // An active-state reference with no data is treated as absent for both XML and JSON
        // output.
        get { return this.ActiveState != null && this.ActiveState.HasData; }
    }

    [XmlIgnore]
    [DataMember(Name = "ActiveState", EmitDefaultValue = false)]
    public VariableStateHyperReference ActiveStateForJsonSerializer
    {
        get { return this.ActiveStateSpecified ? this.ActiveState : null; }
        set { this.ActiveState = value; }
    }

    public override object Clone()
    {
        // string.Clone returns the same instance, so the copy shares the immutable name string.
        return new SubsystemActiveState(
            this.SubsystemName == null ? null : (string)this.SubsystemName.Clone(),
            this.ActiveState == null ? null : (VariableStateHyperReference)this.ActiveState.Clone())
        {
            Id = this.Id,
            Name = this.Name,
            Href = this.Href,
            SortOrder = this.SortOrder
        };
    }

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        // Adds the two keys this type stores to the base key list.
        return base.GetAllowablePropertyTypes().Concat(
            new[]
            {
                PropertyType.SubsystemName,
                PropertyType.VariableStateHyperReference,
            });
    }
}
