/*
 * Wraps a list of daylighting group definitions as one message body under the
 * DaylightingGroupDefinitions key. XML writes the list as DaylightingGroup elements and JSON
 * writes it under DaylightingGroups, in both cases only when the list has entries. Both
 * constructors end with a list, empty unless one was supplied, and Clone rebuilds the list from a copy of every group.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DaylightingGroupResourceRepresentation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    /// <summary>
    /// Represents multiple DaylightingGroupDefinitions.
    /// </summary>
    [XmlType(TypeName = "MultipleDaylightingGroups")]
    [DataContract(Name = "MultipleDaylightingGroups")]
    public class MultipleDaylightingGroupDefinitions : PropertyValueObjectBase, ICommuniqueBody
    {
        /// <summary>
        /// Constructor for serialization.
        /// </summary>
        public MultipleDaylightingGroupDefinitions()
            : this((PropertyValueDictionary)null)
        {
        }

        /// <summary>
        /// Create from property-value pairs.
        /// </summary>
        /// <param name="values">Property-value pairs</param>
        public MultipleDaylightingGroupDefinitions(PropertyValueDictionary values)
            : base(values)
        {
            // The parameterless constructor chains here with a null dictionary, so an empty list
            // is made whenever none was supplied, which DaylightingGroupsSpecified depends on.
            this.CreateCollections();
        }

        /// <summary>
        /// Gets or sets the DaylightingGroup definition data items in this instance.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName= "DaylightingGroup")]
        public List<DaylightingGroupDefinition> DaylightingGroups
        {
            get
            {
                return this.GetValue<List<DaylightingGroupDefinition>>(PropertyType.DaylightingGroupDefinitions);
            }

            set
            {
                this.UpdateValue(PropertyType.DaylightingGroupDefinitions, value);
            }
        }

        /// <summary>
        /// Gets a flag indicating whether the DaylightingGroups are specified.
        /// </summary>
        [XmlIgnore]
        public bool DaylightingGroupsSpecified
        {
            get
            {
                // Count is read with no null test, so the list must have been created. An empty
                // list is left out of the XML.
                return this.DaylightingGroups.Count != 0;
            }
        }

        /// <summary>
        /// Gets or sets the DaylightingGroups to export/import for JSON serialization.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "DaylightingGroups", EmitDefaultValue = false)]
        public List<DaylightingGroupDefinition> DaylightingGroupsForJsonSerialization
        {
            get
            {
                // Example: no groups gives null and no DaylightingGroups key in the JSON, while
                // one group gives a one-item list.
                return this.DaylightingGroupsSpecified ? this.DaylightingGroups : null;
            }

            set
            {
                this.DaylightingGroups = value;
            }
        }
        
        /// <inheritdoc/>
        public override bool HasData
        {
            get
            {
                // True as soon as one group is present, even if that group holds no data itself.
                return base.HasData || this.DaylightingGroupsSpecified;
            }
        }

        /// <inheritdoc/>
        public override object Clone()
        {
            MultipleDaylightingGroupDefinitions clone = new MultipleDaylightingGroupDefinitions();
            // Each group is cloned in order into the copy's empty list, and each group's Clone
            // copies its area, so the two bodies hold separate group objects.
            this.DaylightingGroups.ForEach(DaylightingGroupDefinition => clone.DaylightingGroups.Add((DaylightingGroupDefinition)DaylightingGroupDefinition.Clone()));
            return clone;
        }
        
        /// <inheritdoc/>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Names only the list key, not the base's.
            return new PropertyType[] {
                PropertyType.DaylightingGroupDefinitions };
        }
        
        /// <inheritdoc/>
        protected override void Initialize()
        {
            base.Initialize();
            // Base first, then the list, so reinitialization leaves an empty list.
            this.CreateCollections();
        }

        /// <summary>
        /// Create empty collections if not already done.
        /// </summary>
        private void CreateCollections()
        {
            if (this.DaylightingGroups == null)
            {
                this.DaylightingGroups = new List<DaylightingGroupDefinition>();
            }
        }
    }
}
