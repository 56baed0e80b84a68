/*
 * Carries one address for a connection check, kept in the base class's property-value store under
 * PropertyType.IPAddress. The address is written as an XML attribute only when it is non-empty.
 * The JSON member follows the same rule by yielding null, which EmitDefaultValue = false then
 * omits. Only the address property type is allowed for this object, and HasData adds the address
 * test to whatever the base reports.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
    [XmlType(TypeName = "VerifySystemConnectionParameters")]
    [DataContract(Name = ("Parameter"))]
    public class VerifySystemConnectionParameters : PropertyValueObjectBase
    {
        public VerifySystemConnectionParameters()
        {
        }

        public VerifySystemConnectionParameters(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// The cast picks the dictionary overload, because a bare null would be ambiguous with this
        /// string constructor. The address is set only after the base constructor has run.
        /// </summary>
        public VerifySystemConnectionParameters(string ipAddress)
            : this((PropertyValueDictionary)null)
        {
            IPAddress = ipAddress;
        }

        [XmlAttribute(AttributeName = "ipAddress")]
        public string IPAddress
        {
            get
            {
                return GetValue<string>(PropertyType.IPAddress);
            }
            set
            {
                UpdateValue(PropertyType.IPAddress, value);
            }
        }

        /// <summary>
        /// XmlSerializer reads this flag by naming convention. Null and empty both count as absent,
        /// so an empty address is never written to XML and, through the property below, never to
        /// JSON.
        /// </summary>
        [XmlIgnore]
        public bool IPAddressSpecified
        {
            get
            {
                return
                string.IsNullOrEmpty(IPAddress) == false;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "ipAddress", EmitDefaultValue = false)]
        public string IPAddressForJsonSerializer
        {
            get
            {
                return IPAddressSpecified ? IPAddress : null;
            }
            set
            {
                IPAddress = value;
            }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData || IPAddressSpecified;
            }
        }

        public override object Clone()
        {
            return new VerifySystemConnectionParameters(IPAddress == null ? null : (string) IPAddress.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
                PropertyType.IPAddress,
            };
        }
    }
}
