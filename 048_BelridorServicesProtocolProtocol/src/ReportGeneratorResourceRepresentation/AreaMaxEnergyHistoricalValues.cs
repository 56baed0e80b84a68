/*
 * Stores one area's max-energy history as a list of HistoricalValue entries in the AreaValuesBase
 * store under PropertyType.MaxEnergy. XmlSerializer writes the list property and skips it when the
 * Specified flag reports it null or empty. The data-contract serializer uses only the companion
 * member, which returns null in that case so the member is omitted. HasData and Clone both work
 * from this one stored list.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;

    /// <summary>
    /// This class stores Area's max historical values.
    /// </summary>
    [XmlType, DataContract]
    public class AreaMaxEnergyHistoricalValues : AreaValuesBase
    {
        #region constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public AreaMaxEnergyHistoricalValues()
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="AreaMaxEnergyHistoricalValues"/>.
        /// </summary>
        /// <param name="values">Property value dictionary.</param>
        public AreaMaxEnergyHistoricalValues(PropertyValueDictionary values)
            : base(values)
        {
            // Runs after the base has consumed the dictionary and stores a new empty list through
            // the setter; the default and area-reference constructors leave this out.
            CreateCollections();
        }

        /// <summary>
        /// Area reference
        /// </summary>
        /// <param name="areaHyperReference">Hyper Reference to Area.</param>
        public AreaMaxEnergyHistoricalValues(
            AreaHyperReference areaHyperReference) : base(areaHyperReference)
        {
        }
        #endregion

        #region public properties
        /// <summary>
        /// Gets or sets the MaxEnergy.
        /// </summary>
        [XmlArray, XmlArrayItem(ElementName = "Energy")]
        public List<HistoricalValue> MaxEnergy
        {
            get
            {
                // Reads by the PropertyType key; MaxEnergySpecified is true only when this yields
                // a non-null list with at least one item, and items are written as Energy
                // elements.
                return this.GetValue<List<HistoricalValue>>(PropertyType.MaxEnergy);
            }

            set
            {
                // Stores under the getter's key, so every member built on the list sees the
                // change.
                this.UpdateValue(PropertyType.MaxEnergy, value);
            }
        }

        /// <summary>
        /// Ignore collection if empty
        /// </summary>
        [XmlIgnore]
        public bool MaxEnergySpecified => this.MaxEnergy is not null && this.MaxEnergy.Count != 0;

        /// <summary>
        /// Gets or sets the DataContract for Json Serialization
        /// </summary>
        [XmlIgnore, DataMember(Name = "MaxEnergy", EmitDefaultValue = false)]
        public List<HistoricalValue> MaxEnergyForJsonSerialization
        {
            get
            {
                // Turns a null or empty list into null for EmitDefaultValue = false to drop: no
                // items means no MaxEnergy member, while two items are both written. XmlIgnore
                // keeps this member out of XML.
                return this.MaxEnergySpecified ? this.MaxEnergy : null;
            }

            set
            {
                // Deserialized JSON values go straight into the main property.
                this.MaxEnergy = value;
            }
        }

        /// <summary>
        /// Property values exist
        /// </summary>
        public override bool HasData => base.HasData || this.MaxEnergySpecified;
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
            // Clones the area reference if there is one and passes null otherwise; because no list
            // is created here, a source without a list gives a copy without one.
            var areaMaxEnergyHistoricalValues = new AreaMaxEnergyHistoricalValues(this.Area is null ? null : (AreaHyperReference)this.Area.Clone());
            if (this.MaxEnergy is not null)
            {
                // The copy gets a separate new list before any items are added.
                areaMaxEnergyHistoricalValues.MaxEnergy = [];
                // Items are deep-cloned one by one in order; a null item throws
                // NullReferenceException and a Clone of the wrong type throws
                // InvalidCastException. The adds rely on the getter returning the list just
                // stored.
                this.MaxEnergy.ForEach((historicalValue) => areaMaxEnergyHistoricalValues.MaxEnergy.Add((HistoricalValue)historicalValue.Clone()));
            }

            return areaMaxEnergyHistoricalValues;
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Returns available property types for this class assuming no inheritance
        /// </summary>
        /// <returns>Returns all allowable property types.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Appends PropertyType.MaxEnergy to the base's allowed types, with the sequence
            // evaluated lazily.
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[]
           {
                PropertyType.MaxEnergy,
           });
        }

        /// <summary>
        /// Overridable process for derived classes.
        /// </summary>
        protected override void Initialize()
        {
            // Base initialization runs before the list is set.
            base.Initialize();

            // After Initialize the object holds an empty list, as after the dictionary
            // constructor.
            this.CreateCollections();
        }
        #endregion

        #region private methods
        private void CreateCollections()
        {
            // A new empty List is stored on every call.
            this.MaxEnergy = [];
        }
        #endregion
    }
}
