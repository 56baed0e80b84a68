/*
 * Holds a list of day-time periods for a hyper-referenced resource, kept in the base
 * property-value store under PropertyType.DayTimePeriods alongside whatever the base allows. The
 * dictionary constructor and the Initialize override both set the list to a new empty one. The
 * href constructor instead assigns whatever list it is given, null included. A list with no
 * entries counts as absent for XML, JSON and HasData alike.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation
{
    [XmlType(TypeName = "WorkHoursSetting")]
    [DataContract]
    public class WorkHoursSetting : IdHyperReferenceBase
    {
        public WorkHoursSetting()
        {
        }

        public WorkHoursSetting(PropertyValueDictionary values)
            : base(values)
        {
            CreateCollections();
        }

        public WorkHoursSetting(string href, List<DayTimePeriod> dayTimePeriods)
        {
            Href = href;
            DayTimePeriods = dayTimePeriods;
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "DayTimePeriod")]
        public List<DayTimePeriod> DayTimePeriods
        {
            get
            {
                return GetValue<List<DayTimePeriod>>(PropertyType.DayTimePeriods);
            }
            set
            {
                UpdateValue(PropertyType.DayTimePeriods, value);
            }
        }

        [XmlIgnore]
        public bool DayTimePeriodsSpecified
        {
            get
            {
                // This parses as (DayTimePeriods == null) == false. The && stops there on null, so
                // Count is never read on a missing list.
                return DayTimePeriods == null == false && DayTimePeriods.Count > 0;
            }
        }

        [XmlIgnore]
        [DataMember(Name = "DayTimePeriods", EmitDefaultValue = false)]
        public List<DayTimePeriod> DayTimePeriodsForJsonSerialization
        {
            get
            {
                return DayTimePeriodsSpecified ? DayTimePeriods : null;
            }
            set
            {
                DayTimePeriods = value;
            }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData || DayTimePeriodsSpecified;
            }
        }

        /// <summary>
        /// This is a deep copy: each period is cloned and appended in order. An empty or null list
        /// yields a clone whose list is null, not an empty list.
        /// </summary>
        public override object Clone()
        {
            List<DayTimePeriod> dayTimePeriods = null;
            if (DayTimePeriodsSpecified)
            {
                dayTimePeriods = new List<DayTimePeriod>();
                foreach (DayTimePeriod dayTimePeriod in DayTimePeriods)
                    dayTimePeriods.Add((DayTimePeriod) dayTimePeriod.Clone());
            }

            return new WorkHoursSetting(
                Href == null ? null : (string)Href.Clone(),
                dayTimePeriods);
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Keeps the base's allowed types and appends the period list, so anything the base
            // stores stays storable here.
            return base.GetAllowablePropertyTypes().Concat(new[] { PropertyType.DayTimePeriods });
        }

        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        private void CreateCollections()
        {
            DayTimePeriods = new List<DayTimePeriod>();
        }
    }
}
