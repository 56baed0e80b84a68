/*
 * Request message for an unsubscribe operation that carries only a header, no body, and tags
 * itself with the UnsubscribeRequest type through its base class.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.Communique.Unsubscribe
{
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
 
	/// <summary>
    /// Definition from WCFServices.
	/// </summary>
    [XmlType]
    [DataContract]
    public class UnsubscribeRequestCommunique : RequestCommuniqueBase
    {

        /// <summary>
        /// Initializes a new instance of the Belridor.Services.Protocol.ProtocolDataContract.Communique.Unsubscribe.UnsubscribeRequestCommunique class.
        /// </summary>
        public UnsubscribeRequestCommunique()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Belridor.Services.Protocol.ProtocolDataContract.Communique.Unsubscribe.UnsubscribeRequestCommunique class.
        /// </summary>
        /// <param name="header">The CommuniqueHeader for this communique.</param>
        public UnsubscribeRequestCommunique(CommuniqueHeader header)
				: base(TypeOfCommunique.UnsubscribeRequest, header)
		{
		}

		/// <summary>
        /// Implementation for CloneableContract.<see cref="CloneableContract.Clone()"/>.
		/// </summary>
        /// <returns>
        /// Returns a clone of <see cref="UnsubscribeRequestCommunique"/>.
        /// </returns>
        public override object Clone()
        {
            // The header is copied through its own Clone rather than shared, a null header stays
            // null, and the constructor re-applies the UnsubscribeRequest type.
            return new UnsubscribeRequestCommunique(
                Header != null ? (CommuniqueHeader)Header.Clone() : null
            );
        }
	}
}
