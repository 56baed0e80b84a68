/*
 * Wraps the DALI emergency test status of one group as the only allowed property of a
 * property-value object. XmlType() and DataContract() carry no name, so both use the class name.
 * The status counts as present only when it is non-null and reports data of its own. That check
 * controls whether it is written to XML, whether the JSON twin returns it, and what HasData
 * reports. Clone copies the status deeply through the status-taking constructor.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DaliEmergencyResourceRepresentation
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;


    /// <summary>
    /// This is one way in which an led driver may report its DALI emergency test status.
    /// </summary>
    [XmlType()]
    [DataContract()]
    public class OneDaliEmergencyTestGroupStatus :
        PropertyValueObjectBase, ICommuniqueBody
    {
        #region Constructors

        public OneDaliEmergencyTestGroupStatus()
        {
        }

        public OneDaliEmergencyTestGroupStatus(
            PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Stores the status through the property setter, so it is kept under
        /// PropertyType.DaliEmergencyTestGroupStatus.
        /// </summary>
        public OneDaliEmergencyTestGroupStatus(
            DaliEmergencyTestGroupStatus daliEmergencyTestGroupStatus) => this.DaliEmergencyTestGroupStatus = daliEmergencyTestGroupStatus;

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// This is used to report the group number and result of the last DALI emergency test for that group. The
        /// status code may indicate that the last test succeeded, failed for some reason, there is no status to
        /// report, etc.
        /// </summary>
        [XmlElement]
        public DaliEmergencyTestGroupStatus DaliEmergencyTestGroupStatus
        {
            get => this.GetValue<DaliEmergencyTestGroupStatus>(
                PropertyType.DaliEmergencyTestGroupStatus);

            set => this.UpdateValue(PropertyType.DaliEmergencyTestGroupStatus, value);
        }

        /// <summary>
        /// An empty status object counts as absent, so XmlSerializer writes no
        /// DaliEmergencyTestGroupStatus element for it.
        /// </summary>
        [XmlIgnore]
        public bool DaliEmergencyTestGroupStatusSpecified =>
            this.DaliEmergencyTestGroupStatus != null && this.DaliEmergencyTestGroupStatus.HasData;

        /// <summary>
        /// The JSON member keeps the name DaliEmergencyTestGroupStatus. Returning null for an
        /// absent or empty status lets EmitDefaultValue = false omit it.
        /// </summary>
        [XmlIgnore]
        [DataMember(
            Name = "DaliEmergencyTestGroupStatus",
            EmitDefaultValue = false)]
        public DaliEmergencyTestGroupStatus
        DaliEmergencyTestGroupStatusForJsonSerializer
        {
            get => this.DaliEmergencyTestGroupStatusSpecified
                       ? this.DaliEmergencyTestGroupStatus
                       : null;
            set => this.DaliEmergencyTestGroupStatus = value;
        }

        /// <summary>
        /// True only when the base has data or a status with data of its own is held.
        /// </summary>
        public override bool HasData => base.HasData ||
                                        this.DaliEmergencyTestGroupStatusSpecified;

        #endregion // Properties

        #region Methods

        /// <summary>
        /// The copy gets a cloned status, or null when the source has none, so changes to one never
        /// reach the other.
        /// </summary>
        public override object Clone() =>
            new OneDaliEmergencyTestGroupStatus(
                this.DaliEmergencyTestGroupStatus == null
                    ? null
                    : (DaliEmergencyTestGroupStatus)this.DaliEmergencyTestGroupStatus.Clone());

        /// <summary>
        /// Only DaliEmergencyTestGroupStatus is declared allowable, the same key the property uses.
        /// </summary>
        protected override IEnumerable<PropertyType>
            GetAllowablePropertyTypes() =>
            new[] { PropertyType.DaliEmergencyTestGroupStatus };

        #endregion // Methods
    }
}
