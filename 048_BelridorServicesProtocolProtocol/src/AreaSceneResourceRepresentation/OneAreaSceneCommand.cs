/*
 * Wraps a single scene command as a message body, stored in the property bag under the Command
 * key. XML writes it as a SceneCommand element only when it has data, and JSON writes it as
 * Command through a wrapper that returns null otherwise. Clone copies the command through the
 * command's own Clone.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaSceneResourceRepresentation
{
    [MessageBodyType("OneSceneCommand")]
    [XmlType(TypeName = "OneSceneCommand")]
    [DataContract]
    public class OneAreaSceneCommand : PropertyValueObjectBase, ICommuniqueBody
    {
        public OneAreaSceneCommand()
        {
        }

        public OneAreaSceneCommand(PropertyValueDictionary values) : base(values)
        {
        }

        public OneAreaSceneCommand(AreaSceneCommand command)
        {
            AreaSceneCommand = command;
        }

        [XmlElement(ElementName = "SceneCommand")]
        public AreaSceneCommand AreaSceneCommand
        {
            get => GetValue<AreaSceneCommand>(PropertyType.Command);
            set => UpdateValue(PropertyType.Command, value);
        }

        [XmlIgnore]
        public bool AreaSceneCommandSpecified => AreaSceneCommand != null && AreaSceneCommand.HasData;

        [XmlIgnore]
        [DataMember(Name = "Command", EmitDefaultValue = false)]
        public AreaSceneCommand AreaSceneCommandForJsonSerializer
        {
            get => AreaSceneCommandSpecified ? AreaSceneCommand : null;
            set => AreaSceneCommand = value;
        }

        public override bool HasData => base.HasData || AreaSceneCommandSpecified;

        public override object Clone()
        {
            // A null command stays null in the copy, so Clone is never called on null.
            return new OneAreaSceneCommand(AreaSceneCommand == null? null : (AreaSceneCommand)AreaSceneCommand.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
            {
               PropertyType.Command
            };
        }
    }
}
