/*
 * Wraps one SystemStatus as a message body, stored in the base property store under the
 * SystemStatus key. The status is written as an XML element only when SystemStatusSpecified is
 * true. For data-contract output, SystemStatusForJsonSerializer yields null for a missing or empty
 * status so the member is omitted. HasData and Clone both rely on that flag and on the status's
 * own HasData and Clone.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class OneSystemStatus : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OneSystemStatus"/> class.
        /// </summary>
        public OneSystemStatus() : base() { }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSystemStatus"/> class.
        /// </summary>
        /// <param name="values">The values.</param>
        public OneSystemStatus(PropertyValueDictionary values) : base(values) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="OneSystemStatus"/> class.
        /// </summary>
        /// <param name="systemStatus">The system status.</param>
        public OneSystemStatus(SystemStatus systemStatus)
        {
            // Assignment goes through the property setter, placing the status in the base store.
            this.SystemStatus = systemStatus;
        }

        [XmlElement]
        public SystemStatus SystemStatus
        {
            get { return GetValue<SystemStatus>(PropertyType.SystemStatus); }
            set { UpdateValue(PropertyType.SystemStatus, value); }
        }

        [XmlIgnore]
        public bool SystemStatusSpecified
        {
            // A status that exists but has no data counts as unspecified, so nothing is written
            // for it.
            get { return SystemStatus != null && SystemStatus.HasData; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false, Name = "SystemStatus")]
        public SystemStatus SystemStatusForJsonSerializer
        {
            // EmitDefaultValue = false drops the null returned for an empty status; the setter
            // forwards to SystemStatus.
            get { return SystemStatusSpecified ? SystemStatus : null; }
            set { SystemStatus = value; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has data.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has data; otherwise, <c>false</c>.
        /// </value>
        public override bool HasData
        {
            // Combines data in the base store with a specified status; an empty status alone gives
            // false.
            get { return base.HasData || SystemStatusSpecified; }
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            // Clones the status rather than sharing it, so changes to the copy's status leave this
            // one alone; null stays null.
            return new OneSystemStatus(this.SystemStatus == null ? null : (SystemStatus)this.SystemStatus.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Only the SystemStatus key is declared for this type.
            return new PropertyType[] { PropertyType.SystemStatus };
        }
    }
}
