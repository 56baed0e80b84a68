/*
 * Represents a project command as a command type plus a list of parameters, with storage and
 * serialization handled by CommandBase. This class supplies the project-specific pieces: mapping
 * the type to and from its integration string, looking up parameters, telling whether any
 * parameter holds data, and making a deep copy.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Linq;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.ProjectResourceRepresentation
{
    [XmlType(TypeName = "ProjectCommand")]
    [DataContract(Name = "Command")]
    public class ProjectCommand : CommandBase<ProjectCommandType, ProjectCommandParameterType, ProjectCommandParameter>
    {
        public ProjectCommand()
        {
        }

        public ProjectCommand(PropertyValueDictionary values)
            : base(values)
        {
        }

        public ProjectCommand(ProjectCommandType? commandType)
            : base(commandType)
        {   
        }

        public ProjectCommand(ProjectCommandType? commandType, IEnumerable<ProjectCommandParameter> parameters)
            : base(commandType, parameters)
        {
        }

        /// <summary>
        /// Returns false for an empty parameter list; a single parameter with data is enough for
        /// true.
        /// </summary>
        protected override bool AtLeastOneParameterHasValue()
        {
            return Parameter.Any(parameter => parameter.HasData);
        }
        
        /// <summary>
        /// The new command starts from the command type alone, then receives a clone of each
        /// parameter in the same order.
        /// </summary>
        public override object Clone()
        {
            var clone = new ProjectCommand(CommandType);
            Parameter.ForEach(projectCommandParameter => clone.Parameter.Add((ProjectCommandParameter)projectCommandParameter.Clone()));
            return clone;
        }

        protected override string CommandTypeToIntegrationString(ProjectCommandType commandType)
        {
            return commandType.ToIntegrationString();
        }
        
        /// <summary>
        /// Returns the first parameter of the given type in list order, or null when none matches;
        /// a later parameter with the same type is never returned.
        /// </summary>
        public override ProjectCommandParameter GetParameter(ProjectCommandParameterType parameterType)
        {
            return Parameter.Where(parameter => parameter.ParameterType == parameterType).FirstOrDefault();
        }

        protected override ProjectCommandType ParseCommandTypeIntegrationstring(string integrationString)
        {
            return integrationString.ParseIntegrationString<ProjectCommandType>();
        }
    }
}
