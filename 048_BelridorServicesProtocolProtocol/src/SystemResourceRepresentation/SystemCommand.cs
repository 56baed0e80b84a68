/*
 * Represents a system command. CommandBase supplies the command type and a Parameter list of
 * SystemCommandParameter entries. This class adds six optional parameter blocks, each kept in the
 * base property store under its own key. Each block has a typed property, a Specified flag that is
 * true only when the block exists and has data, and a data-contract property that returns null
 * otherwise, so empty blocks are left out of XML and JSON alike. The overrides supply this class's
 * enums to the base and list the extra keys. Clone deep-copies the command type, every block and
 * every parameter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.ProcessorSystemResourceRepresentation;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
    [XmlType(TypeName = "SystemCommand")]
    [DataContract(Name = "Command")]
    public class SystemCommand : CommandBase<SystemCommandType, SystemCommandParameterType, SystemCommandParameter>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SystemCommand"/> class.
        /// </summary>
        public SystemCommand() : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemCommand"/> class.
        /// </summary>
        /// <param name="values">The values.</param>
        public SystemCommand(PropertyValueDictionary values) : base(values) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemCommand"/> class.
        /// </summary>
        /// <param name="commandType">Type of the command.</param>
        public SystemCommand(SystemCommandType? commandType)
            : base(commandType)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="SystemCommand"/> class.
        /// </summary>
        /// <param name="commandType">Type of the command.</param>
        /// <param name="parameters">The parameters.</param>
        public SystemCommand(SystemCommandType? commandType, IEnumerable<SystemCommandParameter> parameters)
            : base(commandType, parameters)
        { }

        /// <summary>
        /// XmlSerializer writes this element only when ProcessorSystemsCommandParametersSpecified
        /// is true; the same pairing holds for every block below.
        /// </summary>
        [XmlElement]
        public ProcessorSystemsCommandParameters ProcessorSystemsCommandParameters
        {
            get { return GetValue<ProcessorSystemsCommandParameters>(PropertyType.ProcessorSystemsCommandParameters); }
            set { UpdateValue(PropertyType.ProcessorSystemsCommandParameters, value); }
        }

        [XmlIgnore]
        public bool ProcessorSystemsCommandParametersSpecified
        {
            // Requires both presence and data: an empty ProcessorSystemsCommandParameters object
            // is treated like a missing one.
            get { return ProcessorSystemsCommandParameters != null && ProcessorSystemsCommandParameters.HasData; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false, Name = "ProcessorSystemsCommandParameters")]
        public ProcessorSystemsCommandParameters ProcessorSystemsCommandParametersForJsonSerializer
        {
            // EmitDefaultValue = false drops the null returned for an unspecified block; the
            // setter writes through to the typed property and so into the store.
            get { return ProcessorSystemsCommandParametersSpecified ? ProcessorSystemsCommandParameters : null; }
            set { ProcessorSystemsCommandParameters = value; }
        }

        [XmlElement]
        public SunriseSunsetTimesParameters SunriseSunsetTimesParameters
        {
            get { return GetValue<SunriseSunsetTimesParameters>(PropertyType.SunriseSunsetTimesParameters); }
            set { UpdateValue(PropertyType.SunriseSunsetTimesParameters, value); }
        }

        [XmlIgnore]
        public bool SunriseSunsetTimesParametersSpecified
        {
            // SunriseSunsetTimesParameters.HasData includes its Date auto-property, so a block
            // holding only a date still counts as specified here.
            get { return SunriseSunsetTimesParameters != null && SunriseSunsetTimesParameters.HasData; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false, Name = "SunriseSunsetTimesParameters")]
        public SunriseSunsetTimesParameters SunriseSunsetTimesParametersForJsonSerializer
        {
            get { return SunriseSunsetTimesParametersSpecified ? SunriseSunsetTimesParameters : null; }
            set { SunriseSunsetTimesParameters = value; }
        }

        [XmlElement]
        public SystemParameters SystemParameters
        {
            // Stored under the SystemParameters key, which GetAllowablePropertyTypes adds below.
            get { return GetValue<SystemParameters>(PropertyType.SystemParameters); }
            set { UpdateValue(PropertyType.SystemParameters, value); }
        }

        [XmlIgnore]
        public bool SystemParametersSpecified
        {
            get { return SystemParameters != null && SystemParameters.HasData; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false, Name = "SystemParameters")]
        public SystemParameters SystemParametersForJsonSerializer
        {
            get { return SystemParametersSpecified ? SystemParameters : null; }
            set { SystemParameters = value; }
        }

        [XmlElement]
        public SystemCommandParameters SystemCommandParameters
        {
            get { return GetValue<SystemCommandParameters>(PropertyType.SystemCommandParameters); }
            set { UpdateValue(PropertyType.SystemCommandParameters, value); }
        }
        
        [XmlIgnore]
        public bool SystemCommandParametersSpecified
        {
            // SystemCommandParameters reports data when its href list is non-empty, so a block
            // with an empty list is not written.
            get { return SystemCommandParameters != null && SystemCommandParameters.HasData; }
        }
        
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false, Name = "SystemCommandParameters")]
        public SystemCommandParameters SystemCommandParametersJsonSerializer
        {
            // Same null-for-empty rule as the other blocks, though this member's name lacks the
            // "For" used elsewhere.
            get { return SystemCommandParametersSpecified ? SystemCommandParameters : null; }
            set { SystemCommandParameters = value; }
        }

        [XmlElement]
        public VerifySystemConnectionParameters VerifySystemConnectionParameters
        {
            get { return GetValue<VerifySystemConnectionParameters>(PropertyType.VerifySystemConnectionParameters); }
            set { UpdateValue(PropertyType.VerifySystemConnectionParameters, value); }
        }

        [XmlIgnore]
        public bool VerifySystemConnectionParametersSpecified
        {
            // Missing or empty connection-check parameters are not specified and produce no
            // output.
            get { return VerifySystemConnectionParameters != null && VerifySystemConnectionParameters.HasData; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false, Name = "VerifySystemConnectionParameters")]
        public VerifySystemConnectionParameters VerifySystemConnectionParametersJsonSerializer
        {
            get { return VerifySystemConnectionParametersSpecified ? VerifySystemConnectionParameters : null; }
            set { VerifySystemConnectionParameters = value; }
        }
        
        [XmlElement]
        public AddSystemWithAuthenticationInfoCommandParameters AddSystemWithAuthenticationInfoCommandParameters
        {
            get { return GetValue<AddSystemWithAuthenticationInfoCommandParameters>(PropertyType.AddSystemWithAuthenticationInfoCommandParameters); }
            set { UpdateValue(PropertyType.AddSystemWithAuthenticationInfoCommandParameters, value); }
        }

        [XmlIgnore]
        public bool AddSystemWithAuthenticationInfoCommandParametersSpecified
        {
            // Present but empty authentication-info parameters are treated as absent, like every
            // other block.
            get { return AddSystemWithAuthenticationInfoCommandParameters != null && AddSystemWithAuthenticationInfoCommandParameters.HasData; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false, Name = "AddSystemWithAuthenticationInfoCommandParameters")]
        public AddSystemWithAuthenticationInfoCommandParameters AddSystemWithAuthenticationInfoCommandParametersJsonSerializer
        {
            get { return AddSystemWithAuthenticationInfoCommandParametersSpecified ? AddSystemWithAuthenticationInfoCommandParameters : null; }
            set { AddSystemWithAuthenticationInfoCommandParameters = value; }
        }

        protected override bool AtLeastOneParameterHasValue()
        {
            // True as soon as one parameter has data; an empty Parameter list gives false.
            return Parameter.Any(parameter => parameter.HasData);
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            // Starts the copy from the same command type; every block and parameter below is
            // cloned separately, so the copy shares no parameter objects with the original.
            var systemCommand = new SystemCommand(CommandType);
            // The "as" cast yields null rather than throwing if Clone returns another type; a null
            // block stays null.
            systemCommand.ProcessorSystemsCommandParameters = ProcessorSystemsCommandParameters != null ? ProcessorSystemsCommandParameters.Clone() as ProcessorSystemsCommandParameters : null;
            systemCommand.SunriseSunsetTimesParameters = this.SunriseSunsetTimesParameters != null ? this.SunriseSunsetTimesParameters.Clone() as SunriseSunsetTimesParameters : null;
            systemCommand.SystemParameters = this.SystemParameters != null ? this.SystemParameters.Clone() as SystemParameters : null;
            // Parameters are appended to the copy's list in their original order, each cloned on
            // its own, which assumes the new command's Parameter list already exists.
            this.Parameter.ForEach(systemCommandParameter =>
            {
                systemCommand.Parameter.Add((SystemCommandParameter)systemCommandParameter.Clone());
            });

            // The href list is copied into a new list by SystemCommandParameters.Clone, so editing
            // one command's hrefs does not change the other's.
            systemCommand.SystemCommandParameters = this.SystemCommandParameters != null ? this.SystemCommandParameters.Clone() as SystemCommandParameters : null;
            systemCommand.VerifySystemConnectionParameters = this.VerifySystemConnectionParameters != null ? this.VerifySystemConnectionParameters.Clone() as VerifySystemConnectionParameters : null;
            // Last of the six blocks; together with the lines above, every key added in
            // GetAllowablePropertyTypes is carried into the copy.
            systemCommand.AddSystemWithAuthenticationInfoCommandParameters = this.AddSystemWithAuthenticationInfoCommandParameters != null ? this.AddSystemWithAuthenticationInfoCommandParameters.Clone() as AddSystemWithAuthenticationInfoCommandParameters : null;
            return systemCommand;
        }

        protected override string CommandTypeToIntegrationString(SystemCommandType commandType)
        {
            // Command type to text through the shared ToIntegrationString extension;
            // ParseCommandTypeIntegrationstring below is the reverse path.
            return commandType.ToIntegrationString();
        }

        /// <summary>
        /// Gets the parameter.
        /// </summary>
        /// <param name="parameterType">Type of the parameter.</param>
        /// <returns></returns>
        public override SystemCommandParameter GetParameter(SystemCommandParameterType parameterType)
        {
            // Returns the first parameter with the given type, so with duplicates later entries
            // are never returned; with no match the result is null.
            return Parameter.Where(parameter => parameter.ParameterType == parameterType).FirstOrDefault();
        }

        /// <summary>
        /// Parses the command type integrationstring.
        /// </summary>
        /// <param name="integrationString">The integration string.</param>
        /// <returns></returns>
        protected override SystemCommandType ParseCommandTypeIntegrationstring(string integrationString)
        {
            // Text back to SystemCommandParameterType's sibling enum SystemCommandType through the
            // shared ParseIntegrationString extension.
            return integrationString.ParseIntegrationString<SystemCommandType>();
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Keeps the base keys and appends the six block keys read and written by the
            // properties above.
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[] { 
            PropertyType.ProcessorSystemsCommandParameters, 
            PropertyType.SunriseSunsetTimesParameters, 
            PropertyType.SystemParameters,
            PropertyType.SystemCommandParameters,
            PropertyType.VerifySystemConnectionParameters,
            PropertyType.AddSystemWithAuthenticationInfoCommandParameters });
        }
    }
}
