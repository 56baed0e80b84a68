/*
 * Carries the inputs of a password reset: user name, new password, verification code, application
 * type and a verification-required flag, each held in the base property store under its own
 * PropertyType key. For the three strings, empty counts as unset: their Specified properties guide
 * XmlSerializer, and the ForJsonSerializer twins return null so DataContract serialization omits
 * them. ApplicationType is exposed to both serializers as a string through
 * ApplicationTypeForSerialization, converted with ToIntegrationString and
 * ParseApplicationIdsIntegrationString. IsVerificationRequired is a nullable JSON member but an
 * XML attribute reached through a plain bool wrapper, gated by its own Specified property. Clone
 * rebuilds the object through the five-argument constructor.
 */
using System.Collections.Generic;

using System.Xml.Serialization;

using System.Runtime.Serialization;

using Belridor.Core.Utils;

using Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.UserCredentialsResourceRepresentation
{
    
    /// <summary>
    /// Class ResetPasswordParameters.
    /// </summary>
    [XmlType("ResetPasswordParameters")]
    [DataContract(Name = "Parameter")]
    public class ResetPasswordParameters : PropertyValueObjectBase
    {
        /// <summary>
        /// Initialize a new instance of ResetPasswordParameters.
        /// </summary>
        public ResetPasswordParameters()
        {
            
        }
        
        
        /// <summary>
        /// Initialize a new instance of ResetPasswordParameters by using a PropertyValueDictionary instance.
        /// </summary>
        /// <param name="values">A PropertyValueDictionary instance contains the initial values.</param>
        public ResetPasswordParameters(PropertyValueDictionary values)
			: base(values)
        {
            
        }
        
        
        
        /// <summary>
        /// Initialize a new instance of ResetPasswordParameters with strong types.
        /// </summary>
        /// <param name="userName">User Name (a.k.a. Login Name).</param>
        /// <param name="password">Password.</param>
        /// <param name="verificationCode">Verification Code.</param>
        /// <param name="applicationType">The enum to indicate the application type.</param>
        /// <param name="isVerificationRequired">Specifies if verification is required.</param>
        public ResetPasswordParameters(string userName, string password, string verificationCode, Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation.ApplicationIds? applicationType, bool? isVerificationRequired)
         : this((PropertyValueDictionary)null)
        {
            
            // Each assignment goes through its property setter and UpdateValue, so null arguments
            // reach the store the same way a later set would; the order of these assignments has
            // no effect on one another.
            this.UserName = userName;
            
            this.Password = password;
            
            this.VerificationCode = verificationCode;
            
            this.ApplicationType = applicationType;
            
            this.IsVerificationRequired = isVerificationRequired;
            
        }
        
        /// <summary>
        /// UserName: User Name (a.k.a. Login Name)
        /// </summary>
        [XmlElement]
        public string UserName
        {
            get
            {
                // Stored under PropertyType.UserName; the same key is used by the forgot-password
                // parameters type.
                return GetValue<string>(PropertyType.UserName);
            }
            set
            {
                UpdateValue(PropertyType.UserName, value);
            }
        }
        /// <summary>
        /// Gets a value indicating whether 'UserName' has concrete value.
        /// </summary>
        /// <remarks>
        /// This property is only for XmlSerializer. So the serialize action can ignore this property if not specified.
        /// </remarks>
        [XmlIgnore]
        public bool UserNameSpecified
        {
            get
            {
                 // An empty string counts as unset, so UserName = "" writes no element, while a
                 // value of a single space does count as specified.
                 return !string.IsNullOrEmpty(this.UserName);
            }
        }
        
        
        /// <summary>
        /// UserName: User Name (a.k.a. Login Name)
        /// </summary>
        /// <remarks>
        /// This property is only for DataContractJsonSerializer. So the serialize action can ignore this property if not specified.
        /// </remarks>
        [XmlIgnore]
        [DataMember(Name = "UserName", EmitDefaultValue = false)]
        public string UserNameForJsonSerializer
        {
            get
            {
                // Returning null for an empty or missing user name lets EmitDefaultValue = false
                // drop the UserName JSON member.
                return UserNameSpecified ? this.UserName : null;
            }
            set
            {
                this.UserName = value;
            }
        }
        
        /// <summary>
        /// Password: Password
        /// </summary>
        [XmlElement]
        public string Password
        {
            get
            {
                return GetValue<string>(PropertyType.Password);
            }
            set
            {
                UpdateValue(PropertyType.Password, value);
            }
        }
        /// <summary>
        /// Gets a value indicating whether 'Password' has concrete value.
        /// </summary>
        /// <remarks>
        /// This property is only for XmlSerializer. So the serialize action can ignore this property if not specified.
        /// </remarks>
        [XmlIgnore]
        public bool PasswordSpecified
        {
            get
            {
                 // As with UserName, "" is treated the same as null, so an empty password is
                 // omitted from the XML.
                 return !string.IsNullOrEmpty(this.Password);
            }
        }
        
        
        /// <summary>
        /// Password: Password
        /// </summary>
        /// <remarks>
        /// This property is only for DataContractJsonSerializer. So the serialize action can ignore this property if not specified.
        /// </remarks>
        [XmlIgnore]
        [DataMember(Name = "Password", EmitDefaultValue = false)]
        public string PasswordForJsonSerializer
        {
            get
            {
                // An empty password becomes null here, so JSON never carries a Password member
                // with an empty string.
                return PasswordSpecified ? this.Password : null;
            }
            set
            {
                this.Password = value;
            }
        }
        
        /// <summary>
        /// VerificationCode: Verification Code
        /// </summary>
        [XmlElement]
        public string VerificationCode
        {
            get
            {
                return GetValue<string>(PropertyType.VerificationCode);
            }
            set
            {
                UpdateValue(PropertyType.VerificationCode, value);
            }
        }
        /// <summary>
        /// Gets a value indicating whether 'VerificationCode' has concrete value.
        /// </summary>
        /// <remarks>
        /// This property is only for XmlSerializer. So the serialize action can ignore this property if not specified.
        /// </remarks>
        [XmlIgnore]
        public bool VerificationCodeSpecified
        {
            get
            {
                 // Empty verification codes are treated as missing in the XML output.
                 return !string.IsNullOrEmpty(this.VerificationCode);
            }
        }
        
        
        /// <summary>
        /// VerificationCode: Verification Code
        /// </summary>
        /// <remarks>
        /// This property is only for DataContractJsonSerializer. So the serialize action can ignore this property if not specified.
        /// </remarks>
        [XmlIgnore]
        [DataMember(Name = "VerificationCode", EmitDefaultValue = false)]
        public string VerificationCodeForJsonSerializer
        {
            get
            {
                // Null for an unspecified code removes the VerificationCode member from JSON.
                return VerificationCodeSpecified ? this.VerificationCode : null;
            }
            set
            {
                this.VerificationCode = value;
            }
        }
        
        /// <summary>
        /// ApplicationType: The enum to indicate the application type
        /// </summary>
        [XmlIgnore]
        public Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation.ApplicationIds? ApplicationType
        {
            get
            {
                return GetValue<Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation.ApplicationIds?>(PropertyType.ApplicationType);
            }
            set
            {
                UpdateValue(PropertyType.ApplicationType, value);
            }
        }
        /// <summary>
        /// ApplicationType: The enum to indicate the application type
        /// </summary>
        /// <remarks>
        /// This property is only for XmlSerializer. So the serialize action can ignore this property if not specified.
        /// </remarks>
        [XmlElement(ElementName = "ApplicationType")]
        [DataMember(Name = "ApplicationType", EmitDefaultValue = false)]
        public string ApplicationTypeForSerialization
        {
            get
            {
                // A missing value gives null, which XmlSerializer skips for a reference-typed
                // element and which EmitDefaultValue = false skips in JSON. A set value is written
                // as its ToIntegrationString text rather than the enum name the serializers would
                // produce on their own.
                return (!this.ApplicationType.HasValue)? null : this.ApplicationType.Value.ToIntegrationString();
            }
            set
            {
                // Both null and "" clear ApplicationType, so an empty element or member on input
                // reads back as no application type.
                if (string.IsNullOrEmpty(value))
                {
                    this.ApplicationType = null;
                }
                else
                {
                    // Any other text is converted by ParseApplicationIdsIntegrationString, the
                    // counterpart of ToIntegrationString used by the getter.
                    this.ApplicationType = value.ParseApplicationIdsIntegrationString();   
                }
            }
        }
        
        /// <summary>
        /// IsVerificationRequired: Specifies if verification is required
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? IsVerificationRequired
        {
            get
            {
                // Nullable so that "not sent" can be told apart from false. This nullable property
                // is the JSON member; XML goes through IsVerificationRequiredForXmlSerializer
                // instead.
                return GetValue<bool?>(PropertyType.IsVerificationRequired);
            }
            set
            {
                UpdateValue(PropertyType.IsVerificationRequired, value);
            }
        }
        /// <summary>
        /// IsVerificationRequired: Specifies if verification is required
        /// </summary>
        [XmlAttribute(AttributeName = "IsVerificationRequired")]
        public bool IsVerificationRequiredForXmlSerializer
        {
            get
            {
                // XmlSerializer reads this only after
                // IsVerificationRequiredForXmlSerializerSpecified returns true, the name pairing
                // that serializer looks for. That pairing is what keeps .Value from being read on
                // a null flag during XML output.
                return IsVerificationRequired.Value;
            }
            set
            {
                // The bool is lifted to bool?, so deserializing the attribute always leaves a
                // concrete true or false.
                IsVerificationRequired = value;
            }
        }
        /// <summary>
        /// Gets a value indicating whether 'IsVerificationRequired' has concrete value.
        /// </summary>
        /// <remarks>
        /// This property is only for XmlSerializer. So the serialize action can ignore this property if not specified.
        /// </remarks>
        [XmlIgnore]
        public bool IsVerificationRequiredForXmlSerializerSpecified
        {
            get
            {
                 // Null means the attribute is left out. A stored false is still specified, so it
                 // is written as IsVerificationRequired="false".
                 return this.IsVerificationRequired != null;
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether current instance has any value.
        /// This property is for library internal usage.
        /// </summary>
        public override bool HasData
        {
            // The flag contributes whenever it is non-null, including false. The strings count
            // only when non-empty.
            get { return base.HasData || UserNameSpecified || PasswordSpecified || VerificationCodeSpecified || ApplicationType.HasValue || IsVerificationRequired != null; }
        }
        
        /// <summary>
        /// Clones a exactly same instance.
        /// </summary>
        /// <returns>A cloned instance.</returns>
        public override object Clone()
        {
            // The strings are passed through String.Clone, which returns the same immutable
            // string. ApplicationType and IsVerificationRequired are nullable values and are
            // copied directly, so all five properties carry over into the new instance.
            return new ResetPasswordParameters((string)this.UserName == null ? null : (string)((string)this.UserName).Clone(), (string)this.Password == null ? null : (string)((string)this.Password).Clone(), (string)this.VerificationCode == null ? null : (string)((string)this.VerificationCode).Clone(), this.ApplicationType, this.IsVerificationRequired); 
        }
        
        /// <summary>
        /// Returns the PropertyTypes whose values are allowed to store in this instance.
        /// This method is for library internal usage.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Lists the five keys the properties above read and write; ApplicationType and
            // IsVerificationRequired are stored as their nullable forms under their own keys.
            return new PropertyType[] { PropertyType.UserName, PropertyType.Password, PropertyType.VerificationCode, PropertyType.ApplicationType, PropertyType.IsVerificationRequired };
        }
    }
}
