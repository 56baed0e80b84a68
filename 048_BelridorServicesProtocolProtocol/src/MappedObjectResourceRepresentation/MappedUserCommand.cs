/*
 * A user command that carries, besides the base command type and its list of UserCommandParameter
 * items, up to five parameter blocks: add one mapped user, add or update many mapped users, and
 * get or add preferences for many users. Each block is stored in the shared property dictionary
 * under its own PropertyType key and has three faces: an XML element, an XmlIgnore Specified flag
 * that is true only for a non-null block holding data, and a JSON twin that returns null when that
 * flag is false. HasData, Clone and the allowed-key list each walk the same five blocks, so a new
 * block needs a place in all three.
 */
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.MappedObjectResourceRepresentation;

/// <summary>
/// Named "MappedUserCommand" in XML but "Command" in the data contract used for JSON.
/// </summary>
[XmlType(TypeName = "MappedUserCommand")]
[System.Runtime.Serialization.DataContract(Name = "Command")]
public class MappedUserCommand : CommandBase<UserCommandType, UserCommandParameterType, UserCommandParameter>
{
    public MappedUserCommand()
    {
    }
    public MappedUserCommand(PropertyValueDictionary values) : base(values)
    {
    }
    public MappedUserCommand(UserCommandType? commandType) : base (commandType)
    {
    }
    public MappedUserCommand(UserCommandType? commandType, IEnumerable<UserCommandParameter> parameters) : base(commandType, parameters)
    {
    }

    [XmlElement]
    public AddMappedUserCommandParameters? AddMappedUserCommandParameters
    {
        get => GetValue<AddMappedUserCommandParameters?>(PropertyType.AddMappedUserCommandParameters);
        set => UpdateValue(PropertyType.AddMappedUserCommandParameters, value);
    }

    /// <summary>
    /// Returns null unless the block holds data, so EmitDefaultValue = false leaves an empty block
    /// out of JSON; the setter writes straight to the stored property.
    /// </summary>
    [XmlIgnore]
    [System.Runtime.Serialization.DataMember(Name= "AddMappedUserCommandParameters", EmitDefaultValue = false)]
    public AddMappedUserCommandParameters? AddMappedUserCommandParametersForJsonSerializer
    {
        get => AddMappedUserCommandParametersSpecified ? AddMappedUserCommandParameters : null;
        set => AddMappedUserCommandParameters = value;
    }
    /// <summary>
    /// Also used by HasData, and by the JSON twin above to decide whether the block is emitted.
    /// </summary>
    [XmlIgnore]
    public bool AddMappedUserCommandParametersSpecified => this.AddMappedUserCommandParameters is not null && this.AddMappedUserCommandParameters.HasData;

    /// <summary>
    /// Stored under the AddMappedUsersCommandParameters key, whose name differs from the property
    /// name.
    /// </summary>
    [XmlElement]
    public AddMultipleMappedUserCommandParameters? AddMultipleMappedUserCommandParameters
    {
        get => GetValue<AddMultipleMappedUserCommandParameters?>(PropertyType.AddMappedUsersCommandParameters);
        set => UpdateValue(PropertyType.AddMappedUsersCommandParameters, value);
    }

    /// <summary>
    /// True only for a non-null block with data; HasData, the JSON twin and Clone all rely on it.
    /// </summary>
    [XmlIgnore]
    public bool MultipleAddMappedUserCommandParametersSpecified => this.AddMultipleMappedUserCommandParameters is not null && this.AddMultipleMappedUserCommandParameters.HasData;
    /// <summary>
    /// Serialized to JSON as "AddMultipleMappedUserCommandParameters", although the C# property
    /// name puts Multiple first.
    /// </summary>
    [XmlIgnore]
    [System.Runtime.Serialization.DataMember(Name= "AddMultipleMappedUserCommandParameters", EmitDefaultValue =false)]
    public AddMultipleMappedUserCommandParameters? MultipleAddMappedUserCommandParametersForJsonSerializer
    {
        get => MultipleAddMappedUserCommandParametersSpecified ? AddMultipleMappedUserCommandParameters : null;
        set => AddMultipleMappedUserCommandParameters = value;
    }

