/*
 * Represents a shade group preset command: a command type plus a list of typed parameters, with
 * storage and serialization handled by CommandBase. This class supplies what the base needs. It
 * tells whether any parameter holds data, looks up a parameter by type, and converts the command
 * type to and from its integration string.
 */
using System;
using System.Linq;
using JetBrains.Annotations;
using Belridor.Core.Utils;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ShadeGroupPresetCommandParameter = Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupPresetResourceRepresentation.ShadeGroupPresetCommandParameter;

namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupPresetResourceRepresentation
{
    [XmlType(TypeName = "ShadeGroupPresetCommand")]
    [DataContract(Name = "Command")]
    public class ShadeGroupPresetCommand : CommandBase<ShadeGroupPresetCommandType, ShadeGroupPresetCommandParameterType, ShadeGroupPresetCommandParameter>
    {
        public ShadeGroupPresetCommand()
        {
        }

        public ShadeGroupPresetCommand([CanBeNull] PropertyValueDictionary values)
            : base(values)
        {
        }

        public ShadeGroupPresetCommand(ShadeGroupPresetCommandType? commandType)
            : base(commandType)
        {
        }
        
        public ShadeGroupPresetCommand(ShadeGroupPresetCommandType? commandType, IEnumerable<ShadeGroupPresetCommandParameter> parameters)
            : base(commandType, parameters)
        {
        }

        protected override bool AtLeastOneParameterHasValue()
        {
            // Any returns false on an empty list, so a command with no parameters reports that no
            // parameter has a value.
            return Parameter.Any(parameter => parameter.HasData);
        }

        public override Object Clone()
        {
            // Only the command type and the parameters are carried over. Each parameter is cloned
            // and added in the original order.
            ShadeGroupPresetCommand shadeGroupPresetCommand = new ShadeGroupPresetCommand(this.CommandType);

            Parameter.ForEach(PresetCommandParameter => shadeGroupPresetCommand.Parameter.Add((ShadeGroupPresetCommandParameter)PresetCommandParameter.Clone()));
            
            return shadeGroupPresetCommand;
        }

        protected override string CommandTypeToIntegrationString(ShadeGroupPresetCommandType commandType)
        {
            // Uses the same integration-string mapping that ParseCommandTypeIntegrationstring
            // reverses, so a written type reads back as the same value.
            return commandType.ToIntegrationString();
        }

        public override ShadeGroupPresetCommandParameter GetParameter(ShadeGroupPresetCommandParameterType parameterType)
        {
            // Returns the first parameter of the given type, or null when none matches. If two
            // parameters share a type, the later one is never returned here.
            return Parameter.Where(parameter => parameter.ParameterType == parameterType).FirstOrDefault();
        }

        protected override ShadeGroupPresetCommandType ParseCommandTypeIntegrationstring(string integrationString)
        {
            // Text that names no command type is handled by ParseIntegrationString itself.
            return integrationString.ParseIntegrationString<ShadeGroupPresetCommandType>();
        }
    }
}
