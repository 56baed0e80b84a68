/*
 * Wraps a single shade group command as a message body. The command sits in the base class's keyed
 * store under the Command key. XML writes it as a ShadeGroupCommand element when it holds data,
 * and JSON writes it under the name Command. A command object that exists but is empty counts as
 * absent in XML, in JSON and in HasData.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation
{
    /// <summary>
    ///     Body to send a command to one of the shade groups.
    /// </summary>
    [XmlType]
    [DataContract]
    public class OneShadeGroupCommand : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="OneShadeGroupCommand" /> class.
        /// </summary>
        public OneShadeGroupCommand()
        {
        }
        
        /// <summary>
        ///     Initializes a new instance of the <see cref="OneShadeGroupCommand" /> class.
        /// </summary>
        /// <param name="values">values for entity</param>
        public OneShadeGroupCommand(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="OneShadeGroupCommand" /> class.
        /// </summary>
        /// <param name="command">the shadegroup command</param>
        public OneShadeGroupCommand(ShadeGroupCommand command)
        {
            // A null command is accepted and simply leaves the body without data.
            this.ShadeGroupCommand = command;
        }

        /// <summary>
        ///     Gets the command for the shade group.
        /// </summary>
        [XmlElement]
        public ShadeGroupCommand ShadeGroupCommand
        {
            // Stored under the Command key. XML names the element after this property,
            // ShadeGroupCommand, while JSON uses the name Command.
            get { return GetValue<ShadeGroupCommand>(PropertyType.Command); }
            set { UpdateValue(PropertyType.Command, value); }
        }

        /// <summary>
        ///     Returns true when command is available (has a value) for this instance.
        /// </summary>
        [XmlIgnore]
        public bool ShadeGroupCommandSpecified
        {
            get
            {
                // Both checks are needed: a null command and an empty one are both unspecified,
                // which keeps either out of XML.
                return this.ShadeGroupCommand != null && this.ShadeGroupCommand.HasData;
            }
        }

        /// <summary>
        ///     Used for JSON serialization of Command which utilizes the 'ShadeGroupCommand' setter for it's value.
        ///     Simple data members need this method to disambiguate from inherited method which represents XML/JSON serialization.  
        ///     ShadeGroupCommandSpecified is called first by the JSON library when the object is serialized.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Command", EmitDefaultValue = false)]
        public ShadeGroupCommand ShadeGroupCommandForJsonSerializer
        {
            get
            {
                // Null for an unset or empty command lets EmitDefaultValue = false drop Command
                // from JSON; a set command is returned as the same instance.
                return ShadeGroupCommandSpecified ? this.ShadeGroupCommand : null;
            }
            set
            {
                this.ShadeGroupCommand = value;
            }
        }

        /// <summary>
        ///     Returns whether or not there is data available
        /// </summary>
        public override bool HasData
        {
            get
            {
                // True as soon as the wrapped command holds data, or when the base store reports
                // data of its own.
                return base.HasData || ShadeGroupCommandSpecified;
            }
        }
                
        /// <summary>
        ///     Clones the object
        /// </summary>
        public override Object Clone()
        {
            // The command is cloned so the new body owns its own copy; a null command stays null.
            return new OneShadeGroupCommand(this.ShadeGroupCommand == null ? null : ((ShadeGroupCommand)this.ShadeGroupCommand.Clone()));
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Command is the only key this body holds.
            return new[] { PropertyType.Command };
        }
    }
}
