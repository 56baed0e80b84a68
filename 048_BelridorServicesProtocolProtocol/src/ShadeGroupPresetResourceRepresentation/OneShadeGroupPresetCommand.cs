/*
 * Message body wrapping a single shade group preset command. The command is written as
 * PresetCommand in XML and Command in JSON. It is kept under the Command key of the base class's
 * keyed store. A command that holds no data is treated as absent by XML, JSON and HasData alike.
 * Clone makes a deep copy by cloning the wrapped command.
 */
using JetBrains.Annotations;
using Belridor.Services.Protocol.ProtocolDataContract;
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupPresetResourceRepresentation
{
    [MessageBodyType("OnePresetCommand")]
    [XmlType(TypeName = "OneShadeGroupPresetCommand")]
    [DataContract(Name = "OnePresetCommand")]
    public class OneShadeGroupPresetCommand : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneShadeGroupPresetCommand()
        {
        }

        public OneShadeGroupPresetCommand(PropertyValueDictionary values)
            : base(values)
        {
        }

        public OneShadeGroupPresetCommand(ShadeGroupPresetCommand command)
        {
            this.ShadeGroupPresetCommand = command;
        }

        [XmlElement(ElementName = "PresetCommand")]
        public ShadeGroupPresetCommand ShadeGroupPresetCommand
        {
            get { return GetValue<ShadeGroupPresetCommand>(PropertyType.Command); }
            set { UpdateValue(PropertyType.Command, value); }
        }

        [XmlIgnore]
        public bool ShadeGroupPresetCommandSpecified
        {
            // Null and empty commands both count as unspecified, so XmlSerializer never writes an
            // empty PresetCommand element.
            get { return this.ShadeGroupPresetCommand != null && this.ShadeGroupPresetCommand.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "Command", EmitDefaultValue = false)]
        public ShadeGroupPresetCommand PresetCommandForJsonSerializer
        {
            // Returns null unless the command holds data, letting JSON drop the member. The setter
            // writes through to ShadeGroupPresetCommand.
            get { return ShadeGroupPresetCommandSpecified ? this.ShadeGroupPresetCommand : null; }
            set { this.ShadeGroupPresetCommand = value; }
        }

        public override bool HasData
        {
            get { return base.HasData || this.ShadeGroupPresetCommandSpecified; }
        }

        public override Object Clone()
        {
            // A null command stays null in the copy. Otherwise ShadeGroupPresetCommand.Clone
            // copies its type and clones each parameter.
            return new OneShadeGroupPresetCommand( this.ShadeGroupPresetCommand == null ? null : (ShadeGroupPresetCommand)this.ShadeGroupPresetCommand.Clone() );
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new List<PropertyType>()
                   {
                       PropertyType.Command
                   };
        }
    }
}
