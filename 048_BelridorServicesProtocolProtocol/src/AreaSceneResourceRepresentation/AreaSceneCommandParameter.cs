/*
 * Specializes the generic command parameter base for area scenes, pairing a parameter type enum
 * with a string value. Parameter type names are converted to and from their integration strings.
 * The parameter is named SceneCommandParameter in XML and Parameter in JSON.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaSceneResourceRepresentation
{
    [XmlType(TypeName = "SceneCommandParameter")]
    [DataContract(Name = "Parameter")]
    public class AreaSceneCommandParameter : CommandParameterBase<AreaSceneCommandParameterType>
    {
        #region Constructors

        public AreaSceneCommandParameter()
        {
        }

        public AreaSceneCommandParameter(PropertyValueDictionary values) : base(values)
        {
        }

        public AreaSceneCommandParameter(AreaSceneCommandParameterType? parameterType, string parameterValue)
            : base(parameterType, parameterValue)
        {
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Copies the type and the value into a new parameter; a null value stays null.
        /// </summary>
        public override object Clone()
        {
            return new AreaSceneCommandParameter(ParameterType, ParameterValue != null ? (string)ParameterValue.Clone() : null);
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Maps the parameter type enum to and from its integration string with the shared
        /// extension methods.
        /// </summary>
        protected override string ParameterTypeToIntegrationString(AreaSceneCommandParameterType parameterType)
        {
            return parameterType.ToIntegrationString();
        }

        protected override AreaSceneCommandParameterType ParseParameterTypeIntegrationstring(string integrationString)
        {
            return integrationString.ParseIntegrationString<AreaSceneCommandParameterType>();
        }

        #endregion
    }
}
