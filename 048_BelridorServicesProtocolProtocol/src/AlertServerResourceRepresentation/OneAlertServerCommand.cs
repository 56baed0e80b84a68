/*
 * Wraps one alert server command, implements ICommuniqueBody, and keeps the command under
 * PropertyType.Command. XmlSerializer emits the AlertServerCommand element only when
 * AlertServerCommandSpecified is true. DataContractSerializer reads and writes it under the name
 * Command through AlertServerCommandForJsonSerializer, which returns null for a missing or empty
 * command so the member is omitted. Clone deep-copies the command.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AlertServerResourceRepresentation;

using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;

/// <summary>
/// Represents a single AlertServer command
/// </summary>
[XmlType]
[DataContract]
public class OneAlertServerCommand : PropertyValueObjectBase, ICommuniqueBody
{
	public OneAlertServerCommand() { }

    public OneAlertServerCommand(PropertyValueDictionary values) :
        base(values)
    { }

    public OneAlertServerCommand(AlertServerCommand command)
    {
        AlertServerCommand = command;
    }

    [XmlElement]
    public AlertServerCommand AlertServerCommand
    {
        get { return GetValue<AlertServerCommand>(PropertyType.Command); }
        set { UpdateValue(PropertyType.Command, value); }
    }

    [XmlIgnore]
    public bool AlertServerCommandSpecified
    {
        // A command with no CommandType and with base.HasData false reports no data, so it is left
        // out of both XML and JSON.
        get { return AlertServerCommand != null && AlertServerCommand.HasData; }
    }

    [XmlIgnore]
    [DataMember(Name = "Command", EmitDefaultValue = false)]
    public AlertServerCommand AlertServerCommandForJsonSerializer
    {
        get { return AlertServerCommandSpecified ? AlertServerCommand : null; }
        set { AlertServerCommand = value; }
    }

    public override bool HasData
    {
        get
        {
            return base.HasData || AlertServerCommandSpecified;
        }
    }

    #region ICloneable

    public override object Clone()
    {
        return new OneAlertServerCommand(AlertServerCommand == null ? null : (AlertServerCommand)AlertServerCommand.Clone());
    }

    #endregion

    #region PropertyValueObjectBase

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
        return new PropertyType[]
        {
            PropertyType.Command,
        };
    }
    #endregion

}
