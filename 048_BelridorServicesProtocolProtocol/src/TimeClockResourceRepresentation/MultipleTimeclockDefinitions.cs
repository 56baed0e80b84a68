/*
 * Wraps a list of TimeclockDefinition objects as one message body, kept under the
 * TimeclockDefinitions property key. Both constructors end by installing an empty list, and
 * Initialize installs one again, so Timeclocks is never null after construction. XML output uses
 * the Timeclocks array together with TimeclocksSpecified. JSON reads
 * TimeclocksForJsonSerialization, which yields null for an empty list so the member is left out.
 * Clone builds a fresh instance and fills it with a clone of every element.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockResourceRepresentation
{
    [XmlType(TypeName = "MultipleTimeclocks")]
    [DataContract(Name = "MultipleTimeclocks")]
    public class MultipleTimeclockDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        public MultipleTimeclockDefinitions()
            : this(null)
        {
        }
        
        public MultipleTimeclockDefinitions(PropertyValueDictionary values)
            : base(values)
        {
            // Runs after the base constructor so the list exists even when values is null, as it
            // is for the parameterless constructor.
            CreateCollections();
        }
        
        [XmlArray]
        [XmlArrayItem(ElementName = "Timeclock")]
        public List<TimeclockDefinition> Timeclocks
        {
            get { return GetValue<List<TimeclockDefinition>>(PropertyType.TimeclockDefinitions); }
            set { UpdateValue(PropertyType.TimeclockDefinitions, value); }
        }

        /// <summary>
        /// XmlSerializer treats a bool named after a member plus Specified as that member's emit
        /// switch. An empty list counts as unspecified, so no empty Timeclocks element is written.
        /// </summary>
        [XmlIgnore]
        public bool TimeclocksSpecified
        {
            get { return Timeclocks.Count != 0; }
        }

        [XmlIgnore]
        [DataMember(Name = "Timeclocks", EmitDefaultValue = false)]
        public List<TimeclockDefinition> TimeclocksForJsonSerialization
        {
            get { return TimeclocksSpecified ? Timeclocks : null; }
            set { Timeclocks = value; }
        }

        public override bool HasData
        {
            get { return base.HasData || TimeclocksSpecified; }
        }
        
        /// <summary>
        /// Only the list is carried over. Each TimeclockDefinition is cloned, so the copy and the
        /// source share no element.
        /// </summary>
        public override object Clone()
        {
            MultipleTimeclockDefinitions timeclocks = new MultipleTimeclockDefinitions();
            Timeclocks.ForEach(timeClockDefinition => timeclocks.Timeclocks.Add((TimeclockDefinition)timeClockDefinition.Clone()));
            return timeclocks;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new [] { PropertyType.TimeclockDefinitions };
        }

        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        private void CreateCollections()
        {
            Timeclocks = new List<TimeclockDefinition>();
        }
    }
}
