/*
 * Extends the shared scene link (name, href, sort order) with an area link and a list of preset
 * assignments, both kept in the property store and added to the base's allowed keys. The area
 * counts only when it has data, and the list only when it is non-empty; either of these, or
 * base.HasData, makes HasData true. In JSON the list is written under the member name
 * SharedScenePresetPresetAssignments, while XML uses a SharedScenePresetAssignment array. Clone
 * copies name, href, sort order and a cloned area through the four-argument constructor, which
 * creates an empty list, then appends a clone of each assignment in order.
 */
using System.Collections.Generic;using System.Linq;using System.Xml.Serialization;using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.SharedSceneResourceRepresentation
{/// <summary> Shared scene definition.</summary>
/// <summary>
/// Uses the XML type name SharedScene, which differs from its base's SharedSceneHyperReference,
/// while both types carry the data contract name SharedScene. The list-creating constructors and
/// Initialize call CreateCollections. SharedScenePresetAssignmentsSpecified, HasData and Clone read
/// Count and ForEach on the list without a null check, so they depend on that list existing.
/// </summary>
[XmlType(TypeName = "SharedScene")][DataContract(Name = "SharedScene")]public class SharedSceneDefinition : SharedSceneHyperReference {/// <summary>   Initializes a new instance of the SharedSceneDefinition class.</summary>
/// <summary>
/// Sets nothing itself; XmlSerializer needs this public parameterless form. Unlike the other three
/// constructors, it does not call CreateCollections, so SharedScenePresetAssignments comes only
/// from Initialize or a later assignment. The two-argument constructor below copies name, href and
/// sort order out of the given link through the base copy constructor, which dereferences that
/// link, so it must not be null. Example: new SharedSceneDefinition(link, area) with an area
/// holding no data has AreaSpecified false. Until assignments are added, HasData is then true only
/// if the base reports data.
/// </summary>
public SharedSceneDefinition() {}/// <summary>   Initializes a new instance of the SharedSceneDefinition class.</summary>
/// <param name="values"> The values.</param>
public SharedSceneDefinition( PropertyValueDictionary values ): base( values ) { CreateCollections(); }/// <summary>   Initializes a new instance of the SharedSceneDefinition class.</summary>
/// <param name="name">      The name.</param>
/// <param name="href">      The hyperlink reference.</param>
/// <param name="sortOrder"> The sort order.</param>
/// <param name="area">      The area.</param>
public SharedSceneDefinition( string name, string href, int? sortOrder, AreaHyperReference area ) { Name = name; Href = href; Area = area; SortOrder = sortOrder; CreateCollections(); }/// <summary>   Initializes a new instance of the SharedSceneDefinition class.</summary>
/// <param name="sharedSceneHyperReference"> The shared scene hyper reference.</param>
/// <param name="area"> The area.</param>
public SharedSceneDefinition( SharedSceneHyperReference sharedSceneHyperReference, AreaHyperReference area ): base(sharedSceneHyperReference) { Area = area;CreateCollections(); }/// <summary>   Gets or sets the area.</summary>
/// <value> The area.</value>
[XmlElement]public AreaHyperReference Area { get => GetValue<AreaHyperReference>( PropertyType.AreaHyperReference ); set => UpdateValue( PropertyType.AreaHyperReference, value ); }/// <summary>   Gets a value indicating whether the Area property is specified.</summary>
/// <value> True if the Area is specified.</value>
[XmlIgnore] public bool AreaSpecified => Area?.HasData == true;/// <summary>   Gets an area property for serializers.</summary>
/// <value> The area property for serializers.</value>
[XmlIgnore][DataMember(Name = nameof( Area ), EmitDefaultValue = false)]public AreaHyperReference AreaForJsonSerializer { get => AreaSpecified ? Area : null; set => Area = value; }/// <summary>   Gets or sets a list of the shared scene preset assignments.</summary>
/// <value> A list of the shared scene preset assignments.</value>
[XmlArray(ElementName="SharedScenePresetAssignment")]
public List<SharedScenePresetAssignment> SharedScenePresetAssignments { get => GetValue<List<SharedScenePresetAssignment>>( PropertyType.SharedScenePresetAssignments ); set => UpdateValue( PropertyType.SharedScenePresetAssignments, value ); }/// <summary>   Gets a value indicating whether the SharedScenePresetAssignments property is specified.</summary>
/// <value> True if the SharedScenePresetAssignments is specified.</value>
[XmlIgnore]
public bool SharedScenePresetAssignmentsSpecified { get { return SharedScenePresetAssignments.Count != 0; } }/// <summary>   Gets an SharedScenePresetAssignments property for serializers.</summary>
/// <value> The SharedScenePresetAssignments property for serializers.</value>
[XmlIgnore][DataMember(Name = "SharedScenePresetPresetAssignments", EmitDefaultValue = false)]public List<SharedScenePresetAssignment> SharedScenePresetAssignmentsForJsonSerialization { get => SharedScenePresetAssignmentsSpecified ? SharedScenePresetAssignments : null; set => SharedScenePresetAssignments = value; }/// <summary>   Query if this object has data.</summary>
/// <returns>   True if data, false if not.</returns>
public override bool HasData => base.HasData || AreaSpecified || SharedScenePresetAssignmentsSpecified;/// <summary> Make the current instance have exactly the same object properties and sub-objects.</summary>
/// <returns> Copy of current instance.</returns>
public override object Clone(){var sharedSceneDefinition =  new SharedSceneDefinition( Name == null ? null : (string)Name.Clone(), Href == null ? null : (string) Href.Clone(),SortOrder,Area==null?null:(AreaHyperReference)Area.Clone());SharedScenePresetAssignments.ForEach( action: presetPresetAssignment => sharedSceneDefinition.SharedScenePresetAssignments.Add( item: (SharedScenePresetAssignment) presetPresetAssignment.Clone()));return sharedSceneDefinition;}/// <summary> Get a list of the allowable properties for defining shared scenes.</summary>
/// <returns> Allowable property type for Shared Scene Definitions.</returns>
protected override IEnumerable<PropertyType> GetAllowablePropertyTypes() { return base.GetAllowablePropertyTypes().Concat( second: new[] { PropertyType.AreaHyperReference, PropertyType.SharedScenePresetAssignments }); }
/// <summary>
/// Runs base initialization first, then gives SharedScenePresetAssignments a fresh empty list,
/// replacing any list stored before. CreateCollections writes through the property setter, so the
/// list is kept under PropertyType.SharedScenePresetAssignments, one of the two keys this class
/// adds to the base's allowed set. Clone relies on the four-argument constructor having done the
/// same, because it appends copied assignments into the new instance's list.
/// </summary>
protected override void Initialize(){base.Initialize();CreateCollections();}private void CreateCollections(){SharedScenePresetAssignments = [];}}}
