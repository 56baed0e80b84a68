/*
 * Holds one area's list of paired energy-consumed-and-max-energy entries on top of AreaValuesBase,
 * keeping the list in the base's property store under PropertyType.EnergyConsumedAndMaxEnergy
 * through GetValue and UpdateValue. XML output uses the list property directly, and the read-only
 * Specified flag tells XmlSerializer to leave the list out when it is null or empty. JSON output
 * goes through a separate data member that yields null in that case, so the list is dropped there
 * as well. HasData and Clone both work from the same stored list, and Clone copies each entry
 * through that entry's own Clone.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;

    /// <summary>
    /// This class stores Area's two energy consumed and two max energy historical values.
    /// </summary>
    [XmlType, DataContract]
    public class AreaEnergyConsumedAndMaxEnergyHistoricalValues : AreaValuesBase
    {
        #region constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public AreaEnergyConsumedAndMaxEnergyHistoricalValues()
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="AreaEnergyConsumedAndMaxEnergyHistoricalValues"/>.
        /// </summary>
        /// <param name="values">Property value dictionary.</param>
        public AreaEnergyConsumedAndMaxEnergyHistoricalValues(PropertyValueDictionary values)
            : base(values)
        {
            // Runs after the base constructor has taken the dictionary and assigns a new empty
            // list through the setter, so an object built this way starts with a list; the default
            // and area-reference constructors do not call this themselves.
            CreateCollections();
        }

        /// <summary>
        /// Area reference
        /// </summary>
        /// <param name="areaHyperReference">Hyper Reference to Area.</param>
        public AreaEnergyConsumedAndMaxEnergyHistoricalValues(
            AreaHyperReference areaHyperReference) : base(areaHyperReference)
        {
        }
        #endregion

        #region public properties
        /// <summary>
        /// EnergyConsumedAndMaxEnergy historical values
        /// </summary>
        [XmlArray, XmlArrayItem(ElementName = "TwoEnergy")]
        public List<EnergyConsumedAndMaxEnergyHistoricalValues> EnergyConsumedAndMaxEnergy
        {
            get
            {
                // The list is read from the base's store by its PropertyType key;
                // EnergyConsumedAndMaxEnergySpecified is true only when this returns a non-null
                // list with at least one entry, and each entry is written as a TwoEnergy element.
                return this.GetValue<List<EnergyConsumedAndMaxEnergyHistoricalValues>>(PropertyType.EnergyConsumedAndMaxEnergy);
            }

            set
            {
                // Stores the value under the same key the getter reads, so the Specified flag,
                // HasData and the JSON member all see the new list straight away.
                this.UpdateValue(PropertyType.EnergyConsumedAndMaxEnergy, value);
            }
        }

        /// <summary>
        /// Ignore collection if empty
        /// </summary>
        [XmlIgnore]
        public bool EnergyConsumedAndMaxEnergySpecified => this.EnergyConsumedAndMaxEnergy is not null && this.EnergyConsumedAndMaxEnergy.Count != 0;

        /// <summary>
        /// Gets or sets the DataContract for Json Serialization
        /// </summary>
        [XmlIgnore, DataMember(Name = "EnergyConsumedAndMaxEnergy", EmitDefaultValue = false)]
        public List<EnergyConsumedAndMaxEnergyHistoricalValues> EnergyConsumedAndMaxEnergyForJsonSerialization
        {
            get
            {
                // Returns null for a missing or empty list so that EmitDefaultValue = false drops
                // the member from JSON: with zero entries nothing is written, and with two entries
                // both are written under the name EnergyConsumedAndMaxEnergy. XmlIgnore keeps this
                // member out of XML, so the list is never written twice there.
                return this.EnergyConsumedAndMaxEnergySpecified ? this.EnergyConsumedAndMaxEnergy : null;
            }

            set
            {
                // A list read from JSON goes straight into the main property, so both serializers
                // end with the same stored value.
                this.EnergyConsumedAndMaxEnergy = value;
            }
        }

        /// <summary>
        /// Property values exist
        /// </summary>
        public override bool HasData => base.HasData || this.EnergyConsumedAndMaxEnergySpecified;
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
            // The copy starts from a cloned area reference, or from null when there is none; this
            // constructor does not create the list, so a source whose list is null leaves the
            // copy's list unset here.
            var areaEnergyConsumedAndMaxEnergyHistoricalValues = new AreaEnergyConsumedAndMaxEnergyHistoricalValues(this.Area is null ? null : (AreaHyperReference)this.Area.Clone());
            if (this.EnergyConsumedAndMaxEnergy is not null)
            {
                // A fresh list is assigned first, so the copy never shares the source's list
                // instance.
                areaEnergyConsumedAndMaxEnergyHistoricalValues.EnergyConsumedAndMaxEnergy = [];
                // Entries are cloned in order and cast back; an entry whose Clone returns another
                // type throws InvalidCastException, and a null entry throws
                // NullReferenceException. Each Add goes to the list read back through the getter,
                // so this relies on GetValue returning the list just stored.
                this.EnergyConsumedAndMaxEnergy.ForEach((areaConsumedAndMaxEnergyHistoricalValues) => areaEnergyConsumedAndMaxEnergyHistoricalValues.EnergyConsumedAndMaxEnergy.Add((EnergyConsumedAndMaxEnergyHistoricalValues)areaConsumedAndMaxEnergyHistoricalValues.Clone()));
            }

            return areaEnergyConsumedAndMaxEnergyHistoricalValues;
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Returns available property types for this class assuming no inheritance
        /// </summary>
        /// <returns>Returns all allowable property types.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Puts this class's one property type after whatever the base allows; Concat is
            // deferred, so the base sequence is only enumerated when the result is.
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[]
           {
                PropertyType.EnergyConsumedAndMaxEnergy,
           });
        }

        /// <summary>
        /// Overridable process for derived classes.
        /// </summary>
        protected override void Initialize()
        {
            // The base's setup runs before this class creates its list.
            base.Initialize();

            // Resets the object to an empty list whenever Initialize runs, the same step the
            // dictionary constructor takes.
            this.CreateCollections();
        }
        #endregion

        #region private methods
        private void CreateCollections()
        {
            // The collection expression targets a List, so every call creates a new empty list.
            this.EnergyConsumedAndMaxEnergy = [];
        }
        #endregion
    }
}
