/*
 * Bundles a list of TimeclockEventAndSystem entries as one message body, kept under the
 * TimeclockEventsAndSystems key. Both constructors and Initialize leave an empty list in place, so
 * callers can add to it without a null check. An empty list is kept out of XML by the Specified
 * flag and out of JSON by returning null. Clone creates a new body and appends a clone of each
 * entry.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockEventResourceRepresentation
{
    [XmlType(TypeName = "MultipleTimeclockEventAndSystem")]
    [DataContract(Name = "MultipleTimeclockEventAndSystem")]
    public class MultipleTimeclockEventAndSystem : PropertyValueObjectBase, ICommuniqueBody
    {
        public MultipleTimeclockEventAndSystem()
            : this(null)
        {
        }
        
        public MultipleTimeclockEventAndSystem(PropertyValueDictionary values)
            : base(values)
        {
            CreateCollections();
        }
        
        [XmlArray]
        [XmlArrayItem(ElementName = "TimeclockEventAndSystem")]
        public List<TimeclockEventAndSystem> TimeclockEventsAndSystems
        {
            get { return GetValue<List<TimeclockEventAndSystem>>(PropertyType.TimeclockEventsAndSystems); }
            set { UpdateValue(PropertyType.TimeclockEventsAndSystems, value); }
        }

        /// <summary>
        /// An empty list means no XML element; HasData uses the same test.
        /// </summary>
        [XmlIgnore]
        public bool TimeclockEventsAndSystemsSpecified
        {
            get { return TimeclockEventsAndSystems.Count != 0; }
        }

        /// <summary>
        /// The setter writes through to TimeclockEventsAndSystems, so deserialized JSON lands under
        /// the same property key as XML input.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "TimeclockEventsAndSystems", EmitDefaultValue = false)]
        public List<TimeclockEventAndSystem> TimeclockEventsAndSystemsForJsonSerialization
        {
            get { return TimeclockEventsAndSystemsSpecified ? TimeclockEventsAndSystems : null; }
            set { TimeclockEventsAndSystems = value; }
        }
        
        public override bool HasData
        {
            get { return base.HasData || TimeclockEventsAndSystemsSpecified; }
        }
        
        /// <summary>
        /// The parameterless constructor supplies the empty target list. Each entry's Clone result
        /// is cast back to TimeclockEventAndSystem and added in source order.
        /// </summary>
        public override object Clone()
        {
            MultipleTimeclockEventAndSystem timeclockEventsAndSystems = new MultipleTimeclockEventAndSystem();
            TimeclockEventsAndSystems.ForEach(timeClockEventAndSystem => timeclockEventsAndSystems.TimeclockEventsAndSystems.Add((TimeclockEventAndSystem)timeClockEventAndSystem.Clone()));
            return timeclockEventsAndSystems;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new [] { PropertyType.TimeclockEventsAndSystems };
        }

        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        private void CreateCollections()
        {
            TimeclockEventsAndSystems = new List<TimeclockEventAndSystem>();
        }
    }
}
