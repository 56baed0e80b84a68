/*
 * Describes when one timeclock event occurs: a reference to the event, an optional test type, a
 * list of occurrence entries and a repeat flag, each kept in the base property store under its own
 * PropertyType key. Each value has one typed property plus serializer views. The XML serializer
 * reads the XmlElement properties and their Specified flags, and the JSON serializer reads the
 * DataMember views, which return null for empty parts so that EmitDefaultValue = false leaves them
 * out. HasData and Clone use the same Specified checks, so a part that is present but empty counts
 * as absent throughout.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.DaliEmergencyResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockEventResourceRepresentation
{
    [XmlType(TypeName = "TimeclockEventOccurrence")]
    [DataContract(Name = "TimeclockEventOccurrence")]
    public class TimeclockEventOccurrenceDefinition : PropertyValueObjectBase
    {
        public TimeclockEventOccurrenceDefinition()
        {
        }

        public TimeclockEventOccurrenceDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Assigns through the properties, so each argument is written to the property store with
        /// UpdateValue.
        /// </summary>
        public TimeclockEventOccurrenceDefinition(TimeclockEventHyperReference timeClockEvent, TestType? testType, List<OccurrenceDefinition> occurrences, Boolean? reoccurring)
        {
            TimeclockEvent = timeClockEvent;
            TestType = testType;
            Occurrences = occurrences;
            Reoccurring = reoccurring;
        }

        [XmlElement]
        public TimeclockEventHyperReference TimeclockEvent {
            get { return GetValue<TimeclockEventHyperReference>(PropertyType.TimeclockEventHyperReference); }
            set { UpdateValue(PropertyType.TimeclockEventHyperReference, value); }
        }

        /// <summary>
        /// The XML serializer checks this flag before writing TimeclockEvent, so a reference that
        /// is null or has no data is left out of the XML.
        /// </summary>
        [XmlIgnore]
        public Boolean TimeclockEventSpecified {
            get { return TimeclockEvent != null && TimeclockEvent.HasData; }
        }

        /// <summary>
        /// JSON view of TimeclockEvent: it returns null unless the reference has data, so an empty
        /// reference is dropped just as it is in XML; the setter stores whatever it is given.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "TimeclockEvent", EmitDefaultValue = false)]
        public TimeclockEventHyperReference TimeclockEventForJsonSerializer {
            get
            {
                if (TimeclockEventSpecified)
                {
                    return TimeclockEvent;
                }
                return null;
            }
            set
            {
                TimeclockEvent = value;
            }
        }

        [XmlIgnore]
        public TestType? TestType {
            get { return GetValue<TestType?>(PropertyType.TestType); }
            set { UpdateValue(PropertyType.TestType, value); }
        }

        /// <summary>
        /// TestType is carried as its integration string in both XML and JSON. A null or empty
        /// string read in clears TestType instead of being parsed, and a null TestType writes null,
        /// which the JSON side omits.
        /// </summary>
        [XmlElement(ElementName = "TestType")]
        [DataMember(Name = "TestType", EmitDefaultValue = false)]
        public string TestTypeForSerialization {
            get {
                if (TestType.HasValue)
                {
                    return TestType.Value.ToIntegrationString();
                }
                return null;
            }
            set
            {
                if(String.IsNullOrEmpty(value))
                {
                    TestType = null;
                    return;
                }
                TestType = value.ParseIntegrationString<TestType>();
            }
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "Occurrence")]
        public List<OccurrenceDefinition> Occurrences {
            get { return GetValue<List<OccurrenceDefinition>>(PropertyType.Occurrences); }
            set { UpdateValue(PropertyType.Occurrences, value); }
        }

        /// <summary>
        /// An empty list counts as not specified, so it is neither written to XML nor given a JSON
        /// value.
        /// </summary>
        [XmlIgnore]
        public Boolean OccurrencesSpecified {
            get { return Occurrences != null && Occurrences.Count > 0; }
        }

        [XmlIgnore]
        [DataMember(Name = "Occurrences", EmitDefaultValue = false)]
        public List<OccurrenceDefinition> OccurrencesForJsonSerialization {
            get
            {
                if (OccurrencesSpecified)
                {
                    return Occurrences;
                }
                return null;
            }
            set
            {
                Occurrences = value;
            }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public Boolean? Reoccurring {
            get { return GetValue<Boolean?>(PropertyType.Reoccurring); }
            set { UpdateValue(PropertyType.Reoccurring, value); }
        }

        /// <summary>
        /// XML form of Reoccurring. The getter reads Reoccurring.Value, so it depends on the
        /// serializer checking ReoccurringForXmlSerializerSpecified first and skipping the element
        /// when Reoccurring is null.
        /// </summary>
        [XmlElement(ElementName = "Reoccurring")]
        public bool ReoccurringForXmlSerializer
        {
            get { return Reoccurring.Value; }
            set { Reoccurring = value; }
        }

        [XmlIgnore]
        public Boolean ReoccurringForXmlSerializerSpecified
        {
            get { return Reoccurring.HasValue; }
        }

        /// <summary>
        /// True if the base holds data or any one part is present, where the event and occurrences
        /// must themselves be non-empty; a Reoccurring of false still counts because only HasValue
        /// is checked.
        /// </summary>
        public override Boolean HasData
        {
            get
            {
                return base.HasData ||
                       TimeclockEventSpecified ||
                       TestType.HasValue ||
                       OccurrencesSpecified ||
                       Reoccurring.HasValue;
            }
        }

        /// <summary>
        /// Clones each occurrence into a new list. An empty occurrence list becomes null in the
        /// copy, and the event is cloned only when it has data, so empty parts are not carried
        /// over.
        /// </summary>
        public override Object Clone()
        {
            List<OccurrenceDefinition> occurrences = null;
            if(OccurrencesSpecified)
            {
                occurrences = new List<OccurrenceDefinition>();
                foreach (OccurrenceDefinition occurrence in Occurrences)
                {
                    occurrences.Add((OccurrenceDefinition)occurrence.Clone());
                }
            }

            return new TimeclockEventOccurrenceDefinition(
                       TimeclockEventSpecified ? (TimeclockEventHyperReference)TimeclockEvent.Clone() : null,
                       TestType,
                       occurrences,
                       Reoccurring
                   );
        }

        /// <summary>
        /// Only these four keys may be stored in this object's property dictionary.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
                {
                    PropertyType.Occurrences, 
                    PropertyType.Reoccurring,
                    PropertyType.TimeclockEventHyperReference,
                    PropertyType.TestType
                };
        }
    }
}
