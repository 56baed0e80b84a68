/*
 * Wraps one DALI emergency test command as the only allowed property of a property-value object.
 * The command is written to XML as an element and to JSON under the member name Command. It counts
 * as present only when it is non-null and reports data of its own. That single check drives XML
 * emission, JSON emission and HasData. Clone copies the wrapped command deeply rather than sharing
 * it.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DaliEmergencyResourceRepresentation
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// Command to run for a given group on a DALI Emergency driver. The command is one of a test, stop, reset, or
    /// an ID test
    /// </summary>
    public class OneDaliEmergencyTestCommand :
        PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        public OneDaliEmergencyTestCommand()
        {
        }

        public OneDaliEmergencyTestCommand(
            PropertyValueDictionary values) : base(values)
        {
        }


        /// <summary>
        /// Stores the command through the same setter the property uses, so it lands under
        /// PropertyType.Command.
        /// </summary>
        public OneDaliEmergencyTestCommand(DaliEmergencyTestCommand command) => this.DaliEmergencyTestCommand = command;

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// This indicates which type of command to run for the provided group.
        /// </summary>
        [XmlElement]
        public DaliEmergencyTestCommand DaliEmergencyTestCommand
        {
            get => this.GetValue<DaliEmergencyTestCommand>(PropertyType.Command);

            set => this.UpdateValue(PropertyType.Command, value);
        }

        /// <summary>
        /// A non-null command with no data counts as absent, so an empty command is neither written
        /// to XML nor counted by HasData.
        /// </summary>
        [XmlIgnore]
        public bool DaliEmergencyTestCommandSpecified =>
            this.DaliEmergencyTestCommand != null && this.DaliEmergencyTestCommand.HasData;

        /// <summary>
        /// Returns null when nothing is specified, so EmitDefaultValue = false leaves the Command
        /// member out of JSON.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Command", EmitDefaultValue = false)]
        public DaliEmergencyTestCommand DaliEmergencyTestCommandForJsonSerializer
        {
            get => this.DaliEmergencyTestCommandSpecified
                       ? this.DaliEmergencyTestCommand
                       : null;
            set => this.DaliEmergencyTestCommand = value;
        }

        public override bool HasData => base.HasData ||
                                        this.DaliEmergencyTestCommandSpecified;

        #endregion // Properties

        #region Methods

        /// <summary>
        /// Passes a clone of the command, or null, to the command constructor, so the copy never
        /// shares the command object with the source.
        /// </summary>
        public override object Clone() =>
            new OneDaliEmergencyTestCommand(
                this.DaliEmergencyTestCommand == null
                    ? null
                    : (DaliEmergencyTestCommand)this.DaliEmergencyTestCommand.Clone());

        protected override IEnumerable<PropertyType>
            GetAllowablePropertyTypes() =>
            new[] { PropertyType.Command };

        #endregion // Methods
    }
}
