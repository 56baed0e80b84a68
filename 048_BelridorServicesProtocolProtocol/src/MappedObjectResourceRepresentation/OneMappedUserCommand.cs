/*
 * Carries one mapped user command as a communique body, kept in the base property dictionary under
 * the Command key. The XML element is named MappedUserCommand while the JSON member is named
 * Command. The JSON twin returns null until the command has data, so an empty command is left out,
 * and Clone deep-copies the command.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.MappedObjectResourceRepresentation
{
    [XmlType]  
    [DataContract]
    public class OneMappedUserCommand : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        public OneMappedUserCommand() { }

        public OneMappedUserCommand(PropertyValueDictionary values) : base(values) { }

        public OneMappedUserCommand(MappedUserCommand command)
        {
            MappedUserCommand = command;
        }


        #endregion

        #region Public Properties

        [XmlElement]
        public MappedUserCommand MappedUserCommand
        {
            // Reads and writes the Command key, the same key that GetAllowablePropertyTypes lists.
            get { return GetValue<MappedUserCommand>(PropertyType.Command); }
            set { UpdateValue(PropertyType.Command, value); }
        }

        /// <summary>
        /// Used by the JSON serializer to determine if this object contains specified data.
        /// When using the JavaScriptDataContractJsonSerializer, we have to return null in order
        /// to prevent the serialization of unused properties.
        /// </summary>
        [XmlIgnore]
        public Boolean MappedUserCommandSpecified
        {
            // Null and empty commands are both treated as absent, so neither is written to JSON
            // nor counted by HasData.
            get { return MappedUserCommand != null && MappedUserCommand.HasData; }
        }

        /// <summary>
        /// Used by the json serializer to serialize this member only if it has data
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Command", EmitDefaultValue = false)]
        public MappedUserCommand MappedUserCommandForJsonSerializer
        {
            get { return MappedUserCommandSpecified ? MappedUserCommand : null; }
            set { MappedUserCommand = value; }
        }

        public override Boolean HasData
        {
            get
            {
                return base.HasData || MappedUserCommandSpecified;
            }
        }

        #endregion

        #region Overrides

        public override object Clone()
        {
            // A null command stays null; otherwise the copy gets its own cloned command instead of
            // sharing the source's.
            return new OneMappedUserCommand(
                MappedUserCommand == null ? null : ((MappedUserCommand)MappedUserCommand.Clone()));
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            PropertyType[] allowableTypes =
			{
                PropertyType.Command
            };

            return allowableTypes;
        }

        #endregion
    }
}
