/*
 * Response message for a subscribe operation. It carries a header and a typed body through its
 * base class and tags itself with the SubscribeResponse type. The header-only constructor passes
 * default(T) as the body, and the parameterless one leaves everything to the serializers.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.Communique.Subscribe
{
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    /// <summary>
    /// Definition from WCFServices.
    /// </summary>
    /// <typeparam name="T">The message body type.</typeparam>
    [XmlType]
    [DataContract]
    public class SubscribeResponseCommunique<T> : ResponseWithMessageBodyCommuniqueBase<T>
        where T : ICommuniqueBody
    {
        /// <summary>
        /// Initializes a new instance of the Belridor.Services.Protocol.ProtocolDataContract.Communique.Subscribe.SubscribeResponseCommunique`1 class.
        /// </summary>
        public SubscribeResponseCommunique()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Belridor.Services.Protocol.ProtocolDataContract.Communique.Subscribe.SubscribeResponseCommunique`1 class.
        /// </summary>
        /// <param name="header">The CommuniqueHeader for this communique.</param>
        public SubscribeResponseCommunique(CommuniqueHeader header)
            : this(header, default(T))
        {
        }

        /// <summary>
        /// Initializes a new instance of the Belridor.Services.Protocol.ProtocolDataContract.Communique.Subscribe.SubscribeResponseCommunique`1 class.
        /// </summary>
        /// <param name="header">The CommuniqueHeader for this communique.</param>
        /// <param name="messageBody">The message body for this communique.</param>
        public SubscribeResponseCommunique(CommuniqueHeader header, T messageBody)
            : base(TypeOfCommunique.SubscribeResponse, header, messageBody)
        {
        }

        /// <summary>
        /// Implementation for CloneableContract.<see cref="CloneableContract.Clone()"/>.
        /// </summary>
        /// <returns>
        /// Returns a clone of <see cref="SubscribeResponseCommunique"/>.
        /// </returns>
        public override object Clone()
        {
            // Header and body are each copied through their own Clone rather than shared by
            // reference. A null header stays null, and a null body becomes default(T). The
            // constructor re-applies the SubscribeResponse type.
            return new SubscribeResponseCommunique<T>(
                Header != null ? (CommuniqueHeader)Header.Clone() : null,
                Body != null ? (T)Body.Clone() : default(T));
        }
    }
}