    /// <summary>
    /// Stored under the AddUserPreferencesForMultipleUsersCommandParameters key, one of the five
    /// that GetAllowablePropertyTypes appends.
    /// </summary>
    [XmlElement]
    public AddUserPreferencesForMultipleUsersCommandParameters?
        AddUserPreferencesForMultipleUsersCommandParameters
    {
        get =>
            GetValue<AddUserPreferencesForMultipleUsersCommandParameters?>(
                PropertyType.AddUserPreferencesForMultipleUsersCommandParameters);
        set => UpdateValue(PropertyType.AddUserPreferencesForMultipleUsersCommandParameters, value);
    }

    [XmlIgnore]
    public bool AddUserPreferencesForMultipleUsersCommandParametersSpecified =>
        AddUserPreferencesForMultipleUsersCommandParameters != null &&
        AddUserPreferencesForMultipleUsersCommandParameters.HasData;
    [XmlIgnore]
    [System.Runtime.Serialization.DataMember(Name= "AddUserPreferencesForMultipleUsersCommandParameters", EmitDefaultValue =false)]
    public AddUserPreferencesForMultipleUsersCommandParameters?
        AddUserPreferencesForMultipleUsersCommandParametersForJsonSerializer
    {
        get => AddUserPreferencesForMultipleUsersCommandParametersSpecified
            ? AddUserPreferencesForMultipleUsersCommandParameters
            : null;
        set => AddUserPreferencesForMultipleUsersCommandParameters = value;
    }

    [XmlElement]
    public GetUserPreferencesForMultipleUsersCommandParameters?
        GetUserPreferencesForMultipleUsersCommandParameters
    {
        get =>
            GetValue<GetUserPreferencesForMultipleUsersCommandParameters?>(
                PropertyType.GetUserPreferencesForMultipleUsersCommandParameters);
        set => UpdateValue(PropertyType.GetUserPreferencesForMultipleUsersCommandParameters, value);
    }

    /// <summary>
    /// Like the other flags, this decides both whether the JSON twin below emits the block and
    /// whether Clone copies it.
    /// </summary>
    [XmlIgnore]
    public bool GetUserPreferencesForMultipleUsersCommandParametersSpecified =>
        GetUserPreferencesForMultipleUsersCommandParameters != null &&
        GetUserPreferencesForMultipleUsersCommandParameters.HasData;

    [XmlIgnore]
    [System.Runtime.Serialization.DataMember(Name= "GetUserPreferencesForMultipleUsersCommandParameters", EmitDefaultValue = false)]
    public GetUserPreferencesForMultipleUsersCommandParameters?
        GetUserPreferencesForMultipleUsersCommandParametersForJsonSerializer
    {
        get =>
            GetUserPreferencesForMultipleUsersCommandParametersSpecified
                ? GetUserPreferencesForMultipleUsersCommandParameters
                : null;
        set => GetUserPreferencesForMultipleUsersCommandParameters = value;
    }

    /// <summary>
    /// Stored under the UpdateMappedUsersCommandParameters key, whose name differs from the
    /// property name.
    /// </summary>
    [XmlElement]
    public UpdateMultipleMappedUserCommandParameters? UpdateMultipleMappedUserCommandParameters
    {
        get => GetValue<UpdateMultipleMappedUserCommandParameters?>(PropertyType.UpdateMappedUsersCommandParameters);
        set => UpdateValue(PropertyType.UpdateMappedUsersCommandParameters, value);
    }

    [XmlIgnore]
    public bool MultipleUpdateMappedUserCommandParametersSpecified => this.UpdateMultipleMappedUserCommandParameters is not null && this.UpdateMultipleMappedUserCommandParameters.HasData;

    [XmlIgnore]
    [System.Runtime.Serialization.DataMember(Name= "UpdateMultipleMappedUserCommandParameters", EmitDefaultValue = false)]
    public UpdateMultipleMappedUserCommandParameters? MultipleUpdateMappedUserCommandParametersForJsonSerializer
    {
        get => MultipleUpdateMappedUserCommandParametersSpecified ? UpdateMultipleMappedUserCommandParameters : null;
        set => UpdateMultipleMappedUserCommandParameters = value;
    }
    /// <summary>
    /// True when any parameter in the list holds data; an empty list gives false.
    /// </summary>
    protected override bool AtLeastOneParameterHasValue() => Parameter.Any(parameter => parameter.HasData);

