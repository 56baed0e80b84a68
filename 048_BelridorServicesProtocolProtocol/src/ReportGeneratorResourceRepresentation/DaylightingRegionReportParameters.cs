/*
 * Extends the area report parameters with a reference to one daylighting region, stored under its
 * own key beside the keys the base class already allows. XmlSerializer writes the reference as an
 * element only when it is not null. Data-contract output gets it through a separate member named
 * DaylightingRegionHyperReference, because the main property has no DataMember.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
    [XmlType]
    [DataContract]
    public partial class DaylightingRegionReportParameters : AreaReportParameters
    {
        public DaylightingRegionReportParameters()
        {
        }

        public DaylightingRegionReportParameters(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Takes the area report values of the given parameters, then stores the region reference.
        /// </summary>
        public DaylightingRegionReportParameters(AreaReportParameters areaReportParameters, DaylightingRegionResourceRepresentation.DaylightingRegionHyperReference daylightingRegionHyperReference)
            : base(areaReportParameters?.Values)
        {
            DaylightingRegionHyperReference = daylightingRegionHyperReference;
        }

        [XmlElement(ElementName = "DaylightingRegionHyperReference")]
        public DaylightingRegionResourceRepresentation.DaylightingRegionHyperReference DaylightingRegionHyperReference
        {
            get { return GetValue<DaylightingRegionResourceRepresentation.DaylightingRegionHyperReference>(PropertyType.DaylightingRegionHyperReference); }
            set { UpdateValue(PropertyType.DaylightingRegionHyperReference, value); }
        }

        /// <summary>
        /// XmlSerializer omits the element while this is false; HasData uses the same check.
        /// </summary>
        [XmlIgnore]
        public bool DaylightingRegionHyperReferenceSpecified
        {
            get { return DaylightingRegionHyperReference != null; }
        }

        [XmlIgnore]
        [DataMember(Name = "DaylightingRegionHyperReference", EmitDefaultValue = false)]
        public DaylightingRegionResourceRepresentation.DaylightingRegionHyperReference DaylightingRegionHyperReferenceForJsonSerialization
        {
            // Returns null when unset, which EmitDefaultValue = false then leaves out of the
            // output.
            get { return DaylightingRegionHyperReferenceSpecified ? DaylightingRegionHyperReference : null; }
            set { DaylightingRegionHyperReference = value; }
        }

        public override bool HasData
        {
            get { return base.HasData || DaylightingRegionHyperReferenceSpecified; }
        }

        public override object Clone()
        {
            // Copies the base part through base.Clone and the reference through its own Clone,
            // then passes both to a two-argument constructor; a null reference stays null.
            return new DaylightingRegionReportParameters(
                (AreaReportParameters)base.Clone(),
                DaylightingRegionHyperReference==null?null:(DaylightingRegionResourceRepresentation.DaylightingRegionHyperReference)DaylightingRegionHyperReference.Clone());
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Appends this class's key to the base list, so every area key stays allowed as well.
            return base.GetAllowablePropertyTypes().Concat(new[]
            {
                PropertyType.DaylightingRegionHyperReference
            });
        }

        protected override void Initialize()
        {
            base.Initialize();
        }
    }
}
