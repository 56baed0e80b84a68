/*
 * Keeps one area's max-power history as a list of HistoricalValue entries in the AreaValuesBase
 * store under PropertyType.MaxPower. XML output writes the list property unless the Specified flag
 * finds it null or empty. JSON output reads a companion data member that returns null in that
 * case, so the member is omitted. HasData folds the list into the base's answer, and Clone
 * produces a copy with a cloned area reference and cloned entries.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;

    /// <summary>
    /// This class stores Area's max power historical values.
    /// </summary>
    [XmlType, DataContract]
    public class AreaMaxPowerHistoricalValues : AreaValuesBase
    {
        #region constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public AreaMaxPowerHistoricalValues()
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="AreaMaxPowerHistoricalValues"/>.
        /// </summary>
        /// <param name="values">Property value dictionary.</param>
        public AreaMaxPowerHistoricalValues(PropertyValueDictionary values)
            : base(values)
        {
            // Once the base constructor has taken the dictionary, a new empty list is set through
            // the setter; the other constructors do not do this.
            CreateCollections();
        }

        /// <summary>
        /// Area reference
        /// </summary>
        /// <param name="areaHyperReference">Hyper Reference to Area.</param>
        public AreaMaxPowerHistoricalValues(
            AreaHyperReference areaHyperReference) : base(areaHyperReference)
        {
        }
        #endregion

        #region public properties
        /// <summary>
        /// Gets or sets the MaxPower.
        /// </summary>
        [XmlArray, XmlArrayItem(ElementName = "Power")]
        public List<HistoricalValue> MaxPower
        {
            get
            {
                // Reads the list by its PropertyType key; MaxPowerSpecified is true only for a
                // non-null list that has entries, each written as a Power element.
                return this.GetValue<List<HistoricalValue>>(PropertyType.MaxPower);
            }

            set
            {
                // Writes to the key the getter reads, so the flag, HasData and the JSON member
                // stay in step.
                this.UpdateValue(PropertyType.MaxPower, value);
            }
        }

        /// <summary>
        /// Ignore collection if empty
        /// </summary>
        [XmlIgnore]
        public bool MaxPowerSpecified => this.MaxPower is not null && this.MaxPower.Count != 0;

        /// <summary>
        /// Gets or sets the DataContract for Json Serialization
        /// </summary>
        [XmlIgnore, DataMember(Name = "MaxPower", EmitDefaultValue = false)]
        public List<HistoricalValue> MaxPowerForJsonSerialization
        {
            get
            {
                // Null or empty becomes null and is then omitted because of EmitDefaultValue =
                // false: an empty list writes no MaxPower member, while six entries are all
                // written. XmlIgnore keeps this from reaching XML.
                return this.MaxPowerSpecified ? this.MaxPower : null;
            }

            set
            {
                // JSON data lands in the main property.
                this.MaxPower = value;
            }
        }

        /// <summary>
        /// Property values exist
        /// </summary>
        public override bool HasData => base.HasData || this.MaxPowerSpecified;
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
            // Passes a cloned area reference, or null if there is none; this constructor builds no
            // list, so a source without a list leaves the copy's list unset.
            var areaMaxPowerHistoricalValues = new AreaMaxPowerHistoricalValues(this.Area is null ? null : (AreaHyperReference)this.Area.Clone());
            if (this.MaxPower is not null)
            {
                // A separate new list is assigned to the copy.
                areaMaxPowerHistoricalValues.MaxPower = [];
                // Each entry is cloned in order; a null entry throws NullReferenceException and a
                // Clone of another type throws InvalidCastException. The adds go through the
                // getter, so it must return the stored list.
                this.MaxPower.ForEach((historicalValue) => areaMaxPowerHistoricalValues.MaxPower.Add((HistoricalValue)historicalValue.Clone()));
            }

            return areaMaxPowerHistoricalValues;
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Returns available property types for this class assuming no inheritance
        /// </summary>
        /// <returns>Returns all allowable property types.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // The base's types come first, then PropertyType.MaxPower, combined lazily.
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[]
           {
                PropertyType.MaxPower,
           });
        }

        /// <summary>
        /// Overridable process for derived classes.
        /// </summary>
        protected override void Initialize()
        {
            // The base's setup precedes list creation.
            base.Initialize();

            // Initialize leaves an empty list in place, as the dictionary constructor does.
            this.CreateCollections();
        }
        #endregion

        #region private methods
        private void CreateCollections()
        {
            // A new empty List is assigned each time.
            this.MaxPower = [];
        }
        #endregion
    }
}
