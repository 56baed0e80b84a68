/*
 * Wraps one GainGroupStatus as a message body, kept in the inherited property dictionary under the
 * GainGroupStatus key. XmlSerializer writes the GainGroupStatus element only when
 * GainGroupStatusSpecified holds. DataContractJsonSerializer reads a twin property that yields
 * null for a missing or empty status, so neither format carries an empty status. Clone deep-copies
 * the status through its own Clone.
 */
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
using Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Collections.Generic;
using System;

namespace Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation
{
    /// <summary>
    /// Object to contain a GainGroupStatus.
    /// </summary>
    [XmlType]
    [DataContract]
    public class OneGainGroupStatus : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Create instance.
        /// </summary>
        public OneGainGroupStatus()
        {
        }

        /// <summary>
        /// Create instance from existing values.
        /// </summary>
        /// <param name="values"></param>
        public OneGainGroupStatus(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Create instance with the specified value.
        /// </summary>
        public OneGainGroupStatus(GainGroupStatus gainGroupStatus)
        {
            // Assigned through the setter so the status is stored in the dictionary; null leaves
            // the body reporting no data unless the base has some.
            GainGroupStatus = gainGroupStatus;
        }

        #region Documented properties

        /// <summary>
        /// Status for an individual gain group.
        /// </summary>
        [XmlElement]
        public GainGroupStatus GainGroupStatus
        {
            get
            {
                return GetValue<GainGroupStatus>(PropertyType.GainGroupStatus);
            }

            set
            {
                UpdateValue(PropertyType.GainGroupStatus, value);
            }
        }

        /// <summary>
        /// Serialization info for XmlSerializer.
        /// </summary>
        [XmlIgnore]
        public bool GainGroupStatusSpecified
        {
            get
            {
                // Delegates to GainGroupStatus.HasData, which is true when its group reference has
                // data or a gain is set; for example, a status holding only Gain = 50 is written.
                return GainGroupStatus != null && GainGroupStatus.HasData;
            }
        }

        /// <summary>
        /// Serialization info for DataContractJsonSerializer.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "GainGroupStatus", EmitDefaultValue = false)]
        public GainGroupStatus GainGroupStatusForJsonSerializer
        {
            get
            {
                // Returning null for an unspecified status lets EmitDefaultValue = false drop the
                // GainGroupStatus member from JSON.
                if (GainGroupStatusSpecified)
                {
                    return GainGroupStatus;
                }
                else
                {
                    return null;
                }
            }
            set 
            {
                GainGroupStatus = value;
            }
        }
        #endregion

        /// <summary>
        /// Check if any property has data.
        /// </summary>
        public override bool HasData
        {
            get
            {
                // True if the base or the wrapped status has data.
                return base.HasData || GainGroupStatusSpecified;
            }
        }
        
        /// <summary>
        /// Create a copy of this object.
        /// </summary>
        public override object Clone()
        {
            // GainGroupStatus.Clone rebuilds the reference and the gain, so the copy shares no
            // objects with the original; a null status stays null.
            return new Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation.OneGainGroupStatus((this.GainGroupStatus == null) ? null : ((Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation.GainGroupStatus)(this.GainGroupStatus.Clone())));
        }

        /// <summary>
        /// Return the allowable properties for this PropertyValueObjectBase type.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // The status is the only key this wrapper accepts.
            return new PropertyType[] 
            {
                PropertyType.GainGroupStatus,
            };
        }
    }
}
