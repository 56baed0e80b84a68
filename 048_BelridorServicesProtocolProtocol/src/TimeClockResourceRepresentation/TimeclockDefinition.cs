/*
 * Describes one time clock: the identity fields from IdHyperReferenceBase plus an optional Catchup
 * flag and a list of event references. Catchup is a nullable bool. XML reaches it through a
 * non-nullable shadow property gated by a Specified flag, while JSON writes the nullable directly
 * and omits it when null. The event list sits under the TimeclockEvent property key. Clone
 * rebuilds the definition through the five-argument constructor and then adds a clone of each
 * event reference.
 */
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Linq;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
using Belridor.Services.Protocol.ProtocolDataContract.ProjectResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.TimeClockEventResourceRepresentation;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockResourceRepresentation
{
    [XmlType(TypeName = "Timeclock")]
    [DataContract(Name="Timeclock")]
    public class TimeclockDefinition : IdHyperReferenceBase
    {
        public TimeclockDefinition()
        {
        }
        
        public TimeclockDefinition(PropertyValueDictionary values)
            : base(values)
        {
            CreateCollections();
        }
        
        /// <summary>
        /// The setters run first, and CreateCollections runs last, so the event list starts empty
        /// whatever values were passed.
        /// </summary>
        public TimeclockDefinition(int? id, string name, string href, int? sortOrder, bool? catchup)
        {
            Id = id;
            Name = name;
            Href = href;
            SortOrder = sortOrder;
            Catchup = catchup;
            CreateCollections();
        }

        /// <summary>
        /// JSON sees the nullable value itself; with EmitDefaultValue=false a null Catchup is left
        /// out.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue=false)]
        public bool? Catchup
        {
            get { return GetValue<bool?>(PropertyType.Catchup); }
            set { UpdateValue(PropertyType.Catchup, value); }
        }

        /// <summary>
        /// Catchup.Value throws InvalidOperationException when Catchup is null. XmlSerializer only
        /// reads this getter when CatchupForXmlSerializerSpecified is true, that is, when a value
        /// exists.
        /// </summary>
        [XmlElement(ElementName = "Catchup")]
        public bool CatchupForXmlSerializer
        {
            get { return Catchup.Value; }
            set { Catchup = value; }
        }
        
        [XmlIgnore]
        public bool CatchupForXmlSerializerSpecified
        {
            get { return Catchup.HasValue; }
        }

        [XmlArray(ElementName="TimeclockEvents")]
        [XmlArrayItem(ElementName="TimeclockEvent")]
        public List<TimeclockEventHyperReference> TimeclockEvents
        {
            get { return GetValue<List<TimeclockEventHyperReference>>(PropertyType.TimeclockEvent); }
            set { UpdateValue(PropertyType.TimeclockEvent, value); }
        }

        /// <summary>
        /// An empty event list is not written to XML; the JSON twin below returns null for the same
        /// case.
        /// </summary>
        [XmlIgnore]
        public bool TimeclockEventsSpecified
        {
            get { return TimeclockEvents.Count != 0; }
        }

        [XmlIgnore]
        [DataMember(Name = "TimeclockEvents", EmitDefaultValue = false)]
        public List<TimeclockEventHyperReference> TimeclockEventsForJsonSerialization
        {
            get { return TimeclockEventsSpecified ? TimeclockEvents : null; }
            set { TimeclockEvents = value; }
        }

        /// <summary>
        /// Catchup.HasValue counts even when the value is false. For example, a definition with
        /// only Catchup = false set has data, and XML writes Catchup as false.
        /// </summary>
        public override bool HasData
        {
            get { return base.HasData || Catchup.HasValue || TimeclockEventsSpecified; }
        }

        public override object Clone()
        {
            // String.Clone returns the same instance; strings are immutable, so clone and source
            // share them. Id, SortOrder and Catchup are value types and are copied.
            TimeclockDefinition timeClockDefinition = new TimeclockDefinition(Id, Name == null ? null : (string)Name.Clone(), Href == null ? null : (string)Href.Clone(), SortOrder, Catchup);
            TimeclockEvents.ForEach(timeClockEventHyperReference => timeClockDefinition.TimeclockEvents.Add((TimeclockEventHyperReference)timeClockEventHyperReference.Clone()));
            return timeClockDefinition;
        }

        /// <summary>
        /// Extends the base identity keys with Catchup and TimeclockEvent, the key under which the
        /// event list is stored.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new [] { PropertyType.Catchup, PropertyType.TimeclockEvent });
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
