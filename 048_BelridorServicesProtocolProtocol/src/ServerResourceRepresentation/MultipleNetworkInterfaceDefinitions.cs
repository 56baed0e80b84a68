/*
 * Wraps a list of network interface definitions as a message body, stored under the
 * NetworkInterfaces key of the keyed value store. Both constructors, and Initialize after base
 * initialisation, set the list to a new empty one through CreateCollections. The Specified flag,
 * the JSON twin and HasData all treat an empty list as no data, so an empty body serializes
 * without the array in either XML or JSON.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.ServerResourceRepresentation
{
    [XmlType(TypeName = "MultipleNetworkInterfaceDefinitions")]
    [DataContract(Name = "MultipleNetworkInterfaceDefinitions")]
    public class MultipleNetworkInterfaceDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        /// <summary>
        /// Passes null to the keyed constructor so its CreateCollections call also covers this
        /// path.
        /// </summary>
        public MultipleNetworkInterfaceDefinitions()
            : this(null)
        {
        }

        public MultipleNetworkInterfaceDefinitions(PropertyValueDictionary values)
            : base(values)
        {
            CreateCollections();
        }

        #endregion

        #region Public Properties

        [XmlArray]
        [XmlArrayItem(ElementName = "NetworkInterface")]
        public List<NetworkInterfaceDefinition> NetworkInterfaces
        {
            get { return GetValue<List<NetworkInterfaceDefinition>>(PropertyType.NetworkInterfaces); }
            set { UpdateValue(PropertyType.NetworkInterfaces, value); }
        }

        [XmlIgnore]
        public bool NetworkInterfacesSpecified
        {
            // Uses Count with no null check, so it depends on the list that CreateCollections or a
            // setter stored.
            get { return NetworkInterfaces.Count > 0; }
        }

        /// <summary>
        /// Used for serialization only. Please do not use this in your code.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "NetworkInterfaces", EmitDefaultValue = false)]
        public List<NetworkInterfaceDefinition> NetworkInterfaceDefinitionForJsonSerialization
        {
            // Returns null when the list is empty so the JSON member is left out, and otherwise
            // returns the stored list itself.
            get { return NetworkInterfacesSpecified ? NetworkInterfaces : null; }
            set { NetworkInterfaces = value; }
        }

        public override bool HasData
        {
            get { return base.HasData || NetworkInterfacesSpecified; }
        }

        #endregion

        #region Public Methods

        public override object Clone()
        {
            var clone = new MultipleNetworkInterfaceDefinitions();
            // Fills the clone's own empty list with a clone of each interface, and each of those
            // clones its IPv4 settings in turn. The copy shares no interface objects with this
            // instance.
            this.NetworkInterfaces.ForEach(NetworkInterface => clone.NetworkInterfaces.Add((NetworkInterfaceDefinition)NetworkInterface.Clone()));
            return clone;
        }

        #endregion

        #region Protected Methods

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // The only allowed key is NetworkInterfaces, and the base set is not added.
            return new[] { PropertyType.NetworkInterfaces };
        }

        protected override void Initialize()
        {
            base.Initialize();
            // Recreates the empty list after base initialisation so the collection exists again.
            CreateCollections();
        }

        #endregion

        #region Private Methods

        private void CreateCollections()
        {
            NetworkInterfaces = new List<NetworkInterfaceDefinition>();
        }

        #endregion
    }
}
