/*
 * Pairs a time-clock reference with its enable state, stored under the TimeclockHyperReference and
 * TimeclockEnableState keys. The enum is hidden from both serializers and travels as a string. The
 * ToIntegrationString and ParseIntegrationString extensions convert it in each direction, and an
 * empty string maps back to null. Clone and the five-argument constructor both flatten the
 * reference into its four fields and build a new TimeclockHyperReference from them. Two static
 * helpers list the names of status properties, with or without subscription filtering.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Collections.ObjectModel;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class TimeclockStatus : PropertyValueObjectBase
    {
        public TimeclockStatus()
        {
        }

        public TimeclockStatus(PropertyValueDictionary values)
            : base(values)
        {
        }

        public TimeclockStatus(int? id, string name, string href, int? sortOrder, TimeclockEnableState? timeClockEnableState)
        {
            // Always creates a reference, even when all four values are null; such a reference has
            // no data, so TimeclockSpecified stays false.
            Timeclock = new(id, name, href, sortOrder);
            TimeclockEnableState = timeClockEnableState;
        }

        [XmlElement]
        public TimeclockHyperReference Timeclock
        {
            get { return GetValue<TimeclockHyperReference>(PropertyType.TimeclockHyperReference); }
            set { UpdateValue(PropertyType.TimeclockHyperReference, value); }
        }

        [XmlIgnore]
        public bool TimeclockSpecified
        {
            get { return Timeclock != null && Timeclock.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "Timeclock", EmitDefaultValue = false)]
        public TimeclockHyperReference TimeclockForJsonSerializer
        {
            get { return TimeclockSpecified ? Timeclock : null; }
            set { Timeclock = value; }
        }

        /// <summary>
        /// Marked StatusProperty(true), which the status-name helpers below read through
        /// PropertyValueObjectBase. Serializers skip it in favour of the string form.
        /// </summary>
        [XmlIgnore]
        [StatusProperty(true)]
        public TimeclockEnableState? TimeclockEnableState
        {
            get { return GetValue<TimeclockEnableState?>(PropertyType.TimeclockEnableState); }
            set { UpdateValue(PropertyType.TimeclockEnableState, value); }
        }

        [XmlElement(ElementName="TimeclockEnableState")]
        [DataMember(Name="TimeclockEnableState", EmitDefaultValue=false)]
        public string TimeclockEnableStateForSerialization
        {
            // Null state yields null, which drops the member: JSON omits null via
            // EmitDefaultValue=false and XmlSerializer omits null reference members.
            get
            {
                return TimeclockEnableState == null ? (string)null : TimeclockEnableState.Value.ToIntegrationString();
            }
            set
            {
                // Both null and the empty string clear the state, so an empty TimeclockEnableState
                // element reads back as no state.
                if(string.IsNullOrEmpty(value))
                {
                    TimeclockEnableState = null;
                }
                else
                {
                    TimeclockEnableState = value.ParseIntegrationString<TimeclockEnableState>();
                }
            }
        }

        /// <summary>
        /// Considers only the reference and the enable state, not base.HasData.
        /// </summary>
        public override bool HasData { get { return (TimeclockSpecified || TimeclockEnableState != null); } }

        public override object Clone()
        {
            // Rebuilds from fields rather than cloning the reference. Trace: a status with
            // Timeclock null and state set yields a copy whose Timeclock has all four fields null
            // and the same state.
            return new TimeclockStatus(Timeclock != null ? Timeclock.Id : null, Timeclock == null || Timeclock.Name == null ? null : (string)Timeclock.Name.Clone(), Timeclock == null || Timeclock.Href == null ? null : (string)Timeclock.Href.Clone(), Timeclock == null ? null : Timeclock.SortOrder, TimeclockEnableState);
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new [] { PropertyType.TimeclockHyperReference, PropertyType.TimeclockEnableState };
        }

        /// <summary>
	    /// Provides an enumeration of all property names that can make up a TimeclockStatus.
	    /// </summary>
	    public static new ReadOnlyCollection<string> GetStatusPropertyNames()
        {
            // The two helpers differ only in the flag passed: false here, true for the
            // subscription variant.
            return PropertyValueObjectBase.GetStatusPropertyNames(typeof(TimeclockStatus), false);
        }

        /// <summary>
        /// Provides an enumeration of all property names that can make up a subscription for TimeclockStatus.
        /// </summary>
        public static new ReadOnlyCollection<string> GetStatusPropertyNamesForSubscription()
        {
            return PropertyValueObjectBase.GetStatusPropertyNames(typeof(TimeclockStatus), true);
        }
    }
}
