/*
 * Carries one shade's reference plus its list of historical level changes for a report. The shade
 * and the list are stored under the ZoneHyperReference and ShadeLevels keys of the inherited
 * property-value storage. Each has a Specified flag that XmlSerializer checks and a JSON proxy
 * that yields null when the flag is false, so an absent shade or an empty list is left out of both
 * formats. Clone copies the shade and every change entry, so the copy shares no entries with the
 * original.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.ZoneResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class ShadeLevelsHistoricalValues : PropertyValueObjectBase
    {
        public ShadeLevelsHistoricalValues()
        {
        }

        /// <summary>
        /// After the base constructor runs, ShadeLevels is set to a fresh empty list when the
        /// dictionary holds none, so an object built this way always has a list to add to.
        /// </summary>
        public ShadeLevelsHistoricalValues(PropertyValueDictionary values) : base(values)
        {
            if (this.ShadeLevels == null)
            {
                this.CreateCollections();
            }
        }

        /// <summary>
        /// Builds the shade's ZoneHyperReference from the given fields and hands it to the
        /// single-shade constructor.
        /// </summary>
        public ShadeLevelsHistoricalValues(
            int? id,
            string name,
            string href,
            int? sortOrder,
            ControlType? controlType,
            bool? hasDaylightingSwitchLegs,
            bool? tuningAllowed,
            LoadType? loadType) : this(
                new ZoneHyperReference(id, name, href, sortOrder, controlType, hasDaylightingSwitchLegs, tuningAllowed, loadType))
        {
        }

        public ShadeLevelsHistoricalValues(ZoneHyperReference shade)
        {
            this.Shade = shade;
        }

        [XmlElement]
        public ZoneHyperReference Shade
        {
            get
            {
                return this.GetValue<ZoneHyperReference>(PropertyType.ZoneHyperReference);
            }
            set
            {
                this.UpdateValue(PropertyType.ZoneHyperReference, value);
            }
        }

        [XmlIgnore]
        public bool ShadeSpecified
        {
            get { return this.Shade != null && this.Shade.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "Shade", EmitDefaultValue = false)]
        public Protocol.ProtocolDataContract.ZoneResourceRepresentation.ZoneHyperReference ShadeForJsonSerializer
        {
            get
            {
                return this.ShadeSpecified ? this.Shade : null;
            }
            set
            {
                this.Shade = value;
            }
        }

        [XmlArray]
        [XmlArrayItem(ElementName = "ShadeLevel")]
        public List<ShadeLevelChangeHistoricalValue> ShadeLevels
        {
            get
            {
                return this.GetValue<List<ShadeLevelChangeHistoricalValue>>(PropertyType.ShadeLevels);
            }
            set
            {
                this.UpdateValue(PropertyType.ShadeLevels, value);
            }
        }

        /// <summary>
        /// An empty list counts as unspecified just like null, so a shade with no recorded changes
        /// produces no ShadeLevels element or JSON member and adds nothing to HasData.
        /// </summary>
        [XmlIgnore]
        public bool ShadeLevelsSpecified
        {
            get { return this.ShadeLevels != null && this.ShadeLevels.Count > 0; }
        }

        [XmlIgnore]
        [DataMember(Name = "ShadeLevels", EmitDefaultValue = false)]
        public List<ShadeLevelChangeHistoricalValue> ShadeLevelsForJsonSerialization
        {
            get
            {
                return this.ShadeLevelsSpecified ? this.ShadeLevels : null;
            }
            set
            {
                this.ShadeLevels = value;
            }
        }

        public override bool HasData
        {
            get
            {
                return base.HasData
                    || this.ShadeSpecified
                    || this.ShadeLevelsSpecified
                    ;
            }
        }

        /// <summary>
        /// Each change entry is cloned into a new list, so edits to an entry of the copy don't
        /// reach this object; when the source list is null, the copy's ShadeLevels is not assigned
        /// at all.
        /// </summary>
        public override object Clone()
        {
            ShadeLevelsHistoricalValues areaEnergyConsumedHistoricalValues = new ShadeLevelsHistoricalValues(this.Shade == null ? null : (ZoneHyperReference)this.Shade.Clone());

            if (this.ShadeLevels != null)
            {
                areaEnergyConsumedHistoricalValues.ShadeLevels = new List<ShadeLevelChangeHistoricalValue>();
                this.ShadeLevels.ForEach(historicalValue => areaEnergyConsumedHistoricalValues.ShadeLevels.Add((ShadeLevelChangeHistoricalValue)historicalValue.Clone()));
            }

            return areaEnergyConsumedHistoricalValues;
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] 
            { 
                PropertyType.ZoneHyperReference,
                PropertyType.ShadeLevels
            };
        }

        /// <summary>
        /// Runs the base initialization before creating the empty ShadeLevels list, giving objects
        /// set up through this path the same non-null list that the dictionary constructor leaves.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            this.CreateCollections();
        }

        private void CreateCollections()
        {
            this.ShadeLevels = new List<ShadeLevelChangeHistoricalValue>();
        }
    }
}
