/*
 * Holds an optional alert server command type, kept under PropertyType.CommandType. The typed
 * CommandType is hidden from XmlSerializer and has no DataMember, so both serializers see only
 * CommandTypeForSerialization. That string is produced by ToIntegrationString and parsed back by
 * ParseIntegrationString. The XML type is named AlertServerCommand, while the data contract is
 * named Command.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AlertServerResourceRepresentation;

using System.Xml.Serialization;
using System.Collections.Generic;
using Belridor.Core.Utils;
using System.Runtime.Serialization;

/// <summary>
/// Represents the data available to AlertServer child resource commands
/// </summary>
[XmlType(TypeName = "AlertServerCommand")]
[DataContract(Name="Command")]
public class AlertServerCommand : PropertyValueObjectBase
{
    // DO NOT REMOVE: Empty Constructing is required by Xml Deserialization.
    public AlertServerCommand() { }

    public AlertServerCommand(PropertyValueDictionary values) : base(values) { }

    public AlertServerCommand(AlertServerCommandType? commandType)
    {
        CommandType = commandType;
    }

    #region Properties

    /// <summary>
    /// Gets or sets the AlertServer command type.
    /// </summary>
    [XmlIgnore]
    public AlertServerCommandType? CommandType
    {
        get { return GetValue<AlertServerCommandType?>(PropertyType.CommandType); }
        set { UpdateValue(PropertyType.CommandType, value); }
    }

    /// <summary>
    /// Gets or Sets the string reference for the Command Type
    /// </summary>
    [XmlElement(ElementName = "CommandType")]
	[DataMember(Name = "CommandType", EmitDefaultValue = false)]
	public string? CommandTypeForSerialization
    {
        // A null CommandType yields a null string, which XmlSerializer leaves out and
        // EmitDefaultValue=false drops from JSON.
        get { return CommandType.HasValue ? CommandType.Value.ToIntegrationString() : null; }
        set
        {
            // Both null and empty input clear the command type instead of being parsed.
            if (string.IsNullOrEmpty(value))
            {
                CommandType = null;
            }
            else
            {
                CommandType = value.ParseIntegrationString<AlertServerCommandType>();
            }
        }
    }

    public override bool HasData
    {
        get { return base.HasData || CommandType.HasValue; }
    }

    #endregion

    #region Clone

    /// <summary>
    /// Only CommandType is copied; it is a nullable value and needs no deeper clone.
    /// </summary>
    public override object Clone()
    {
        return new AlertServerCommand
        {
            CommandType = this.CommandType,
        };
    }
    #endregion

    #region Protected Methods

    #region PropertyValueObjectBase

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return new [] 
        {
            PropertyType.CommandType,
        };
    }

    #endregion

    #endregion
}
