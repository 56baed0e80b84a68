/*
 * Describes how to reach a system: connection type, URL, context, IP address and signing port.
 * Each value is kept in the base property store under its own key and written as an XML attribute.
 * For the string values, null and empty both count as unset, and the Specified and data-contract
 * properties leave such values out. ConnectionType is not serialized directly.
 * ConnectionTypeForSerialization converts it to and from an integration string for both
 * serializers. HasData is true when any one value is set, and Clone copies all five, turning empty
 * strings into null.
 */
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.GatewayResourceRepresentation;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
	[XmlType]
	[DataContract]
	public class SystemConnectionProperties : PropertyValueObjectBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="SystemConnectionProperties"/> class.
		/// </summary>
		public SystemConnectionProperties() : base() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="SystemConnectionProperties"/> class.
		/// </summary>
		/// <param name="values">The values.</param>
		public SystemConnectionProperties(PropertyValueDictionary values) : base(values) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="SystemConnectionProperties"/> class.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="url">The URL.</param>
		/// <param name="context">The context.</param>
		public SystemConnectionProperties(ConnectionType? connectionType, string url, string context)
		{
			// The three-argument form leaves IPAddress and SigningPort unset.
			this.ConnectionType = connectionType;
			this.Url = url;
			this.Context = context;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SystemConnectionProperties"/> class.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="url">The URL.</param>
		/// <param name="context">The context.</param>
		/// <param name="ipAddress">The IP address.</param>
		/// <param name="signingPort">The signing port.</param>
		public SystemConnectionProperties(ConnectionType? connectionType, string url, string context, string ipAddress, string signingPort)
		{
			// Every value goes through its property setter, so all five land in the base store.
			this.ConnectionType = connectionType;
			this.Url = url;
			this.Context = context;
			this.SigningPort = signingPort;
			this.IPAddress = ipAddress;
		}

		[XmlAttribute(AttributeName = "Url")]
		public string Url
		{
			get { return GetValue<string>(PropertyType.Url); }
			set { UpdateValue(PropertyType.Url, value); }
		}

		[XmlIgnore]
		public bool UrlSpecified
		{
			// For example, Url = "" gives false, so the attribute is skipped and HasData ignores
			// it.
			get { return !string.IsNullOrEmpty(Url); }
		}

		[XmlIgnore]
		[DataMember(EmitDefaultValue = false, Name = "Url")]
		public string UrlForJsonSerializer
		{
			// Null for an empty or missing URL is dropped by EmitDefaultValue = false.
			get { return this.UrlSpecified ? this.Url : null; }
			set { this.Url = value; }
		}

		[XmlAttribute(AttributeName = "Context")]
		public string Context
		{
			get { return GetValue<string>(PropertyType.Context); }
			set { UpdateValue(PropertyType.Context, value); }
		}

		[XmlIgnore]
		public bool ContextSpecified
		{
			// Same rule as Url: an empty context is not written and does not count as data.
			get { return !string.IsNullOrEmpty(Context); }
		}

		[XmlIgnore]
		[DataMember(EmitDefaultValue = false, Name = "Context")]
		public string ContextForJsonSerializer
		{
			get { return this.ContextSpecified ? this.Context : null; }
			set { this.Context = value; }
		}

		/// <summary>
		/// Ignored by XmlSerializer; the string property below carries the value in both XML and
		/// data-contract output.
		/// </summary>
		[XmlIgnore]
		public ConnectionType? ConnectionType
		{
			get { return GetValue<ConnectionType?>(PropertyType.ConnectionType); }
			set { UpdateValue(PropertyType.ConnectionType, value); }
		}

		[XmlAttribute(AttributeName = "ConnectionType")]
		[DataMember(EmitDefaultValue = false, Name = "ConnectionType")]
		public string ConnectionTypeForSerialization
		{
			// Null when no type is set; XmlSerializer writes no attribute for a null string, and
			// EmitDefaultValue = false drops the member.
			get { return ConnectionType.HasValue ? ConnectionType.Value.ToIntegrationString() : null; }
			set
			{
				// Null and empty input both clear the type, so a missing attribute reads back as
				// an unset ConnectionType; other text goes through the shared
				// ParseIntegrationString extension.
				if (string.IsNullOrEmpty(value))
				{
					this.ConnectionType = null;
				}
				else
				{
					this.ConnectionType = value.ParseIntegrationString<ConnectionType>();
				}
			}
		}

		[XmlAttribute(AttributeName = "IPAddress")]
		public string IPAddress
		{
			get { return GetValue<string>(PropertyType.IPAddress); }
			set { UpdateValue(PropertyType.IPAddress, value); }
		}

		[XmlIgnore]
		public bool IPAddressSpecified
		{
			// An empty IP address counts as unset and produces no attribute or member.
			get { return !string.IsNullOrEmpty(IPAddress); }
		}

		[XmlIgnore]
		[DataMember(EmitDefaultValue = false, Name = "IPAddress")]
		public string IPAddressForJsonSerializer
		{
			get { return this.IPAddressSpecified ? this.IPAddress : null; }
			set { this.IPAddress = value; }
		}

		[XmlAttribute(AttributeName = "SigningPort")]
		public string SigningPort
		{
			get { return GetValue<string>(PropertyType.SigningPort); }
			set { UpdateValue(PropertyType.SigningPort, value); }
		}

		[XmlIgnore]
		public bool SigningPortSpecified
		{
			// An empty signing port is treated as unset in output and in HasData.
			get { return !string.IsNullOrEmpty(SigningPort); }
		}

		[XmlIgnore]
		[DataMember(EmitDefaultValue = false, Name = "SigningPort")]
		public string SigningPortForJsonSerializer
		{
			get { return this.SigningPortSpecified ? this.SigningPort : null; }
			set { this.SigningPort = value; }
		}

		public override bool HasData
		{
			get
			{
				// Any single value makes the object carry data; empty strings do not count, but
				// any ConnectionType value does.
				return base.HasData ||
					this.ConnectionType.HasValue ||
					this.ContextSpecified ||
					this.UrlSpecified ||
					this.IPAddressSpecified ||
					this.SigningPortSpecified;
			}
		}

		public override object Clone()
		{
			// Only specified strings are carried over, so an empty Url, Context, IPAddress or
			// SigningPort becomes null in the copy; String.Clone returns the same instance, so
			// non-empty strings are shared.
			return new SystemConnectionProperties(this.ConnectionType, this.UrlSpecified ? (string)this.Url.Clone() : null, this.ContextSpecified ? (string)this.Context.Clone() : null, this.IPAddressSpecified ? (string)this.IPAddress.Clone() : null, this.SigningPortSpecified ? (string)this.SigningPort.Clone() : null);
		}

		protected override System.Collections.Generic.IEnumerable<PropertyType> GetAllowablePropertyTypes()
		{
			// Declares the five keys that the properties above read and write.
			return new PropertyType[] { PropertyType.Url, 
                    PropertyType.ConnectionType, 
                    PropertyType.Context, 
                    PropertyType.IPAddress, 
                    PropertyType.SigningPort};
		}
	}
}
