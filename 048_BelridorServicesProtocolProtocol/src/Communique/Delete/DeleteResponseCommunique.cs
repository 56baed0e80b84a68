/*
 * Response message for a delete operation that carries only a header, no body, and tags itself
 * with the DeleteResponse type through its base class.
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
    public class DeleteResponseCommunique : ResponseCommuniqueBase
    {
        /// <summary>
        /// Initializes a new instance of the Belridor.Services.Protocol.ProtocolDataContract.Communique.Delete.DeleteResponseCommunique class.
        /// </summary>
        public DeleteResponseCommunique()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Belridor.Services.Protocol.ProtocolDataContract.Communique.Delete.DeleteResponseCommunique class.
        /// </summary>
        /// <param name="header">The CommuniqueHeader for this communique.</param>
        public DeleteResponseCommunique(CommuniqueHeader header)
            : base(TypeOfCommunique.DeleteResponse, header)
        {
        }

        /// <summary>
        /// Implementation for CloneableContract.<see cref="CloneableContract.Clone()"/>.
        /// </summary>
        /// <returns>
        /// Returns a clone of <see cref="DeleteResponseCommunique"/>.
        /// </returns>
        public override object Clone()
        {
            // The header is copied through its own Clone rather than shared, a null header stays
            // null, and the constructor re-applies the DeleteResponse type.
            return new DeleteResponseCommunique(
                Header != null ? (CommuniqueHeader)Header.Clone() : null
            );
        }
    }
}
