/*
 * Carries one area's energy-saved history as a list of HistoricalValue entries, held in the
 * AreaValuesBase store under PropertyType.EnergySaved. For XML the list property is written unless
 * the Specified flag reports it null or empty. For JSON a separate data member passes the list
 * through or returns null, and null is then left out. HasData extends the base check with this
 * list, and Clone copies the area reference and every entry.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;

    /// <summary>
    /// This class stores Area's energy saved.
    /// </summary>
    [XmlType, DataContract]
    public class AreaEnergySavedHistoricalValues : AreaValuesBase
    {
        #region constructor

        /// <summary>
        /// Default constructor
        /// </summary>
        public AreaEnergySavedHistoricalValues()
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="AreaEnergySavedHistoricalValues"/>.
        /// </summary>
        /// <param name="values">Property value dictionary.</param>
        public AreaEnergySavedHistoricalValues(PropertyValueDictionary values)
            : base(values)
        {
            // The dictionary goes to the base constructor first, then a new empty list is stored
            // through the setter; the default and area-reference constructors do not do this.
            CreateCollections();
        }

        /// <summary>
        /// Area reference
        /// </summary>
        /// <param name="areaHyperReference">Hyper Reference to Area.</param>
        public AreaEnergySavedHistoricalValues(
            AreaHyperReference areaHyperReference) : base(areaHyperReference)
        {
        }

        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets the EnergySaved.
        /// </summary>
        [XmlArray, XmlArrayItem(ElementName = "Energy")]
        public List<HistoricalValue> EnergySaved
        {
            get
            {
                // The stored list is read by its PropertyType key; EnergySavedSpecified is true
                // only for a non-null list with entries, each written as an Energy element.
                return this.GetValue<List<HistoricalValue>>(PropertyType.EnergySaved);
            }

            set
            {
                // Uses the same key as the getter, so the Specified flag, HasData and the JSON
                // member all follow the new value.
                this.UpdateValue(PropertyType.EnergySaved, value);
            }
        }

        /// <summary>
        /// Ignore collection if empty
        /// </summary>
        [XmlIgnore]
        public bool EnergySavedSpecified => this.EnergySaved is not null && this.EnergySaved.Count != 0;

        /// <summary>
        /// Gets or sets the DataContract for Json Serialization
        /// </summary>
        [XmlIgnore, DataMember(Name = "EnergySaved", EmitDefaultValue = false)]
        public List<HistoricalValue> EnergySavedForJsonSerialization
        {
            get
            {
                // An absent or empty list yields null, which EmitDefaultValue = false leaves out:
                // zero readings give no EnergySaved member, while four readings give all four.
                // XmlIgnore keeps this copy of the list out of XML.
                return this.EnergySavedSpecified ? this.EnergySaved : null;
            }

            set
            {
                // JSON input is written into the main property.
                this.EnergySaved = value;
            }
        }

        /// <summary>
        /// Property values exist
        /// </summary>
        public override bool HasData => base.HasData || this.EnergySavedSpecified;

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
            // A null area stays null, and otherwise the reference is cloned; no list is created by
            // this constructor, so it remains unset when the source list is null.
            var areaEnergySavedHistoricalValues = new AreaEnergySavedHistoricalValues(this.Area is null ? null : (AreaHyperReference)this.Area.Clone());

            if (this.EnergySaved is not null)
            {
                // A new list is assigned so that the source and the copy hold separate lists.
                areaEnergySavedHistoricalValues.EnergySaved = [];
                // Each reading is cloned in its original order; a null reading throws
                // NullReferenceException and a Clone of another type throws InvalidCastException.
                // Items are added to the list read back through the getter, which must be the one
                // just set.
                this.EnergySaved.ForEach((historicalValue) => areaEnergySavedHistoricalValues.EnergySaved.Add((HistoricalValue)historicalValue.Clone()));
            }

            return areaEnergySavedHistoricalValues;
        }

        #endregion

        #region protected methods

        /// <summary>
        /// Returns available property types for this class assuming no inheritance
        /// </summary>
        /// <returns>Returns all allowable property types.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // This class's one type is appended after the base's types, and the sequence is built
            // lazily.
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[]
           {
                PropertyType.EnergySaved,
           });
        }

        /// <summary>
        /// Overridable process for derived classes.
        /// </summary>
        protected override void Initialize()
        {
            // The base's setup runs first, then the list is created.
            base.Initialize();

            // Initialize always leaves an empty list in place, as the dictionary constructor does.
            this.CreateCollections();
        }

        #endregion

        #region private methods

        private void CreateCollections()
        {
            // Each call stores a newly created empty List.
            this.EnergySaved = [];
        }

        #endregion
    }
}
