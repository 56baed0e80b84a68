/*
 * A lighter reference to a gateway that carries only Id, Name and Href, kept in the inherited
 * property store. It uses the same dual-serializer pattern as the full definition. XmlSerializer
 * writes attributes controlled by XxxSpecified flags. The DataContract serializer reads companion
 * properties that return null for missing or empty values, so they are omitted. Its XML type name
 * comes from the class name, while its data contract name is Gateway, the same name
 * GatewayDefinition uses.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.GatewayResourceRepresentation;

/// <summary>
/// Gateway reference.
/// </summary>
[XmlType]
[DataContract(Name = "Gateway")]
public class GatewayHyperReference : PropertyValueObjectBase
{
	#region Ctors

	/// <summary>
	/// Default constructor.
	/// </summary>
	public GatewayHyperReference()
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="values">The property values dictionary.</param>
	public GatewayHyperReference(PropertyValueDictionary values): base(values)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="id">Gateway ID.</param>
	/// <param name="name">Gateway name.</param>
	/// <param name="href">Gateway address.</param>
	public GatewayHyperReference(int? id, string name, string href)
	{
		// Values pass through the property setters and so are stored in the property store.
		Id = id;
		Name = name;
		Href = href;
	}

	#endregion

	#region Public Members

	/// <remarks/>
	[XmlIgnore]
	[DataMember(EmitDefaultValue = false)]
	public int? Id
	{
		get => GetValue<int?>(PropertyType.Id);
		set => UpdateValue(PropertyType.Id, value);
	}

	/// <remarks/>
	[XmlAttribute(AttributeName = "Id")]
	public int IdForXmlSerializer
	{
		// Reads Id.Value, which throws when Id is null; XmlSerializer calls it only when
		// IdForXmlSerializerSpecified reports a value.
		get => Id.Value;
		set => Id = value;
	}

	/// <remarks/>
	[XmlIgnore]
	public bool IdForXmlSerializerSpecified => Id.HasValue;

	/// <remarks/>
	[XmlAttribute(AttributeName = "Name")]
	public string Name
	{
		get => GetValue<string>(PropertyType.Name);
		set => UpdateValue(PropertyType.Name, value);
	}

	/// <remarks/>
	[XmlIgnore]
	public bool NameSpecified => !string.IsNullOrEmpty(Name);

	/// <remarks/>
	[XmlIgnore]
	[DataMember(Name = "Name", EmitDefaultValue = false)]
	public string NameForJsonSerializer
	{
		// An empty name is sent to JSON as null, so the member is omitted in the same case where
		// XML omits it.
		get => NameSpecified ? Name : null;
		set => Name = value;
	}

	/// <remarks/>
	[XmlAttribute(AttributeName = "href")]
	public string Href
	{
		get => GetValue<string>(PropertyType.Href);
		set => UpdateValue(PropertyType.Href, value);
	}

	/// <remarks/>
	[XmlIgnore]
	public bool HrefSpecified => !string.IsNullOrEmpty(Href);

	/// <remarks/>
	[XmlIgnore]
	[DataMember(Name = "href", EmitDefaultValue = false)]
	public string HrefForJsonSerializer
	{
		// Written to JSON as lowercase href, matching the XML attribute name; an empty value is
		// omitted.
		get => HrefSpecified ? Href : null;
		set => Href = value;
	}

	#endregion Public Members

	#region Overriden members

	/// <inheritdoc/>
	public override bool HasData => base.HasData || Id.HasValue || NameSpecified || HrefSpecified;

	/// <inheritdoc/>
	public override object Clone()
	{
		// Id copies by value; the strings keep the same immutable instances, because string.Clone
		// returns the instance itself.
		return new GatewayHyperReference(Id, Name == null ? null : (string)Name.Clone(), Href == null ? null : (string)Href.Clone());
	}

	/// <inheritdoc />
	protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
	{
		// Only these three keys are accepted, a subset of those GatewayDefinition allows.
		return new[] { PropertyType.Id, PropertyType.Name, PropertyType.Href };
	}
	#endregion Overriden members
}
