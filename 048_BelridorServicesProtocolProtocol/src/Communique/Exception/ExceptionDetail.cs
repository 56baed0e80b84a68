/*
 * Carries the details of an exception back to the caller of the API as a serializable body:
 * message, source, stack trace, type name and an optional business-rules error code. The
 * constructors that take an Exception read those fields from it, using the full type name such as
 * "System.InvalidOperationException". StackTrace and BusinessRulesErrorCode are kept off the wire
 * themselves and travel through string properties that convert them on the way out and back in.
 * The Specified properties let the XML serializer leave out empty fields, and HasData reports
 * whether any field holds something.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.Communique.Exception
{
    using System;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using Belridor.Core.Utils;

    /// <summary>
    /// Used for communicating exceptions that occurred (e.g. server side) back to the consumer of the API.
    /// </summary>
    [XmlType]
    [DataContract]
    public class ExceptionDetail : ProtocolDataContractBase, ICommuniqueBody
    {
        /// <summary>
        /// Backing field for Message. Only the setter writes it, so it never holds a carriage
        /// return or a line feed.
        /// </summary>
        private string message = null;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExceptionDetail"/> class.
        /// </summary>
        public ExceptionDetail()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExceptionDetail"/> class.
        /// </summary>
        /// <param name="exception">The exception to report the details of.</param>
        public ExceptionDetail(Exception exception)
            : this(exception, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExceptionDetail"/> class.
        /// </summary>
        /// <param name="exception">The exception to report the details of.</param>
        /// <param name="businessRulesErrorCode">The Business Rules error code to report.</param>
        public ExceptionDetail(Exception exception, BusinessRulesErrorCodeEnum? businessRulesErrorCode)
            : this(exception.Message, exception.Source, exception.StackTrace, exception.GetType().ToString(), businessRulesErrorCode)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExceptionDetail"/> class.
        /// </summary>
        /// <param name="message">The exception message.</param>
        /// <param name="source">The exception source.</param>
        /// <param name="stackTrace">The exception stack trace.</param>
        /// <param name="typeName">The exception type name.</param>
        /// <param name="businessRulesErrorCode">The Business Rules error code to report.</param>
        public ExceptionDetail(string message, string source, string stackTrace, string typeName, BusinessRulesErrorCodeEnum? businessRulesErrorCode)
        {
            // Assigning through the property setters means the message is flattened to one line
            // even when it comes from an exception.
            this.Message = message;
            this.Source = source;
            this.StackTrace = stackTrace;
            this.TypeName = typeName;
            this.BusinessRulesErrorCode = businessRulesErrorCode;
        }

        /// <summary>
        /// Gets or sets the Message.
        /// </summary>
        [XmlElement]
        [DataMember(EmitDefaultValue = false)]
        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                message = value;

                if (message != null)
                {
                    // Each line-break character becomes one space, so "Failed\r\nretry" becomes
                    // "Failed  retry" with two spaces.
                    message = message.Replace('\r', ' ');
                    message = message.Replace('\n', ' ');
                }
            }
        }

        /// <summary>
        /// Returns true if Message should be serialized.
        /// </summary>
        [XmlIgnore]
        public bool MessageSpecified
        {
            // The XML serializer checks a public bool property named after the member plus
            // Specified, and leaves the element out when it is false. Here null and empty both
            // count as absent.
            get { return !String.IsNullOrEmpty(this.Message); }
        }

        /// <summary>
        /// Gets or sets the Source.
        /// </summary>
        [XmlElement]
        [DataMember(EmitDefaultValue = false)]
        public string Source { get; set; }

        /// <summary>
        /// Returns true if Source should be serialized.
        /// </summary>
        [XmlIgnore]
        public bool SourceSpecified
        {
            get { return !String.IsNullOrEmpty(this.Source); }
        }

        /// <summary>
        /// Gets or sets the StackTrace.
        /// </summary>
        [XmlIgnore]
        public string StackTrace { get; set; }

        /// <summary>
        /// This property exists solely because the default serialization and deserialization for DataContractSerialization
        /// and XMLSerialization handle the stack trace string differently.   The string from the server seems to have
        /// the new-line characters properly embedded, however when it comes down to this class the new-line characters
        /// are stripped out.  This property is used for serializing/deserializing in place of the StackTrace property.
        /// The new-line characters are replaced with semi-colons for serialization.
        /// </summary>
        [XmlElement(ElementName = "StackTrace")]
        [DataMember(Name = "StackTrace", EmitDefaultValue = false)]
        public string StackTraceForSerialization
        {
            get
            {
                // Only the two-character CRLF pair becomes a semicolon, so "at A\r\nat B" goes out
                // as "at A;at B"; a lone line feed is written unchanged.
                return StackTrace != null ? StackTrace.Replace("\r\n", ";") : null;
            }

            set
            {
                // The incoming text is stored unchanged, so after a round trip StackTrace holds
                // the semicolon form, not the original line breaks.
                StackTrace = value;
            }
        }

        /// <summary>
        /// Returns true if StackTrace should be serialized.
        /// </summary>
        [XmlIgnore]
        public bool StackTraceForSerializationSpecified
        {
            // Reads through the getter, so it is false exactly when StackTrace is null or empty.
            get { return !String.IsNullOrEmpty(this.StackTraceForSerialization); }
        }

        /// <summary>
        /// Gets or sets the TypeName.
        /// </summary>
        [XmlElement]
        [DataMember(EmitDefaultValue = false)]
        public string TypeName { get; set; }

        /// <summary>
        /// Returns true if TypeName should be serialized.
        /// </summary>
        [XmlIgnore]
        public bool TypeNameSpecified
        {
            get { return !String.IsNullOrEmpty(this.TypeName); }
        }

        /// <summary>
        /// Gets or sets the BusinessRulesErrorCode.
        /// </summary>
        [XmlIgnore]
        public BusinessRulesErrorCodeEnum? BusinessRulesErrorCode { get; set; }

        /// <summary>
        /// This property exists solely because the default serialization and deserialization for DataContractSerialization
        /// and XMLSerialization handle the BusinessRulesErrorCode enum value differently.   The string from the server seems to have
        /// the proper integration value already stored, however when it comes down to this class the base XML de-serilization process
        /// deserializes it incorrectly. This property is used for serializing/deserializing in place of the
        /// BusinessRulesErrorCode property.
        /// </summary>
        [XmlElement(ElementName = "BusinessRulesErrorCode")]
        [DataMember(Name = "BusinessRulesErrorCode", EmitDefaultValue = false)]
        public string BusinessRulesErrorCodeForSerialization
        {
            get
            {
                // No code means no element: returning null, together with EmitDefaultValue false,
                // keeps the member off the wire.
                if (BusinessRulesErrorCode == null)
                {
                    return null;
                }
                else
                {
                    // The enum is written as its integration string from Belridor.Core.Utils, not
                    // in the serializer's own enum form.
                    return BusinessRulesErrorCode.ToIntegrationString();
                }
            }
            set
            {
                // A missing or empty element reads back as no code.
                if (String.IsNullOrEmpty(value))
                {
                    BusinessRulesErrorCode = null;
                }
                else
                {
                    BusinessRulesErrorCode = value.ParseIntegrationString<BusinessRulesErrorCodeEnum>();
                }
                
            }
        }

        /// <summary>
        /// Gets a value indicating whether the class has any significant data that should be serialized.
        /// </summary>
        public override bool HasData
        {
            get 
            {
                // Any one non-empty field, a business-rules code, or data reported by the base
                // class is enough; a detail with every field empty reports false.
                return base.HasData
                    || MessageSpecified
                    || SourceSpecified
                    || StackTraceForSerializationSpecified
                    || TypeNameSpecified
                    || BusinessRulesErrorCode != null;
            }
        }

        /// <summary>
        /// Implementation for CloneableContract.<see cref="CloneableContract.Clone()"/>.
        /// </summary>
        /// <returns>
        /// Returns a clone of <see cref="ExceptionDetail"/>.
        /// </returns>
        public override object Clone()
        {
            // String.Clone returns the same instance, so the copy shares the immutable strings.
            // Passing them through the constructor re-runs the Message setter, which leaves an
            // already flattened message unchanged. StackTrace is passed rather than its serialized
            // form, so its line breaks are kept.
            return new ExceptionDetail(
                Message != null ? (string)Message.Clone() : null,
                Source != null ? (string)Source.Clone() : null,
                StackTrace != null ? (string)StackTrace.Clone() : null,
                TypeName != null ? (string)TypeName.Clone() : null,
                BusinessRulesErrorCode
                );
        }
    }
}
