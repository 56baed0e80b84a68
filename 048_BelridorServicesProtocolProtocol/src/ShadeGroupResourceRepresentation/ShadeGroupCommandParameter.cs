/*
 * Holds one shade group command parameter as a typed name and a string value, with constructors
 * for serializers, version management and direct use in code. Clone builds a new parameter from
 * the same type and value, and the two remaining overrides hand conversion between
 * ShadeGroupCommandParameterType and its integration string to extension methods.
 */
using Belridor.Core.Utils;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation
{
    [XmlType(TypeName = "ShadeGroupCommandParameter")]
    [DataContract(Name = "Parameter")]
    public class ShadeGroupCommandParameter : CommandParameterBase<ShadeGroupCommandParameterType>
    {
        /// <summary>
        ///     Use for SOAP serialization.  This is static typing and does not have anything
        ///     to do with ProtocolVersions.
        /// </summary>
        public ShadeGroupCommandParameter()
        {
        }

        /// <summary>
        ///     Used by version management serializers.  Do not call directly.
        /// </summary>
        public ShadeGroupCommandParameter(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Used to setup shade command parameters from within the code.
        /// </summary>
        public ShadeGroupCommandParameter(ShadeGroupCommandParameterType? parameterType, string parameterValue)
            : base(parameterType, parameterValue)
        {
        }

        public override object Clone()
        {
            // A null value stays null. String.Clone returns the same instance, which is harmless
            // because strings are immutable.
            return new ShadeGroupCommandParameter(ParameterType, ParameterValue == null ? null : (string)ParameterValue.Clone());
        }

        protected override string ParameterTypeToIntegrationString(ShadeGroupCommandParameterType parameterType)
        {
            return parameterType.ToIntegrationString();
        }

        protected override ShadeGroupCommandParameterType ParseParameterTypeIntegrationstring(string integrationString)
        {
            return integrationString.ParseIntegrationString<ShadeGroupCommandParameterType>();
        }
    }
}
