/*
 * Carries a list of shared scene definitions as a message body, written to XML as a SharedScenes
 * array of SharedScene items and to JSON as a SharedScenes member. The list is created by
 * CreateCollections from the constructor and again from Initialize. SharedScenesSpecified, HasData
 * and Clone read the list without a null check, so they rely on it existing. An empty list counts
 * as unspecified: the JSON twin returns null and is omitted, and HasData falls back to
 * base.HasData. Clone starts from a new instance whose list already exists and appends a clone of
 * each scene in the same order.
 */
using System.Collections.Generic;using System.Linq;using System.Xml.Serialization;using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;using System.Runtime.Serialization;
namespace Belridor.Services.Protocol.ProtocolDataContract.SharedSceneResourceRepresentation
{[MessageBodyType("MultipleSceneDefinitions")][XmlType(TypeName = "MultipleSharedScenes")][DataContract(Name = "MultipleSharedScenes")]public class MultipleSharedSceneDefinitions : PropertyValueObjectBase, ICommuniqueBody{/// <summary>   Initializes a new instance of the empty multiple shared scene definitions for xml serialization.</summary>
/// <summary>
/// Chains to the dictionary constructor with null so that CreateCollections runs and SharedScenes
/// starts as an empty list. XmlSerializer needs this public parameterless form. Clone depends on
/// the fresh list, because it appends its copies into it. With the list empty,
/// SharedScenesSpecified is false, so a new instance has data only if base.HasData says so.
/// </summary>
public MultipleSharedSceneDefinitions() : this(values:null){}/// <summary>   Initializes a new instance of the multiple shared scene definitions class from its <see cref="T:Belridor.Services.Protocol.ProtocolDataContract.PropertyValueDictionary"/>.</summary>
/// <param name="values"> Property value object.</param>
public MultipleSharedSceneDefinitions(PropertyValueDictionary values) : base(values){if (SharedScenes == null) CreateCollections();}/// <summary>
/// Gets the shared scene definitions.
/// </summary>
/// <value>
/// Shared scene definitions.
/// </value>
[XmlArray(ElementName = "SharedScenes")][XmlArrayItem(ElementName = "SharedScene")]public List<SharedSceneDefinition> SharedScenes { get => GetValue<List<SharedSceneDefinition>>(properties: PropertyType.SharedSceneDefinitions); set => UpdateValue(properties: PropertyType.SharedSceneDefinitions, value: value); }/// <summary>   Gets a value indicating whether the SharedScenes property is specified.</summary>
/// <value> True if the SharedScenes is specified.</value>
[XmlIgnore]public bool SharedScenesSpecified => SharedScenes.Count != 0;
/// <summary>
/// Gets or sets the SharedScene definitions for JSON serialization.
/// </summary>
/// <value>
/// The SharedScene definitions for JSON serialization.
/// </value>
[XmlIgnore][DataMember(Name = nameof( SharedScenes ), EmitDefaultValue = false)]public List<SharedSceneDefinition> SharedScenesForJsonSerialization { get => SharedScenesSpecified ? SharedScenes: null; set => SharedScenes = value; }/// <summary>   Query if this object has data.</summary>
/// <returns>   True if data, false if not.</returns>
public override bool HasData => base.HasData || SharedScenesSpecified;/// <summary>   Make the current instance have exactly the same object properties and sub-objects.</summary>
/// <returns>   Copy of current instance.</returns>
public override object Clone(){var multipleSceneDefinitions = new MultipleSharedSceneDefinitions();SharedScenes.ForEach( action: SharedSceneDefinition => multipleSceneDefinitions.SharedScenes.Add( item: (SharedSceneDefinition)SharedSceneDefinition.Clone()));return multipleSceneDefinitions;}/// <summary>   Get a list of the allowable properties for defining multiple shared scenes.</summary>
/// <returns>   Allowable property type for Shared Scene Definitions.</returns>
protected override IEnumerable<PropertyType> GetAllowablePropertyTypes() { return new[] { PropertyType.SharedSceneDefinitions }; }
/// <summary>
/// Calls base.Initialize before CreateCollections, so base initialization runs first and
/// SharedScenes is then replaced by a new empty list instead of keeping one from earlier use.
/// CreateCollections writes through the SharedScenes setter, so the list is stored under
/// PropertyType.SharedSceneDefinitions. That is the only key GetAllowablePropertyTypes lists for
/// this class.
/// </summary>
protected override void Initialize(){base.Initialize();CreateCollections();}private void CreateCollections(){SharedScenes = [];}}}
