/*
 * Holds one daylighting region: an id-and-href item with a sort order and a list of references to
 * gain groups, stored under the GainGroups key. XML writes the list as GainGroup elements only
 * when it is neither null nor empty. JSON reads it through a helper that returns null in that
 * case, so the member is dropped. The five-argument constructor sets the scalar values, makes an
 * empty list and then puts the caller's list in its place. Clone uses that constructor with a
 * freshly built list of copies.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.DaylightingRegionResourceRepresentation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    using Belridor.Services.Protocol.ProtocolDataContract.GainGroupResourceRepresentation;
    using System.Collections;

    /// <summary>
    /// The daylighting region definition data item.
    /// </summary>
    [XmlType(TypeName="DaylightingRegion")]
    [DataContract(Name="DaylightingRegion")]
    public class DaylightingRegionDefinition : IdHyperReferenceBase
    {
        /// <summary>
        /// Constructor for serialization.
        /// </summary>
        public DaylightingRegionDefinition()
            : base()
        {
        }

        /// <summary>
        /// Create from property-value pairs.
        /// </summary>
        /// <param name="values">Property-value pairs</param>
        public DaylightingRegionDefinition(PropertyValueDictionary values)
            : base(values)
        {
            // Gives the gain group list an empty list after the base has taken the pairs, if none was supplied.
            if (this.GainGroups == null)
            {
                this.CreateCollections();
            }
        }

        /// <summary>
        /// Create from id, name, href, sort order and gain groups.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="name"></param>
        /// <param name="href"></param>
        /// <param name="sortOrder"></param>
        /// <param name="gainGroups"></param>
        public DaylightingRegionDefinition(int? id, string name, string href, int? sortOrder, List<GainGroupHyperReference> gainGroups)
        {
            this.Id = id;
            this.Name = name;
            this.Href = href;
            this.SortOrder = sortOrder;
            // The empty list is made first and then replaced by gainGroups, so the caller's list
            // instance is the one stored. A null argument leaves the list null, which the null
            // test in GainGroupsSpecified allows for.
            this.CreateCollections();
            this.GainGroups = gainGroups;
        }

        /// <summary>
        /// Gets or sets the GainGroups.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName= "GainGroup")]
        public List<GainGroupHyperReference> GainGroups
        {
            get
            {
                return this.GetValue<List<GainGroupHyperReference>>(PropertyType.GainGroups);
            }

            set
            {
                this.UpdateValue(PropertyType.GainGroups, value);
            }
        }

        /// <summary>
        /// Gets a flag indicating whether these GainGroups are specified.
        /// </summary>
        [XmlIgnore]
        public bool GainGroupsSpecified
        {
            get
            {
                // Unlike the device group flags, this one tests for null, because the constructor
                // or the setter can store null. Null and empty lists both keep GainGroups out of
                // the XML.
                return this.GainGroups != null && this.GainGroups.Count != 0;
            }
        }

        /// <summary>
        /// Gets or sets the GainGroups.  Helper for Json serialization.    
        /// </summary>
        [XmlIgnore]
        [DataMember(Name="GainGroups", EmitDefaultValue = false)]
        public List<GainGroupHyperReference> GainGroupsForJsonSerialization
        {
            get
            {
                // Null for a null or empty list keeps the GainGroups key out of the JSON.
                return this.GainGroupsSpecified ? this.GainGroups : null;
            }

            set
            {
                this.GainGroups = value;
            }
        }

        /// <inheritdoc/>
        public override bool HasData
        {
            get
            {
                // Example: a region with no base data and an empty gain group list reports false,
                // and adding one gain group makes it true.
                return base.HasData || this.GainGroupsSpecified;
            }
        }
        
        /// <inheritdoc/>
        public override object Clone()
        {
            // The copy always receives a new list, empty when this region has no gain groups, so
            // the two regions never share a list.
            List<GainGroupHyperReference> clonedGainGroups = new List<GainGroupHyperReference>();

            if (this.GainGroupsSpecified)
            {
                // Each reference is cloned in order, and the null test inside GainGroupsSpecified
                // keeps ForEach from running on a null list.
                this.GainGroups.ForEach(gainGroupHyperReference => clonedGainGroups.Add((GainGroupHyperReference)gainGroupHyperReference.Clone()));
            }

            return new DaylightingRegionDefinition(
                this.Id,
                this.Name == null ? null : (string)this.Name.Clone(),                
                this.Href == null ? null : (string)this.Href.Clone(),
                this.SortOrder,
                clonedGainGroups);
        }

        /// <inheritdoc/>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Adds the GainGroups key to the keys the base names.
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[] { 
                PropertyType.GainGroups});
        }

        /// <inheritdoc/>
        protected override void Initialize()
        {
            base.Initialize();
            this.CreateCollections();
        }
        
        /// <summary>
        /// Create empty collections if not already done.
        /// </summary>
        private void CreateCollections()
        {
            this.GainGroups = new List<GainGroupHyperReference>();
        }
    }
}
