/*
 * Defines one parameter of an e-mail server setting command as a typed parameter plus a string
 * value. Storage and serialization are left to CommandParameterBase. This class supplies the
 * enum-to-string conversion in both directions through the integration-string extensions, and a
 * Clone that rebuilds the parameter from its type and value.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.EmailServerSettingResourceRepresentation
{
    using Belridor.Core.Utils;
    using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// Parameter associated with Email Server Setting command.
    /// </summary>
    [XmlType(TypeName = "EmailServerSettingCommandParameter")]
    [DataContract(Name = "Parameter")]
    public class EmailServerSettingCommandParameter : CommandParameterBase<EmailServerSettingCommandParameterType>
    {
        /// <summary>
        /// Default constructor.
        /// </summary>
        public EmailServerSettingCommandParameter()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="values">The initial values.</param>
        public EmailServerSettingCommandParameter(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parameterType">The type of parameter.</param>
        /// <param name="parameterValue">The parameter value.</param>
        public EmailServerSettingCommandParameter(EmailServerSettingCommandParameterType? parameterType, string parameterValue)
            : base(parameterType, parameterValue)
        {
        }

        /// <summary>
        /// Create a clone.
        /// </summary>
        /// <returns>A clone.</returns>
        public override object Clone()
        {
            // A null value is passed on as null because calling Clone on a null string would
            // throw; otherwise the string's Clone supplies the value. Only the type and the value
            // reach the new parameter.
            return new EmailServerSettingCommandParameter(ParameterType, ParameterValue == null ? null : (string)ParameterValue.Clone());
        }

        /// <summary>
        /// Converts the given ParameterType to a string.
        /// </summary>
        /// <param name="parameterType">A parameter type enum value</param>
        /// <returns>The string representation of the parameter type value</returns>
        protected override string ParameterTypeToIntegrationString(EmailServerSettingCommandParameterType parameterType)
        {
            // Must stay the inverse of ParseParameterTypeIntegrationstring, or a parameter type
            // written out would not read back as the same enum value.
            return parameterType.ToIntegrationString();
        }

        /// <summary>
        /// Parses a string representation of a ParameterType into the enum value.
        /// </summary>
        /// <param name="integrationString">The command parameter string</param>
        /// <returns>The EmailServerSetting Command Parameter enum value</returns>
        protected override EmailServerSettingCommandParameterType ParseParameterTypeIntegrationstring(string integrationString)
        {
            // Parses the wire string back into EmailServerSettingCommandParameterType through the
            // generic extension.
            return integrationString.ParseIntegrationString<EmailServerSettingCommandParameterType>();
        }
    }
}
