/*
 * Holds one area's list of paired power-consumed-and-max-power entries on top of AreaValuesBase,
 * stored under PropertyType.PowerConsumedAndMaxPower through GetValue and UpdateValue.
 * XmlSerializer writes the list property, with each entry as a TwoPower element, and leaves it out
 * when the Specified flag reports it null or empty. JSON uses a separate data member that yields
 * null for that case, so it is dropped there too. HasData and Clone both build on the same list,
 * and Clone copies each paired entry through that entry's own Clone.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;

    /// <summary>
    /// This class stores Area's two power consumed and two max power historical values.
    /// </summary>
    [XmlType, DataContract]
    public class AreaPowerConsumedAndMaxPowerHistoricalValues : AreaValuesBase
    {
        #region constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public AreaPowerConsumedAndMaxPowerHistoricalValues()
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="AreaPowerConsumedAndMaxPowerHistoricalValues"/>.
        /// </summary>
        /// <param name="values">Property value dictionary.</param>
        public AreaPowerConsumedAndMaxPowerHistoricalValues(PropertyValueDictionary values)
            : base(values)
        {
            // Follows the base constructor's handling of the dictionary by storing a new empty
            // list through the setter; the default and area-reference constructors do not call
            // this.
            CreateCollections();
        }

        /// <summary>
        /// Area reference
        /// </summary>
        /// <param name="areaHyperReference">Hyper Reference to Area.</param>
        public AreaPowerConsumedAndMaxPowerHistoricalValues(
            AreaHyperReference areaHyperReference) : base(areaHyperReference)
        {
        }
        #endregion

        #region public properties
        /// <summary>
        /// PowerConsumedAndMaxPower historical values
        /// </summary>
        [XmlArray, XmlArrayItem(ElementName = "TwoPower")]
        public List<PowerConsumedAndMaxPowerHistoricalValues> PowerConsumedAndMaxPower
        {
            get
            {
                // Reads the list from the base's store by its PropertyType key;
                // PowerConsumedAndMaxPowerSpecified is true only when the result is non-null with
                // at least one entry.
                return this.GetValue<List<PowerConsumedAndMaxPowerHistoricalValues>>(PropertyType.PowerConsumedAndMaxPower);
            }

            set
            {
                // Stores under the getter's key, so the Specified flag, HasData and the JSON
                // member all see the new list.
                this.UpdateValue(PropertyType.PowerConsumedAndMaxPower, value);
            }
        }

        /// <summary>
        /// Ignore collection if empty
        /// </summary>
        [XmlIgnore]
        public bool PowerConsumedAndMaxPowerSpecified => this.PowerConsumedAndMaxPower is not null && this.PowerConsumedAndMaxPower.Count != 0;

        /// <summary>
        /// Gets or sets the DataContract for Json Serialization
        /// </summary>
        [XmlIgnore, DataMember(Name = "PowerConsumedAndMaxPower", EmitDefaultValue = false)]
        public List<PowerConsumedAndMaxPowerHistoricalValues> PowerConsumedAndMaxPowerForJsonSerialization
        {
            get
            {
                // Returns null for a missing or empty list so that EmitDefaultValue = false omits
                // the member: zero entries write nothing, while three entries are written under
                // the name PowerConsumedAndMaxPower. XmlIgnore keeps this member out of XML, so
                // the list is not written twice.
                return this.PowerConsumedAndMaxPowerSpecified ? this.PowerConsumedAndMaxPower : null;
            }

            set
            {
                // A list read from JSON is passed on to the main property, so both formats end
                // with the same stored value.
                this.PowerConsumedAndMaxPower = value;
            }
        }

        /// <summary>
        /// Property values exist
        /// </summary>
        public override bool HasData => base.HasData || this.PowerConsumedAndMaxPowerSpecified;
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
            // The area reference is cloned when present and passed as null otherwise; this
            // constructor creates no list, so a source whose list is null leaves the copy's list
            // unset.
            var areaPowerConsumedAndMaxPowerHistoricalValues = new AreaPowerConsumedAndMaxPowerHistoricalValues(this.Area is null ? null : (AreaHyperReference)this.Area.Clone());
            if (this.PowerConsumedAndMaxPower is not null)
            {
                // A fresh list keeps the copy from sharing the source's list instance.
                areaPowerConsumedAndMaxPowerHistoricalValues.PowerConsumedAndMaxPower = [];
                // Clones each paired entry in order and casts it back; a null entry throws
                // NullReferenceException and a Clone of another type throws InvalidCastException.
                // The adds target the list read back through the getter, so GetValue must return
                // the list just stored.
                this.PowerConsumedAndMaxPower.ForEach((powerConsumedAndMaxPowerHistoricalValues) => areaPowerConsumedAndMaxPowerHistoricalValues.PowerConsumedAndMaxPower.Add((PowerConsumedAndMaxPowerHistoricalValues)powerConsumedAndMaxPowerHistoricalValues.Clone()));
            }

            return areaPowerConsumedAndMaxPowerHistoricalValues;
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Returns available property types for this class assuming no inheritance
        /// </summary>
        /// <returns>Returns all allowable property types.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Appends this class's one property type to the base's list; Concat defers enumeration
            // until the result is read.
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[]
           {
                PropertyType.PowerConsumedAndMaxPower,
           });
        }

        /// <summary>
        /// Overridable process for derived classes.
        /// </summary>
        protected override void Initialize()
        {
            // The base's initialization comes first.
            base.Initialize();

            // Every call to Initialize ends with an empty list, as the dictionary constructor
            // does.
            this.CreateCollections();
        }
        #endregion

        #region private methods
        private void CreateCollections()
        {
            // A new empty List is created on each call.
            this.PowerConsumedAndMaxPower = [];
        }
        #endregion
    }
}
