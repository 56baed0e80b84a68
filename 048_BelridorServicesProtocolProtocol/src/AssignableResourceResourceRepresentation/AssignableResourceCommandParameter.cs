/*
 * Represents one parameter of an assignable resource command by closing CommandParameterBase over
 * the parameter type enum, which the base pairs with a string value. This class supplies the
 * conversion of the parameter type to and from its integration string, using the
 * Belridor.Core.Utils extension methods. It also supplies a Clone that copies both the type and the
 * value.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AssignableResourceResourceRepresentation
{
    using Belridor.Core.Utils;

    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    ///     Definition for a command parameter.
    /// </summary>
    [DataContract(Name = "Parameter")]
    [XmlType(TypeName = "AssignableResourceCommandParameter")]
    public class AssignableResourceCommandParameter : CommandParameterBase<AssignableResourceCommandParameterType>
    {
        #region Constructors and Destructors

        public AssignableResourceCommandParameter()
        {
        }

        public AssignableResourceCommandParameter(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Both arguments may be null; they are passed straight to the base.
        /// </summary>
        public AssignableResourceCommandParameter(
            AssignableResourceCommandParameterType? parameterType, 
            string parameterValue)
            : base(parameterType, parameterValue)
        {
        }

        #endregion

        /// <summary>
        /// ParameterType is a nullable enum and copies by value; the string is cloned only when not
        /// null.
        /// </summary>
        public override object Clone()
        {
            return new AssignableResourceCommandParameter(
                this.ParameterType, 
                this.ParameterValue == null ? null : (string)this.ParameterValue.Clone());
        }

        protected override string ParameterTypeToIntegrationString(AssignableResourceCommandParameterType parameterType)
        {
            // Delegates to the ToIntegrationString extension for the parameter type enum.
            return parameterType.ToIntegrationString();
        }

        protected override AssignableResourceCommandParameterType ParseParameterTypeIntegrationstring(
            string integrationString)
        {
            // Inverse of ParameterTypeToIntegrationString, parsing through the
            // ParseIntegrationString extension.
            return integrationString.ParseIntegrationString<AssignableResourceCommandParameterType>();
        }
    }
}
