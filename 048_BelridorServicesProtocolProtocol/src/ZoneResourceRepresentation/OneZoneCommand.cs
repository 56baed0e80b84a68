/*
 * Carries one zone command as a message body, kept in the base property store under the Command
 * key. ZoneCommandSpecified is true only when the command exists and itself reports HasData. An
 * attached but empty command is therefore skipped in XML, and ZoneCommandForJsonSerializer yields
 * null so the JSON member is omitted. Clone copies the command through its own Clone and keeps
 * null as null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class OneZoneCommand : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneZoneCommand()
        {
        }

        public OneZoneCommand(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Stores the given command, which may be null, through the same property as the setter.
        /// </summary>
        public OneZoneCommand(ZoneCommand command)
        {
            this.ZoneCommand = command;
        }

        [XmlElement]
        public ZoneCommand ZoneCommand
        {
            get { return this.GetValue<ZoneCommand>(PropertyType.Command); }
            set { this.UpdateValue(PropertyType.Command, value); }
        }

        [XmlIgnore]
        public bool ZoneCommandSpecified
        {
            // A non-null command with no data of its own counts as absent, just like null.
            get { return this.ZoneCommand != null && this.ZoneCommand.HasData; }
            
        }

        [XmlIgnore]
        [DataMember(Name = ProtocolResourceTypeNames.Command, EmitDefaultValue = false)]
        public ZoneCommand ZoneCommandForJsonSerializer
        {
            // Returning null here makes EmitDefaultValue = false omit the JSON member.
            get { return this.ZoneCommandSpecified ? this.ZoneCommand : null; }
            set { this.ZoneCommand = value; }
        }

        public override bool HasData
        {
            get { return base.HasData || ZoneCommandSpecified; }
        }

        public override object Clone()
        {
            // Null stays null; otherwise the clone holds a separate copy of the command.
            return new OneZoneCommand(this.ZoneCommand == null ? null : (ZoneCommand)this.ZoneCommand.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] {PropertyType.Command};
        }
    }
}
