/*
 * Response message for an unsubscribe operation that carries only a header, no body, and tags
 * itself with the UnsubscribeResponse type through its base class.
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
    public class UnsubscribeResponseCommunique : ResponseCommuniqueBase
    {

        /// <summary>
        /// Initializes a new instance of the Belridor.Services.Protocol.ProtocolDataContract.Communique.Unsubscribe.UnsubscribeResponseCommunique class.
        /// </summary>
        public UnsubscribeResponseCommunique()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Belridor.Services.Protocol.ProtocolDataContract.Communique.Unsubscribe.UnsubscribeResponseCommunique class.
        /// </summary>
        /// <param name="header">The CommuniqueHeader for this communique.</param>
        public UnsubscribeResponseCommunique(CommuniqueHeader header)
            : base(TypeOfCommunique.UnsubscribeResponse, header)
		{
		}

		/// <summary>
        /// Implementation for CloneableContract.<see cref="CloneableContract.Clone()"/>.
		/// </summary>
        /// <returns>
        /// Returns a clone of <see cref="UnsubscribeResponseCommunique"/>.
        /// </returns>
        public override object Clone()
        {
            // The header is copied through its own Clone rather than shared, a null header stays
            // null, and the constructor re-applies the UnsubscribeResponse type.
            return new UnsubscribeResponseCommunique(
                Header != null ? (CommuniqueHeader)Header.Clone() : null
            );
        }
    }
}
