/*
 * Request message for a subscribe operation that carries only a header, no body, and tags itself
 * with the SubscribeRequest type through its base class.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.Communique.Subscribe
{
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    /// <summary>
    /// Definition from WCFServices.
    /// </summary>
    [XmlType]
    [DataContract]
    public class SubscribeRequestCommunique : RequestCommuniqueBase
    {
        /// <summary>
        /// Initializes a new instance of the Belridor.Services.Protocol.ProtocolDataContract.Communique.Subscribe.SubscribeRequestCommunique class.
        /// </summary>
        public SubscribeRequestCommunique()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Belridor.Services.Protocol.ProtocolDataContract.Communique.Subscribe.SubscribeRequestCommunique class.
        /// </summary>
        /// <param name="header">The CommuniqueHeader for this communique.</param>
        public SubscribeRequestCommunique(CommuniqueHeader header)
            : base(TypeOfCommunique.SubscribeRequest, header)
        {
        }

        /// <summary>
        /// Implementation for CloneableContract.<see cref="CloneableContract.Clone()"/>.
        /// </summary>
        /// <returns>
        /// Returns a clone of <see cref="SubscribeRequestCommunique"/>.
        /// </returns>
        public override object Clone()
        {
            // The header is copied through its own Clone rather than shared, a null header stays
            // null, and the constructor re-applies the SubscribeRequest type.
            return new SubscribeRequestCommunique(
                Header != null ? (CommuniqueHeader)Header.Clone() : null
            );
        }
    }
}
