/*
 * Wraps a single switch leg command as a message body, stored under the Command key of the base
 * dictionary. Both serialisers see the command only when it exists and reports data: XML through
 * SwitchLegCommandSpecified, JSON through a member that yields null otherwise. Clone copies the
 * command itself rather than sharing it.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.SwitchLegResourceRepresentation
{
    /// <summary>
    /// Value object for with ICommuniqueBody
    /// </summary>
    [XmlType, DataContract]
    public class OneSwitchLegCommand : PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        public OneSwitchLegCommand() : base() {}
        public OneSwitchLegCommand(PropertyValueDictionary values) : base(values) { }
        /// <summary>
        /// Stores the given command, which may be null, under the Command key.
        /// </summary>
        public OneSwitchLegCommand(SwitchLegCommand command)
        {
            SwitchLegCommand = command;
        }
        #endregion Constructors

        #region Properties
        [XmlElement]
        public SwitchLegCommand SwitchLegCommand
        {
            get { return GetValue<SwitchLegCommand>(PropertyType.Command); }
            set { UpdateValue(PropertyType.Command, value); }
        }

        [XmlIgnore]
        public bool SwitchLegCommandSpecified
        {
            // A present command with no data is treated like a missing one, so no empty Command
            // element is written.
            get { return SwitchLegCommand != null && SwitchLegCommand.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "Command", EmitDefaultValue = false)]
        public SwitchLegCommand SwitchLegCommandForJsonSerializer
        {
            // Yields null for a missing or empty command, so JSON with EmitDefaultValue=false
            // omits the Command member.
            get { return SwitchLegCommandSpecified ? (SwitchLegCommand)SwitchLegCommand : null; }
            set { SwitchLegCommand = value; }
        }
        #endregion Properties

        #region Protected/Public methods

        public override bool HasData
        {
            get 
            {
                return 
                    base.HasData || 
                    (SwitchLegCommand != null && SwitchLegCommand.HasData);
            }
        }

        public override object Clone()
        {
            // A null command stays null; otherwise the copy gets its own SwitchLegCommand
            // instance.
            return new OneSwitchLegCommand(SwitchLegCommand == null ? null : (SwitchLegCommand)SwitchLegCommand.Clone());
        }
        
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] 
            { 
                PropertyType.Command
            };
        }

        #endregion Protected/Public methods
    }
}
