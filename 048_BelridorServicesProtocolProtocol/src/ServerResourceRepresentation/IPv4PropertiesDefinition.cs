/*
 * Holds the IPv4 settings of one network adapter: the interface type, address, subnet mask,
 * gateway and up to three DNS servers. Each setting lives under its own PropertyType key in the
 * inherited keyed value store, not in a field. Every public property reads through GetValue and
 * writes through UpdateValue, so the keyed constructor and the setters fill the same store. Each
 * string setting has a Specified flag that XmlSerializer checks and a ForJsonSerializer twin that
 * DataContract serialization reads, and both treat an empty string as absent. The enum Type is
 * written as an integration string through TypeForSerialization.
 */
using System;
using System.Xml.Serialization;
using System.Linq;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.ServerResourceRepresentation
{
    [XmlType(TypeName = "IPv4Properties")]
    [DataContract(Name = "IPv4Properties")]
    public class IPv4PropertiesDefinition : HyperReferenceBase
    {
        #region Constructors

        public IPv4PropertiesDefinition()
        {
        }

        public IPv4PropertiesDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Sets each value through its property setter, so all seven end up in the keyed store and
        /// a null argument leaves that setting absent. Clone builds its copy with this constructor,
        /// so a new setting must be added to both.
        /// </summary>
        public IPv4PropertiesDefinition(NetworkInterfaceType? type, string ip, string subnetMask, string gateway, string dns1, string dns2, string dns3)
        {
            this.Type = type;
            this.IP = ip;
            this.SubnetMask = subnetMask;
            this.Gateway = gateway;
            this.DNS1 = dns1;
            this.DNS2 = dns2;
            this.DNS3 = dns3;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Left out of XML because the serializers see only TypeForSerialization, and callers work
        /// with this typed form.
        /// </summary>
        [XmlIgnore]
        public NetworkInterfaceType? Type
        {
            get { return GetValue<NetworkInterfaceType?>(PropertyType.Type); }
            set { UpdateValue(PropertyType.Type, value); }
        }

        /// <summary>
        /// Used for serialization only. Please do not use this in your code.
        /// </summary>
        [XmlElement(ElementName = "Type")]
        [DataMember(Name = "Type", EmitDefaultValue = false)]
        public string TypeForSerialization
        {
            // A null Type gives null here, which XmlSerializer leaves out and
            // EmitDefaultValue=false drops from JSON.
            get { return Type != null ? Type.Value.ToIntegrationString() : null; }
            // Null and empty input both clear Type. Any other text is converted by
            // ParseIntegrationString, so text it cannot map is handled by that method, not here.
            set { Type = string.IsNullOrEmpty(value) ? null : (NetworkInterfaceType?)value.ParseIntegrationString<NetworkInterfaceType>(); }
        }

        [XmlElement]
        public string IP
        {
            get { return GetValue<string>(PropertyType.IPAddress); }
            set { UpdateValue(PropertyType.IPAddress, value); }
        }

        /// <summary>
        /// XmlSerializer looks for a bool named IPSpecified and writes the IP element only when it
        /// is true, so an empty IP produces no element, the same as null. SubnetMask, Gateway and
        /// the three DNS values follow the same pattern below.
        /// </summary>
        [XmlIgnore]
        public bool IPSpecified
        {
            get { return !string.IsNullOrEmpty(this.IP); }
        }

        /// <summary>
        /// Used for serialization only. Please do not use this in your code.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "IP", EmitDefaultValue = false)]
        public string IPForJsonSerializer
        {
            // Turns an empty IP into null so DataContract serialization, with
            // EmitDefaultValue=false, leaves it out. The setter stores whatever arrives, including
            // empty text.
            get { return this.IPSpecified ? this.IP : null; }
            set { this.IP = value; }
        }

        [XmlElement]
        public string SubnetMask
        {
            get { return GetValue<string>(PropertyType.SubnetMask); }
            set { UpdateValue(PropertyType.SubnetMask, value); }
        }

        [XmlIgnore]
        public bool SubnetMaskSpecified
        {
            get { return !string.IsNullOrEmpty(this.SubnetMask); }
        }

        /// <summary>
        /// Used for serialization only. Please do not use this in your code.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "SubnetMask", EmitDefaultValue = false)]
        public string SubnetMaskForJsonSerializer
        {
            get { return this.SubnetMaskSpecified ? this.SubnetMask : null; }
            set { this.SubnetMask = value; }
        }

        [XmlElement]
        public string Gateway
        {
            get { return GetValue<string>(PropertyType.Gateway); }
            set { UpdateValue(PropertyType.Gateway, value); }
        }

        [XmlIgnore]
        public bool GatewaySpecified
        {
            get { return !string.IsNullOrEmpty(this.Gateway); }
        }

        /// <summary>
        /// Used for serialization only. Please do not use this in your code.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Gateway", EmitDefaultValue = false)]
        public string GatewayForJsonSerializer
        {
            get { return this.GatewaySpecified ? this.Gateway : null; }
            set { this.Gateway = value; }
        }

        [XmlElement]
        public string DNS1
        {
            get { return GetValue<string>(PropertyType.DNS1); }
            set { UpdateValue(PropertyType.DNS1, value); }
        }

        [XmlIgnore]
        public bool DNS1Specified
        {
            get { return !string.IsNullOrEmpty(this.DNS1); }
        }

        /// <summary>
        /// Used for serialization only. Please do not use this in your code.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "DNS1", EmitDefaultValue = false)]
        public string DNS1ForJsonSerializer
        {
            get { return this.DNS1Specified ? this.DNS1 : null; }
            set { this.DNS1 = value; }
        }

        [XmlElement]
        public string DNS2
        {
            get { return GetValue<string>(PropertyType.DNS2); }
            set { UpdateValue(PropertyType.DNS2, value); }
        }

        [XmlIgnore]
        public bool DNS2Specified
        {
            get { return !string.IsNullOrEmpty(this.DNS2); }
        }

        /// <summary>
        /// Used for serialization only. Please do not use this in your code.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "DNS2", EmitDefaultValue = false)]
        public string DNS2ForJsonSerializer
        {
            get { return this.DNS2Specified ? this.DNS2 : null; }
            set { this.DNS2 = value; }
        }

        [XmlElement]
        public string DNS3
        {
            get { return GetValue<string>(PropertyType.DNS3); }
            set { UpdateValue(PropertyType.DNS3, value); }
        }

        [XmlIgnore]
        public bool DNS3Specified
        {
            get { return !string.IsNullOrEmpty(this.DNS3); }
        }

        /// <summary>
        /// Used for serialization only. Please do not use this in your code.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "DNS3", EmitDefaultValue = false)]
        public string DNS3ForJsonSerializer
        {
            get { return this.DNS3Specified ? this.DNS3 : null; }
            set { this.DNS3 = value; }
        }

        /// <summary>
        /// True when the base reports data or any single setting is present. For example, an
        /// instance with only DNS2 set returns true. One with every string empty and Type null
        /// returns false unless the base has data.
        /// </summary>
        public override bool HasData
        {
            get { return base.HasData || IPSpecified || SubnetMaskSpecified || GatewaySpecified || Type != null || DNS1Specified || DNS2Specified || DNS3Specified; }
        }

        #endregion

        #region Public Methods

        public override object Clone()
        {
            // Copies the seven settings into a new instance through the value constructor. Type is
            // a nullable enum, so it is copied by value, and each null string stays null.
            return new IPv4PropertiesDefinition(Type, IP == null ? null : (String)IP.Clone(), SubnetMask == null ? null : (String)SubnetMask.Clone(), Gateway == null ? null : (String)Gateway.Clone(), DNS1 == null ? null : (String)DNS1.Clone(), DNS2 == null ? null : (String)DNS2.Clone(), DNS3 == null ? null : (String)DNS3.Clone());
        }

        #endregion

        #region Protected Methods

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Adds this type's seven keys to the base key set rather than replacing it, so the
            // inherited keys still apply.
            return base.GetAllowablePropertyTypes().Concat(new[] { PropertyType.Type, PropertyType.IPAddress, PropertyType.SubnetMask, PropertyType.DNS1, PropertyType.DNS2, PropertyType.DNS3, PropertyType.Gateway });
        }

        protected override void Initialize()
        {
            // Adds nothing to the base initialisation, because this type has no collection to
            // create.
            base.Initialize();
        }

        #endregion
    }
}
