/*
 * Holds the request for sending a test e-mail: the SMTP server settings, the recipient address, a
 * culture name and an optional application identifier, all kept in the base class's keyed value
 * store through GetValue and UpdateValue. Each value has a Specified flag that XmlSerializer
 * consults and a JSON surrogate that returns null when the flag is false, so empty values are left
 * out of both formats. The application enum travels as a text code through a string surrogate, and
 * HasData and Clone combine the same properties.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation;

using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.EmailServerSettingResourceRepresentation
{
    [XmlType(TypeName = "SmtpSettingTestParameters")]
    [DataContract(Name = "Parameter")]
    public class SmtpSettingTestParameters : PropertyValueObjectBase
    {     

        #region Constructors

        public SmtpSettingTestParameters()
            : base()
        {
        }

        public SmtpSettingTestParameters(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Chains through the dictionary constructor with a null dictionary, then stores each
        /// argument through the property setters, so the values land in the same keyed store the
        /// getters read.
        /// </summary>
        public SmtpSettingTestParameters(SMTPServerSettingDefinition smtpServerSettingDefinition, string recipientEmail, string cultureName, ApplicationIds? applicationType)
            : this(null)
        {
            SMTPServerSetting = smtpServerSettingDefinition;

            RecipientEmail = recipientEmail;

            CultureName = cultureName;

            ApplicationType = applicationType;
        }

        #endregion

        #region Public Properties

        [XmlElement]
        public SMTPServerSettingDefinition SMTPServerSetting
        {
            get { return GetValue<SMTPServerSettingDefinition>(PropertyType.SMTPServerSettingDefinition); }
            set { UpdateValue(PropertyType.SMTPServerSettingDefinition, value); }
        }

        [XmlIgnore]
        public bool SMTPServerSettingSpecified
        {
            // XmlSerializer reads a bool named after an element plus Specified to decide whether
            // to write that element; a settings object that exists but reports no data is left out
            // as well.
            get { return (SMTPServerSetting != null && SMTPServerSetting.HasData); }
        }

        [XmlIgnore]
        [DataMember(Name = "SMTPServerSetting", EmitDefaultValue = false)]
        public SMTPServerSettingDefinition SMTPServerSettingForJsonSerializer
        {
            // DataMember with EmitDefaultValue false skips null, so returning null when nothing is
            // specified drops the member from JSON; the setter writes straight through, so reading
            // JSON fills the same stored value.
            get { return SMTPServerSettingSpecified ? SMTPServerSetting : null; }
            set { SMTPServerSetting = value; }
        }

        [XmlElement]
        public string RecipientEmail
        {
            get { return GetValue<string>(PropertyType.RecipientEmail); }
            set { UpdateValue(PropertyType.RecipientEmail, value); }
        }

        [XmlIgnore]
        public bool RecipientEmailSpecified
        {
            // Null and empty string both count as absent, so an empty recipient is omitted from
            // XML and, through the surrogate below, from JSON.
            get { return (string.IsNullOrEmpty(RecipientEmail) == false); }
        }

        [XmlIgnore]
        [DataMember(Name = "RecipientEmail", EmitDefaultValue = false)]
        public string RecipientEmailForJsonSerializer
        {
            get { return RecipientEmailSpecified ? RecipientEmail : null; }
            set { RecipientEmail = value; }
        }

        [XmlElement]
        public string CultureName
        {
            get { return GetValue<string>(PropertyType.CultureName); }
            set { UpdateValue(PropertyType.CultureName, value); }
        }

        [XmlIgnore]
        public bool CultureNameSpecified
        {
            get { return (string.IsNullOrEmpty(CultureName) == false); }
        }

        [XmlIgnore]
        [DataMember(Name = "CultureName", EmitDefaultValue = false)]
        public string CultureNameForJsonSerializer
        {
            get { return CultureNameSpecified ? CultureName : null; }
            set { CultureName = value; }
        }

        /// <summary>
        /// Kept out of XML directly because the wire form is a text code;
        /// ApplicationTypeForSerialization carries it in both formats under the name
        /// ApplicationType.
        /// </summary>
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
            // No value gives null, which EmitDefaultValue false leaves out of JSON; otherwise the
            // enum is written as its integration string.
            get { return ApplicationType == null ? null : ApplicationType.Value.ToIntegrationString(); }
            set
            {
                // Null or empty text clears the value instead of being parsed, so a blank element
                // reads back as no application type.
                if (string.IsNullOrEmpty(value))
                {
                    ApplicationType = null;
                }
                else
                {
                    ApplicationType = Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation.ApplicationIdsExtensions.ParseApplicationIdsIntegrationString(value);
                }
            }
        }

        #endregion

        #region Public Methods

        public override bool HasData
        {
            get
            {
                return
                    base.HasData ||
                    SMTPServerSettingSpecified ||
                    RecipientEmailSpecified ||
                    CultureNameSpecified ||
                    ApplicationType.HasValue;
            }
        }

        public override object Clone()
        {
            // Rebuilds through the four-argument constructor; the server setting is copied through
            // its own Clone, null inputs stay null, and the nullable enum is copied by value.
            return new SmtpSettingTestParameters(SMTPServerSetting == null ? null : (SMTPServerSettingDefinition)SMTPServerSetting.Clone(),
                                                ((RecipientEmail == null) ? null : (string)RecipientEmail.Clone()),
                                                ((CultureName == null) ? null : (string)CultureName.Clone()),             
                                                ApplicationType);                                               
        }

        #endregion

        #region Private Methods

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Lists the keys the property accessors above use; a new stored property needs its key
            // added here too.
            return new[]{PropertyType.SMTPServerSettingDefinition,
                         PropertyType.RecipientEmail,
                         PropertyType.CultureName,    
                         PropertyType.ApplicationType                               };
        }

        #endregion
    }
}
