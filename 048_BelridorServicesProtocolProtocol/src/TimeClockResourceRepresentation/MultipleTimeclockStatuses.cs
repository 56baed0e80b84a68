/*
 * Carries a list of TimeclockStatus entries as one message body, kept under the TimeclockStatuses
 * property key. The list is created empty by both constructors and again by Initialize. An empty
 * list is hidden from XML through TimeclockStatusesSpecified and from JSON by returning null.
 * Clone produces a body holding clones of every status.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockResourceRepresentation
{
    [XmlType(TypeName = "MultipleTimeclockStatuses")]
    [DataContract]
    public class MultipleTimeclockStatuses : PropertyValueObjectBase, ICommuniqueBody
    {
        public MultipleTimeclockStatuses()
            : this(null)
        {
        }
        
        public MultipleTimeclockStatuses(PropertyValueDictionary values)
            : base(values)
        {
            CreateCollections();
        }
        
        [XmlArray]
        [XmlArrayItem(ElementName = "TimeclockStatus")]
        public List<TimeclockStatus> TimeclockStatuses
        {
            get { return GetValue<List<TimeclockStatus>>(PropertyType.TimeclockStatuses); }
            set { UpdateValue(PropertyType.TimeclockStatuses, value); }
        }

        /// <summary>
        /// Controls XmlSerializer output of TimeclockStatuses: a count of 0 suppresses the element.
        /// </summary>
        [XmlIgnore]
        public bool TimeclockStatusesSpecified
        {
            get { return TimeclockStatuses.Count != 0; }
        }

        [XmlIgnore]
        [DataMember(Name = "TimeclockStatuses", EmitDefaultValue = false)]
        public List<TimeclockStatus> TimeclockStatusesForJsonSerialization
        {
            get { return TimeclockStatusesSpecified ? TimeclockStatuses : null; }
            set { TimeclockStatuses = value; }
        }

        public override bool HasData
        {
            // True when the base reports data or at least one status is present. An empty list
            // alone does not count.
            get { return base.HasData || TimeclockStatusesSpecified;}
        }
        
        /// <summary>
        /// Each TimeclockStatus.Clone rebuilds its entry from the status's fields, so the new list
        /// holds independent objects.
        /// </summary>
        public override object Clone()
        {
            MultipleTimeclockStatuses timeclockStatuses = new MultipleTimeclockStatuses();
            TimeclockStatuses.ForEach(timeClockStatus => timeclockStatuses.TimeclockStatuses.Add((TimeclockStatus)timeClockStatus.Clone()));
            return timeclockStatuses;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new [] { PropertyType.TimeclockStatuses };
        }

        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        private void CreateCollections()
        {
            TimeclockStatuses = new List<TimeclockStatus>();
        }
    }
}
