/*
 * Request message for a create operation. It carries a header and a typed body through its base
 * class and tags itself with the CreateRequest type. The header-only constructor passes default(T)
 * as the body, and the parameterless one leaves everything to the serializers.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.Communique.Create
{
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    /// <summary>
    /// Definition from WCFServices.
    /// </summary>
    /// <typeparam name="T">The message body type.</typeparam>
    [XmlType]
    [DataContract]
    public class CreateRequestCommunique<T> : RequestWithMessageBodyCommuniqueBase<T>
        where T : ICommuniqueBody
    {
        /// <summary>
        /// Initializes a new instance of the Belridor.Services.Protocol.ProtocolDataContract.Communique.Create.CreateRequestCommunique`1 class.
        /// </summary>
        public CreateRequestCommunique()
        {
        }

        /// <summary>
        /// Initializes a new instance of the Belridor.Services.Protocol.ProtocolDataContract.Communique.Create.CreateRequestCommunique`1 class.
        /// </summary>
        /// <param name="header">The CommuniqueHeader for this communique.</param>
        public CreateRequestCommunique(CommuniqueHeader header)
            : this(header, default(T))
        {
        }

        /// <summary>
        /// Initializes a new instance of the Belridor.Services.Protocol.ProtocolDataContract.Communique.Create.CreateRequestCommunique`1 class.
        /// </summary>
        /// <param name="header">The CommuniqueHeader for this communique.</param>
        /// <param name="messageBody">The message body for this communique.</param>
        public CreateRequestCommunique(CommuniqueHeader header, T messageBody)
            : base(TypeOfCommunique.CreateRequest, header, messageBody)
        {
        }

        /// <summary>
        /// Implementation for CloneableContract.<see cref="CloneableContract.Clone()"/>.
        /// </summary>
        /// <returns>
        /// Returns a clone of <see cref="CreateRequestCommunique"/>.
        /// </returns>
        public override object Clone()
        {
            // Header and body are each copied through their own Clone rather than shared by
            // reference. A null header stays null, and a null body becomes default(T). The
            // constructor re-applies the CreateRequest type.
            return new CreateRequestCommunique<T>(
                Header != null ? (CommuniqueHeader)Header.Clone() : null,
                Body != null ? (T)Body.Clone() : default(T));
        }
    }
}
