/*
 * Carries one parameter of a shade group preset command. Storage of the type and value is left to
 * CommandParameterBase. This class supplies only the conversion of the parameter type to and from
 * its protocol string, plus a copy operation.
 */
using Belridor.Core.Utils;
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupPresetResourceRepresentation
{
    [XmlType(TypeName = "ShadeGroupPresetCommandParameter")]
    [DataContract(Name = "Parameter")]
    public class ShadeGroupPresetCommandParameter : CommandParameterBase<ShadeGroupPresetCommandParameterType>
    {
        #region constructors
        public ShadeGroupPresetCommandParameter()
            : base()
        {
        }

        public ShadeGroupPresetCommandParameter(PropertyValueDictionary values)
            : base(values)
        {
        }
        public ShadeGroupPresetCommandParameter(ShadeGroupPresetCommandParameterType? parameterType, string parameterValue)
            : base(parameterType, parameterValue)
        {
        }
        #endregion
        #region structured clone
        /// <summary>
        /// Builds an independent copy through the two-argument constructor; the nullable type is
        /// copied by value and a null value stays null.
        /// </summary>
        public override object Clone()
        {
            return new ShadeGroupPresetCommandParameter(
                                ParameterType,
                                ParameterValue != null ? (String)ParameterValue.Clone() : null);
        }
        #endregion


        #region protected methods
        /// <summary>
        /// Hook for the base class: maps the parameter type to its protocol text through the enum's
        /// ToIntegrationString extension.
        /// </summary>
        protected override string ParameterTypeToIntegrationString(ShadeGroupPresetCommandParameterType parameterType)
        {
            return parameterType.ToIntegrationString();
        }

        /// <summary>
        /// Reverses the method above, parsing protocol text back into the enum.
        /// </summary>
        protected override ShadeGroupPresetCommandParameterType ParseParameterTypeIntegrationstring(string integrationString)
        {
            return integrationString.ParseIntegrationString<ShadeGroupPresetCommandParameterType>();
        }



        #endregion


    }
}
