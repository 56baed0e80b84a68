/*
 * Describes an SMTP server setting: port, SSL and authentication flags, user name, password,
 * sender address and alias, on top of the Href and Name set through IdHyperReferenceBase, all held
 * in the property store. Each nullable value uses a pair of members. The nullable property is the
 * JSON member and is ignored by XML, while a non-nullable shadow with a Specified flag carries the
 * value in XML only when it exists. Strings work the other way round: the property itself is the
 * XML element, and a shadow that returns null for null or empty text is the JSON member. Clone
 * rebuilds the object through the nine-argument constructor.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.EmailServerSettingResourceRepresentation
{
    using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;

    /// <summary>
    /// SMTP server setting definition.
    /// </summary>
    [XmlType(TypeName = "SMTPServerSetting")]
    [DataContract(Name = "SMTPServerSetting")]
    public class SMTPServerSettingDefinition : IdHyperReferenceBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public SMTPServerSettingDefinition()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="values">Property Values</param>
        public SMTPServerSettingDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Constructor with availabe arugments to initialize.
        /// </summary>
        public SMTPServerSettingDefinition(string href, string name, int? portNumber, bool? isSslEncryptionRequired, bool? isAuthenticationRequired, string userName,
            string password, string senderEmail, string aliasName)
        {
            // Every value is assigned through a property setter, so all nine values end up in the
            // property store; nulls are passed on as given.
            Href = href;
            Name = name;
            PortNumber = portNumber;
            IsSslEncryptionRequired = isSslEncryptionRequired;
            IsAuthenticationRequired = isAuthenticationRequired;
            UserName = userName;
            Password = password;
            SenderEmail = senderEmail;
            AliasName = aliasName;
        }

        /// <summary>
        /// JSON only. With EmitDefaultValue = false a null port is omitted, and XML uses
        /// PortNumberForXmlSerializer instead.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? PortNumber
        {
            get { return GetValue<int?>(PropertyType.PortNumber); }
            set { UpdateValue(PropertyType.PortNumber, value); }
        }

        /// <summary>
        /// Reading Value on a null port would throw InvalidOperationException. XmlSerializer reads
        /// this getter only when PortNumberForXmlSerializerSpecified is true, that is, when
        /// PortNumber has a value. On read, the setter stores the parsed int back into PortNumber.
        /// Example: PortNumber 587 is written as a PortNumber element with text 587, and a null
        /// port writes nothing.
        /// </summary>
        [XmlElement(ElementName = "PortNumber")]
        public int PortNumberForXmlSerializer
        {
            get { return PortNumber.Value; }
            set { PortNumber = value; }
        }

        [XmlIgnore]
        public bool PortNumberForXmlSerializerSpecified
        {
            // Presence test for the port, shared by XML output and HasData; a port of 0 still
            // counts as present.
            get { return PortNumber != null; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? IsSslEncryptionRequired
        {
            get { return GetValue<bool?>(PropertyType.IsSslEncryptionRequired); }
            set { UpdateValue(PropertyType.IsSslEncryptionRequired, value); }
        }

        /// <summary>
        /// Guarded by its Specified flag, so Value is read only when a value exists. A value of
        /// false is still written, because only null counts as absent.
        /// </summary>
        [XmlElement(ElementName = "IsSslEncryptionRequired")]
        public bool IsSslEncryptionRequiredForXmlSerializer
        {
            get { return IsSslEncryptionRequired.Value; }
            set { IsSslEncryptionRequired = value; }
        }

        [XmlIgnore]
        public bool IsSslEncryptionRequiredForXmlSerializerSpecified
        {
            get { return IsSslEncryptionRequired != null; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? IsAuthenticationRequired
        {
            get { return GetValue<bool?>(PropertyType.IsAuthenticationRequired); }
            set { UpdateValue(PropertyType.IsAuthenticationRequired, value); }
        }

        /// <summary>
        /// Same guard as the SSL flag: the element is written only when IsAuthenticationRequired is
        /// non-null, and the setter restores the nullable value on read.
        /// </summary>
        [XmlElement(ElementName = "IsAuthenticationRequired")]
        public bool IsAuthenticationRequiredForXmlSerializer
        {
            get { return IsAuthenticationRequired.Value; }
            set { IsAuthenticationRequired = value; }
        }

        [XmlIgnore]
        public bool IsAuthenticationRequiredForXmlSerializerSpecified
        {
            get { return IsAuthenticationRequired != null; }
        }

        /// <summary>
        /// Written as an XML element only when UserNameSpecified is true; it is not a JSON member
        /// itself.
        /// </summary>
        [XmlElement]
        public string UserName
        {
            get { return GetValue<string>(PropertyType.UserName); }
            set { UpdateValue(PropertyType.UserName, value); }
        }

        [XmlIgnore]
        public bool UserNameSpecified
        {
            // Empty text counts as absent, so an empty user name goes to neither XML nor JSON and
            // does not make HasData true.
            get { return !string.IsNullOrEmpty(UserName); }
        }

        /// <summary>
        /// JSON member named UserName. Null for null or empty text, so EmitDefaultValue = false
        /// omits it.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "UserName", EmitDefaultValue = false)]
        public string UserNameForJsonSerializer
        {
            get { return UserNameSpecified ? UserName : null; }
            set { UserName = value; }
        }

        [XmlElement]
        public string Password
        {
            get { return GetValue<string>(PropertyType.Password); }
            set { UpdateValue(PropertyType.Password, value); }
        }

        [XmlIgnore]
        public bool PasswordSpecified
        {
            get { return !string.IsNullOrEmpty(Password); }
        }

        /// <summary>
        /// Like the user name, a null or empty password is left out of both JSON and XML.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Password", EmitDefaultValue = false)]
        public string PasswordForJsonSerializer
        {
            get { return PasswordSpecified ? Password : null; }
            set { Password = value; }
        }

        [XmlElement]
        public string SenderEmail
        {
            get { return GetValue<string>(PropertyType.SenderEmail); }
            set { UpdateValue(PropertyType.SenderEmail, value); }
        }

        [XmlIgnore]
        public bool SenderEmailSpecified
        {
            get { return !string.IsNullOrEmpty(SenderEmail); }
        }

        [XmlIgnore]
        [DataMember(Name = "SenderEmail", EmitDefaultValue = false)]
        public string SenderEmailForJsonSerializer
        {
            get { return SenderEmailSpecified ? SenderEmail : null; }
            set { SenderEmail = value; }
        }

        [XmlElement]
        public string AliasName
        {
            get { return GetValue<string>(PropertyType.AliasName); }
            set { UpdateValue(PropertyType.AliasName, value); }
        }

        [XmlIgnore]
        public bool AliasNameSpecified
        {
            get { return !string.IsNullOrEmpty(AliasName); }
        }

        /// <summary>
        /// Same pattern for AliasName: empty or null text yields null and the member is not
        /// emitted.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "AliasName", EmitDefaultValue = false)]
        public string AliasNameForJsonSerializer
        {
            get { return AliasNameSpecified ? AliasName : null; }
            set { AliasName = value; }
        }

        /// <summary>
        /// Checks if the object has some specific data; other than base object property values.
        /// </summary>
        public override bool HasData
        {
            get
            {
                // True if the base reports data or any of the seven own values is present. A value
                // of 0 or false counts, an empty string does not. Example: with only AliasName set
                // to empty text and no base data, this returns false.
                return
                    base.HasData ||
                    PortNumberForXmlSerializerSpecified ||
                    IsSslEncryptionRequiredForXmlSerializerSpecified ||
                    IsAuthenticationRequiredForXmlSerializerSpecified ||
                    UserNameSpecified ||
                    PasswordSpecified ||
                    SenderEmailSpecified ||
                    AliasNameSpecified;
            }
        }

        /// <summary>
        /// Create a clone instance.
        /// </summary>
        /// <returns>A clone.</returns>
        public override object Clone()
        {
            // Copies exactly the nine constructor values. Nullable ints and bools are copied by
            // value and the remaining strings are passed on as references, while Href goes through
            // its own null-checked Clone.
            return new SMTPServerSettingDefinition(
                Href == null ? null : (string)Href.Clone(), 
                Name, 
                PortNumber, 
                IsSslEncryptionRequired, 
                IsAuthenticationRequired,
                UserName, 
                Password, 
                SenderEmail, 
                AliasName);
        }

        /// <summary>
        /// Gets a list of allowable PropertyTypes for data within this object.
        /// </summary>
        /// <returns>Enumerable of PropertyType</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Lists the same nine keys that the constructor and the properties use, Href and Name
            // included.
            return new PropertyType[]
            {
                PropertyType.Href,
                PropertyType.Name,
                PropertyType.PortNumber,
                PropertyType.IsSslEncryptionRequired,
                PropertyType.IsAuthenticationRequired,
                PropertyType.UserName,
                PropertyType.Password,
                PropertyType.SenderEmail,
                PropertyType.AliasName
            };
        }
    }
}
