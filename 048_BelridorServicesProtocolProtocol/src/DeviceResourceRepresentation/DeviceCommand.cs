/*
 * Represents a device command: a command type, a list of typed text parameters handled by the
 * generic command base, and three structured parameter objects for address assignment,
 * identification and configuration retransfer kept in the keyed value store. Each structured
 * object is written to XML and JSON only when it reports data, following the Specified and
 * surrogate pattern. The overrides supply the device-specific pieces the base needs: converting
 * the command type to and from its text code, finding a parameter by type, extending the allowed
 * keys and installing the structured objects during initialization.
 */
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.DeviceResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.DeviceResourceRepresentation
{
    /// <summary>
    /// Used to perform device commands.
    /// </summary>
    [XmlType(TypeName = "DeviceCommand")]
    [DataContract(Name = "Command")]
    public class DeviceCommand : CommandBase<DeviceCommandType, DeviceCommandParameterType, DeviceCommandParameter>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceCommand"/> class.
        /// </summary>
        public DeviceCommand()
            : base()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceCommand"/> class.
        /// </summary>
        /// <param name="values">The values.</param>
        public DeviceCommand(PropertyValueDictionary values)
            : base(values)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceCommand"/> class.
        /// </summary>
        /// <param name="commandType">Type of the command.</param>
        public DeviceCommand(DeviceCommandType? commandType)
            : base(commandType)
        {

        }        

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceCommand"/> class.
        /// </summary>
        /// <param name="commandType">Type of the command.</param>
        /// <param name="parameters">The parameters.</param>
        public DeviceCommand(DeviceCommandType? commandType, IEnumerable<DeviceCommandParameter> parameters)
            : base(commandType, parameters)
        {

        }

        /// <summary>
        /// Assign address parameters
        /// </summary>
        [XmlElement]
        public AssignAddressParameters AssignAddressParameters
        {
            get { return GetValue<AssignAddressParameters>(PropertyType.AssignAddressParameters); }
            set { UpdateValue(PropertyType.AssignAddressParameters, value); }
        }

        /// <summary>
        /// Exists one or more assignaddress parameters
        /// </summary>
        [XmlIgnore]
        public bool AssignAddressParametersSpecified
        {
            // A parameter object that exists but reports no data is treated as absent; since
            // Initialize installs empty objects, this check on HasData, not the null check alone,
            // is what keeps them out of XML.
            get { return (AssignAddressParameters != null && AssignAddressParameters.HasData); }
        }


        [XmlIgnore]
        [DataMember(Name = "AssignAddressParameters", EmitDefaultValue = false)]
        public AssignAddressParameters AssignAddressParametersForJsonSerializer
        {
            // Returning null lets EmitDefaultValue false drop the member from JSON; the setter
            // stores whatever JSON supplies, including null.
            get { return AssignAddressParametersSpecified ? AssignAddressParameters : null; }
            set { AssignAddressParameters = value; }
        }

        /// <summary>
        /// Identify parameters
        /// </summary>
        [XmlElement]
        public IdentifyParameters IdentifyParameters
        {
            get { return GetValue<IdentifyParameters>(PropertyType.IdentifyParameters); }
            set { UpdateValue(PropertyType.IdentifyParameters, value); }
        }

        /// <summary>
        /// Exists one or more Identify parameters
        /// </summary>
        [XmlIgnore]
        public bool IdentifyParametersSpecified
        {
            get { return IdentifyParameters != null && IdentifyParameters.HasData; }
        }


        [XmlIgnore]
        [DataMember(Name = "IdentifyParameters", EmitDefaultValue = false)]
        public IdentifyParameters IdentifyParametersForJsonSerializer
        {
            get { return IdentifyParametersSpecified ? IdentifyParameters : null; }
            set { IdentifyParameters = value; }
        }

        /// <summary>
        /// Retransfer configuration parameters
        /// </summary>
        [XmlElement]
        public RetransferConfigurationParameters RetransferConfigurationParameters
        {
            get { return GetValue<RetransferConfigurationParameters>(PropertyType.RetransferConfigurationParameters); }
            set { UpdateValue(PropertyType.RetransferConfigurationParameters, value); }
        }

        /// <summary>
        /// Exists one or more Retransfer configuration parameters
        /// </summary>
        [XmlIgnore]
        public bool RetransferConfigurationParametersSpecified
        {
            get { return RetransferConfigurationParameters != null && RetransferConfigurationParameters.HasData; }
        }
        

        [XmlIgnore]
        [DataMember(Name = "RetransferConfigurationParameters", EmitDefaultValue = false)]
        public RetransferConfigurationParameters RetransferConfigurationParametersForJsonSerializer
        {
            get { return RetransferConfigurationParametersSpecified ? RetransferConfigurationParameters : null; }
            set { RetransferConfigurationParameters = value; }
        }

        #region Public Methods

        protected override bool AtLeastOneParameterHasValue()
        {
            // True when any typed parameter reports data; an empty Parameter list gives false.
            return Parameter.Any(parameter => parameter.HasData);
        }

        public override object Clone()
        {
            // Starts from the command type only and adds a clone of each typed parameter in order,
            // so the copy shares no parameter objects with this one.
            var clone = new DeviceCommand(CommandType);

            Parameter.ForEach(deviceCommandParameter =>
            {
                clone.Parameter.Add((DeviceCommandParameter)deviceCommandParameter.Clone());
            });

            // These assignments replace whatever objects the new instance already holds; a null
            // here stays null in the copy rather than becoming an empty object.
            clone.AssignAddressParameters = AssignAddressParameters != null
                ? (AssignAddressParameters)AssignAddressParameters.Clone()
                : null;
            clone.IdentifyParameters = IdentifyParameters != null
                ? (IdentifyParameters)IdentifyParameters.Clone()
                : null;
            clone.RetransferConfigurationParameters = RetransferConfigurationParameters != null
                ? (RetransferConfigurationParameters)RetransferConfigurationParameters.Clone()
                : null;
            
            return clone;
        }

        protected override string CommandTypeToIntegrationString(DeviceCommandType commandType)
        {
            // Command types travel as text codes; this and ParseCommandTypeIntegrationstring below
            // must use the same mapping so a written command reads back to the same type.
            return commandType.ToIntegrationString();
        }

        public override DeviceCommandParameter GetParameter(DeviceCommandParameterType parameterType)
        {
            // Returns the first parameter of the given type in list order, or null when none
            // matches; later duplicates of that type are never returned.
            return Parameter.Where(parameter => parameter.ParameterType == parameterType).FirstOrDefault();
        }

        protected override DeviceCommandType ParseCommandTypeIntegrationstring(string integrationString)
        {
            return integrationString.ParseIntegrationString<DeviceCommandType>();
        }      

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Extends the base's key list with the three keys the structured parameter accessors
            // use.
            return base.GetAllowablePropertyTypes().Concat(new[]
                                                               {
                                                                    PropertyType.AssignAddressParameters,
                                                                    PropertyType.IdentifyParameters,
                                                                    PropertyType.RetransferConfigurationParameters
                                                               });
        }


        protected override void Initialize()
        {
            // Runs the base setup first, then gives each structured parameter slot an empty
            // object, so code reading them after initialization does not start from null.
            base.Initialize();
            CreateCollections();
        }

        #endregion

        #region Private Methods

        private void CreateCollections()
        {
            AssignAddressParameters = new AssignAddressParameters();
            IdentifyParameters = new IdentifyParameters();
            RetransferConfigurationParameters = new RetransferConfigurationParameters();
        }

        #endregion
    }
}
