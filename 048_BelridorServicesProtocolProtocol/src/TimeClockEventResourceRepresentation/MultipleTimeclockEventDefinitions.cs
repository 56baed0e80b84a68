/*
 * Holds a list of full TimeclockEventDefinition objects as one message body, with contract name
 * MultipleTimeclockEvents and the TimeclockEventDefinitions key. The constructors and Initialize
 * always install an empty list. XML writes it only when TimeclocksEventsSpecified is true, and
 * JSON omits it by receiving null when it is empty. Clone deep-copies each definition into a fresh
 * body.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockEventResourceRepresentation
{
    [XmlType(TypeName = "MultipleTimeclockEvents")]
    [DataContract(Name = "MultipleTimeclockEvents")]
    public class MultipleTimeclockEventDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        public MultipleTimeclockEventDefinitions()
            : this(null)
        {
        }
        
        public MultipleTimeclockEventDefinitions(PropertyValueDictionary values)
            : base(values)
        {
            CreateCollections();
        }
        
        /// <summary>
        /// Items are written as TimeclockEvent elements, each holding a full event definition.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "TimeclockEvent")]
        public List<TimeclockEventDefinition> TimeclockEvents
        {
            get { return GetValue<List<TimeclockEventDefinition>>(PropertyType.TimeclockEventDefinitions); }
            set { UpdateValue(PropertyType.TimeclockEventDefinitions, value); }
        }

        [XmlIgnore]
        public bool TimeclockEventsSpecified
        {
            get { return TimeclockEvents.Count != 0; }
        }

        [XmlIgnore]
        [DataMember(Name = "TimeclockEvents", EmitDefaultValue = false)]
        public List<TimeclockEventDefinition> TimeclockEventsForJsonSerialization
        {
            get { return TimeclockEventsSpecified ? TimeclockEvents : null; }
            set { TimeclockEvents = value; }
        }
        
        /// <summary>
        /// A body is considered to carry data once the base says so or at least one definition is
        /// present.
        /// </summary>
        public override bool HasData
        {
            get { return base.HasData || TimeclockEventsSpecified; }
        }
        
        /// <summary>
        /// Only the definition list is copied, element by element through each definition's Clone,
        /// into the list created by the constructor.
        /// </summary>
        public override object Clone()
        {
            MultipleTimeclockEventDefinitions timeclockEvents = new MultipleTimeclockEventDefinitions();
            TimeclockEvents.ForEach(timeClockEventDefinition => timeclockEvents.TimeclockEvents.Add((TimeclockEventDefinition)timeClockEventDefinition.Clone()));
            return timeclockEvents;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new [] { PropertyType.TimeclockEventDefinitions };
        }

        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        private void CreateCollections()
        {
            TimeclockEvents = new List<TimeclockEventDefinition>();
        }
    }
}
