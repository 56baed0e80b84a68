/*
 * Fits the generic command and command-parameter bases to device groups. A DeviceGroupCommand
 * carries a command type and a list of DeviceGroupCommandParameter entries, and each parameter
 * carries a type and a string value. The base classes call the hooks overridden here to turn the
 * enum types into integration strings and back. These types supply only those conversions, the
 * parameter lookup, the has-value test and deep cloning, and cloning a command clones each of its
 * parameters in turn.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DeviceGroupResourceRepresentation
{
    using System.Collections.Generic;
    using System.Linq;
    using Belridor.Core.Utils;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// DeviceGroupCommand type
    /// </summary>
    [XmlType("DeviceGroupCommand")]
    [DataContract(Name = "Command")]
    public class DeviceGroupCommand : CommandBase<DeviceGroupCommandType, DeviceGroupCommandParameterType, DeviceGroupCommandParameter>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceGroupCommand"/> class.
        /// </summary>
        public DeviceGroupCommand()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceGroupCommand"/> class.
        /// </summary>
        /// <param name="values">A dictionary of all the values in this object.</param>
        public DeviceGroupCommand(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceGroupCommand"/> class.
        /// </summary>
        /// <param name="commandType">The command type.</param>
        public DeviceGroupCommand(DeviceGroupCommandType? commandType)
            : base(commandType)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceGroupCommand"/> class.
        /// </summary>
        /// <param name="commandType">The command type.</param>
        /// <param name="parameters">The parameters.</param>
        public DeviceGroupCommand(DeviceGroupCommandType? commandType, IEnumerable<DeviceGroupCommandParameter> parameters)
            : base(commandType, parameters)
        {
        }

        /// <summary>
        /// Gets a value indicating whether any parameter has a value.
        /// </summary>
        /// <returns>True if any of the parameters has a value. False otherwise.</returns>
        protected override bool AtLeastOneParameterHasValue()
        {
            // Returns true as soon as one parameter reports HasData. An empty list, or one where
            // no parameter has data, gives false.
            return this.Parameter.Any(parameter => parameter.HasData);
        }

        /// <summary>
        /// This function will return a copy of the object that owns this function
        /// </summary>
        /// <returns>Copy of the current object</returns>
        public override object Clone()
        {
            // Starts the copy from the command type alone, so its Parameter list is filled below
            // rather than shared with this command. The constructor must leave Parameter as a list
            // that accepts Add.
            var deviceGroupCommand = new DeviceGroupCommand(this.CommandType);

            // Each parameter is cloned and appended in order, so GetParameter on the copy finds
            // the same entries in the same order.
            this.Parameter.ForEach(deviceGroupCommandParameter => deviceGroupCommand.Parameter.Add((DeviceGroupCommandParameter)deviceGroupCommandParameter.Clone()));

            return deviceGroupCommand;
        }

        /// <summary>
        /// This function will convert a command type to a server-type string
        /// </summary>
        /// <param name="commandType">Command type to be converted</param>
        /// <returns>Server-type specific command</returns>
        protected override string CommandTypeToIntegrationString(DeviceGroupCommandType commandType)
        {
            // Hook the base class uses to write the command type as text. The extension method
            // decides the exact string.
            return commandType.ToIntegrationString();
        }

        /// <summary>
        /// This function will grab a parameter based on the type passed
        /// </summary>
        /// <param name="parameterType">The type of parameter as defined in the DeviceGroupCommandParamType</param>
        /// <returns>The parameter value requested</returns>
        public override DeviceGroupCommandParameter GetParameter(DeviceGroupCommandParameterType parameterType)
        {
            // Returns the first parameter in list order whose type matches, or null when none
            // does. When two parameters share a type, only the earlier one is ever returned here.
            return this.Parameter.Where(parameter => parameter.ParameterType == parameterType).FirstOrDefault();
        }

        /// <summary>
        /// This function will convert an integration command string to a command type
        /// </summary>
        /// <param name="integrationString">The communique sent from the device</param>
        /// <returns>Returns the command type requested</returns>
        protected override DeviceGroupCommandType ParseCommandTypeIntegrationstring(string integrationString)
        {
            // The reverse of CommandTypeToIntegrationString. Handling of text that matches no
            // command type is left to ParseIntegrationString.
            return integrationString.ParseIntegrationString<DeviceGroupCommandType>();
        }
    }

    /// <summary>
    /// A device group command parameter.
    /// </summary>
    [XmlType("DeviceGroupCommandParameter")]
    [DataContract(Name = "Parameter")]
    public class DeviceGroupCommandParameter : CommandParameterBase<DeviceGroupCommandParameterType>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceGroupCommandParameter"/> class.
        /// </summary>
        public DeviceGroupCommandParameter()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceGroupCommandParameter" />
        /// class with the specified object containing values.
        /// </summary>
        /// <param name="values">A dictionary of all the values in this object.</param>
        public DeviceGroupCommandParameter(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceGroupCommandParameter"/> class.
        /// </summary>
        /// <param name="parameterType">The parameter type.</param>
        /// <param name="parameterValue">The parameter value.</param>
        public DeviceGroupCommandParameter(DeviceGroupCommandParameterType? parameterType, string parameterValue)
            : base(parameterType, parameterValue)
        {
        }

        /// <summary>
        /// This function will return a copy of the object that owns this function
        /// </summary>
        /// <returns>Copy of the current object</returns>
        public override object Clone()
        {
            // The parameter type is a nullable enum and copies by value. The value string is
            // cloned only when non-null, so a null value stays null in the copy.
            return new DeviceGroupCommandParameter(this.ParameterType, this.ParameterValue == null ? null : (string)this.ParameterValue.Clone());
        }

        /// <summary>
        /// Parses the parameter type to an integration string.
        /// </summary>
        /// <param name="parameterType">The parameter type to be converted.</param>
        /// <returns>A string representation of the parameter.</returns>
        protected override string ParameterTypeToIntegrationString(DeviceGroupCommandParameterType parameterType)
        {
            // Hook the base class calls to write the parameter type as its integration string.
            return parameterType.ToIntegrationString();
        }

        /// <summary>
        /// Converts an integration string to a parameter type.
        /// </summary>
        /// <param name="integrationString">The integration parameter string.</param>
        /// <returns>A parsed parameter type.</returns>
        protected override DeviceGroupCommandParameterType ParseParameterTypeIntegrationstring(string integrationString)
        {
            // Turns incoming text back into the parameter type, the inverse of
            // ParameterTypeToIntegrationString. Unrecognized text is handled by
            // ParseIntegrationString.
            return integrationString.ParseIntegrationString<DeviceGroupCommandParameterType>();
        }
    }
}
