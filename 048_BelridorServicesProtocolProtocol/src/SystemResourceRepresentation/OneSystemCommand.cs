/*
 * Carries a single SystemCommand as a message body, stored under the Command property key. It is
 * written as the SystemCommand XML element and as "Command" in data-contract output.
 * SystemCommandSpecified gates the XML element. The data-contract property returns null for an
 * empty command, so it is omitted. HasData and Clone rest on the same check and on the command's
 * own HasData and Clone.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class OneSystemCommand : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OneSystemCommand"/> class.
        /// </summary>
        public OneSystemCommand() : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSystemCommand"/> class.
        /// </summary>
        /// <param name="values">The values.</param>
        public OneSystemCommand(PropertyValueDictionary values) : base(values) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSystemCommand"/> class.
        /// </summary>
        /// <param name="command">The command.</param>
        public OneSystemCommand(SystemCommand command)
        {
            // Goes through the property setter, so the command lands in the base store after the
            // implicit parameterless base constructor has run.
            this.SystemCommand = command;
        }

        [XmlElement]
        public SystemCommand SystemCommand
        {
            get { return GetValue<SystemCommand>(PropertyType.Command); }
            set { UpdateValue(PropertyType.Command, value); }
        }

        [XmlIgnore]
        public bool SystemCommandSpecified
        {
            // A null command and a command without data both read as not specified, so neither
            // produces output.
            get { return SystemCommand != null && SystemCommand.HasData; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false, Name = "Command")]
        public SystemCommand SystemCommandForJsonSerializer
        {
            // Null here is dropped by EmitDefaultValue = false; the setter stores the value
            // through SystemCommand.
            get { return SystemCommandSpecified ? SystemCommand : null; }
            set { SystemCommand = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has data.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has data; otherwise, <c>false</c>.
        /// </value>
        public override bool HasData
        {
            // An empty command does not count, so a wrapper built around new SystemCommand() with
            // nothing set reports no data unless the base store has some.
            get { return base.HasData || SystemCommandSpecified; }
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            // Clones the command so the copy and the original share no command object; a null
            // command passes through as null.
            return new OneSystemCommand(this.SystemCommand == null ? null : (SystemCommand)this.SystemCommand.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] { PropertyType.Command };
        }
    }
}
