/*
 * Holds lists of level assignments as message bodies, one class for spectrum-tuning assignments
 * and one for white-tuning assignments. Both implement ICommuniqueBody, so either can serve, for
 * example, as the body of a CreateResponseCommunique. Each keeps its list in the base property
 * store and creates an empty list both at construction and in Initialize. It exposes the list as
 * an XML array and as a JSON member that is null when the list is empty, so an empty list is never
 * written. Clone builds a fresh instance and adds a clone of each entry in order.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ColorTuningResourceRepresentation;

/// <summary>
/// The XML and data-contract names drop the Definitions suffix, so serialized output uses
/// MultipleSpectrumTuningLevelAssignments as the type name.
/// </summary>
[XmlType("MultipleSpectrumTuningLevelAssignments")]
[DataContract(Name="MultipleSpectrumTuningLevelAssignments")]
public class MultipleSpectrumTuningLevelAssignmentDefinitions:PropertyValueObjectBase,ICommuniqueBody
{
    #region Constructors

    /// <summary>
    /// Chains to the dictionary constructor with null, so both constructors end in
    /// CreateCollections.
    /// </summary>
    public MultipleSpectrumTuningLevelAssignmentDefinitions():this(null)
    {
    }

    public MultipleSpectrumTuningLevelAssignmentDefinitions(PropertyValueDictionary? values):base(values)
    {
        // Assigns a new empty list after the base constructor has run, so the getter and the Count
        // checks below find a list from the start.
        CreateCollections();
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Each entry is written as a SpectrumTuningLevelAssignment element inside the array element.
    /// </summary>
    [XmlArray]
    [XmlArrayItem(ElementName="SpectrumTuningLevelAssignment")]
    public List<SpectrumTuningLevelAssignmentDefinition> SpectrumTuningLevelAssignments
    {
        get => GetValue<List<SpectrumTuningLevelAssignmentDefinition>>(PropertyType.SpectrumTuningLevelAssignmentDefinitions);
        set => UpdateValue(PropertyType.SpectrumTuningLevelAssignmentDefinitions,value);
    }

    /// <summary>
    /// Reads Count, so it relies on the list that CreateCollections creates; an empty list gives
    /// false and is left out of XML.
    /// </summary>
    [XmlIgnore]
    public bool SpectrumTuningLevelAssignmentsSpecified => SpectrumTuningLevelAssignments.Count!=0;

    [XmlIgnore]
    [DataMember(Name="SpectrumTuningLevelAssignments",EmitDefaultValue=false)]
    public List<SpectrumTuningLevelAssignmentDefinition>? SpectrumTuningLevelAssignmentsForJsonSerialization
    {
        get => SpectrumTuningLevelAssignmentsSpecified ? SpectrumTuningLevelAssignments : null;
        set => SpectrumTuningLevelAssignments=value!;
    }

    public override bool HasData => base.HasData || SpectrumTuningLevelAssignmentsSpecified;

    #endregion

    #region ICloneable Members

    public override object Clone()
    {
        MultipleSpectrumTuningLevelAssignmentDefinitions multipleSpectrumTuningLevelAssignments=new MultipleSpectrumTuningLevelAssignmentDefinitions();

        // Example: assignments A and B give a copy whose list holds clones of A and then B; an
        // empty list gives a copy with an empty list.
        SpectrumTuningLevelAssignments.ForEach(SpectrumTuningLevelAssignment =>
            multipleSpectrumTuningLevelAssignments.SpectrumTuningLevelAssignments.Add((SpectrumTuningLevelAssignmentDefinition)SpectrumTuningLevelAssignment.Clone()));

        return multipleSpectrumTuningLevelAssignments;
    }

    #endregion

    #region Overrides of PropertyValueObjectBase

    /// <summary>
    /// Gets the allowable property types.
    /// </summary>
    /// <returns>
    /// The allowable property types.
    /// </returns>
    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes() => [PropertyType.SpectrumTuningLevelAssignmentDefinitions];

    /// <summary>
    /// Performs operations that are required to initialize each new instance of a class. If serialization succeded this
    /// will NOT get called.
    /// </summary>
    protected override void Initialize()
    {
        // Runs the base setup first, then assigns a new empty list for the assignments.
        base.Initialize();

        CreateCollections();
    }

    #endregion

    #region Private Methods

    private void CreateCollections()
    {
        SpectrumTuningLevelAssignments=new List<SpectrumTuningLevelAssignmentDefinition>();
    }

    #endregion
}

/// <summary>
/// Has the same shape as the spectrum class but holds white-tuning assignments, written as
/// WhiteTuningLevelAssignment elements under the MultipleWhiteTuningLevelAssignments type name.
/// </summary>
[XmlType("MultipleWhiteTuningLevelAssignments")]
[DataContract(Name="MultipleWhiteTuningLevelAssignments")]
public class MultipleWhiteTuningLevelAssignmentDefinitions:PropertyValueObjectBase,ICommuniqueBody
{
    #region Constructors

    public MultipleWhiteTuningLevelAssignmentDefinitions():this(null)
    {
    }

    public MultipleWhiteTuningLevelAssignmentDefinitions(PropertyValueDictionary? values):base(values)
    {
        CreateCollections();
    }

    #endregion

    #region Public Properties

    [XmlArray]
    [XmlArrayItem(ElementName="WhiteTuningLevelAssignment")]
    public List<WhiteTuningLevelAssignmentDefinition> WhiteTuningLevelAssignments
    {
        get => GetValue<List<WhiteTuningLevelAssignmentDefinition>>(PropertyType.WhiteTuningLevelAssignmentDefinitions);
        set => UpdateValue(PropertyType.WhiteTuningLevelAssignmentDefinitions,value);
    }

    [XmlIgnore]
    public bool WhiteTuningLevelAssignmentsSpecified => WhiteTuningLevelAssignments.Count!=0;

    [XmlIgnore]
    [DataMember(Name="WhiteTuningLevelAssignments",EmitDefaultValue=false)]
    public List<WhiteTuningLevelAssignmentDefinition>? WhiteTuningLevelAssignmentsForJsonSerialization
    {
        // Returns null for an empty list, so EmitDefaultValue=false leaves the member out of JSON.
        get => WhiteTuningLevelAssignmentsSpecified ? WhiteTuningLevelAssignments : null;
        set => WhiteTuningLevelAssignments=value!;
    }

    public override bool HasData => base.HasData || WhiteTuningLevelAssignmentsSpecified;

    #endregion

    #region ICloneable Members

    public override object Clone()
    {
        MultipleWhiteTuningLevelAssignmentDefinitions multipleWhiteTuningLevelAssignments=new MultipleWhiteTuningLevelAssignmentDefinitions();

        // Adds a clone of each entry to the new instance's list, in the original order.
        WhiteTuningLevelAssignments.ForEach(WhiteTuningLevelAssignment =>
            multipleWhiteTuningLevelAssignments.WhiteTuningLevelAssignments.Add((WhiteTuningLevelAssignmentDefinition)WhiteTuningLevelAssignment.Clone()));

        return multipleWhiteTuningLevelAssignments;
    }

    #endregion

    #region Overrides of PropertyValueObjectBase

    /// <summary>
    /// Gets the allowable property types.
    /// </summary>
    /// <returns>
    /// The allowable property types.
    /// </returns>
    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes() => [PropertyType.WhiteTuningLevelAssignmentDefinitions];

    /// <summary>
    /// Performs operations that are required to initialize each new instance of a class. If serialization succeded this
    /// will NOT get called.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();

        CreateCollections();
    }

    #endregion

    #region Private Methods

    private void CreateCollections()
    {
        WhiteTuningLevelAssignments=new List<WhiteTuningLevelAssignmentDefinition>();
    }

    #endregion
}
