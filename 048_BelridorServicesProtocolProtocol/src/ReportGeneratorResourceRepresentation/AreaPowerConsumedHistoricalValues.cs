/*
 * Keeps one area's power-consumed history as a list of HistoricalValue entries in the
 * AreaValuesBase store under PropertyType.PowerConsumed. For XML the list property is written
 * unless the Specified flag says it is null or empty. For JSON a separate data member passes the
 * list through or gives null, and null is then left out. HasData extends the base's check with
 * this list, and Clone returns a copy with a cloned area reference and cloned entries.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;

    /// <summary>
    /// This class stores Area's power consumed historical values.
    /// </summary>
    [XmlType, DataContract]
    public class AreaPowerConsumedHistoricalValues : AreaValuesBase
    {
        #region constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public AreaPowerConsumedHistoricalValues()
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="AreaPowerConsumedHistoricalValues"/>.
        /// </summary>
        /// <param name="values">Property value dictionary.</param>
        public AreaPowerConsumedHistoricalValues(PropertyValueDictionary values)
            : base(values)
        {
            // The dictionary is handled by the base constructor first, then a new empty list is
            // set through the setter; the default and area-reference constructors do not do this.
            CreateCollections();
        }

        /// <summary>
        /// Area reference
        /// </summary>
        /// <param name="areaHyperReference">Hyper Reference to Area.</param>
        public AreaPowerConsumedHistoricalValues(
            AreaHyperReference areaHyperReference) : base(areaHyperReference)
        {
        }
        #endregion

        #region public properties
        /// <summary>
        /// Gets or sets the power consumed.
        /// </summary>
        [XmlArray, XmlArrayItem(ElementName = "Power")]
        public List<HistoricalValue> PowerConsumed
        {
            get
            {
                // The list is fetched by its PropertyType key; PowerConsumedSpecified is true only
                // when it is non-null with at least one entry, and each entry is written as a
                // Power element.
                return this.GetValue<List<HistoricalValue>>(PropertyType.PowerConsumed);
            }

            set
            {
                // Writes under the getter's key, so all members that depend on the list see the
                // change.
                this.UpdateValue(PropertyType.PowerConsumed, value);
            }
        }

        /// <summary>
        /// Ignore collection if empty
        /// </summary>
        [XmlIgnore]
        public bool PowerConsumedSpecified => this.PowerConsumed is not null && this.PowerConsumed.Count != 0;

        /// <summary>
        /// Gets or sets the DataContract for Json Serialization
        /// </summary>
        [XmlIgnore, DataMember(Name = "PowerConsumed", EmitDefaultValue = false)]
        public List<HistoricalValue> PowerConsumedForJsonSerialization
        {
            get
            {
                // Maps a null or empty list to null, which EmitDefaultValue = false leaves out: an
                // empty list writes no PowerConsumed member, while seven entries are all written.
                // XmlIgnore keeps this member out of XML.
                return this.PowerConsumedSpecified ? this.PowerConsumed : null;
            }

            set
            {
                // Values read from JSON go into the main property.
                this.PowerConsumed = value;
            }
        }

        /// <summary>
        /// Property values exist
        /// </summary>
        public override bool HasData => base.HasData || this.PowerConsumedSpecified;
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
            // A null area is passed through as null, and otherwise it is cloned; no list is
            // created here, so a source without a list gives a copy without one.
            var areaPowerConsumedHistoricalValues = new AreaPowerConsumedHistoricalValues(this.Area is null ? null : (AreaHyperReference)this.Area.Clone());
            if (this.PowerConsumed is not null)
            {
                // A separate new list is assigned before any copying starts.
                areaPowerConsumedHistoricalValues.PowerConsumed = [];
                // Each entry is cloned in order; a null entry throws NullReferenceException and a
                // Clone of another type throws InvalidCastException. The adds depend on the getter
                // returning the list just stored.
                this.PowerConsumed.ForEach((historicalValue) => areaPowerConsumedHistoricalValues.PowerConsumed.Add((HistoricalValue)historicalValue.Clone()));
            }

            return areaPowerConsumedHistoricalValues;
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Returns available property types for this class assuming no inheritance
        /// </summary>
        /// <returns>Returns all allowable property types.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Puts PropertyType.PowerConsumed after the base's types, combined lazily by Concat.
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[]
           {
                PropertyType.PowerConsumed,
           });
        }

        /// <summary>
        /// Overridable process for derived classes.
        /// </summary>
        protected override void Initialize()
        {
            // Base initialization runs before the list is created.
            base.Initialize();

            // Initialize ends with an empty list in place, matching the dictionary constructor.
            this.CreateCollections();
        }
        #endregion

        #region private methods
        private void CreateCollections()
        {
            // Each call assigns a new empty List.
            this.PowerConsumed = [];
        }
        #endregion
    }
}
