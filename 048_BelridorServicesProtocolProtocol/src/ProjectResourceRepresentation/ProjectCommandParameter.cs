/*
 * Represents one project command parameter as a parameter type and a string value, with storage
 * and serialization handled by CommandParameterBase. It adds a copy method and converts the
 * parameter type to and from its integration string through the shared extension methods.
 */
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.ProjectResourceRepresentation
{
    [XmlType(TypeName = "ProjectCommandParameter")]
    [DataContract(Name = "Parameter")]
    public class ProjectCommandParameter : CommandParameterBase<ProjectCommandParameterType>
    {
        public ProjectCommandParameter()
        {
        }

        public ProjectCommandParameter(PropertyValueDictionary values)
            : base(values)
        {
        }
        
        public ProjectCommandParameter(ProjectCommandParameterType? parameterType, string parameterValue)
            : base(parameterType, parameterValue)
        {
        }

        /// <summary>
        /// String.Clone returns the same instance, which is enough because strings are immutable;
        /// the nullable parameter type is copied by value.
        /// </summary>
        public override object Clone()
        {
            return new ProjectCommandParameter(ParameterType, ParameterValue == null ? null : (string)ParameterValue.Clone());
        }

        protected override string ParameterTypeToIntegrationString(ProjectCommandParameterType parameterType)
        {
            return parameterType.ToIntegrationString();
        }

        protected override ProjectCommandParameterType ParseParameterTypeIntegrationstring(string integrationString)
        {
            return integrationString.ParseIntegrationString<ProjectCommandParameterType>();
        }
    }
}