    /// <summary>
    /// Builds the deep copy step by step: a new command with the same command type, then clones of
    /// every parameter in their original order, then the five blocks.
    /// </summary>
    public override object Clone()
    {
        var mappedUserCommand = new MappedUserCommand(CommandType);

        // Each clone is cast back to UserCommandParameter, so a parameter whose Clone returns
        // another type throws InvalidCastException here.
        Parameter.ForEach(userCommandParameter => { mappedUserCommand.Parameter!.Add((UserCommandParameter)userCommandParameter.Clone()); });

        // The single add block is cloned whenever it is non-null, even with no data; the four
        // blocks below are cloned only when their Specified flag is true and are set to null
        // otherwise.
        mappedUserCommand.AddMappedUserCommandParameters = AddMappedUserCommandParameters != null ? (AddMappedUserCommandParameters)AddMappedUserCommandParameters.Clone() : null;
        mappedUserCommand.AddMultipleMappedUserCommandParameters = MultipleAddMappedUserCommandParametersSpecified ? (AddMultipleMappedUserCommandParameters)AddMultipleMappedUserCommandParameters!.Clone() : null;
        mappedUserCommand.UpdateMultipleMappedUserCommandParameters = MultipleUpdateMappedUserCommandParametersSpecified ? (UpdateMultipleMappedUserCommandParameters)UpdateMultipleMappedUserCommandParameters!.Clone() : null;
        mappedUserCommand.GetUserPreferencesForMultipleUsersCommandParameters =
            GetUserPreferencesForMultipleUsersCommandParametersSpecified
                ? (GetUserPreferencesForMultipleUsersCommandParameters?)
                GetUserPreferencesForMultipleUsersCommandParameters!.Clone()
                : null;
        mappedUserCommand.AddUserPreferencesForMultipleUsersCommandParameters =
            AddUserPreferencesForMultipleUsersCommandParametersSpecified
                ? (AddUserPreferencesForMultipleUsersCommandParameters?)
                AddUserPreferencesForMultipleUsersCommandParameters!.Clone()
                : null;

        return mappedUserCommand;
    }

    /// <summary>
    /// Conversion between UserCommandType and its wire string goes through the ToIntegrationString
    /// and ParseIntegrationString extensions.
    /// </summary>
    protected override string CommandTypeToIntegrationString(UserCommandType commandType) =>
        commandType.ToIntegrationString();
    /// <summary>
    /// Returns the first parameter of the given type, so later duplicates are ignored; returns null
    /// when none match.
    /// </summary>
    public override UserCommandParameter? GetParameter(UserCommandParameterType parameterType)
    {
        return this.Parameter.Where(parameter => parameter.ParameterType == parameterType).FirstOrDefault();
    }
    protected override UserCommandType ParseCommandTypeIntegrationstring(string integrationString) => integrationString.ParseIntegrationString<UserCommandType>();
    /// <summary>
    /// Appends the five block keys to the base list; the two multiple-user blocks use
    /// AddMappedUsersCommandParameters and UpdateMappedUsersCommandParameters.
    /// </summary>
    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return base.GetAllowablePropertyTypes().Concat([PropertyType.AddMappedUserCommandParameters, PropertyType.UpdateMappedUsersCommandParameters, PropertyType.AddMappedUsersCommandParameters,
            PropertyType.GetUserPreferencesForMultipleUsersCommandParameters, PropertyType.AddUserPreferencesForMultipleUsersCommandParameters]);
    }

    ///<inheritdoc/>
    public override bool HasData => base.HasData
                                    || AddMappedUserCommandParametersSpecified
                                    || MultipleUpdateMappedUserCommandParametersSpecified
                                    || MultipleAddMappedUserCommandParametersSpecified
                                    || GetUserPreferencesForMultipleUsersCommandParametersSpecified
                                    || AddUserPreferencesForMultipleUsersCommandParametersSpecified;
}
