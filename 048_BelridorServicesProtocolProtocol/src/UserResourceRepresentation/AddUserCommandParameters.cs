/*
 * Holds the parameters of an add-user request: whether to send an e-mail, the user to add, the
 * links used for password reset and forgotten password, and a culture name. All five live in the
 * property store under their PropertyType keys. Each value gets a Specified flag and, where
 * needed, a wrapper, so XML and JSON both leave out anything that is null, empty or has no data.
 * HasData reports whether any of them would be written, and Clone copies each one into a new
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation
{
    [XmlType(TypeName = "AddUserCommandParameters")]
    [DataContract(Name = "Parameter")]
    public class AddUserCommandParameters : PropertyValueObjectBase
    {
        #region Constructors
        public AddUserCommandParameters()
        {
        }

        public AddUserCommandParameters(PropertyValueDictionary values)
            :
            base(values)
        {

        }

        /// <summary>
        /// Runs the dictionary constructor with a null dictionary first, then stores each argument
        /// through its setter.
        /// </summary>
        public AddUserCommandParameters(Boolean? sendEmail, UserDefinition user, string resetPasswordUrl, string forgotPasswordUrl, string cultureName)
            : this((PropertyValueDictionary)null)
        {
            SendEmail = sendEmail;
            User = user;
            ResetPasswordUrl = resetPasswordUrl;
            ForgotPasswordUrl = forgotPasswordUrl;
            CultureName = cultureName;
        }
        #endregion

        #region Public Properties
        #region Non-Serializable Properties
        /// <summary>
        /// SendEmail is serialized to JSON directly. A null value is left out, but an explicit
        /// false is written.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? SendEmail
        {
            get { return GetValue<bool?>(PropertyType.SendEmail); }
            set { UpdateValue(PropertyType.SendEmail, value); }
        }

        [XmlElement]
        public UserDefinition User
        {
            get { return GetValue<UserDefinition>(PropertyType.UserDefinition); }
            set { UpdateValue(PropertyType.UserDefinition, value); }
        }

        [XmlElement]
        public string ResetPasswordUrl
        {
            get { return GetValue<string>(PropertyType.ResetPasswordUrl); }
            set { UpdateValue(PropertyType.ResetPasswordUrl, value); }
        }

        [XmlElement]
        public string ForgotPasswordUrl
        {
            get { return GetValue<string>(PropertyType.ForgotPasswordUrl); }
            set { UpdateValue(PropertyType.ForgotPasswordUrl, value); }
        }

        [XmlElement]
        public string CultureName
        {
            get { return GetValue<string>(PropertyType.CultureName); }
            set { UpdateValue(PropertyType.CultureName, value); }
        }
        #endregion

        #region Serializable Properties
        /// <summary>
        /// This is the XML form of SendEmail as an attribute. It reads Value, so XmlSerializer only
        /// reads it when the Specified flag below is true, that is, when SendEmail is not null;
        /// reading XML always stores a non-null bool.
        /// </summary>
        [XmlAttribute(AttributeName = "SendEmail")]
        public Boolean SendEmailForXmlSerializer
        {
            get { return SendEmail.Value; }
            set { SendEmail = value; }
        }

        [XmlIgnore]
        public bool SendEmailForXmlSerializerSpecified
        {
            get { return SendEmail.HasValue; }
        }

        [XmlIgnore]
        public bool UserSpecified
        {
            // A user that holds no data is treated as absent in both XML and JSON.
            get { return User != null && User.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "User", EmitDefaultValue = false)]
        public UserDefinition UserForJsonSerializer { get { return UserSpecified ? User : null; } set { User = value; } }

        [XmlIgnore]
        public bool ResetPasswordUrlSpecified
        {
            // An empty link counts as missing, like null, so it is never written in either format.
            get { return !string.IsNullOrEmpty(ResetPasswordUrl); }
        }

        [XmlIgnore]
        [DataMember(Name = "ResetPasswordUrl", EmitDefaultValue = false)]
        public string ResetPasswordUrlForJsonSerializer { get { return ResetPasswordUrlSpecified ? ResetPasswordUrl : null; } set { ResetPasswordUrl = value; } }

        [XmlIgnore]
        public bool ForgotPasswordUrlSpecified
        {
            get { return !string.IsNullOrEmpty(ForgotPasswordUrl); }
        }

        [XmlIgnore]
        [DataMember(Name = "ForgotPasswordUrl", EmitDefaultValue = false)]
        public string ForgotPasswordUrlForJsonSerializer { get { return ForgotPasswordUrlSpecified ? ForgotPasswordUrl : null; } set { ForgotPasswordUrl = value; } }

        [XmlIgnore]
        public bool CultureNameSpecified
        {
            // CultureName follows the same empty-as-missing rule, so no culture is sent when it is
            // empty.
            get { return !string.IsNullOrEmpty(CultureName); }
        }

        [XmlIgnore]
        [DataMember(Name = "CultureName", EmitDefaultValue = false)]
        public string CultureNameForJsonSerializer { get { return CultureNameSpecified ? CultureName : null; } set { CultureName = value; } }
        #endregion
        #endregion

        #region Public Virtual Methods
        public override bool HasData
        {
            get
            {
                // SendEmail counts whenever it has a value, including false. The strings count
                // only when non-empty, and the user only when it has data.
                return base.HasData ||
                        SendEmail.HasValue ||
                        UserSpecified ||
                        ResetPasswordUrlSpecified ||
                        ForgotPasswordUrlSpecified || CultureNameSpecified;
            }
        }
        #endregion

        #region IDeepCopy
        public override Object Clone()
        {
            // The user is deep-copied. SendEmail is a nullable value and is copied as is.
            var instance = new AddUserCommandParameters(SendEmail,
                                                        User == null ? null : (UserDefinition)User.Clone(),
                                                        ResetPasswordUrl == null ? null : (String)ResetPasswordUrl.Clone(),
                                                        ForgotPasswordUrl == null ? null : (String)ForgotPasswordUrl.Clone(),
                                                        CultureName == null ? null : (String)CultureName.Clone());

            return instance;
        }
        #endregion

        #region PropertyValueObjectBase Overrrides
        /// <summary>
        /// This is the complete set of keys this type may store; it adds nothing from the base.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
				PropertyType.SendEmail,
				PropertyType.UserDefinition,
				PropertyType.ResetPasswordUrl,
				PropertyType.ForgotPasswordUrl,
				PropertyType.CultureName,
            };
        }
        #endregion
    }
}
