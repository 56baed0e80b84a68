/*
 * Wraps one DALI emergency test group definition as the only allowed property of a property-value
 * object. Its XML type and data contract are named OneDaliEmergencyTestGroup rather than after the
 * class. The definition counts as present only when it is non-null and reports data, and that
 * check decides XML emission, JSON emission and HasData. The constructor that takes a definition
 * stores it through the property setter, and Clone passes a deep copy into that constructor.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DaliEmergencyResourceRepresentation
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// This is used to specify a specific test should be ran for a group on a DALI Emergency driver.
    /// </summary>
    [XmlType(TypeName = "OneDaliEmergencyTestGroup")]
    [DataContract(Name = "OneDaliEmergencyTestGroup")]
    public class OneDaliEmergencyTestGroupDefinition :
        PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        public OneDaliEmergencyTestGroupDefinition()
        {
        }

        public OneDaliEmergencyTestGroupDefinition(
            PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Assigns through the property setter, so the definition is stored under
        /// PropertyType.DaliEmergencyTestGroup like any other write.
        /// </summary>
        public OneDaliEmergencyTestGroupDefinition(DaliEmergencyTestGroupDefinition daliEmergencyTestGroup) => this.DaliEmergencyTestGroup = daliEmergencyTestGroup;

        #endregion // Constructors

        #region Properties

        [XmlElement]
        public DaliEmergencyTestGroupDefinition DaliEmergencyTestGroup
        {
            get => this.GetValue<DaliEmergencyTestGroupDefinition>(
                PropertyType.DaliEmergencyTestGroup);

            set => this.UpdateValue(
                PropertyType.DaliEmergencyTestGroup,
                value);
        }

        /// <summary>
        /// A definition object with no data is treated like a missing one, so XmlSerializer skips
        /// the element.
        /// </summary>
        [XmlIgnore]
        public bool DaliEmergencyTestGroupSpecified =>
            this.DaliEmergencyTestGroup != null && this.DaliEmergencyTestGroup.HasData;

        /// <summary>
        /// Returns null when the definition is absent or empty, so EmitDefaultValue = false keeps
        /// the DaliEmergencyTestGroup member out of JSON.
        /// </summary>
        [XmlIgnore]
        [DataMember(
            Name = "DaliEmergencyTestGroup",
            EmitDefaultValue = false)]
        public DaliEmergencyTestGroupDefinition
        DaliEmergencyTestGroupForJsonSerializer
        {
            get => this.DaliEmergencyTestGroupSpecified
                       ? this.DaliEmergencyTestGroup
                       : null;
            set => this.DaliEmergencyTestGroup = value;
        }

        public override bool HasData => base.HasData ||
                                        this.DaliEmergencyTestGroupSpecified;

        #endregion // Properties

        #region Methods

        /// <summary>
        /// A null definition stays null. Otherwise the copy receives its own cloned definition
        /// rather than a reference to the source's.
        /// </summary>
        public override object Clone() =>
            new OneDaliEmergencyTestGroupDefinition(
                this.DaliEmergencyTestGroup == null
                    ? null
                    : (DaliEmergencyTestGroupDefinition)this.DaliEmergencyTestGroup.Clone());

        /// <summary>
        /// DaliEmergencyTestGroup is the one key declared allowable, matching the key the property
        /// reads and writes.
        /// </summary>
        protected override IEnumerable<PropertyType>
            GetAllowablePropertyTypes() =>
            new[] { PropertyType.DaliEmergencyTestGroup };

        #endregion // Methods
    }
}
