/*
 * Base for every communique: it carries an optional communique type and a protocol header. The
 * type is held as a nullable enum for code. A separate string property writes its enum name as an
 * XML attribute and as a JSON member. HasData is true when the base has data, a type is set, or
 * the header has data of its own.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.Communique
{
    using System;
    using Belridor.Core.Utils;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// All Communuiques must inherit from this class.
    /// </summary>
    [XmlType()]
    [DataContract()]
    public abstract class CommuniqueBase : ProtocolDataContractBase
    {
        #region Constructors

        protected CommuniqueBase()
        {
        }

        /// <summary>
        /// Lets derived messages set both parts at once. The header is stored as given, not copied.
        /// </summary>
        protected CommuniqueBase(TypeOfCommunique communiqueType, CommuniqueHeader header)
        {
            this.CommuniqueType = communiqueType;
            this.Header = header;
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// The type of communique that MAY be the value of the Communique's xsi:type attribute.
        /// </summary>
        [XmlIgnore]
        public TypeOfCommunique? CommuniqueType { get; set; }

        /// <summary>
        /// The value of the Communique's xsi:type if it is not known at compiletime.
        /// </summary>
        [XmlAttribute(AttributeName = "CommuniqueType")]
        [DataMember(Name = "CommuniqueType", EmitDefaultValue = false)]
        public string CommuniqueTypeForSerialization
        {
            // A null type becomes a null string, which leaves the CommuniqueType attribute out of
            // XML and, with EmitDefaultValue = false, out of JSON.
            get => this.CommuniqueType.HasValue
                       ? this.CommuniqueType.Value.ToString()
                       : null;

            set
            {
                // Null or empty input clears the type instead of being parsed, so a missing
                // attribute reads back as no type.
                if (string.IsNullOrEmpty(value))
                {
                    this.CommuniqueType = null;
                }
                else
                {
                    this.CommuniqueType = Enum<TypeOfCommunique>.Parse(value);
                }
            }
        }

        /// <summary>
        /// Specifies protocol for a Communique..
        /// </summary>
        [XmlElement]
        [DataMember(EmitDefaultValue = false)]
        public CommuniqueHeader Header { get; set; }

        /// <summary>
        /// A header that exists but reports no data does not make the communique count as having
        /// data.
        /// </summary>
        public override bool HasData => base.HasData ||
                                        this.CommuniqueType.HasValue ||
                                        (this.Header != null && this.Header.HasData);

        #endregion // Properties
    }
}
