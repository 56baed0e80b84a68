/*
 * Holds one typed parameter of a zone-type-group command, a ZoneTypeGroupParameterType paired with
 * a string value, and gives the base class the conversion of that type to and from integration
 * strings.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract;

namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation
{
    [XmlType("ZoneTypeGroupCommandParameter")]
    [DataContract(Name = "Parameter")]
    public class ZoneTypeGroupCommandParameter : CommandParameterBase<ZoneTypeGroupParameterType>
    {
        public ZoneTypeGroupCommandParameter()
        {
        }

        public ZoneTypeGroupCommandParameter(PropertyValueDictionary values) : base(values)
        {
        }

        public ZoneTypeGroupCommandParameter(ZoneTypeGroupParameterType? parameterType, string parameterValue) : base(parameterType, parameterValue)
        {
        }

        /// <summary>
        /// Copies the type and value into a new parameter; a null value stays null.
        /// </summary>
        public override object Clone()
        {
            return new ZoneTypeGroupCommandParameter(ParameterType, ParameterValue == null ? null : (string)ParameterValue.Clone());
        }

        protected override string ParameterTypeToIntegrationString(ZoneTypeGroupParameterType parameterType)
        {
            return parameterType.ToIntegrationString();
        }

        /// <summary>
        /// Reverses ParameterTypeToIntegrationString by passing the text to ParseIntegrationString
        /// for ZoneTypeGroupParameterType.
        /// </summary>
        protected override ZoneTypeGroupParameterType ParseParameterTypeIntegrationstring(string integrationString)
        {
            return integrationString.ParseIntegrationString<ZoneTypeGroupParameterType>();
        }
    }
}
