/*
 * Request message for a metadata query that carries only a header, no body, and tags itself with
 * the MetaDataRequest type through its base class.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.Communique.MetaData
{
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    /// <summary>
    /// Definition from WCFServices.
    /// </summary>
    [XmlType]
    [DataContract]
    public class MetaDataRequestCommunique : RequestCommuniqueBase
    {
        /// <summary>
        /// Initializes a new instance of the Belridor.Services.Protocol.ProtocolDataContract.Communique.MetaData.MetaDataRequestCommunique class.
        /// </summary>
        public MetaDataRequestCommunique()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Belridor.Services.Protocol.ProtocolDataContract.Communique.MetaData.MetaDataRequestCommunique class.
        /// </summary>
        /// <param name="header">The CommuniqueHeader for this communique.</param>
        public MetaDataRequestCommunique(CommuniqueHeader header)
            : base(TypeOfCommunique.MetaDataRequest, header)
        {
        }

        /// <summary>
        /// Implementation for CloneableContract.<see cref="CloneableContract.Clone()"/>.
        /// </summary>
        /// <returns>
        /// Returns a clone of <see cref="MetaDataRequestCommunique"/>.
        /// </returns>
        public override object Clone()
        {
            // The header is copied through its own Clone rather than shared, a null header stays
            // null, and the constructor re-applies the MetaDataRequest type.
            return new MetaDataRequestCommunique(
                Header != null ? (CommuniqueHeader)Header.Clone() : null
            );
        }
    }
}
