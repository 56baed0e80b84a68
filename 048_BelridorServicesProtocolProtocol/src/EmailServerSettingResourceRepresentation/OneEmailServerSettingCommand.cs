/*
 * Wraps a single EmailServerSettingCommand as a message body, stored under the generic
 * PropertyType.Command key. The command counts as present only when it is non-null and reports
 * HasData. The XML Specified flag, the JSON member and this wrapper's HasData all follow that
 * rule. Clone rebuilds the wrapper around a copy of the command.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.EmailServerSettingResourceRepresentation
{
    using Belridor.Services.Protocol.ProtocolDataContract;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using System.Runtime.Serialization;

    /// <summary>
    /// This is the type of EmailServerSettingCommand that binder is waiting to get.
    /// </summary>
    [XmlType]
    [DataContract]
    public class OneEmailServerSettingCommand : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public OneEmailServerSettingCommand()
            : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="values">The initial values.</param>
        public OneEmailServerSettingCommand(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="command">The email server setting command</param>
        public OneEmailServerSettingCommand(EmailServerSettingCommand command)
            : base()
        {
            // Goes through the setter, so the command is stored under the Command key.
            EmailServerSettingCommand = command;
        }

        /// <summary>
        /// Gets or sets the 'EmailServerSettingCommand' value.
        /// </summary>
        [XmlElement]
        public EmailServerSettingCommand EmailServerSettingCommand
        {
            // Stored under the generic Command key. The JSON member is also named Command, while
            // the XML element takes the property name EmailServerSettingCommand.
            get { return GetValue<EmailServerSettingCommand>(PropertyType.Command); }
            set { UpdateValue(PropertyType.Command, value); }
        }

        /// <summary>
        /// Gets or sets the 'EmailServerSettingCommandSpecified' value.
        /// </summary>
        [XmlIgnore]
        public bool EmailServerSettingCommandSpecified
        {
            // A command that carries no data is treated as missing and is not written to XML.
            get { return EmailServerSettingCommand != null && EmailServerSettingCommand.HasData; }
        }

        /// <summary>
        /// JSON member named Command. It returns null for a missing or empty command, so
        /// EmitDefaultValue = false omits it, and the setter stores straight into
        /// EmailServerSettingCommand.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Command", EmitDefaultValue = false)]
        public EmailServerSettingCommand EmailServerSettingCommandForJsonSerializer
        {
            get { return EmailServerSettingCommandSpecified ? EmailServerSettingCommand : null; }
            set { EmailServerSettingCommand = value; }
        }

        /// <summary>
        /// Checks if the object has some specific data; other than base object property values.
        /// </summary>
        public override bool HasData
        {
            get { return base.HasData || EmailServerSettingCommandSpecified; }
        }

        /// <summary>
        /// Create a clone instance.
        /// </summary>
        /// <returns>A clone.</returns>
        public override object Clone()
        {
            // The EmailServerSettingCommand-typed conditional selects the command constructor even
            // when it yields null, so a null command stays null in the copy.
            return new OneEmailServerSettingCommand(EmailServerSettingCommand == null ? null : (EmailServerSettingCommand)this.EmailServerSettingCommand.Clone());
        }

        /// <summary>
        /// Gets a list of allowable PropertyTypes for data within this object.
        /// </summary>
        /// <returns>Enumerable of PropertyType</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.Command };
        }
    }
}
