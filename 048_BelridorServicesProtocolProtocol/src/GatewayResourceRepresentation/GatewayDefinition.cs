/*
 * Describes a gateway by Id, Name, Href, ConnectionType, Url and Context, all kept in the
 * inherited property store. Each value is exposed through a pair of views for the two serializers.
 * XmlSerializer writes attributes and uses the matching XxxSpecified flag to decide whether each
 * one appears. The DataContract serializer reads ForJsonSerializer properties that return null for
 * missing values, so EmitDefaultValue=false drops them. ConnectionType goes out in both formats as
 * its integration string rather than as the enum name. HasData is true when any field is set.
 * Clone copies every field into a new instance through the full constructor.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.GatewayResourceRepresentation;

/// <summary>
/// Gateway definition.
/// </summary>
[XmlType(TypeName = "Gateway")]
[DataContract(Name = "Gateway")]
public class GatewayDefinition : PropertyValueObjectBase
{
	#region Ctors

	/// <summary>
	/// Default constructor.
	/// </summary>
	public GatewayDefinition()
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="values">The property values dictionary.</param>
	public GatewayDefinition(PropertyValueDictionary values) : base(values)
	{
	}

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="id">Gateway ID.</param>
	/// <param name="name">Gateway name.</param>
	/// <param name="href">Gateway address.</param>
	/// <param name="connectionType">Gateway connection type.</param>
	/// <param name="url">Url.</param>
	/// <param name="context">Integration ID.</param>
	public GatewayDefinition(int? id, string name, string href, ConnectionType? connectionType, string url, string context)
	{
		// Every argument goes through its property setter, so all six values are stored in the
		// property store, including nulls.
		Id = id;
		Name = name;
		Href = href;
		ConnectionType = connectionType;
		Url = url;
		Context = context;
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
		// XmlSerializer reads this only when IdForXmlSerializerSpecified is true; reading Id.Value
		// with a null Id would throw InvalidOperationException.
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
		// An empty Name becomes null here, so JSON omits it in the same case where XML does.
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
		// Null for an empty Href, so JSON leaves out the lowercase href member just as XML does.
		get => HrefSpecified ? Href : null;
		set => Href = value;
	}

	/// <remarks/>
	[XmlIgnore]
	public ConnectionType? ConnectionType
	{
		// Hidden from XML as an enum; the string form below carries it in both XML and JSON.
		get => GetValue<ConnectionType?>(PropertyType.ConnectionType);
		set => UpdateValue(PropertyType.ConnectionType, value);
	}

	/// <remarks/>
	[XmlAttribute(AttributeName = "ConnectionType")]
	[DataMember(Name = "ConnectionType", EmitDefaultValue = false)]
	public string ConnectionTypeForSerialization
	{
		get
		{
			// A null ConnectionType gives a null string, which XmlSerializer does not write as an
			// attribute and which EmitDefaultValue=false keeps out of JSON.
			if (!ConnectionType.HasValue)
			{
				return null;
			}
			return ConnectionType.Value.ToIntegrationString();
		}
		set
		{
			// An empty or missing string clears the value: default for ConnectionType? is null, so
			// HasData no longer counts it.
			if (string.IsNullOrEmpty(value))
			{
				ConnectionType = default;
				return;
			}
			// Parsing goes through the same integration-string mapping as the getter, so written
			// values can be read back.
			ConnectionType = EnumExtensions.ParseIntegrationString<ConnectionType>(value);
		}
	}

	/// <remarks/>
	[XmlAttribute(AttributeName = "Url")]
	public string Url
	{
		get => GetValue<string>(PropertyType.Url);
		set => UpdateValue(PropertyType.Url, value);
	}

	/// <remarks/>
	[XmlIgnore]
	public bool UrlSpecified => !string.IsNullOrEmpty(Url);

	/// <remarks/>
	[XmlIgnore]
	[DataMember(Name = "Url", EmitDefaultValue = false)]
	public string UrlForJsonSerializer
	{
		// An empty Url is sent to JSON as null so the member is dropped.
		get => UrlSpecified ? Url : null;
		set => Url = value;
	}

	/// <remarks/>
	[XmlAttribute(AttributeName = "Context")]
	public string Context
	{
		get => GetValue<string>(PropertyType.Context);
		set => UpdateValue(PropertyType.Context, value);
	}

	/// <remarks/>
	[XmlIgnore]
	public bool ContextSpecified => !string.IsNullOrEmpty(Context);

	/// <remarks/>
	[XmlIgnore]
	[DataMember(Name = "Context", EmitDefaultValue = false)]
	public string ContextForJsonSerializer
	{
		// An empty Context is reported as null so JSON omits it, matching the XML behaviour.
		get => ContextSpecified ? Context : null;
		set => Context = value;
	}

	#endregion Public Members

	#region Overriden members

	/// <inheritdoc/>
	public override bool HasData => base.HasData || Id.HasValue || NameSpecified || HrefSpecified || ConnectionType.HasValue || UrlSpecified || ContextSpecified;

	/// <inheritdoc/>
	public override object Clone()
	{
		// Id and ConnectionType are nullable value types and copy by value; string.Clone returns
		// the same immutable string, so the copy shares those instances.
		return new GatewayDefinition(Id, Name == null ? null : (string)Name.Clone(), Href == null ? null : (string)Href.Clone(), ConnectionType, Url == null ? null : (string)Url.Clone(), Context == null ? null : (string)Context.Clone());
	}

	/// <inheritdoc />
	protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
	{
		// These six keys are the only ones the property store accepts for a gateway; a new
		// property needs a key added here.
		return new[] { PropertyType.Id, PropertyType.Name, PropertyType.Href, PropertyType.ConnectionType, PropertyType.Url, PropertyType.Context };
	}

	#endregion Overriden members
}
