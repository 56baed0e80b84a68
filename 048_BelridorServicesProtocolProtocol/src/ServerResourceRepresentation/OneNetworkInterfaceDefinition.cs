/*
 * Wraps a single network interface definition as a message body under the
 * NetworkInterfaceDefinition key. The interface is written only when it is non-null and reports
 * HasData. Because that interface's own HasData is true whenever it holds any IPv4 object, an
 * interface with nothing but empty IPv4 settings is still written here.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ServerResourceRepresentation
{
    [XmlType(TypeName = "OneNetworkInterface")]
    [DataContract(Name = "OneNetworkInterface")]
    public class OneNetworkInterfaceDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        public OneNetworkInterfaceDefinition()
        {
        }

        public OneNetworkInterfaceDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Stores the interface through the setter, and null leaves the key unset.
        /// </summary>
        public OneNetworkInterfaceDefinition(NetworkInterfaceDefinition networkInterfaceDefinition)
        {
            this.NetworkInterface = networkInterfaceDefinition;
        }

        #endregion

        #region Public Properties

        [XmlElement]
        public NetworkInterfaceDefinition NetworkInterface
        {
            get { return this.GetValue<NetworkInterfaceDefinition>(PropertyType.NetworkInterfaceDefinition); }
            set { this.UpdateValue(PropertyType.NetworkInterfaceDefinition, value); }
        }

        [XmlIgnore]
        public bool NetworkInterfaceSpecified
        {
            // False for a null interface and for one whose HasData is false, so an interface with
            // no values produces no XML element.
            get { return this.NetworkInterface != null && this.NetworkInterface.HasData; }
        }

        /// <summary>
        /// Used for serialization only. Please do not use this in your code.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "NetworkInterface", EmitDefaultValue = false)]
        public NetworkInterfaceDefinition NetworkInterfaceForJsonSerializer
        {
            // Returns null unless NetworkInterfaceSpecified holds, so EmitDefaultValue=false drops
            // a missing or empty interface from JSON.
            get { return this.NetworkInterfaceSpecified ? this.NetworkInterface : null; }
            set { this.NetworkInterface = value; }
        }

        public override bool HasData
        {
            get { return base.HasData || NetworkInterfaceSpecified; }
        }

        #endregion

        #region Public Methods

        public override object Clone()
        {
            // Builds the copy from a cloned interface, which in turn clones its IPv4 settings, so
            // nothing is shared with this body.
            return new OneNetworkInterfaceDefinition(this.NetworkInterface == null ? null : (NetworkInterfaceDefinition)this.NetworkInterface.Clone());
        }

        #endregion

        #region Protected Methods

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Limits the keys to NetworkInterfaceDefinition and leaves out the base set.
            return new[] { PropertyType.NetworkInterfaceDefinition };
        }

        #endregion
    }
}
