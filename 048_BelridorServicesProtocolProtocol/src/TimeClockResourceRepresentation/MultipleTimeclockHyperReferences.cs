/*
 * Holds a list of TimeclockHyperReference objects as one message body, kept under the
 * TimeclockHyperReferences property key. The pattern is the same as for the full definitions. The
 * constructors and Initialize always leave a non-null, empty list. XmlSerializer writes the array
 * only when TimeclocksSpecified is true. JSON goes through a shadow property that returns null for
 * an empty list. Clone deep-copies the elements into a fresh body.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockResourceRepresentation
{
    [XmlType(TypeName = "MultipleTimeclockHyperReferences")]
    [DataContract(Name = "MultipleTimeclockHyperReferences")]
    public class MultipleTimeclockHyperReferences : PropertyValueObjectBase, ICommuniqueBody
    {
        public MultipleTimeclockHyperReferences()
            : this(null)
        {
        }
        
        public MultipleTimeclockHyperReferences(PropertyValueDictionary values)
            : base(values)
        {
            CreateCollections();
        }
        
        /// <summary>
        /// Items are written as Timeclock elements, the same item name MultipleTimeclocks uses; the
        /// item type decides what each element contains.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "Timeclock")]
        public List<TimeclockHyperReference> Timeclocks
        {
            get { return GetValue<List<TimeclockHyperReference>>(PropertyType.TimeclockHyperReferences); }
            set { UpdateValue(PropertyType.TimeclockHyperReferences, value); }
        }

        [XmlIgnore]
        public bool TimeclocksSpecified
        {
            get { return Timeclocks.Count != 0; }
        }

        /// <summary>
        /// EmitDefaultValue=false drops null members, so returning null here keeps an empty list
        /// out of the JSON. The setter routes incoming data back into Timeclocks.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Timeclocks", EmitDefaultValue = false)]
        public List<TimeclockHyperReference> TimeclocksForJsonSerialization
        {
            get { return TimeclocksSpecified ? Timeclocks : null; }
            set { Timeclocks = value; }
        }

        public override bool HasData
        {
            get { return base.HasData || TimeclocksSpecified; }
        }
        
        /// <summary>
        /// The new instance starts with its own empty list from the constructor. A clone of each
        /// reference is added to it, and nothing else from the source is copied.
        /// </summary>
        public override object Clone()
        {
            MultipleTimeclockHyperReferences timeclockHyperReferences = new MultipleTimeclockHyperReferences();
            Timeclocks.ForEach(timeClockHyperReference => timeclockHyperReferences.Timeclocks.Add((TimeclockHyperReference)timeClockHyperReference.Clone()));
            return timeclockHyperReferences;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new [] { PropertyType.TimeclockHyperReferences };
        }

        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        private void CreateCollections()
        {
            Timeclocks = new List<TimeclockHyperReference>();
        }
    }
}
