/*
 * Holds the addressing settings for an area, which here consist of a single reference to the link
 * node used for communication. XmlSerializer writes that reference as an element only when
 * CommunicationLinkNodeSpecified is true. The data-contract serializer reads the
 * CommunicationLinkNodeForSerialization wrapper, which returns null otherwise so the member is
 * omitted. HasData reads that reference, and Clone gives the copy its own clone of it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.LinkNodeResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class AddressingModeParameters : PropertyValueObjectBase
    {
        #region Constructors

        public AddressingModeParameters() { }

        public AddressingModeParameters(PropertyValueDictionary values) : base(values) { }

        /// <summary>
        /// Chains to the bag constructor with null and then assigns, so the reference is stored
        /// through the property setter.
        /// </summary>
        public AddressingModeParameters(LinkNodeHyperReference communicationLinkNode) : this((PropertyValueDictionary)null)
        {
            CommunicationLinkNode = communicationLinkNode;
        }

        #endregion Constructors

        #region Properties

        [XmlElement]
        public LinkNodeHyperReference CommunicationLinkNode
        {
            get => GetValue<LinkNodeHyperReference>(PropertyType.LinkNodeHyperReference);
            set => UpdateValue(PropertyType.LinkNodeHyperReference, value);
        }

        [XmlIgnore]
        public bool CommunicationLinkNodeSpecified => CommunicationLinkNode != null && CommunicationLinkNode.HasData;

        [XmlIgnore]
        [DataMember(Name = "CommunicationLinkNode", EmitDefaultValue = false)]
        public LinkNodeHyperReference CommunicationLinkNodeForSerialization
        {
            get
            {
                return CommunicationLinkNodeSpecified ? CommunicationLinkNode : null;
            }
            set
            {
                CommunicationLinkNode = value;
            }
        }

        #endregion Properties

        #region HasData Override

        public override bool HasData => base.HasData || CommunicationLinkNodeSpecified;
        #endregion HasData Override

        #region Object Overrides

        public override object Clone()
        {
            // Builds the copy through the single-argument constructor, so a clone of the link node
            // passes through the same setter as in ordinary construction.
            return new AddressingModeParameters(this.CommunicationLinkNode == null ? null : (LinkNodeHyperReference)this.CommunicationLinkNode.Clone());
        }
        #endregion Object Overrides

        #region Property Bag Helpers

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] { PropertyType.LinkNodeHyperReference };
        }
        #endregion Property Bag Helpers
    }
}
