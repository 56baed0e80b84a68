/*
 * Represents a command on the current user, built on CommandBase with CurrentUserCommandType as
 * its command kind and a list of CurrentUserCommandParameter entries inherited as Parameter.
 * Besides the flat parameters it can carry two structured payloads,
 * SendForgotPasswordEmailParameters and ResetPasswordParameters. Each payload is stored under its
 * own PropertyType key and is written to XML or JSON only when it is present and holds data. The
 * overrides plug the current-user enums into the base: command types are converted to and from
 * integration strings through the Belridor.Core.Utils extensions, and parameters are looked up by
 * type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.UserCredentialsResourceRepresentation;

[DataContract(Name="Command")]
[XmlType(TypeName = "CurrentUserCommand")]
public partial class CurrentUserCommand : CommandBase<CurrentUserCommandType, CurrentUserCommandParameterType, CurrentUserCommandParameter>
{
    #region Construction

    public CurrentUserCommand()
    {
    }

    public CurrentUserCommand(PropertyValueDictionary values)
        : base(values)
    {
    }

    public CurrentUserCommand(CurrentUserCommandType? commandType)
        : base(commandType)
    {
    }

    public CurrentUserCommand(CurrentUserCommandType? commandType, IEnumerable<CurrentUserCommandParameter> parameters)
        : base(commandType, parameters)
    {
    }

    #endregion

    #region Properties

    /// <summary>
    /// The property and JSON names read SendForget while the type and its property key read
    /// SendForgot. In JSON the member appears as SendForgetPasswordEmailParameters.
    /// </summary>
    [XmlElement]
    public SendForgotPasswordEmailParameters? SendForgetPasswordEmailParameters
    {
        get { return GetValue<SendForgotPasswordEmailParameters?>(PropertyType.SendForgotPasswordEmailParameters); }
        set { UpdateValue(PropertyType.SendForgotPasswordEmailParameters, value); }
    }

    [XmlIgnore]
    public bool SendForgetPasswordEmailParametersSpecified
    {
        // A payload object with no data counts as absent. It is not written to XML, and the JSON
        // getter returns null, which EmitDefaultValue = false drops.
        get { return SendForgetPasswordEmailParameters != null && SendForgetPasswordEmailParameters.HasData; }
    }

    [XmlIgnore]
    [DataMember(Name = "SendForgetPasswordEmailParameters", EmitDefaultValue = false)]
    public SendForgotPasswordEmailParameters? SendForgetPasswordEmailParametersForJsonSerializer
    {
        get
        {
            if (SendForgetPasswordEmailParametersSpecified)
            {
                return SendForgetPasswordEmailParameters;
            }
            return null;
        }
        set { SendForgetPasswordEmailParameters = value; }
    }

    [XmlElement]
    public ResetPasswordParameters? ResetPasswordParameters
    {
        get { return GetValue<ResetPasswordParameters?>(PropertyType.ResetPasswordParameters); }
        set { UpdateValue(PropertyType.ResetPasswordParameters, value); }
    }

    [XmlIgnore]
    public bool ResetPasswordParametersSpecified
    {
        get { return ResetPasswordParameters != null && ResetPasswordParameters.HasData; }
    }

    [XmlIgnore]
    [DataMember(Name = "ResetPasswordParameters", EmitDefaultValue = false)]
    public ResetPasswordParameters? ResetPasswordParametersForJsonSerializer
    {
        get
        {
            if (ResetPasswordParametersSpecified)
            {
                return ResetPasswordParameters;
            }
            return null;
        }
        set { ResetPasswordParameters = value; }
    }

    #endregion

    #region Implementation

    /// <summary>
    /// True when at least one entry in Parameter reports data. An empty list, or one where every
    /// entry is empty, gives false; the two structured payloads are not considered here.
    /// </summary>
    protected override bool AtLeastOneParameterHasValue()
    {
        return Parameter.Any(parameter => parameter.HasData);
    }

    #region IClonable Implementation

    /// <summary>
    /// Rebuilds the command through the command-type constructor and appends a clone of each
    /// parameter in order. It then clones each payload whenever it is non-null, even if that
    /// payload has no data.
    /// </summary>
    public override object Clone()
    {
        CurrentUserCommand currentUserCommand = new CurrentUserCommand(CommandType);
        Parameter.ForEach(currentUserCommandParameter =>
        {
            currentUserCommand.Parameter.Add((CurrentUserCommandParameter)currentUserCommandParameter.Clone());
        });
        currentUserCommand.SendForgetPasswordEmailParameters = SendForgetPasswordEmailParameters == null ? null : (SendForgotPasswordEmailParameters)SendForgetPasswordEmailParameters.Clone();
        currentUserCommand.ResetPasswordParameters = ResetPasswordParameters == null ? null : (ResetPasswordParameters)ResetPasswordParameters.Clone();
        return currentUserCommand;
    }

    protected override string CommandTypeToIntegrationString(CurrentUserCommandType commandType)
    {
        return commandType.ToIntegrationString();
    }

    #endregion
    #region Parameters

    /// <summary>
    /// Returns the first parameter whose ParameterType matches, so of two entries with the same
    /// type only the earlier one is found. With no match, FirstOrDefault yields null.
    /// </summary>
    public override CurrentUserCommandParameter ? GetParameter(CurrentUserCommandParameterType parameterType)
    {
        return Parameter.Where(parameter => parameter.ParameterType== parameterType).FirstOrDefault();
    }

    #endregion
    #region ParseString

    /// <summary>
    /// Delegates to the generic ParseIntegrationString extension, the counterpart of the
    /// ToIntegrationString call in CommandTypeToIntegrationString.
    /// </summary>
    protected override CurrentUserCommandType ParseCommandTypeIntegrationstring(string? integrationString)
    {
        return integrationString.ParseIntegrationString<CurrentUserCommandType>();
    }

    #endregion
    #region IPropertyBag Implementation

    /// <summary>
    /// Appends the two payload keys after the keys CommandBase allows, so one allowed set covers
    /// both the base values and the payloads.
    /// </summary>
    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return base.GetAllowablePropertyTypes().Concat(new PropertyType[]
        {
            PropertyType.SendForgotPasswordEmailParameters,
            PropertyType.ResetPasswordParameters,
        });
    }

    #endregion

    #endregion
}
