/*
 * Represents one device command parameter: a parameter type paired with a text value, with storage
 * and serialization in the generic parameter base and the device-specific type conversions and
 * copying supplied here.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.DeviceResourceRepresentation
{
    /// <summary>
    /// Used to support the typical needs of command parameters.
    /// </summary>
    [XmlType(TypeName = "DeviceCommandParameter")]
    [DataContract(Name = "Parameter")]
    public class DeviceCommandParameter : CommandParameterBase<DeviceCommandParameterType>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceCommandParameter"/> class.
        /// </summary>
        public DeviceCommandParameter()
            : base()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceCommandParameter"/> class.
        /// </summary>
        /// <param name="values">The values.</param>
        public DeviceCommandParameter(PropertyValueDictionary values)
            : base(values)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceCommandParameter"/> class.
        /// </summary>
        /// <param name="parameterType">Type of the parameter.</param>
        /// <param name="parameterValue">The parameter value.</param>
        public DeviceCommandParameter(DeviceCommandParameterType? parameterType,
                                             string parameterValue)
            : base(parameterType, parameterValue)
        {

        }      

        #region Public Methods

        public override object Clone()
        {
            // Produces a separate parameter with the same type and value through the two-argument
            // constructor; a null value stays null.
            return new DeviceCommandParameter(ParameterType, ParameterValue == null ? null : (string)ParameterValue.Clone());
        }

        protected override string ParameterTypeToIntegrationString(DeviceCommandParameterType parameterType)
        {
            // Parameter types travel as text codes; this and the parse hook below must use
            // matching mappings so a written parameter type reads back unchanged.
            return parameterType.ToIntegrationString();
        }

        protected override DeviceCommandParameterType ParseParameterTypeIntegrationstring(string integrationString)
        {
            // Turns a text code back into a DeviceCommandParameterType through the shared
            // integration-string extension.
            return integrationString.ParseIntegrationString<DeviceCommandParameterType>();
        }

        #endregion
    }
}
