/*
 * Carries one zone-type group command as a message body, kept under the same Command key that
 * OneZoneCommand uses. The command counts as specified only when it is non-null and reports
 * HasData. That flag hides an empty command from XmlSerializer, and it makes
 * ZoneCommandForJsonSerializer return null so the JSON Command member is left out. Clone copies
 * the command through its own Clone and keeps null as null.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class OneZoneTypeGroupCommand : PropertyValueObjectBase, ICommuniqueBody 
    {
        public OneZoneTypeGroupCommand()
        {
        }

        public OneZoneTypeGroupCommand(PropertyValueDictionary values)
            : base(values)
        {
        }

        public OneZoneTypeGroupCommand(ZoneTypeGroupCommand command)
        {
            // Stores the command as given; null leaves this body with no data of its own.
            this.ZoneTypeGroupCommand = command;
        }

        [XmlElement]
        public ZoneTypeGroupCommand ZoneTypeGroupCommand
        {
            get { return this.GetValue<ZoneTypeGroupCommand>(PropertyType.Command); }
            set { this.UpdateValue(PropertyType.Command, value); }
        }

        [XmlIgnore]
        public bool ZoneTypeGroupCommandSpecified
        {
            // A present command with no data is treated the same as a missing one.
            get { return this.ZoneTypeGroupCommand != null && this.ZoneTypeGroupCommand.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = ProtocolResourceTypeNames.Command, EmitDefaultValue = false)]
        public ZoneTypeGroupCommand ZoneCommandForJsonSerializer
        {
            // Null here lets EmitDefaultValue = false drop the JSON member.
            get { return this.ZoneTypeGroupCommandSpecified ? this.ZoneTypeGroupCommand : null; }
            set { this.ZoneTypeGroupCommand = value; }
        }

        public override bool HasData
        {
            get { return base.HasData || ZoneTypeGroupCommandSpecified; }
        }

        public override object Clone()
        {
            // The copy holds its own clone of the command, or null when there is none.
            return new OneZoneTypeGroupCommand(this.ZoneTypeGroupCommand == null ? null : (ZoneTypeGroupCommand)this.ZoneTypeGroupCommand.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Only the Command key is accepted, which is the key the command accessor uses.
            return new[] { PropertyType.Command };
        }
    }
}
