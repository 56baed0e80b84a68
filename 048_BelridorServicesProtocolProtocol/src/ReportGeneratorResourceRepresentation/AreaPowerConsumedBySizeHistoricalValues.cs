/*
 * Represents one area's power-consumed-by-size readings as a list of HistoricalValue entries, kept
 * in the AreaValuesBase store under PropertyType.PowerConsumedBySize. XmlSerializer writes the
 * list property and checks the Specified flag, which is false when the list is null or empty. The
 * data-contract serializer sees only the companion member, which returns null then, so the member
 * is omitted. HasData adds the list to the base's check, and Clone copies the area reference and
 * each reading.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;

    /// <summary>
    /// This class stores Area's power consumed by size.
    /// </summary>
    [XmlType, DataContract]
    public class AreaPowerConsumedBySizeHistoricalValues : AreaValuesBase
    {
        #region constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public AreaPowerConsumedBySizeHistoricalValues()
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="AreaPowerConsumedBySizeHistoricalValues"/>.
        /// </summary>
        /// <param name="values">Property value dictionary.</param>
        public AreaPowerConsumedBySizeHistoricalValues(PropertyValueDictionary values)
            : base(values)
        {
            // After the base constructor has taken the dictionary, a new empty list is stored
            // through the setter; only this constructor does this.
            CreateCollections();
        }

        /// <summary>
        /// Area reference
        /// </summary>
        /// <param name="areaHyperReference">Hyper Reference to Area.</param>
        public AreaPowerConsumedBySizeHistoricalValues(
            AreaHyperReference areaHyperReference) : base(areaHyperReference)
        {
        }
        #endregion

        #region public properties
        /// <summary>
        /// Gets or sets the power consumed by size.
        /// </summary>
        [XmlArray, XmlArrayItem(ElementName = "Power")]
        public List<HistoricalValue> PowerConsumedBySize
        {
            get
            {
                // Reads the list by its PropertyType key; PowerConsumedBySizeSpecified is true
                // only for a non-null list with entries, and each entry is written as a Power
                // element.
                return this.GetValue<List<HistoricalValue>>(PropertyType.PowerConsumedBySize);
            }

            set
            {
                // Uses the same key as the getter, so the XML flag, the JSON member and HasData
                // all reflect the update.
                this.UpdateValue(PropertyType.PowerConsumedBySize, value);
            }
        }

        /// <summary>
        /// Ignore collection if empty
        /// </summary>
        [XmlIgnore]
        public bool PowerConsumedBySizeSpecified => this.PowerConsumedBySize is not null && this.PowerConsumedBySize.Count != 0;

        /// <summary>
        /// Gets or sets the DataContract for Json Serialization
        /// </summary>
        [XmlIgnore, DataMember(Name = "PowerConsumedBySize", EmitDefaultValue = false)]
        public List<HistoricalValue> PowerConsumedBySizeForJsonSerialization
        {
            get
            {
                // A null or empty list comes out as null, which EmitDefaultValue = false skips: no
                // readings means no PowerConsumedBySize member, while two readings are both
                // written. XmlIgnore keeps this duplicate out of XML.
                return this.PowerConsumedBySizeSpecified ? this.PowerConsumedBySize : null;
            }

            set
            {
                // JSON input is routed to the main property.
                this.PowerConsumedBySize = value;
            }
        }

        /// <summary>
        /// Property values exist
        /// </summary>
        public override bool HasData => base.HasData || this.PowerConsumedBySizeSpecified;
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
            // Clones the area reference if present and passes null if not; because this
            // constructor creates no list, a null source list leaves the copy's list unset.
            var areaPowerConsumedBySizeHistoricalValues = new AreaPowerConsumedBySizeHistoricalValues(this.Area is null ? null : (AreaHyperReference)this.Area.Clone());
            if (this.PowerConsumedBySize is not null)
            {
                // The copy gets its own list rather than the source's.
                areaPowerConsumedBySizeHistoricalValues.PowerConsumedBySize = [];
                // Readings are cloned in order; a null reading throws NullReferenceException and a
                // Clone of the wrong type throws InvalidCastException. Each add reads the list
                // back through the getter, which must return the stored instance.
                this.PowerConsumedBySize.ForEach((historicalValue) => areaPowerConsumedBySizeHistoricalValues.PowerConsumedBySize.Add((HistoricalValue)historicalValue.Clone()));
            }

            return areaPowerConsumedBySizeHistoricalValues;
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Returns available property types for this class assuming no inheritance
        /// </summary>
        /// <returns>Returns all allowable property types.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // PropertyType.PowerConsumedBySize is appended after the base's types, and the result
            // is evaluated lazily.
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[]
           {
                PropertyType.PowerConsumedBySize,
           });
        }

        /// <summary>
        /// Overridable process for derived classes.
        /// </summary>
        protected override void Initialize()
        {
            // The base is initialized before this class's list.
            base.Initialize();

            // Initialize leaves an empty list, as the dictionary constructor does.
            this.CreateCollections();
        }
        #endregion

        #region private methods
        private void CreateCollections()
        {
            // Stores a newly created empty List each time.
            this.PowerConsumedBySize = [];
        }
        #endregion
    }
}
