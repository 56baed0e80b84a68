/*
 * Response message for an update operation. It carries a header and a typed body through its base
 * class and tags itself with the UpdateResponse type. The header-only constructor passes
 * default(T) as the body, and the parameterless one leaves everything to the serializers.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.Communique.Update
{
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// Definition from WCFServices.
    /// </summary>
    /// <typeparam name="T">The message body type.</typeparam>
    [XmlType]
    [DataContract]
    public class UpdateResponseCommunique<T> : ResponseWithMessageBodyCommuniqueBase<T>
        where T : ICommuniqueBody
    {
        /// <summary>
        /// Initializes a new instance of the Belridor.Services.Protocol.ProtocolDataContract.Communique.Update.UpdateResponseCommunique`1
        /// class.
        /// </summary>
        public UpdateResponseCommunique()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Belridor.Services.Protocol.ProtocolDataContract.Communique.Update.UpdateResponseCommunique`1
        /// class.
        /// </summary>
        /// <param name="header">The CommuniqueHeader for this communique.</param>
        public UpdateResponseCommunique(CommuniqueHeader header)
            : this(header, default(T))
        {
        }

        /// <summary>
        /// Initializes a new instance of the Belridor.Services.Protocol.ProtocolDataContract.Communique.Update.UpdateResponseCommunique`1
        /// class.
        /// </summary>
        /// <param name="header">The CommuniqueHeader for this communique.</param>
        /// <param name="messageBody">The message body for this communique.</param>
        public UpdateResponseCommunique(CommuniqueHeader header, T messageBody)
            : base(TypeOfCommunique.UpdateResponse, header, messageBody)
        {
        }

        /// <summary>
        /// Implementation for CloneableContract.<see cref="CloneableContract.Clone()"/>.
        /// </summary>
        /// <returns>
        /// Returns a clone of <see cref="UpdateResponseCommunique"/>.
        /// </returns>
        public override object Clone()
        {
            // Header and body are each copied through their own Clone rather than shared by
            // reference. A null header stays null, and a null body becomes default(T). The
            // constructor re-applies the UpdateResponse type.
            return new UpdateResponseCommunique<T>(
                Header != null ? (CommuniqueHeader)Header.Clone() : null,
                Body != null ? (T)Body.Clone() : default(T));
        }
    }
}
