/*
 * Wraps a single space-type command as a message body, stored under the Command key of the base
 * property store. The command counts as present only when it is non-null and reports data. That
 * one test decides whether the XML element and the JSON member named Command are written, and it
 * feeds HasData.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.SpaceTypeResourceRepresentation
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [XmlType]
    [DataContract]
    public class OneSpaceTypeCommand : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneSpaceTypeCommand()
        {
        }

        public OneSpaceTypeCommand(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Goes through the property setter, so the command is kept in the property store like any
        /// other assignment.
        /// </summary>
        public OneSpaceTypeCommand(SpaceTypeCommand command)
        {
            SpaceTypeCommand = command;
        }

        [XmlElement]
        public SpaceTypeCommand SpaceTypeCommand
        {
            get { return GetValue<SpaceTypeCommand>(PropertyType.Command); }
            set { UpdateValue(PropertyType.Command, value); }
        }

        [XmlIgnore]
        public bool SpaceTypeCommandSpecified
        {
            // Null is tested first, so HasData is never read on a missing command.
            get { return this.SpaceTypeCommand != null && SpaceTypeCommand.HasData; }
        }

        /// <summary>
        /// Used when serializing to JSON
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Command", EmitDefaultValue = false)]
        public SpaceTypeCommand SpaceTypeCommandForJsonSerializer
        {
            // An absent or empty command yields null here, and EmitDefaultValue=false then keeps
            // Command out of the JSON.
            get { return this.SpaceTypeCommandSpecified ? this.SpaceTypeCommand : null; }
            set { this.SpaceTypeCommand = value; }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData ||
                       SpaceTypeCommandSpecified;
            }
        }

        public override object Clone()
        {
            // A null command stays null in the copy; otherwise the copy receives the command's own
            // Clone.
            return new OneSpaceTypeCommand(SpaceTypeCommand == null ? null : (SpaceTypeCommand)SpaceTypeCommand.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
                       {
                           PropertyType.Command,
                       };
        }
    }
}
