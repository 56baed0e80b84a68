/*
 * Carries two optional values, a device type and an address status, as command parameters. Both
 * are stored in the base property dictionary as nullable enums. The string properties used as XML
 * attributes and DataContract members convert them to and from their integration strings, so XML
 * and JSON carry the same text. A value counts as set only when it is non-null, and both HasData
 * and the XML Specified flags rest on that test.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.DeviceResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class DeviceParameters : PropertyValueObjectBase
    {
        public DeviceParameters()
        {
        }

        public DeviceParameters(PropertyValueDictionary values)
            : base(values)
        {
        }

        public DeviceParameters(DeviceType? deviceType, DeviceAddressStatus? addressStatus)
            : this(null)
        {
            DeviceType = deviceType;
            AddressStatus = addressStatus;
        }

        [XmlIgnore]
        public DeviceType? DeviceType
        {
            get { return GetValue<DeviceType?>(PropertyType.DeviceType); }
            set { UpdateValue(PropertyType.DeviceType, value); }
        }

        [XmlIgnore]
        public bool DeviceTypeSpecified
        {
            get { return DeviceType != null; }
        }

        [XmlAttribute(AttributeName = "DeviceType")]
        [DataMember(Name = "DeviceType", EmitDefaultValue = false)]
        public string DeviceTypeForSerialization
        {
            get { return DeviceType.HasValue ? DeviceType.Value.ToIntegrationString() : null; }
            // A null or empty string clears the device type instead of being parsed. Any other
            // text is handed to ParseIntegrationString as a DeviceType.
            set { if (string.IsNullOrEmpty(value)) DeviceType = null; else DeviceType = EnumExtensions.ParseIntegrationString<DeviceType>(value); }
        }

        [XmlIgnore]
        public DeviceAddressStatus? AddressStatus
        {
            get { return GetValue<DeviceAddressStatus?>(PropertyType.AddressStatus); }
            set { UpdateValue(PropertyType.AddressStatus, value); }
        }

        [XmlIgnore]
        public bool AddressStatusSpecified
        {
            get { return AddressStatus != null; }
        }

        [XmlAttribute(AttributeName = "AddressStatus")]
        [DataMember(Name = "AddressStatus", EmitDefaultValue = false)]
        public string AddressStatusForSerialization
        {
            get { return AddressStatus.HasValue ? AddressStatus.Value.ToIntegrationString() : null; }
            // Follows the same rule as the device type: empty text clears the value, and anything
            // else is parsed as a DeviceAddressStatus.
            set { if (string.IsNullOrEmpty(value)) AddressStatus = null; else AddressStatus = EnumExtensions.ParseIntegrationString<DeviceAddressStatus>(value); }
        }

        public override bool HasData
        {
            get { return base.HasData || DeviceTypeSpecified || AddressStatusSpecified; }
        }

        public override object Clone()
        {
            // Nullable enums are value types, so passing them straight through gives the clone its
            // own copies.
            return new DeviceParameters(DeviceType, AddressStatus);
        }

        protected override
            IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
                {
                    PropertyType.DeviceType, PropertyType.AddressStatus
                };
        }
    }
}
