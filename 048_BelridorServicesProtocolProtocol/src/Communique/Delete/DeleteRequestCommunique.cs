/*
 * Request message for a delete operation that carries only a header, no body, and tags itself with
 * the DeleteRequest type through its base class.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.Communique.Delete
{
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    /// <summary>
    /// Definition from WCFServices.
    /// </summary>
    [XmlType]
    [DataContract]
    public class DeleteRequestCommunique : RequestCommuniqueBase
    {
        /// <summary>
        /// Initializes a new instance of the Belridor.Services.Protocol.ProtocolDataContract.Communique.Delete.DeleteRequestCommunique class.
        /// </summary>
        public DeleteRequestCommunique()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Belridor.Services.Protocol.ProtocolDataContract.Communique.Delete.DeleteRequestCommunique class.
        /// </summary>
        /// <param name="header">The CommuniqueHeader for this communique.</param>
        public DeleteRequestCommunique(CommuniqueHeader header)
            : base(TypeOfCommunique.DeleteRequest, header)
        {
        }

        /// <summary>
        /// Implementation for CloneableContract.<see cref="CloneableContract.Clone()"/>.
        /// </summary>
        /// <returns>
        /// Returns a clone of <see cref="DeleteRequestCommunique"/>.
        /// </returns>
        public override object Clone()
        {
            // The header is copied through its own Clone rather than shared, a null header stays
            // null, and the constructor re-applies the DeleteRequest type.
            return new DeleteRequestCommunique(
                Header != null ? (CommuniqueHeader)Header.Clone() : null
            );
        }
    }
}
