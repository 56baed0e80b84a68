/*
 * Represents an e-mail server setting command. It combines a command type and a list of typed
 * parameters, both handled by CommandBase, with an optional SmtpSettingTestParameters value stored
 * under its own property key. Enum values are converted to and from their wire strings through the
 * ToIntegrationString and ParseIntegrationString extensions. The test parameters appear in XML and
 * JSON only when they report data, and GetAllowablePropertyTypes adds their key to whatever the
 * base allows. Clone rebuilds the command type, each parameter and the test parameters as separate
 * copies.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.EmailServerSettingResourceRepresentation
{
    using Belridor.Core.Utils;
    using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// Container for setting email server setting command. 
    /// </summary>
    [XmlType(TypeName = "EmailServerSettingCommand")]
    [DataContract(Name = "Command")]
    public class EmailServerSettingCommand : CommandBase<EmailServerSettingCommandType, EmailServerSettingCommandParameterType, EmailServerSettingCommandParameter>
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public EmailServerSettingCommand()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="values">The initial values.</param>
        public EmailServerSettingCommand(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="commandType">The type of command.</param>
        public EmailServerSettingCommand(EmailServerSettingCommandType? commandType)
            : base(commandType)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="commandType">The type of command.</param>
        /// <param name="parameters">The parameters.</param>
        public EmailServerSettingCommand(EmailServerSettingCommandType? commandType, IEnumerable<EmailServerSettingCommandParameter> parameters)
            : base(commandType, parameters)
        {
        }

        /// <summary>
        /// Optional payload kept beside the command parameters, under the key this class adds in
        /// GetAllowablePropertyTypes.
        /// </summary>
        [XmlElement]
        public SmtpSettingTestParameters SmtpSettingTestParameters
        {
            get { return GetValue<SmtpSettingTestParameters>(PropertyType.SmtpSettingTestParameters); }
            set { UpdateValue(PropertyType.SmtpSettingTestParameters, value); }
        }

        /// <summary>
        /// Gets the 'SmtpSettingTestParametersSpecified' value.
        /// </summary>
        [XmlIgnore]
        public bool SmtpSettingTestParametersSpecified
        {
            // Null and data-less values both read false, which suppresses the XML element.
            get { return SmtpSettingTestParameters != null && SmtpSettingTestParameters.HasData; }
        }

        /// <summary>
        /// JSON member named SmtpSettingTestParameters. It is null for an absent or empty value, so
        /// EmitDefaultValue = false leaves it out.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "SmtpSettingTestParameters", EmitDefaultValue = false)]
        public SmtpSettingTestParameters SmtpSettingTestParametersForJsonSerializer
        {
            get { return SmtpSettingTestParametersSpecified ? SmtpSettingTestParameters : null; }
            set { SmtpSettingTestParameters = value; }
        }

        /// <summary>
        /// Check is at least one parameter has data.
        /// </summary>
        /// <returns>A value indicating if at least one parameter has data.</returns>
        protected override bool AtLeastOneParameterHasValue()
        {
            // Any returns false on an empty list, so a command without parameters reports none.
            // SmtpSettingTestParameters plays no part in this check.
            return Parameter.Any(parameter => parameter.HasData);
        }

        /// <summary>
        /// Create a clone.
        /// </summary>
        /// <returns>A clone.</returns>
        public override object Clone()
        {
            // The copy keeps the same command type. Each parameter is then cloned and appended, so
            // changing the copy's parameters does not touch this command's list.
            EmailServerSettingCommand emailServerSettingCommand = new EmailServerSettingCommand(CommandType);

            Parameter.ForEach(emailServerSettingCommandParameter =>
            {
                emailServerSettingCommand.Parameter.Add((EmailServerSettingCommandParameter)emailServerSettingCommandParameter.Clone());
            });

            // Null stays null; otherwise the test parameters are copied through their own Clone.
            emailServerSettingCommand.SmtpSettingTestParameters = SmtpSettingTestParameters != null ? (SmtpSettingTestParameters)SmtpSettingTestParameters.Clone() : null;

            return emailServerSettingCommand;
        }

        /// <summary>
        /// Converts the given CommandType enum value to a string.
        /// </summary>
        /// <param name="commandType">A command type enum value</param>
        /// <returns>The string representation of the given command enum value</returns>
        protected override string CommandTypeToIntegrationString(EmailServerSettingCommandType commandType)
        {
            // Delegates to the enum extension; ParseCommandTypeIntegrationstring uses the matching
            // ParseIntegrationString for the reverse direction.
            return commandType.ToIntegrationString();
        }

        /// <summary>
        /// Gets a parameter of this container with the given parameterType.
        /// </summary>
        /// <param name="parameterType">The parameter type.</param>
        /// <returns>The parameter.</returns>
        public override EmailServerSettingCommandParameter GetParameter(EmailServerSettingCommandParameterType parameterType)
        {
            // Returns the first parameter whose type matches, so with duplicates the earliest one
            // wins. When none matches, FirstOrDefault yields null.
            return this.Parameter.Where(parameter => parameter.ParameterType == parameterType).FirstOrDefault();
        }

        /// <summary>
        /// Parses the given command string into a CommandType enum value. See notes in the CommandType enum.
        /// </summary>
        /// <param name="integrationString">The command string</param>
        /// <returns>The EmailServerSettingCommand enum value.</returns>
        protected override EmailServerSettingCommandType ParseCommandTypeIntegrationstring(string integrationString)
        {
            // Turns a wire string back into the enum through the generic extension, the inverse of
            // CommandTypeToIntegrationString.
            return integrationString.ParseIntegrationString<EmailServerSettingCommandType>();
        }

        /// <summary>
        /// Gets a list of allowable PropertyTypes for data within this object.
        /// </summary>
        /// <returns>Enumerable of PropertyType</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Appends the SmtpSettingTestParameters key to the base list rather than replacing it,
            // so every key the base allows stays allowed.
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[] { PropertyType.SmtpSettingTestParameters });
        }
    }
}
