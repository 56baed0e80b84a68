/*
 * Response message the server sends when it handles an exception, tagged with the
 * ExceptionResponse type and carrying an ExceptionDetail body. The constructor that takes an
 * Exception builds the detail from it with no business-rules error code. The other constructor
 * takes a detail that was prepared beforehand, and the parameterless one serves the serializers.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.Communique.Exception
{
    using System;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// This response communique is sent when the server handles an exception.
    /// </summary>
    [XmlType]
    [DataContract]
    public class ExceptionResponseCommunique : ResponseWithMessageBodyCommuniqueBase<ExceptionDetail>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ExceptionResponseCommunique"/> class.
        /// </summary>
        public ExceptionResponseCommunique()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExceptionResponseCommunique"/> class.
        /// </summary>
        /// <param name="header">The communique header.</param>
        /// <param name="exception">The exception information.</param>
        public ExceptionResponseCommunique(CommuniqueHeader header, Exception exception)
            : this(header, new ExceptionDetail(exception))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExceptionResponseCommunique"/> class.
        /// </summary>
        /// <param name="header">The communique header.</param>
        /// <param name="exceptionDetail">The exception details.</param>
        public ExceptionResponseCommunique(CommuniqueHeader header, ExceptionDetail exceptionDetail)
            : base(TypeOfCommunique.ExceptionResponse, header, exceptionDetail)
        {
        }

        /// <summary>
        /// Implementation for CloneableContract.<see cref="CloneableContract.Clone()"/>.
        /// </summary>
        /// <returns>
        /// Returns a clone of <see cref="ExceptionResponseCommunique"/>.
        /// </returns>
        public override object Clone()
        {
            // Header and ExceptionDetail are each copied through their own Clone rather than
            // shared, and a null header or body stays null.
            return new ExceptionResponseCommunique(
                Header != null ? (CommuniqueHeader)Header.Clone() : null,
                Body != null ? (ExceptionDetail)Body.Clone() : null
            );
        }
    }
}
