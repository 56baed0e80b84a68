/*
 * Carries the inputs of a forgot-password email request: user name, email address, reset and
 * forgot password URLs, culture name and application type. Each value lives in the base property
 * store under its own PropertyType key. The five strings treat null and "" alike as unset. Their
 * Specified properties let XmlSerializer skip them, and their ForJsonSerializer twins return null
 * so EmitDefaultValue = false leaves them out of JSON. ApplicationType is exposed to both
 * serializers only as text through ApplicationTypeForSerialization, which converts it with
 * ToIntegrationString and ParseApplicationIdsIntegrationString. The XML type is named
 * SendForgetPasswordEmailParameters and the JSON contract Parameter, independent of the class
 * name.
 */
using System.Collections.Generic;

using System.Xml.Serialization;

using System.Runtime.Serialization;

using Belridor.Core.Utils;

using Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.UserCredentialsResourceRepresentation
{
    
    /// <summary>
    /// Class SendForgotPasswordEmailParameters.
    /// </summary>
    [XmlType("SendForgetPasswordEmailParameters")]
    [DataContract(Name = "Parameter")]
    public class SendForgotPasswordEmailParameters : PropertyValueObjectBase
    {
        /// <summary>
        /// Initialize a new instance of SendForgotPasswordEmailParameters.
        /// </summary>
        public SendForgotPasswordEmailParameters()
        {
            
        }
        
        
        /// <summary>
        /// Initialize a new instance of SendForgotPasswordEmailParameters by using a PropertyValueDictionary instance.
        /// </summary>
        /// <param name="values">A PropertyValueDictionary instance contains the initial values.</param>
        public SendForgotPasswordEmailParameters(PropertyValueDictionary values)
			: base(values)
        {
            
        }
        
        
        
        /// <summary>
        /// Initialize a new instance of SendForgotPasswordEmailParameters with strong types.
        /// </summary>
        /// <param name="userName">User Name (a.k.a. Login Name).</param>
        /// <param name="emailAddress">Email Address.</param>
        /// <param name="resetPasswordUrl">Reset Password Url.</param>
        /// <param name="forgotPasswordUrl">Forgot Password Url.</param>
        /// <param name="cultureName">The culture name of Login Name.</param>
        /// <param name="applicationType">The enum to indicate the application type.</param>
        public SendForgotPasswordEmailParameters(string userName, string emailAddress, string resetPasswordUrl, string forgotPasswordUrl, string cultureName, Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation.ApplicationIds? applicationType)
         : this((PropertyValueDictionary)null)
        {
            
            // Every argument is routed through its property setter and UpdateValue, so the store
            // holds exactly what was passed, nulls included.
            this.UserName = userName;
            
            // The address is stored as given; nothing in this type checks its format.
            this.EmailAddress = emailAddress;
            
            // The two URL strings are stored as plain text, with no parsing or validation here.
            this.ResetPasswordUrl = resetPasswordUrl;
            
            this.ForgotPasswordUrl = forgotPasswordUrl;
            
            // The culture name is kept as a string, not converted to a culture object.
            this.CultureName = cultureName;
            
            // A null application type is stored as null, and ApplicationTypeForSerialization then
            // returns null for both outputs.
            this.ApplicationType = applicationType;
            
        }
        
        /// <summary>
        /// UserName: User Name (a.k.a. Login Name)
        /// </summary>
        [XmlElement]
        public string UserName
        {
            get
            {
                // Reads PropertyType.UserName, the same key the reset-password parameters use for
                // their user name.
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
                 // "" is treated like null, so an empty user name leaves no UserName element in
                 // the XML.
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
                // Null for an unspecified user name removes the UserName JSON member through
                // EmitDefaultValue = false.
                return UserNameSpecified ? this.UserName : null;
            }
            set
            {
                this.UserName = value;
            }
        }
        
        /// <summary>
        /// EmailAddress: Email Address
        /// </summary>
        [XmlElement]
        public string EmailAddress
        {
            get
            {
                // Stored under PropertyType.EmailAddress in the base property store.
                return GetValue<string>(PropertyType.EmailAddress);
            }
            set
            {
                UpdateValue(PropertyType.EmailAddress, value);
            }
        }
        /// <summary>
        /// Gets a value indicating whether 'EmailAddress' has concrete value.
        /// </summary>
        /// <remarks>
        /// This property is only for XmlSerializer. So the serialize action can ignore this property if not specified.
        /// </remarks>
        [XmlIgnore]
        public bool EmailAddressSpecified
        {
            get
            {
                 // For example, EmailAddress = "" yields false and the element is skipped, while
                 // any non-empty text, even whitespace, yields true.
                 return !string.IsNullOrEmpty(this.EmailAddress);
            }
        }
        
        
        /// <summary>
        /// EmailAddress: Email Address
        /// </summary>
        /// <remarks>
        /// This property is only for DataContractJsonSerializer. So the serialize action can ignore this property if not specified.
        /// </remarks>
        [XmlIgnore]
        [DataMember(Name = "EmailAddress", EmitDefaultValue = false)]
        public string EmailAddressForJsonSerializer
        {
            get
            {
                // Converting an empty address to null keeps JSON from emitting "EmailAddress": "".
                return EmailAddressSpecified ? this.EmailAddress : null;
            }
            set
            {
                this.EmailAddress = value;
            }
        }
        
        /// <summary>
        /// ResetPasswordUrl: Reset Password Url
        /// </summary>
        [XmlElement]
        public string ResetPasswordUrl
        {
            get
            {
                // Stored under PropertyType.ResetPasswordUrl.
                return GetValue<string>(PropertyType.ResetPasswordUrl);
            }
            set
            {
                UpdateValue(PropertyType.ResetPasswordUrl, value);
            }
        }
        /// <summary>
        /// Gets a value indicating whether 'ResetPasswordUrl' has concrete value.
        /// </summary>
        /// <remarks>
        /// This property is only for XmlSerializer. So the serialize action can ignore this property if not specified.
        /// </remarks>
        [XmlIgnore]
        public bool ResetPasswordUrlSpecified
        {
            get
            {
                 // An empty URL is treated as absent in the XML output.
                 return !string.IsNullOrEmpty(this.ResetPasswordUrl);
            }
        }
        
        
        /// <summary>
        /// ResetPasswordUrl: Reset Password Url
        /// </summary>
        /// <remarks>
        /// This property is only for DataContractJsonSerializer. So the serialize action can ignore this property if not specified.
        /// </remarks>
        [XmlIgnore]
        [DataMember(Name = "ResetPasswordUrl", EmitDefaultValue = false)]
        public string ResetPasswordUrlForJsonSerializer
        {
            get
            {
                // The JSON member ResetPasswordUrl appears only when the URL is non-empty.
                return ResetPasswordUrlSpecified ? this.ResetPasswordUrl : null;
            }
            set
            {
                this.ResetPasswordUrl = value;
            }
        }
        
        /// <summary>
        /// ForgotPasswordUrl: Forgot Password Url
        /// </summary>
        [XmlElement]
        public string ForgotPasswordUrl
        {
            get
            {
                // Stored under PropertyType.ForgotPasswordUrl.
                return GetValue<string>(PropertyType.ForgotPasswordUrl);
            }
            set
            {
                UpdateValue(PropertyType.ForgotPasswordUrl, value);
            }
        }
        /// <summary>
        /// Gets a value indicating whether 'ForgotPasswordUrl' has concrete value.
        /// </summary>
        /// <remarks>
        /// This property is only for XmlSerializer. So the serialize action can ignore this property if not specified.
        /// </remarks>
        [XmlIgnore]
        public bool ForgotPasswordUrlSpecified
        {
            get
            {
                 // As with the other strings, null and "" both make this false.
                 return !string.IsNullOrEmpty(this.ForgotPasswordUrl);
            }
        }
        
        
        /// <summary>
        /// ForgotPasswordUrl: Forgot Password Url
        /// </summary>
        /// <remarks>
        /// This property is only for DataContractJsonSerializer. So the serialize action can ignore this property if not specified.
        /// </remarks>
        [XmlIgnore]
        [DataMember(Name = "ForgotPasswordUrl", EmitDefaultValue = false)]
        public string ForgotPasswordUrlForJsonSerializer
        {
            get
            {
                // Null for an unspecified URL removes the ForgotPasswordUrl JSON member.
                return ForgotPasswordUrlSpecified ? this.ForgotPasswordUrl : null;
            }
            set
            {
                this.ForgotPasswordUrl = value;
            }
        }
        
        /// <summary>
        /// CultureName: The culture name of Login Name
        /// </summary>
        [XmlElement]
        public string CultureName
        {
            get
            {
                // Stored under PropertyType.CultureName as plain text.
                return GetValue<string>(PropertyType.CultureName);
            }
            set
            {
                UpdateValue(PropertyType.CultureName, value);
            }
        }
        /// <summary>
        /// Gets a value indicating whether 'CultureName' has concrete value.
        /// </summary>
        /// <remarks>
        /// This property is only for XmlSerializer. So the serialize action can ignore this property if not specified.
        /// </remarks>
        [XmlIgnore]
        public bool CultureNameSpecified
        {
            get
            {
                 // An empty culture name counts as unset, so no CultureName element is written.
                 return !string.IsNullOrEmpty(this.CultureName);
            }
        }
        
        
        /// <summary>
        /// CultureName: The culture name of Login Name
        /// </summary>
        /// <remarks>
        /// This property is only for DataContractJsonSerializer. So the serialize action can ignore this property if not specified.
        /// </remarks>
        [XmlIgnore]
        [DataMember(Name = "CultureName", EmitDefaultValue = false)]
        public string CultureNameForJsonSerializer
        {
            get
            {
                // The JSON output carries CultureName only when it is non-empty.
                return CultureNameSpecified ? this.CultureName : null;
            }
            set
            {
                this.CultureName = value;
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
                // Stored as a nullable enum under PropertyType.ApplicationType. XmlIgnore keeps
                // this typed form out of XML, so only ApplicationTypeForSerialization is
                // serialized there.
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
                // Having no value gives null, which XmlSerializer skips for a string element and
                // EmitDefaultValue = false skips in JSON. Otherwise the text comes from
                // ToIntegrationString, so both formats carry the same string.
                return (!this.ApplicationType.HasValue)? null : this.ApplicationType.Value.ToIntegrationString();
            }
            set
            {
                // Null and "" both clear the application type, so a blank incoming value never
                // reaches the parser.
                if (string.IsNullOrEmpty(value))
                {
                    this.ApplicationType = null;
                }
                else
                {
                    // Non-empty text is handed to ParseApplicationIdsIntegrationString, the
                    // reverse of the getter's ToIntegrationString.
                    this.ApplicationType = value.ParseApplicationIdsIntegrationString();   
                }
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether current instance has any value.
        /// This property is for library internal usage.
        /// </summary>
        public override bool HasData
        {
            // True when the base reports data or any of the five strings is non-empty, e.g. an
            // instance with only EmailAddress set returns true.
            get { return base.HasData || UserNameSpecified || EmailAddressSpecified || ResetPasswordUrlSpecified || ForgotPasswordUrlSpecified || CultureNameSpecified; }
        }
        
        /// <summary>
        /// Clones a exactly same instance.
        /// </summary>
        /// <returns>A cloned instance.</returns>
        public override object Clone()
        {
            // String.Clone returns the same string instance, which is immutable. The nullable
            // ApplicationType is copied by value, so the copy carries all six properties through
            // the strong-typed constructor.
            return new SendForgotPasswordEmailParameters((string)this.UserName == null ? null : (string)((string)this.UserName).Clone(), (string)this.EmailAddress == null ? null : (string)((string)this.EmailAddress).Clone(), (string)this.ResetPasswordUrl == null ? null : (string)((string)this.ResetPasswordUrl).Clone(), (string)this.ForgotPasswordUrl == null ? null : (string)((string)this.ForgotPasswordUrl).Clone(), (string)this.CultureName == null ? null : (string)((string)this.CultureName).Clone(), this.ApplicationType); 
        }
        
        /// <summary>
        /// Returns the PropertyTypes whose values are allowed to store in this instance.
        /// This method is for library internal usage.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Lists the six keys that the properties above read and write in the base property
            // store.
            return new PropertyType[] { PropertyType.UserName, PropertyType.EmailAddress, PropertyType.ResetPasswordUrl, PropertyType.ForgotPasswordUrl, PropertyType.CultureName, PropertyType.ApplicationType };
        }
    }
}
