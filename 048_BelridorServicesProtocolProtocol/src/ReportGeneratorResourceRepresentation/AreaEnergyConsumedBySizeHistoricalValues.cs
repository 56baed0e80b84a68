/*
 * Keeps one area's energy-consumed-by-size readings as a list of HistoricalValue entries, stored
 * in the AreaValuesBase property store under PropertyType.EnergyConsumedBySize. The list property
 * serves XML, where the Specified flag lets XmlSerializer skip a null or empty list. A second
 * property marked as a data member serves JSON and hands back null for the same case, so the list
 * is left out there too. HasData adds the list to the base's own check, and Clone builds a copy
 * from a cloned area reference and cloned entries.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;

    /// <summary>
    /// This class stores Area's energy consumed by size.
    /// </summary>
    [XmlType, DataContract]
    public class AreaEnergyConsumedBySizeHistoricalValues : AreaValuesBase
    {
        #region constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public AreaEnergyConsumedBySizeHistoricalValues()
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="AreaEnergyConsumedBySizeHistoricalValues"/>.
        /// </summary>
        /// <param name="values">Property value dictionary.</param>
        public AreaEnergyConsumedBySizeHistoricalValues(PropertyValueDictionary values)
            : base(values)
        {
            // After the base constructor has consumed the dictionary, a new empty list is assigned
            // through the setter; only this constructor does so, not the default or area-reference
            // ones.
            CreateCollections();
        }

        /// <summary>
        /// Area reference
        /// </summary>
        /// <param name="areaHyperReference">Hyper Reference to Area.</param>
        public AreaEnergyConsumedBySizeHistoricalValues(
            AreaHyperReference areaHyperReference) : base(areaHyperReference)
        {
        }
        #endregion

        #region public properties
        /// <summary>
        /// Gets or sets the EnergyConsumedBySize.
        /// </summary>
        [XmlArray, XmlArrayItem(ElementName = "Energy")]
        public List<HistoricalValue> EnergyConsumedBySize
        {
            get
            {
                // Fetches the list by its PropertyType key; EnergyConsumedBySizeSpecified is true
                // only for a non-null list with at least one entry, and each entry is written as
                // an Energy element.
                return this.GetValue<List<HistoricalValue>>(PropertyType.EnergyConsumedBySize);
            }

            set
            {
                // Writes to the same key the getter reads, so the XML flag, the JSON member and
                // HasData all reflect the new list.
                this.UpdateValue(PropertyType.EnergyConsumedBySize, value);
            }
        }

        /// <summary>
        /// Ignore collection if empty
        /// </summary>
        [XmlIgnore]
        public bool EnergyConsumedBySizeSpecified => this.EnergyConsumedBySize is not null && this.EnergyConsumedBySize.Count != 0;

        /// <summary>
        /// Gets or sets the DataContract for Json Serialization
        /// </summary>
        [XmlIgnore, DataMember(Name = "EnergyConsumedBySize", EmitDefaultValue = false)]
        public List<HistoricalValue> EnergyConsumedBySizeForJsonSerialization
        {
            get
            {
                // A null or empty list becomes null here, and EmitDefaultValue = false then omits
                // the member: no entries means no EnergyConsumedBySize member, while three entries
                // are all written. XmlIgnore stops this duplicate from appearing in XML.
                return this.EnergyConsumedBySizeSpecified ? this.EnergyConsumedBySize : null;
            }

            set
            {
                // Deserialized JSON data lands in the main property, so both formats share one
                // stored value.
                this.EnergyConsumedBySize = value;
            }
        }

        /// <summary>
        /// Property values exist
        /// </summary>
        public override bool HasData => base.HasData || this.EnergyConsumedBySizeSpecified;
        #endregion public properties

        #region public methods
        /// <summary>
        /// Creates and returns a new object that is a copy of the current instance
        /// </summary>
        /// <returns>
        /// A new object that is a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            // The area reference is cloned when present and passed as null otherwise; the list is
            // not created by this constructor, so it stays unset when the source has none.
            var areaEnergyConsumedHistoricalValues = new AreaEnergyConsumedBySizeHistoricalValues(this.Area is null ? null : (AreaHyperReference)this.Area.Clone());
            if (this.EnergyConsumedBySize is not null)
            {
                // Assigning a new list first keeps the copy from sharing the source's list.
                areaEnergyConsumedHistoricalValues.EnergyConsumedBySize = [];
                // Clones each HistoricalValue in order; a null entry throws NullReferenceException
                // and a Clone of another type throws InvalidCastException. The adds go to the list
                // returned by the getter, which must be the instance just stored.
                this.EnergyConsumedBySize.ForEach((historicalValue) => areaEnergyConsumedHistoricalValues.EnergyConsumedBySize.Add((HistoricalValue)historicalValue.Clone()));
            }

            return areaEnergyConsumedHistoricalValues;
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Returns available property types for this class assuming no inheritance
        /// </summary>
        /// <returns>Returns all allowable property types.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // The base's allowed types come first and this class's one type is appended; the
            // concatenation is evaluated lazily.
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[]
           {
                PropertyType.EnergyConsumedBySize,
           });
        }

        /// <summary>
        /// Overridable process for derived classes.
        /// </summary>
        protected override void Initialize()
        {
            // Base initialization comes before the list is created.
            base.Initialize();

            // Leaves the object with an empty list after Initialize, matching the dictionary
            // constructor.
            this.CreateCollections();
        }
        #endregion

        #region private methods
        private void CreateCollections()
        {
            // Creates a new empty List each time it runs.
            this.EnergyConsumedBySize = [];
        }
        #endregion
    }
}
