/*
 * Represents a link to a shared scene by name, href and sort order, all held by the hyper
 * reference base, with Name, href and SortOrder written as XML attributes. The JSON twins return
 * null unless the base's NameSpecified or HrefSpecified flag holds, so absent values are omitted.
 * SortOrder is nullable and stored in BaseSortOrder; XML sees it as a plain int attribute guarded
 * by BaseSortOrderSpecified. Clone rebuilds the link from the three values, and the copy
 * constructor reads the same three values from another link.
 */
using System.Xml.Serialization;using System.Runtime.Serialization;
namespace Belridor.Services.Protocol.ProtocolDataContract.SharedSceneResourceRepresentation
{/// <summary> Shared scene hyper reference.</summary>
/// <summary>
/// Shares the data contract name SharedScene with SharedSceneDefinition, which derives from it,
/// while the XML type name stays SharedSceneHyperReference. Name and Href are overridden only to
/// attach attribute names; both still read and write the base values. SortOrderForXmlSerializer
/// reads SortOrder.Value, so XmlSerializer checks SortOrderForXmlSerializerSpecified before reading
/// it. For example, a null SortOrder leaves the attribute out, while a SortOrder of 3 is written as
/// SortOrder="3".
/// </summary>
[XmlType(TypeName = "SharedSceneHyperReference")][DataContract(Name="SharedScene")]public class SharedSceneHyperReference : HyperReferenceBase {/// <summary> Initializes a new instance of the SharedSceneHyperReference class.</summary>
/// <summary>
/// Leaves name, href and sort order unset; XmlSerializer needs this public parameterless form. The
/// copy constructor below dereferences its argument, so that argument must not be null. It passes
/// the three values straight to the three-value constructor, which assigns the string references
/// without cloning them. Example: a link built with sortOrder 2 writes SortOrder 2 to JSON and to
/// the XML attribute. With sortOrder null, EmitDefaultValue = false drops SortOrder from JSON, and
/// the false Specified flag drops it from XML.
/// </summary>
public SharedSceneHyperReference(){}/// <summary>   Initializes a new instance of the SharedSceneHyperReference class.</summary>
/// <param name="values"> The values.</param>
public SharedSceneHyperReference( PropertyValueDictionary values ): base( values ) {}/// <summary>   Initializes a new instance of the SharedSceneHyperReference class.</summary>
/// <param name="sharedScene"> The shared scene.</param>
public SharedSceneHyperReference( SharedSceneHyperReference sharedScene ): this(sharedScene.Name,sharedScene.Href,sharedScene.SortOrder) {}/// <summary>   Initializes a new instance of the SharedSceneHyperReference class.</summary>
/// <param name="name">      The name.</param>
/// <param name="href">      The hyperlink reference.</param>
/// <param name="sortOrder"> The sort order.</param>
public SharedSceneHyperReference( string name, string href, int? sortOrder ) { Name = name; Href = href; SortOrder = sortOrder; }/// <summary>   Gets or sets the name.</summary>
/// <value> The name.</value>
[XmlAttribute(AttributeName = "Name")]public override string Name { get => base.Name; set => base.Name = value; }
/// <summary>   Gets the shared scene name for serializers.</summary>
/// <value> The shared scene name for serialization.</value>
[XmlIgnore][DataMember(Name = nameof( Name ), EmitDefaultValue = false)]public string NameForJsonSerializer { get => NameSpecified ? Name : null; set => Name = value; }/// <summary>   Gets or sets the hyperlink reference.</summary>
/// <value> The hyperlink reference.</value>
[XmlAttribute(AttributeName = "href")]public override string Href { get => base.Href; set => base.Href = value; }/// <summary>   Gets a href property for serializers.</summary>
/// <value> The href property for serializers.</value>
[XmlIgnore][DataMember(Name = "href", EmitDefaultValue = false)]public string HrefForJsonSerializer { get => HrefSpecified ? Href : null; set => Href = value; }/// <summary>   Gets or sets the sort order.</summary>
/// <value> The sort order.</value>
[XmlIgnore][DataMember(EmitDefaultValue = false)]public int? SortOrder { get => BaseSortOrder; set => BaseSortOrder = value; }/// <summary>   Gets or sets the sort order xml serializer.</summary>
/// <value> The sort order xml serializer.</value>
[XmlAttribute(AttributeName = nameof( SortOrder ))]public int SortOrderForXmlSerializer { get => SortOrder.Value; set => SortOrder = value; }/// <summary>   Gets a value indicating whether the SortOrder XML serializer property is specified.</summary>
/// <value> True if the SortOrder XML serializer is specified.</value>
[XmlIgnore] public bool SortOrderForXmlSerializerSpecified => BaseSortOrderSpecified;/// <summary>   Make the current instance have exactly the same object properties and sub-objects.</summary>
/// <returns>   Copy of current instance.</returns>
public override object Clone(){return new SharedSceneHyperReference( Name == null ? null : (string)Name.Clone(), Href == null ? null : (string)Href.Clone(), SortOrder);}}}
