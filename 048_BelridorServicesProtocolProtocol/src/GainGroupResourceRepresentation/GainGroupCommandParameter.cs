/*
 * Represents one typed parameter of a gain group command, holding a GainGroupCommandParameterType
 * and a string value through CommandParameterBase. This type supplies only what is specific to
 * gain groups: converting the parameter type to and from its integration string with the shared
 * extension helpers, and making copies.
 */
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
using Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System;

namespace Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation
{
    /// <summary>
    /// Parameter to "send" with a command.
    /// </summary>
    [XmlType(TypeName = "GainGroupCommandParameter")]
    [DataContract(Name="Parameter")]
    public class GainGroupCommandParameter : CommandParameterBase<GainGroupCommandParameterType>
    {
        /// <summary>
        /// Create instance.
        /// </summary>
        public GainGroupCommandParameter() 
        {
        }

        /// <summary>
        /// Create instance from existing values.
        /// </summary>
        /// <param name="values"></param>
        public GainGroupCommandParameter(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Create instance with the specified parameter type and value.
        /// </summary>
        public GainGroupCommandParameter(GainGroupCommandParameterType? parameterType, string parameterValue)
            : base(parameterType, parameterValue)
        {
        }

        /// <summary>
        /// Create a copy of this object.
        /// </summary>
        public override object Clone()
        {
            // string.Clone returns the same instance, so the copy shares the immutable value text;
            // the parameter type is a nullable enum and is copied by value.
            return new Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation.GainGroupCommandParameter(ParameterType, (ParameterValue == null) ? null : ((string)(ParameterValue.Clone())));
        }

        /// <summary>
        /// Convert the parameter to an integration string value.
        /// </summary>
        protected override string ParameterTypeToIntegrationString(GainGroupCommandParameterType parameterType)
        {
            // Must stay the inverse of ParseParameterTypeIntegrationstring below, so that a
            // parameter type survives a round trip through its integration string.
            return parameterType.ToIntegrationString();
        }

        /// <summary>
        /// Convert the integration string value to a parameter.
        /// </summary>
        protected override GainGroupCommandParameterType ParseParameterTypeIntegrationstring(string integrationString)
        {
            // Parses an integration string back into a GainGroupCommandParameterType with the
            // shared generic helper.
            return integrationString.ParseIntegrationString<GainGroupCommandParameterType>();
        }
    }
}
