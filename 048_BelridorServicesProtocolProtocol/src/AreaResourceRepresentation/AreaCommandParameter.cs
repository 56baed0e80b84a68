/*
 * Models one typed parameter of an area command: a nullable AreaCommandParameterType and a string
 * value handed to the base, plus Clone and the two hooks the base calls to convert the type to and
 * from its integration string.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation {
    
    /// <summary>
    /// Wire names differ by format: AreaCommandParameter in XML, Parameter in data contracts.
    /// </summary>
    [XmlType(TypeName = "AreaCommandParameter")]
    [DataContract(Name = "Parameter")]
    public class AreaCommandParameter : CommandParameterBase<AreaCommandParameterType>
    {
        public AreaCommandParameter()
        {
            
        }

        public AreaCommandParameter(PropertyValueDictionary values) : base(values)
        {
        }

        public AreaCommandParameter(AreaCommandParameterType? parameterType, string parameterValue) : base(parameterType, parameterValue)
        {
        }

        /// <summary>
        /// string.Clone returns the same reference, which is enough because strings are immutable.
        /// A null value stays null, and the type is copied as is.
        /// </summary>
        public override object Clone() {
            return new AreaCommandParameter(ParameterType, ParameterValue == null ? null : (string)ParameterValue.Clone());
        }

        protected override string ParameterTypeToIntegrationString(AreaCommandParameterType parameterType) {
            return parameterType.ToIntegrationString();
        }

        protected override AreaCommandParameterType ParseParameterTypeIntegrationstring(string integrationString) {
            return integrationString.ParseIntegrationString<AreaCommandParameterType>();
        }
    }
}
