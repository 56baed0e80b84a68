/*
 * Describes one network adapter: its MAC address, its adapter type and a nested
 * IPv4PropertiesDefinition, all held in the inherited keyed value store. The string and nested
 * values use Specified flags for XmlSerializer and ForJsonSerializer twins for DataContract
 * serialization. The AdapterType enum is written as an integration string through
 * AdapterTypeForSerialization. Clone copies the nested IPv4 settings as well, so a cloned
 * interface never shares its IPv4 object with the source.
 */
using System;
using System.Xml.Serialization;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.ServerResourceRepresentation
{
    [XmlType(TypeName = "NetworkInterface")]
    [DataContract(Name = "NetworkInterface")]
    public class NetworkInterfaceDefinition : HyperReferenceBase
    {
        #region Constructors

        public NetworkInterfaceDefinition()
        {
        }

        public NetworkInterfaceDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Stores the three values through their setters. A null ipv4Properties leaves that key
        /// absent, and Clone depends on this constructor.
        /// </summary>
        public NetworkInterfaceDefinition(string macAddress, AdapterType? adapterType, IPv4PropertiesDefinition ipv4Properties)
        {
            this.MACAddress = macAddress;
            this.AdapterType = adapterType;
            this.IPv4Properties = ipv4Properties;
        }

        #endregion

        #region Public Properties

        [XmlElement]
        public string MACAddress
        {
            get { return this.GetValue<string>(PropertyType.MACAddress); }
            set { this.UpdateValue(PropertyType.MACAddress, value); }
        }

        [XmlIgnore]
        public bool MACAddressSpecified
        {
            get { return !String.IsNullOrEmpty(this.MACAddress); }
        }

        /// <summary>
        /// Used for serialization only. Please do not use this in your code.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "MACAddress", EmitDefaultValue = false)]
        public string MACAddressForJsonSerializer
        {
            get { return this.MACAddressSpecified ? this.MACAddress : null; }
            set { this.MACAddress = value; }
        }

        /// <summary>
        /// Kept out of XML. Only the string form below is serialized, and code uses this typed
        /// value.
        /// </summary>
        [XmlIgnore]
        public AdapterType? AdapterType
        {
            get { return this.GetValue<AdapterType?>(PropertyType.AdapterType); }
            set { this.UpdateValue(PropertyType.AdapterType, value); }
        }

        /// <summary>
        /// Used for serialization only. Please do not use this in your code.
        /// </summary>
        [XmlElement(ElementName = "AdapterType")]
        [DataMember(Name = "AdapterType", EmitDefaultValue = false)]
        public string AdapterTypeForSerialization
        {
            // Null AdapterType becomes null text, so the element and the JSON member are both left
            // out.
            get { return this.AdapterType != null ? this.AdapterType.Value.ToIntegrationString() : null; }
            // An empty or null string clears AdapterType. Other text goes through
            // ParseIntegrationString.
            set { this.AdapterType = string.IsNullOrEmpty(value) ? null : (AdapterType?)value.ParseIntegrationString<AdapterType>(); }
        }

        [XmlElement]
        public IPv4PropertiesDefinition IPv4Properties
        {
            get { return this.GetValue<IPv4PropertiesDefinition>(PropertyType.IPv4Properties); }
            set { this.UpdateValue(PropertyType.IPv4Properties, value); }
        }

        [XmlIgnore]
        public bool IPv4PropertiesSpecified
        {
            // Only checks for null, unlike the wrapper bodies, which also need HasData. So an IPv4
            // object with no settings is still written as an element.
            get { return this.IPv4Properties != null; }
        }

        /// <summary>
        /// Used for serialization only. Please do not use this in your code.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "IPv4Properties", EmitDefaultValue = false)]
        public IPv4PropertiesDefinition IPv4PropertiesForJsonSerializer
        {
            // Returns the nested object whenever it is non-null, so DataContract serialization
            // writes it even when it is empty.
            get { return this.IPv4PropertiesSpecified ? this.IPv4Properties : null; }
            set { this.IPv4Properties = value; }
        }

        public override bool HasData
        {
            // True if the base has data, the MAC address is non-empty, AdapterType is set, or an
            // IPv4 object is present, even an empty one. For example, a new instance given only an
            // empty IPv4PropertiesDefinition returns true.
            get { return base.HasData || this.MACAddressSpecified || this.AdapterType != null || this.IPv4PropertiesSpecified; }
        }

        #endregion

        #region Public Methods

        public override object Clone()
        {
            // Calls Clone on the nested IPv4 settings so the copy gets its own object, while the
            // nullable AdapterType is copied by value.
            return new NetworkInterfaceDefinition(this.MACAddress == null ? null : (String)this.MACAddress.Clone(), this.AdapterType, this.IPv4Properties == null ? null : (IPv4PropertiesDefinition)this.IPv4Properties.Clone());
        }

        #endregion

        #region Protected Methods

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Adds MACAddress, AdapterType and IPv4Properties to the inherited keys, so the base
            // keys still apply.
            return base.GetAllowablePropertyTypes().Concat(new[] { PropertyType.MACAddress, PropertyType.AdapterType, PropertyType.IPv4Properties });
        }

        protected override void Initialize()
        {
            base.Initialize();
        }

        #endregion
    }
}
