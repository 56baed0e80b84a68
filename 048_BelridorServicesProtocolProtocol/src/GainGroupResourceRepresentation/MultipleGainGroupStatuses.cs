/*
 * Carries a list of GainGroupStatus entries as one message body, stored in the inherited property
 * dictionary under the GainGroupStatuses key. Every construction path ensures a list is present, so
 * callers can add entries without a null check. In XML the list is written as a GainGroupStatuses
 * array of GainGroupStatus items. In JSON it appears as a member only when it has at least one
 * entry. Clone builds a fresh instance and appends a copy of each entry.
 */
using Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;

namespace Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation
{
    /// <summary>
    /// Object containing multiple GainGroupStatus instances.
    /// </summary>
    [XmlType(TypeName = "MultipleGainGroupStatuses")]
    [DataContract]
    public class MultipleGainGroupStatuses : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Create instance.
        /// </summary>
        public MultipleGainGroupStatuses()
            : this(null)
        { 
        }


        /// <summary>
        /// Create instance from existing values.
        /// </summary>
        /// <param name="values"></param>
        public MultipleGainGroupStatuses(PropertyValueDictionary values)
            : base(values)
        {
            // Leaves GainGroupStatuses set to a new empty list when no list was passed in; the
            // parameterless constructor arrives here with null values.
            if (GainGroupStatuses == null)
            {
                CreateCollections();
            }
        }

        /// <summary>
        /// Collection of GainGroupStatus instances, one for each GainGroup of a FixtureCount.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "GainGroupStatus")]
        public List<GainGroupStatus> GainGroupStatuses
        {
            get
            {
                return GetValue<List<GainGroupStatus>>(PropertyType.GainGroupStatuses);
            }
            set
            {
                UpdateValue(PropertyType.GainGroupStatuses, value);
            }
        }

        /// <summary>
        /// Serialization info for XmlSerializer.
        /// </summary>
        [XmlIgnore]
        public bool GainGroupStatusesSpecified
        {
            get
            {
                // Unlike the single-object wrappers, this checks only the count: a list with one
                // entry is specified even if that entry has no data.
                return GainGroupStatuses != null && GainGroupStatuses.Count != 0;
            }
        }

        /// <summary>
        /// Serialization info for DataContractJsonSerializer.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "GainGroupStatuses", EmitDefaultValue = false)]
        public List<GainGroupStatus> GainGroupStatusesForJsonSerialization
        {
            get
            {
                // An empty list becomes null, so EmitDefaultValue = false omits the member from
                // the JSON output.
                if (GainGroupStatusesSpecified)
                {
                    return GainGroupStatuses;
                }
                else
                {
                    return null;
                }
            }
            set 
            {
                GainGroupStatuses = value;
            }
        }

        /// <summary>
        /// Check if any property has data.
        /// </summary>
        public override bool HasData
        {
            get
            {
                // True when the base has data or the list has at least one entry.
                return base.HasData || GainGroupStatusesSpecified;
            }
        }

        /// <summary>
        /// Create a copy of this object.
        /// </summary>
        public override object Clone()
        {
            // The new instance already holds its own empty list from construction, and the next
            // line appends to that list.
            Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation.MultipleGainGroupStatuses newMultipleGainGroupStatuses = new Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation.MultipleGainGroupStatuses();
            // Entries are cloned one by one in order, so the copy shares no status objects with
            // the original.
            GainGroupStatuses.ForEach(delegate(GainGroupStatus gainGroupStatus){ newMultipleGainGroupStatuses.GainGroupStatuses.Add(((GainGroupStatus)gainGroupStatus.Clone()));});
            return newMultipleGainGroupStatuses;
        }

        /// <summary>
        /// Return the allowable properties for this PropertyValueObjectBase type.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[] {
                    PropertyType.GainGroupStatuses};
        }

        /// <summary>
        /// Initialize new instance
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        /// <summary>
        /// Create child objects.
        /// </summary>
        private void CreateCollections()
        {
            // Assigning through the property stores the list in the dictionary; callers then
            // change that same list in place, as Clone does.
            GainGroupStatuses = new List<GainGroupStatus>();
        }
    }
}
