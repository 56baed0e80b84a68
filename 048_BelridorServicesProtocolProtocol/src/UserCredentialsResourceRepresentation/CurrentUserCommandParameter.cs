/*
 * A single typed parameter of a CurrentUserCommand: a CurrentUserCommandParameterType plus a
 * string value, both held by CommandParameterBase. The class supplies a clone and the two
 * conversions between the parameter type enum and its integration string, both delegated to the
 * Belridor.Core.Utils extensions.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.UserCredentialsResourceRepresentation;

[DataContract(Name="Parameter")]
[XmlType(TypeName = "CurrentUserCommandParameter")]
public partial class CurrentUserCommandParameter : CommandParameterBase<CurrentUserCommandParameterType>
{
    public CurrentUserCommandParameter()
    {

    }

    public CurrentUserCommandParameter(PropertyValueDictionary values)
        : base(values)
    {
    }

    public CurrentUserCommandParameter(CurrentUserCommandParameterType? parameterType, string? parameterValue)
        : base(parameterType, parameterValue)
    {
    }

    #region Clonable Implementation

    /// <summary>
    /// Copies the type and the value into a new instance through the two-argument constructor; a
    /// null value stays null.
    /// </summary>
    public override object Clone()
    {
        return new CurrentUserCommandParameter(ParameterType, ParameterValue==null?null:(string)ParameterValue.Clone());
    }

    protected override string ParameterTypeToIntegrationString(CurrentUserCommandParameterType parameterType)
    {
        return parameterType.ToIntegrationString();
    }

    protected override CurrentUserCommandParameterType ParseParameterTypeIntegrationstring(string? integrationString)
    {
        return integrationString.ParseIntegrationString<CurrentUserCommandParameterType>();
    }

    #endregion
}
