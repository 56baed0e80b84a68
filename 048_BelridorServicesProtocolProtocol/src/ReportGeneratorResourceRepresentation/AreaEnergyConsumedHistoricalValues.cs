/*
 * Represents one area's energy-consumed history as a list of HistoricalValue entries, kept in the
 * AreaValuesBase property store under PropertyType.EnergyConsumed. XmlSerializer writes the list
 * property and consults the Specified flag, which is false for a null or empty list. The
 * data-contract serializer writes only the companion member, which returns null in that case so
 * that it is omitted. HasData and Clone are both built on the same stored list.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;

    /// <summary>
    /// This class stores Area's energy consumed historical values.
    /// </summary>
    [XmlType, DataContract]
    public class AreaEnergyConsumedHistoricalValues : AreaValuesBase
    {
        #region constructor
        /// <summary>
        /// Default constructor
        /// </summary>
        public AreaEnergyConsumedHistoricalValues()
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="AreaEnergyConsumedHistoricalValues"/>.
        /// </summary>
        /// <param name="values">Property value dictionary.</param>
        public AreaEnergyConsumedHistoricalValues(PropertyValueDictionary values)
            : base(values)
        {
            // Once the base constructor has taken the dictionary, the list is set to a new empty
            // one through the setter; the other two constructors skip this.
            CreateCollections();
        }

        /// <summary>
        /// Area reference
        /// </summary>
        /// <param name="areaHyperReference">Hyper Reference to Area.</param>
        public AreaEnergyConsumedHistoricalValues(
            AreaHyperReference areaHyperReference) : base(areaHyperReference)
        {
        }
        #endregion

        #region public properties
        /// <summary>
        /// Gets or sets the EnergyConsumed.
        /// </summary>
        [XmlArray, XmlArrayItem(ElementName = "Energy")]
        public List<HistoricalValue> EnergyConsumed
        {
            get
            {
                // Looks the list up by its PropertyType key; EnergyConsumedSpecified is true only
                // if the result is non-null with a count above zero, and entries are written as
                // Energy elements.
                return this.GetValue<List<HistoricalValue>>(PropertyType.EnergyConsumed);
            }

            set
            {
                // Goes through UpdateValue under the key the getter uses, so every dependent
                // member sees the change.
                this.UpdateValue(PropertyType.EnergyConsumed, value);
            }
        }

        /// <summary>
        /// Ignore collection if empty
        /// </summary>
        [XmlIgnore]
        public bool EnergyConsumedSpecified => this.EnergyConsumed is not null && this.EnergyConsumed.Count != 0;

        /// <summary>
        /// Gets or sets the DataContract for Json Serialization
        /// </summary>
        [XmlIgnore, DataMember(Name = "EnergyConsumed", EmitDefaultValue = false)]
        public List<HistoricalValue> EnergyConsumedForJsonSerialization
        {
            get
            {
                // Null or empty turns into null, and EmitDefaultValue = false then skips the
                // member: an empty list produces no EnergyConsumed member, while a list of five is
                // written in full. XmlIgnore keeps this from being written to XML a second time.
                return this.EnergyConsumedSpecified ? this.EnergyConsumed : null;
            }

            set
            {
                // Incoming JSON data is routed to the main property.
                this.EnergyConsumed = value;
            }
        }

        /// <summary>
        /// Property values exist
        /// </summary>
        public override bool HasData => base.HasData || this.EnergyConsumedSpecified;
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
            // Clones the area reference when it exists and passes null when it does not; this
            // constructor creates no list, so a null source list leaves the copy's list unset.
            var areaEnergyConsumedHistoricalValues = new AreaEnergyConsumedHistoricalValues(this.Area is null ? null : (AreaHyperReference)this.Area.Clone());
            if (this.EnergyConsumed is not null)
            {
                // The copy gets its own new list, never the source's instance.
                areaEnergyConsumedHistoricalValues.EnergyConsumed = [];
                // Entry order is preserved and each entry is deep-cloned; null entries throw
                // NullReferenceException and a mistyped Clone throws InvalidCastException. Each
                // add uses the getter's result, so it depends on GetValue returning the stored
                // list.
                this.EnergyConsumed.ForEach((historicalValue) => areaEnergyConsumedHistoricalValues.EnergyConsumed.Add((HistoricalValue)historicalValue.Clone()));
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
            // Returns the base types followed by PropertyType.EnergyConsumed, evaluated lazily by
            // Concat.
            return base.GetAllowablePropertyTypes().Concat(new PropertyType[]
           {
                PropertyType.EnergyConsumed,
           });
        }

        /// <summary>
        /// Overridable process for derived classes.
        /// </summary>
        protected override void Initialize()
        {
            // Runs the base's initialization ahead of this class's list creation.
            base.Initialize();

            // An empty list is in place after Initialize, as after the dictionary constructor.
            this.CreateCollections();
        }
        #endregion

        #region private methods
        private void CreateCollections()
        {
            // The collection expression yields a new empty List on every call.
            this.EnergyConsumed = [];
        }
        #endregion
    }
}
