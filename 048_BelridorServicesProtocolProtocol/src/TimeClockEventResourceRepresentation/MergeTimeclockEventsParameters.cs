/*
 * Input for merging time-clock events: one merged TimeclockEventDefinition plus a list of
 * TimeclockEventHyperReference entries. They are kept under the TimeclockEvent and TimeclockEvents
 * keys. The merged event can be null and counts only when it has data. The list is created by
 * Initialize, and the ForEach in Clone runs on the list of the copy, so that list must exist. Both
 * parts are hidden from XML and JSON when empty, through the Specified flags and the
 * null-returning JSON properties. Clone copies the merged event and every reference.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockEventResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class MergeTimeclockEventsParameters : PropertyValueObjectBase
    {
        public MergeTimeclockEventsParameters()
        {
        }
        
        public MergeTimeclockEventsParameters(PropertyValueDictionary values)
            : base(values)
        {
        }
        
        /// <summary>
        /// Sets only the merged event; the constructor itself creates no list.
        /// </summary>
        public MergeTimeclockEventsParameters(TimeclockEventDefinition mergedTimeclockEvent)
        {
            MergedTimeclockEvent = mergedTimeclockEvent;
        }
        
        /// <summary>
        /// Stored under the singular TimeclockEvent key, separate from the TimeclockEvents key used
        /// by the list.
        /// </summary>
        [XmlElement]
        public TimeclockEventDefinition MergedTimeclockEvent
        {
            get { return GetValue<TimeclockEventDefinition>(PropertyType.TimeclockEvent); }
            set { UpdateValue(PropertyType.TimeclockEvent, value); }
        }

        /// <summary>
        /// A merged event that exists but has nothing set is treated as absent for XML, JSON and
        /// HasData.
        /// </summary>
        [XmlIgnore]
        public bool MergedTimeclockEventSpecified
        {
            get { return MergedTimeclockEvent != null &&  MergedTimeclockEvent.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name="MergedTimeclockEvent", EmitDefaultValue=false)]
        public TimeclockEventDefinition MergedTimeclockEventForJsonSerializer
        {
            get { return MergedTimeclockEventSpecified ? MergedTimeclockEvent : null; }
            set { MergedTimeclockEvent = value; }
        }
        
        /// <summary>
        /// Each item is written as an element named TimeclockEvents, inside an outer element that
        /// also takes the property name.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName="TimeclockEvents")]
        public List<TimeclockEventHyperReference> TimeclockEvents
        {
            get { return GetValue<List<TimeclockEventHyperReference>>(PropertyType.TimeclockEvents);} 
            set { UpdateValue(PropertyType.TimeclockEvents, value); }
        }

        [XmlIgnore]
        public bool TimeclockEventsSpecified
        {
            get { return TimeclockEvents.Count != 0; }
        }

        [XmlIgnore]
        [DataMember(Name="TimeclockEvents", EmitDefaultValue=false)]
        public List<TimeclockEventHyperReference> TimeclockEventsForJsonSerialization
        {
            get { return TimeclockEventsSpecified ? TimeclockEvents : null; }
            set { TimeclockEvents = value; }
        }

        /// <summary>
        /// True if any of the three holds: base data, a merged event with data, or a non-empty
        /// list.
        /// </summary>
        public override bool HasData { get { return base.HasData || MergedTimeclockEventSpecified || TimeclockEventsSpecified; } }
        
        public override object Clone()
        {
            // The merged event goes through the constructor, null staying null. The references are
            // then cloned one by one into the new object's list.
            MergeTimeclockEventsParameters mergeTimeclockEventsParameters = new MergeTimeclockEventsParameters(MergedTimeclockEvent == null ? null : (TimeclockEventDefinition)MergedTimeclockEvent.Clone());
            TimeclockEvents.ForEach(timeclockEventHyperReference => mergeTimeclockEventsParameters.TimeclockEvents.Add((TimeclockEventHyperReference)timeclockEventHyperReference.Clone()));
            return mergeTimeclockEventsParameters;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new [] { PropertyType.TimeclockEvent, PropertyType.TimeclockEvents };
        }

        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        private void CreateCollections()
        {
            TimeclockEvents = new List<TimeclockEventHyperReference>();
        }
    }
}
