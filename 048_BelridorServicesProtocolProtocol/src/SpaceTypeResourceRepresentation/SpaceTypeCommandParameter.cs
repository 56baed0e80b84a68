/*
 * A single space-type command parameter: a parameter type with a string value, both handled by
 * CommandParameterBase. This class supplies cloning and converts the parameter type to and from
 * its integration string through the ToIntegrationString and ParseIntegrationString extensions.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SpaceTypeResourceRepresentation
{
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using Belridor.Core.Utils;

    [XmlType(TypeName = "SpaceTypeCommandParameter")]
    [DataContract(Name = "Parameter")]
    public class SpaceTypeCommandParameter : CommandParameterBase<SpaceTypeCommandParameterType>
    {
        public SpaceTypeCommandParameter()
        {
        }

        public SpaceTypeCommandParameter(PropertyValueDictionary values)
            : base(values)
        {
        }

        public SpaceTypeCommandParameter(SpaceTypeCommandParameterType? parameterType, string parameterValue)
            : base(parameterType, parameterValue)
        {
        }

        public override object Clone()
        {
            // The copy keeps the same parameter type. A null value is passed on as null; otherwise
            // the string's Clone is used.
            return new SpaceTypeCommandParameter(ParameterType, ParameterValue == null ? null : (string)ParameterValue.Clone());
        }

        protected override string ParameterTypeToIntegrationString(SpaceTypeCommandParameterType parameterType)
        {
            return parameterType.ToIntegrationString();
        }

        protected override SpaceTypeCommandParameterType ParseParameterTypeIntegrationstring(string integrationString)
        {
            // Reverse of ParameterTypeToIntegrationString above.
            return integrationString.ParseIntegrationString<SpaceTypeCommandParameterType>();
        }
    }
}
