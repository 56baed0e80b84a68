/*
 * Specializes the generic command base for area scenes: a command holds a command type and a list
 * of AreaSceneCommandParameter items, and the type enums are converted to and from their
 * integration strings. The command is named SceneCommand in XML and Command in JSON. Clone
 * rebuilds the command from its type and clones each parameter in turn.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaSceneResourceRepresentation
{
    [XmlType(TypeName = "SceneCommand")]
    [DataContract(Name = "Command")]
    public class AreaSceneCommand : CommandBase<AreaSceneCommandType, AreaSceneCommandParameterType, AreaSceneCommandParameter>
    {
        #region Constructors

        public AreaSceneCommand()
        {
        }

        public AreaSceneCommand(PropertyValueDictionary values) : base(values)
        {
        }

        public AreaSceneCommand(AreaSceneCommandType? commandType) : base(commandType)
        {
        }

        public AreaSceneCommand(AreaSceneCommandType? commandType, IEnumerable<AreaSceneCommandParameter> parameters)
            : base(commandType, parameters)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Creates the copy from CommandType alone, then appends a clone of each parameter in the
        /// same order. Parameter must be non-null here, because ForEach is called on it.
        /// </summary>
        public override object Clone()
        {
            var sceneCommand = new AreaSceneCommand(CommandType);
            Parameter.ForEach(sceneCommandParameter => sceneCommand.Parameter.Add((AreaSceneCommandParameter)sceneCommandParameter.Clone()));
            return sceneCommand;
        }

        /// <summary>
        /// Returns the first parameter whose type matches, or null when none does. When the same
        /// type appears more than once, later matches are ignored.
        /// </summary>
        public override AreaSceneCommandParameter GetParameter(AreaSceneCommandParameterType parameterType)
        {
            return Parameter.Where(parameter => parameter.ParameterType == parameterType).FirstOrDefault();
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// True when any parameter reports data; an empty parameter list gives false.
        /// </summary>
        protected override bool AtLeastOneParameterHasValue()
        {
            return Parameter.Any(parameter => parameter.HasData);
        }

        /// <summary>
        /// Maps the command type enum to and from its integration string with the shared extension
        /// methods.
        /// </summary>
        protected override string CommandTypeToIntegrationString(AreaSceneCommandType commandType)
        {
            return commandType.ToIntegrationString();
        }

        protected override AreaSceneCommandType ParseCommandTypeIntegrationstring(string integrationString)
        {
            return integrationString.ParseIntegrationString<AreaSceneCommandType>();
        }

        #endregion
    }
}
