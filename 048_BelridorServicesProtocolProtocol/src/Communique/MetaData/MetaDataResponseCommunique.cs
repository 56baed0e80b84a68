/*
 * Response message for a metadata query that carries only a header, no body, and tags itself with
 * the MetaDataResponse type through its base class.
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
    public class MetaDataResponseCommunique : ResponseCommuniqueBase
    {
        /// <summary>
        /// Initializes a new instance of the Belridor.Services.Protocol.ProtocolDataContract.Communique.MetaData.MetaDataResponseCommunique class.
        /// </summary>
        public MetaDataResponseCommunique()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Belridor.Services.Protocol.ProtocolDataContract.Communique.MetaData.MetaDataResponseCommunique class.
        /// </summary>
        /// <param name="header">The CommuniqueHeader for this communique.</param>
        public MetaDataResponseCommunique(CommuniqueHeader header)
            : base(TypeOfCommunique.MetaDataResponse, header)
        {
        }

        /// <summary>
        /// Implementation for CloneableContract.<see cref="CloneableContract.Clone()"/>.
        /// </summary>
        /// <returns>
        /// Returns a clone of <see cref="MetaDataResponseCommunique"/>.
        /// </returns>
        public override object Clone()
        {
            // The header is copied through its own Clone rather than shared, a null header stays
            // null, and the constructor re-applies the MetaDataResponse type.
            return new MetaDataResponseCommunique(
                Header != null ? (CommuniqueHeader)Header.Clone() : null
            );
        }
    }
}
