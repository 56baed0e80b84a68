/*
 * Wraps a single device group command as a message body, kept in the base's property store under
 * the Command key. The command is written to XML as a DeviceGroupCommand element and to JSON under
 * the name Command. In both formats it is left out unless it exists and reports data. Clone copies
 * the command when there is one.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DeviceGroupResourceRepresentation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// Represents one DeviceGroupCommand.
    /// </summary>
    [XmlType]
    [DataContract]
    public class OneDeviceGroupCommand : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Constructor for serialization.
        /// </summary>
        public OneDeviceGroupCommand()
            : base()
        {
        }

        /// <summary>
        /// Constructor for serialization.
        /// </summary>
        public OneDeviceGroupCommand(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Create from one DeviceGroupCommand.
        /// </summary>
        /// <param name="command">DeviceGroupCommand</param>
        public OneDeviceGroupCommand(DeviceGroupCommand command)
            : base()
        {
            // Stored through the property setter, so the command lands under the same Command key
            // that the getter and the JSON helper use.
            this.DeviceGroupCommand = command;
        }

        /// <summary>
        /// Gets or sets the device group command data item in this instance.
        /// </summary>
        [XmlElement]
        public DeviceGroupCommand DeviceGroupCommand
        {
            get
            {
                return this.GetValue<DeviceGroupCommand>(PropertyType.Command);
            }

            set
            {
                this.UpdateValue(PropertyType.Command, value);
            }
        }

        /// <summary>
        /// Gets a flag indicating whether the device group command data item is specified.
        /// </summary>
        [XmlIgnore]
        public bool DeviceGroupCommandSpecified
        {
            get
            {
                // A null command and a command whose HasData is false both count as unspecified,
                // so an empty command is not written to XML.
                return this.DeviceGroupCommand != null && this.DeviceGroupCommand.HasData;
            }
        }

        /// <summary>
        /// Gets or sets the device group command data item in this instance.  Helper for Json serialization.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name="Command", EmitDefaultValue = false)]
        public DeviceGroupCommand DeviceGroupCommandForJsonSerializer
        {
            get
            {
                // Returning null for an unspecified command lets EmitDefaultValue false drop the
                // Command member from the JSON.
                return this.DeviceGroupCommandSpecified ? this.DeviceGroupCommand : null;
            }

            set
            {
                this.DeviceGroupCommand = value;
            }
        }
        
        /// <inheritdoc/>
        public override bool HasData
        {
            get
            {
                // Example: a body holding a command that has no data itself gets nothing from this
                // term and reports only what the base reports.
                return base.HasData || this.DeviceGroupCommandSpecified;
            }
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            // A missing command stays null in the copy; otherwise the copy holds what the
            // command's own Clone returns.
            return new OneDeviceGroupCommand(this.DeviceGroupCommand == null ? null : (DeviceGroupCommand)this.DeviceGroupCommand.Clone());
        }

        /// <inheritdoc/>
        /// Overriden to restrict Values.
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Only the Command key is named, and the base's keys are not added.
            return new PropertyType[] {
                PropertyType.Command };
        }
    }
}
