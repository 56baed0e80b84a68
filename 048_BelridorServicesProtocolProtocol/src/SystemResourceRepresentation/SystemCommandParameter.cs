/*
 * Models one typed parameter of a system command: a SystemCommandParameterType paired with a
 * string value. Storage and serialization come from CommandParameterBase. This class only supplies
 * the two conversions between its enum and integration strings, which the base uses when writing
 * and reading the type, and a Clone that rebuilds the parameter from its type and value.
 */
using System.Runtime.Serialization;
using Belridor.Core.Utils;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
    [XmlType(TypeName = "SystemCommandParameter")]
    [DataContract(Name = "Parameter")]
    public class SystemCommandParameter : CommandParameterBase<SystemCommandParameterType>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SystemCommandParameter"/> class.
        /// </summary>
        public SystemCommandParameter() : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemCommandParameter"/> class.
        /// </summary>
        /// <param name="values">The values.</param>
        public SystemCommandParameter(PropertyValueDictionary values) : base(values) { }

        /// <summary>
        /// Initializes the <see cref="SystemCommandParameter"/> class.
        /// </summary>
        /// <param name="parameterType">Type of the parameter.</param>
        /// <param name="parameterValue">The parameter value.</param>
        public SystemCommandParameter(SystemCommandParameterType? parameterType, string parameterValue)
            : base(parameterType, parameterValue)
        { }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            // String.Clone returns the same string instance, which is harmless because strings are
            // immutable; a null value stays null in the copy.
            return new SystemCommandParameter(ParameterType, this.ParameterValue == null ? null : (string)this.ParameterValue.Clone());
        }

        protected override string ParameterTypeToIntegrationString(SystemCommandParameterType parameterType)
        {
            // Used for the written form of the parameter type; ParseParameterTypeIntegrationstring
            // below is the matching read path.
            return parameterType.ToIntegrationString();
        }

        protected override SystemCommandParameterType ParseParameterTypeIntegrationstring(string integrationString)
        {
            // Turns the text form back into a SystemCommandParameterType through the shared
            // ParseIntegrationString extension.
            return integrationString.ParseIntegrationString<SystemCommandParameterType>();
        }
    }
}
