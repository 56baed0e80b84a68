/*
 * Carries both a sign-in request and its reply in one contract. The request side holds the login
 * id, the secret fields (password, encrypted password, passcode), the context and the application
 * identity. The reply side holds the id, href, role and change-password prompts. Every property
 * keeps its value in the base class's property store under a PropertyType key, so the typed
 * accessor, its XML twin and its JSON twin all read and write the same slot. The constructors all
 * end in the nine-argument one, and CreateResponseCredentials clones the request, clears the
 * secrets and then adds the reply fields. Clone and GetAllowablePropertyTypes must cover the same
 * keys as the accessors.
 */
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.UserCredentialsResourceRepresentation
{
    /// <summary>
    /// Serialized under the name UserCredentials by both XmlSerializer and DataContractSerializer.
    /// DataContractSerializer sees only members marked DataMember, so each plain property has a
    /// ForJsonSerializer or ForSerialization twin that carries it in JSON.
    /// </summary>
    [XmlType(TypeName = "UserCredentials")]
    [DataContract(Name="UserCredentials")]
    public class UserCredentials : PropertyValueObjectBase
    {
    public UserCredentials() { }

    /// <summary>
    /// Hands the dictionary straight to the base constructor, and none of the setters below run.
    /// </summary>
    public UserCredentials(PropertyValueDictionary values) : base(values) { }

    /// <summary>
    /// Sets only ApplicationKey. The eight-argument call resolves to the overload that takes both
    /// ApplicationIds? and applicationKey, which leaves everything else null.
    /// </summary>
    public UserCredentials(string applicationKey) : this(null, null, null, null, null, null, applicationKey, null)
        {
        }

        /// <summary>
        /// Identifies the application by ApplicationIds value and leaves ApplicationKey and
        /// EncryptedPassword null.
        /// </summary>
        public UserCredentials(
                string loginId,
                string password,
                string passcode,
                string contextName,
                ContextType? contextType, 
                ApplicationIds? applicationType,
                string applicationGuid = null)
                : this(loginId, password, passcode, contextName, contextType, applicationType, null /*applicationKey*/, applicationGuid)
        {

        }

        /// <summary>
        /// Same as the overload above, except that the application is identified by a key string
        /// and ApplicationType is left null.
        /// </summary>
        public UserCredentials(
                string loginId,
                string password,
                string passcode,
                string contextName,
                ContextType? contextType,
                string applicationKey,
                string applicationGuid = null)
                : this(loginId, password, passcode, contextName, contextType, null /*applicationIds*/, applicationKey, applicationGuid)
        {

        }

        /// <summary>
        /// Plain-password form that forwards to the full constructor with EncryptedPassword set to
        /// null.
        /// </summary>
        public UserCredentials(
                string loginId,
                string password,
                string passcode,
                string contextName,
                ContextType? contextType,
                ApplicationIds? applicationType,
                string applicationKey,
                string applicationGuid = null)
            : this(loginId, password, null, passcode, contextName, contextType, applicationType, applicationKey, applicationGuid)
        {

        }

        /// <summary>
        /// Encrypted-password form. The second argument lands in EncryptedPassword, while Password,
        /// ContextName, ContextType and ApplicationGuid stay null.
        /// </summary>
        public UserCredentials(
                string loginId,
                string encryptedPassword,
                string passcode,
                ApplicationIds? applicationType,
                string applicationKey)
            : this(loginId, null, encryptedPassword, passcode, null, null, applicationType, applicationKey, null)
        {

        }
        
        /// <summary>
        /// Same as the overload above, with ApplicationGuid added.
        /// </summary>
        public UserCredentials(
                string loginId,
                string encryptedPassword,
                string passcode,
                ApplicationIds? applicationType,
                string applicationKey,
                string applicationGuid)
                : this(loginId, null, encryptedPassword, passcode, null, null, applicationType, applicationKey, applicationGuid)
        {

        }

        /// <summary>
        /// Every other constructor ends here. Values go in through the property setters, so each is
        /// stored under its key. Id, Href, UserRole and the two prompt flags are not parameters;
        /// Clone and CreateResponseCredentials set them afterwards.
        /// </summary>
        public UserCredentials(
                string loginId,
                string password,
                string encryptedPassword,
                string passcode,
                string contextName,
                ContextType? contextType,
                ApplicationIds? applicationType,
                string applicationKey,
                string applicationGuid)
        {
            LoginId = loginId;
            Password = password;
            EncryptedPassword = encryptedPassword;
            Passcode = passcode;
            ContextName = contextName;
            ContextType = contextType;
            ApplicationType = applicationType;
            ApplicationKey = applicationKey;
            ApplicationGuid = applicationGuid;
        }

        /// <summary>
        /// XmlSerializer writes this as an element only when LoginIdSpecified is true.
        /// </summary>
        [XmlElement]
        public string LoginId
        {
            get { return GetValue<string>(PropertyType.LoginId); }
            set { UpdateValue(PropertyType.LoginId, value); }
        }

        /// <summary>
        /// Follows XmlSerializer's Specified convention, in which an empty string counts as absent,
        /// so LoginId = "" produces no element.
        /// </summary>
        [XmlIgnore]
        public bool LoginIdSpecified { get { return !string.IsNullOrEmpty(this.LoginId); } }

        /// <summary>
        /// JSON view of LoginId under the same name. XmlIgnore keeps it out of XML so the element
        /// is not written twice, and EmitDefaultValue = false drops it when null.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "LoginId", EmitDefaultValue = false)]
        public string LoginIdForJsonSerializer
        {
            // Turns an empty string into null so JSON leaves it out, which matches the XML rule.
            // On read, the value goes straight into LoginId.
            get { return LoginIdSpecified ? this.LoginId : null; }
            set { this.LoginId = value; }
        }

        /// <summary>
        /// Password, EncryptedPassword, Passcode, ContextName, ApplicationKey, ApplicationGuid and
        /// Href below all follow the same three-member pattern as LoginId.
        /// </summary>
        [XmlElement]
        public string Password
        {
            get { return GetValue<string>(PropertyType.Password); }
            set { UpdateValue(PropertyType.Password, value); }
        }

        [XmlIgnore]
        public bool PasswordSpecified { get { return !string.IsNullOrEmpty(this.Password); } }

        [XmlIgnore]
        [DataMember(Name = "Password", EmitDefaultValue = false)]
        public string PasswordForJsonSerializer
        {
            get { return PasswordSpecified ? this.Password : null; }
            set { this.Password = value; }
        }

        [XmlElement]
        public string EncryptedPassword
        {
            get { return GetValue<string>(PropertyType.EncryptedPassword); }
            set { UpdateValue(PropertyType.EncryptedPassword, value); }
        }

        [XmlIgnore]
        public bool EncryptedPasswordSpecified { get { return !string.IsNullOrEmpty(this.EncryptedPassword); } }

        [XmlIgnore]
        [DataMember(Name = "EncryptedPassword", EmitDefaultValue = false)]
        public string EncryptedPasswordForJsonSerializer
        {
            get { return EncryptedPasswordSpecified ? this.EncryptedPassword : null; }
            set { this.EncryptedPassword = value; }
        }

        [XmlElement]
        public string Passcode
        {
            get { return GetValue<string>(PropertyType.Passcode); }
            set { UpdateValue(PropertyType.Passcode, value); }
        }

        [XmlIgnore]
        public bool PasscodeSpecified { get { return !string.IsNullOrEmpty(this.Passcode); } }

        [XmlIgnore]
        [DataMember(Name = "Passcode", EmitDefaultValue = false)]
        public string PasscodeForJsonSerializer
        {
            get { return PasscodeSpecified ? this.Passcode : null; }
            set { this.Passcode = value; }
        }

        [XmlElement]
        public string ContextName
        {
            get { return GetValue<string>(PropertyType.ContextName); }
            set { UpdateValue(PropertyType.ContextName, value); }
        }

        [XmlIgnore]
        public bool ContextNameSpecified { get { return !string.IsNullOrEmpty(this.ContextName); } }

        [XmlIgnore]
        [DataMember(Name = "ContextName", EmitDefaultValue = false)]
        public string ContextNameForJsonSerializer
        {
            get { return ContextNameSpecified ? this.ContextName : null; }
            set { this.ContextName = value; }
        }

        /// <summary>
        /// Kept out of XML because the enum travels as text. The typed value lives in the store,
        /// and ContextTypeForSerialization converts it in both directions.
        /// </summary>
        [XmlIgnore]
        public ContextType? ContextType
        {
            get { return GetValue<ContextType?>(PropertyType.ContextType); }
            set { UpdateValue(PropertyType.ContextType, value); }
        }

        /// <summary>
        /// Serves both serializers under the name ContextType. Returning null when unset makes
        /// XmlSerializer skip the element, and with EmitDefaultValue = false JSON skips it too, so
        /// no Specified flag is needed.
        /// </summary>
        [XmlElement(ElementName = "ContextType")]
        [DataMember(Name = "ContextType", EmitDefaultValue = false)]
        public string ContextTypeForSerialization
        {
            get
            {
                return ContextType.HasValue ?
                    ContextType.Value.ToIntegrationString() : null;
            }
            set
            {
                // Null or empty text clears ContextType instead of being parsed. Any other text
                // goes through ParseIntegrationString<ContextType>.
                this.ContextType = string.IsNullOrEmpty(value) ? null as ContextType? : value.ParseIntegrationString<ContextType>();
            }
        }

        [XmlIgnore]
        public ApplicationIds? ApplicationType
        {
            get { return GetValue<ApplicationIds?>(PropertyType.ApplicationType); }
            set { UpdateValue(PropertyType.ApplicationType, value); }
        }

        [XmlElement(ElementName = "ApplicationType")]
        [DataMember(Name = "ApplicationType", EmitDefaultValue = false)]
        public string ApplicationTypeForSerialization
        {
            get
            {
                return ApplicationType.HasValue ?
                      ApplicationType.Value.ToIntegrationString() : null;
            }
            set
            {
                // ApplicationIds has its own parser, ParseApplicationIdsIntegrationString, rather
                // than the generic one used for ContextType and UserRole.
                this.ApplicationType = string.IsNullOrEmpty(value) ? null as ApplicationIds? : value.ParseApplicationIdsIntegrationString();
            }
        }

        [XmlElement]
        public string ApplicationKey
        {
            get { return GetValue<string>(PropertyType.ApplicationKey); }
            set { UpdateValue(PropertyType.ApplicationKey, value); }
        }

        [XmlIgnore]
        public bool ApplicationKeySpecified { get { return !string.IsNullOrEmpty(this.ApplicationKey); } }

        [XmlIgnore]
        [DataMember(Name = "ApplicationKey", EmitDefaultValue = false)]
        public string ApplicationKeyForJsonSerializer
        {
            get { return ApplicationKeySpecified ? this.ApplicationKey : null; }
            set { this.ApplicationKey = value; }
        }

       [XmlElement]
       public string ApplicationGuid
       {
           get { return GetValue<string>(PropertyType.ApplicationGuid); }
           set { UpdateValue(PropertyType.ApplicationGuid, value); }
       }

       [XmlIgnore]
       public bool ApplicationGuidSpecified { get { return !string.IsNullOrEmpty(this.ApplicationGuid); } }

       [XmlIgnore]
       [DataMember(Name = "ApplicationGuid", EmitDefaultValue = false)]
       public string ApplicationGuidForJsonSerializer
       {
           get { return ApplicationGuidSpecified ? this.ApplicationGuid : null; }
           set { this.ApplicationGuid = value; }
       }

        /// <summary>
        /// JSON takes the nullable value directly and leaves it out when null. XML goes through
        /// IdForXmlSerializer instead.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Id
        {
            get { return GetValue<int?>(PropertyType.Id); }
            set { UpdateValue(PropertyType.Id, value); }
        }

        /// <summary>
        /// Non-nullable twin for XmlSerializer. Its getter reads Id.Value, so it works only while
        /// Id has a value.
        /// </summary>
        [XmlElement(ElementName="Id")]
        public int IdForXmlSerializer
        {
            get { return Id.Value; }
            set { Id = value; }
        }
        /// <summary>
        /// Guards the getter above. When Id is null this is false, and XmlSerializer neither reads
        /// IdForXmlSerializer nor writes an element. For example, Id = 42 gives
        /// &lt;Id&gt;42&lt;/Id&gt;, while Id = null writes nothing.
        /// </summary>
        [XmlIgnore]
        public bool IdForXmlSerializerSpecified { get { return this.Id.HasValue; } }

        /// <summary>
        /// Written as a lowercase href element in XML and as an href member in JSON.
        /// </summary>
        [XmlElement(ElementName="href")]
        public string Href
        {
            get { return GetValue<string>(PropertyType.Href); }
            set { UpdateValue(PropertyType.Href, value); }
        }

        [XmlIgnore]
        public bool HrefSpecified { get { return !string.IsNullOrEmpty(this.Href); } }

        [XmlIgnore]
        [DataMember(Name = "href", EmitDefaultValue = false)]
        public string HrefForJsonSerializer
        {
            get { return HrefSpecified ? this.Href : null; }
            set { this.Href = value; }
        }

        /// <summary>
        /// Uses the same text conversion as ContextType, parsed with
        /// ParseIntegrationString&lt;UserRoleType&gt;.
        /// </summary>
        [XmlIgnore]
        public UserRoleType? UserRole
        {
            get { return GetValue<UserRoleType?>(PropertyType.UserRole); }
            set { UpdateValue(PropertyType.UserRole, value); }
        }

        [XmlElement(ElementName = "UserRole")]
        [DataMember(Name = "UserRole", EmitDefaultValue = false)]
        public string UserRoleForSerialization
        {
            get
            {
                return UserRole.HasValue ?
                    UserRole.Value.ToIntegrationString() : null;
            }
            set
            {
                this.UserRole = string.IsNullOrEmpty(value) ? null as UserRoleType? : value.ParseIntegrationString<UserRoleType>();
            }
        }

        /// <summary>
        /// Uses the same nullable-plus-Specified scheme as Id. JSON uses this member, while XML
        /// uses PromptToChangePasswordForXmlSerializer, which is read only when a value is present;
        /// PromptToChangePasscode below works the same way.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? PromptToChangePassword
        {
            get { return GetValue<bool?>(PropertyType.PromptToChangePassword); }
            set { UpdateValue(PropertyType.PromptToChangePassword, value); }
        }

        [XmlElement(ElementName = "PromptToChangePassword")]
        public bool PromptToChangePasswordForXmlSerializer
        {
            get { return PromptToChangePassword.Value; }
            set { PromptToChangePassword = value; }
        }
        [XmlIgnore]
        public bool PromptToChangePasswordForXmlSerializerSpecified { get { return this.PromptToChangePassword.HasValue; } }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? PromptToChangePasscode
        {
            get { return GetValue<bool?>(PropertyType.PromptToChangePasscode); }
            set { UpdateValue(PropertyType.PromptToChangePasscode, value); }
        }

        [XmlElement(ElementName = "PromptToChangePasscode")]
        public bool PromptToChangePasscodeForXmlSerializer
        {
            get { return PromptToChangePasscode.Value; }
            set { PromptToChangePasscode = value; }
        }
        [XmlIgnore]
        public bool PromptToChangePasscodeForXmlSerializerSpecified { get { return this.PromptToChangePasscode.HasValue; } }

        /// <summary>
        /// Builds the reply to a sign-in from a clone with Passcode, Password and EncryptedPassword
        /// set to null. The reply therefore carries none of the secrets, while this instance keeps
        /// them. The login id, context, application fields and any reply fields already set are
        /// copied unchanged.
        /// </summary>
        public UserCredentials CreateResponseCredentials()
        {
            // Cloning comes first so that clearing the secrets below leaves the request object
            // untouched.
            var responseCrendentials = (UserCredentials)this.Clone();

            responseCrendentials.Passcode = null;
            responseCrendentials.Password = null;
            responseCrendentials.EncryptedPassword = null;

            return responseCrendentials;
        }

        
        /// <summary>
        /// Strips the secrets through the overload above and then sets the five reply fields. Each
        /// argument overwrites what the clone carried, so passing null clears that field rather
        /// than keeping the old value.
        /// </summary>
        public UserCredentials CreateResponseCredentials(int? id, string href, UserRoleType? userRole, bool? promptToChangePassword, bool? promptToChangePasscode)
        {
            var responseCrendentials = CreateResponseCredentials();

            responseCrendentials.Id = id;
            responseCrendentials.Href = href;
            responseCrendentials.UserRole = userRole;
            responseCrendentials.PromptToChangePassword = promptToChangePassword;
            responseCrendentials.PromptToChangePasscode = promptToChangePasscode;

            return responseCrendentials;
        }
        

        /// <summary>
        /// True if the base reports data or any field here holds something. Strings count only when
        /// non-empty, and nullable values count when they have a value. For example, a lone
        /// ContextType value is enough to make this true, but LoginId = "" on its own is not.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData ||
                       LoginIdSpecified ||
                       PasswordSpecified ||
                       EncryptedPasswordSpecified ||
                       PasscodeSpecified ||
                       ContextNameSpecified ||
                       ContextType.HasValue ||
                       ApplicationType.HasValue ||
                       ApplicationKeySpecified ||
                       ApplicationGuidSpecified ||
                       Id.HasValue ||
                       HrefSpecified ||
                       UserRole.HasValue ||
                       PromptToChangePassword.HasValue ||
                       PromptToChangePasscode.HasValue;
            }
        }

        /// <summary>
        /// Copies every field into a new instance. The nine constructor fields go through the full
        /// constructor, and the five reply fields go through the initializer, which runs after the
        /// constructor. Nullable enums, ints and bools are value types and are copied as they are.
        /// </summary>
        public override object Clone()
        {
            return new UserCredentials(
                    LoginId == null ? null : (string)LoginId.Clone(),
                    Password == null ? null : (string)Password.Clone(),
                    EncryptedPassword == null ? null : (string)EncryptedPassword.Clone(),
                    Passcode == null ? null : (string)Passcode.Clone(),
                    ContextName == null ? null : (string)ContextName.Clone(),
                    ContextType,
                    ApplicationType,
                    ApplicationKey,
                    ApplicationGuid)
            {
                Id = Id,
                Href = Href,
                UserRole = UserRole,
                PromptToChangePassword = PromptToChangePassword,
                PromptToChangePasscode = PromptToChangePasscode,
            };
        }

        /// <summary>
        /// Lists the fourteen keys the accessors above use, one per stored property. A property
        /// added to this class needs its key added here as well.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[]
            {
                PropertyType.LoginId,
                PropertyType.Password,
                PropertyType.EncryptedPassword,
                PropertyType.Passcode,
                PropertyType.ContextName,
                PropertyType.ContextType,
                PropertyType.ApplicationType,
                PropertyType.ApplicationKey,
                PropertyType.ApplicationGuid,
                PropertyType.PromptToChangePassword,
                PropertyType.PromptToChangePasscode,
                PropertyType.Id,
                PropertyType.Href,
                PropertyType.UserRole,
            };
        }
    }
}
