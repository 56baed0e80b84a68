/*
 * Wraps one SharedSceneDefinition as a message body named OneSharedSceneDefinition, written to XML
 * as OneSharedScene with a SharedScene element. The scene is kept in the property store under
 * PropertyType.SharedSceneDefinition, the only allowed key. A scene that is null or has no data
 * counts as unspecified, so the JSON twin returns null and is left out, and HasData falls back to
 * base.HasData. Clone passes a clone of the scene, or null when there is none, to the single-scene
 * constructor.
 */
using System.Collections.Generic;using System.Xml.Serialization;using System.Runtime.Serialization;
namespace Belridor.Services.Protocol.ProtocolDataContract.SharedSceneResourceRepresentation
{[MessageBodyType(nameof( OneSharedSceneDefinition ))][XmlType(TypeName = "OneSharedScene")][DataContract(Name = "OneSharedScene")]public class OneSharedSceneDefinition : PropertyValueObjectBase, ICommuniqueBody{/// <summary>   Initializes a new instance of the OneSharedSceneDefinition class.</summary>
/// <summary>
/// Leaves SharedScene unset, giving a body with no data until a scene is assigned; XmlSerializer
/// needs this public parameterless form. Unlike the multiple-scene body, there is no collection to
/// create, so nothing else runs here. The SharedSceneDefinition constructor below stores its
/// argument as it is given, so the wrapper and the caller share that scene object. Clone instead
/// hands that constructor a fresh copy.
/// </summary>
public OneSharedSceneDefinition() { }/// <summary>   Initializes a new instance of the OneSharedSceneDefinition class from its <see cref="T:Belridor.Services.Protocol.ProtocolDataContract.PropertyValueDictionary"/>.</summary>
/// <param name="values"> Property value object.</param>
public OneSharedSceneDefinition(PropertyValueDictionary values) : base(values){}/// <summary>   Initializes a new instance of the OneSharedSceneDefinition class.</summary>
/// <param name="presetDefinition"> Shared scene definition.</param>
public OneSharedSceneDefinition(SharedSceneDefinition presetDefinition){SharedScene = presetDefinition;}/// <summary>   Gets or sets the shared scene definition.</summary>
/// <value> The shared scene definition.</value>
[XmlElement(ElementName = nameof( SharedScene ))]public SharedSceneDefinition SharedScene { get => GetValue<SharedSceneDefinition>(properties: PropertyType.SharedSceneDefinition); set => UpdateValue(properties: PropertyType.SharedSceneDefinition, value: value); }/// <summary>   Gets a value indicating whether the SharedScene property is specified.</summary>
/// <value> True if the SharedScene property is specified.</value>
[XmlIgnore]public bool SharedSceneSpecified => SharedScene?.HasData == true;/// <summary>   Gets a shared scene property for serializers.</summary>
/// <value> The shared scene property for serializers.</value>
[XmlIgnore][DataMember(Name = nameof( SharedScene ), EmitDefaultValue = false)]public SharedSceneDefinition SharedSceneForJsonSerializer { get => SharedSceneSpecified ? SharedScene : null; set => SharedScene = value; }/// <summary>   Query if this object has data.</summary>
/// <returns>   True if data, false if not.</returns>
public override bool HasData => base.HasData || SharedSceneSpecified;/// <summary> Make the current instance have exactly the same object properties and sub-objects.</summary>
/// <returns> Copy of current instance.</returns>
public override object Clone(){return new OneSharedSceneDefinition(presetDefinition: (SharedSceneDefinition)SharedScene?.Clone());}/// <summary> Get a list of the allowable properties for defining a shared scene.</summary>
/// <returns> Allowable property type for Shared Scene Definitions.</returns>
protected override IEnumerable<PropertyType> GetAllowablePropertyTypes() { return new[] { PropertyType.SharedSceneDefinition }; }}}
