/*
 * Request message for a read operation that carries only a header, no body, and tags itself with
 * the ReadRequest type through its base class.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.Communique.Read
{
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    /// <summary>
    /// Definition from WCFServices.
    /// </summary>
    [XmlType]
    [DataContract]
    public class ReadRequestCommunique : RequestCommuniqueBase
    {
        /// <summary>
        /// Initializes a new instance of the Belridor.Services.Protocol.ProtocolDataContract.Communique.Read.ReadRequestCommunique class.
        /// </summary>
        public ReadRequestCommunique()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Belridor.Services.Protocol.ProtocolDataContract.Communique.Read.ReadRequestCommunique class.
        /// </summary>
        /// <param name="header">The CommuniqueHeader for this communique.</param>
        public ReadRequestCommunique(CommuniqueHeader header)
            : base(TypeOfCommunique.ReadRequest, header)
        {
        }

        /// <summary>
        /// Implementation for CloneableContract.<see cref="CloneableContract.Clone()"/>.
        /// </summary>
        /// <returns>
        /// Returns a clone of <see cref="ReadRequestCommunique"/>.
        /// </returns>
        public override object Clone()
        {
            // The header is copied through its own Clone rather than shared, a null header stays
            // null, and the constructor re-applies the ReadRequest type.
            return new ReadRequestCommunique(
                Header != null ? (CommuniqueHeader)Header.Clone() : null
            );
        }
    }
}
