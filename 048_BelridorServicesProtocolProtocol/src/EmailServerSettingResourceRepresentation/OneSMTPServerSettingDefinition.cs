/*
 * Wraps a single SMTPServerSettingDefinition as a message body, stored under
 * PropertyType.SMTPServerSettingDefinition. The setting counts as present only when it is non-null
 * and reports HasData. That test decides the XML element, the JSON member and this wrapper's
 * HasData. Clone builds a new wrapper around a copy of the setting.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.EmailServerSettingResourceRepresentation
{
    using Belridor.Services.Protocol.ProtocolDataContract;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;

    /// <summary>
    /// This is the type of 'SMTPServerSetting' that binder is waiting to get.
    /// </summary>
    [XmlType(TypeName = "OneSMTPServerSetting")]
    [DataContract(Name = "OneSMTPServerSetting")]
    public class OneSMTPServerSettingDefinition : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public OneSMTPServerSettingDefinition()
            : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="values">The initial values.</param>
        public OneSMTPServerSettingDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="sMTPServerSettingDefinition">The SMTP server setting defintiion</param>
        public OneSMTPServerSettingDefinition(SMTPServerSettingDefinition sMTPServerSettingDefinition)
            : base()
        {
            // Assigned through the setter, so the setting is held under the
            // SMTPServerSettingDefinition key.
            SMTPServerSetting = sMTPServerSettingDefinition;
        }

        /// <summary>
        /// Gets or sets the 'SMTPServerSettingDefinition' value.
        /// </summary>
        [XmlElement]
        public SMTPServerSettingDefinition SMTPServerSetting
        {
            // The store key is SMTPServerSettingDefinition, while both the XML element and the
            // JSON member are named SMTPServerSetting.
            get { return GetValue<SMTPServerSettingDefinition>(PropertyType.SMTPServerSettingDefinition); }
            set { UpdateValue(PropertyType.SMTPServerSettingDefinition, value); }
        }

        /// <summary>
        /// Gets or sets the 'SMTPServerSettingDefinitionSpecified' value.
        /// </summary>
        [XmlIgnore]
        public bool SMTPServerSettingSpecified
        {
            // An empty setting counts as absent, so no XML element is written for it.
            get { return SMTPServerSetting != null && SMTPServerSetting.HasData; }
        }

        /// <summary>
        /// JSON member named SMTPServerSetting. Null for a missing or data-less setting lets
        /// EmitDefaultValue = false drop it.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "SMTPServerSetting", EmitDefaultValue = false)]
        public SMTPServerSettingDefinition SMTPServerSettingForJsonSerializer
        {
            get { return SMTPServerSettingSpecified ? SMTPServerSetting : null; }
            set { SMTPServerSetting = value; }
        }
        /// <summary>
        /// Checks if the object has some specific data; other than base object property values.
        /// </summary>
        public override bool HasData
        {
            get { return base.HasData || SMTPServerSettingSpecified; }
        }

        /// <summary>
        /// Create a clone instance.
        /// </summary>
        /// <returns>A clone.</returns>
        public override object Clone()
        {
            // The SMTPServerSettingDefinition-typed conditional keeps the call bound to the
            // setting constructor even when the value is null.
            return new OneSMTPServerSettingDefinition(this.SMTPServerSetting == null ? null : (SMTPServerSettingDefinition)this.SMTPServerSetting.Clone());
        }

        /// <summary>
        /// Gets a list of allowable PropertyTypes for data within this object.
        /// </summary>
        /// <returns>Enumerable of PropertyType</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.SMTPServerSettingDefinition };
        }
    }

}
