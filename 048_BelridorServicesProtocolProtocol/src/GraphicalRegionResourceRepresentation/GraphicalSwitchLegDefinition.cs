/*
 * Describes a switch-leg symbol placed on a graphic: its center point, rotation angle and item
 * type, and its links to an area, a switch leg, a graphical region, switch-leg groups and fixture
 * assignments. All of these live in the keyed property store inherited from
 * GraphicalSwitchLegHyperReference. Each reference has a Specified flag that is true only when it
 * is non-null and has data, plus a JSON-only wrapper that returns null otherwise, so
 * EmitDefaultValue false drops it. The two lists must never be null. Every constructor and
 * Initialize install empty lists, because the Specified checks, HasData and Clone call Count,
 * ForEach and Add on them without a null test. ItemType travels as a string through an
 * integration-string conversion.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SwitchLegResourceRepresentation;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation
{
    /// <inheritdoc />
    [XmlType(TypeName = "GraphicalSwitchLegDefinition")]
    [DataContract(Name = "GraphicalSwitchLegDefinition")]
    public class GraphicalSwitchLegDefinition : GraphicalSwitchLegHyperReference, IGraphicalObject
    {
        /// <inheritdoc />
        public GraphicalSwitchLegDefinition()
        {
        }
        /// <inheritdoc />
        public GraphicalSwitchLegDefinition(PropertyValueDictionary values)
            : base(values)
        {
            // Runs after base(values) and gives any list still missing an empty instance, since the
            // two list Specified checks read Count without a null test.
            SwitchLegGroups = SwitchLegGroups ?? new List<SwitchLegGroupHyperReference>();
            GraphicalFixtureAssignments = GraphicalFixtureAssignments ?? new List<GraphicalFixtureAssignment>();
        }
        /// <inheritdoc />
        public GraphicalSwitchLegDefinition(
            string name,
            string href,
            GraphicalPoint centerPoint,
            double? rotationAngle,
            GraphicalObjectItemType? itemType,
            AreaHyperReference area,
            SwitchLegHyperReference switchLeg,
            GraphicalRegionHyperReference graphicalRegion)
        {
            Name = name;
            Href = href;
            CenterPoint = centerPoint;
            RotationAngle = rotationAngle;
            ItemType = itemType;
            Area = area;
            SwitchLeg = switchLeg;
            // This constructor takes no lists; it starts both empty, and Clone fills them
            // afterwards with Add.
            SwitchLegGroups = new List<SwitchLegGroupHyperReference>();
            GraphicalFixtureAssignments = new List<GraphicalFixtureAssignment>();
            GraphicalRegion = graphicalRegion;
        }
        /// <inheritdoc />
        [XmlElement]
        public GraphicalPoint CenterPoint
        {
            get
            {
                // CenterPoint is stored under the GraphicalPoint key, which is why
                // GetAllowablePropertyTypes lists PropertyType.GraphicalPoint rather than a key of
                // its own.
                return GetValue<GraphicalPoint>(PropertyType.GraphicalPoint);
            }
            set
            {
                UpdateValue(PropertyType.GraphicalPoint, value);
            }
        }
        /// <inheritdoc />
        [XmlIgnore]
        public bool CenterPointSpecified
        {
            get
            {
                // A point that exists but holds no data counts as unspecified, so XmlSerializer
                // writes no CenterPoint element and the JSON wrapper returns null.
                return CenterPoint != null && CenterPoint.HasData;
            }
        }
        /// <summary>
        /// Serialization helper for  <see cref="CenterPoint"/>.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "CenterPoint", EmitDefaultValue = false)]
        public GraphicalPoint CenterPointForJsonSerialization
        {
            get
            {
                // Returning null lets EmitDefaultValue false omit the member; the setter accepts
                // whatever JSON supplies, including null.
                if (CenterPointSpecified) return CenterPoint;
                return null;
            }
            set
            {
                CenterPoint = value;
            }
        }

        /// <inheritdoc />
        [XmlIgnore]
        public GraphicalObjectItemType? ItemType
        {
            get
            {
                // The enum value reaches neither serializer directly, since it is XmlIgnore and
                // has no DataMember; it moves only as the string property below.
                return GetValue<GraphicalObjectItemType?>(PropertyType.GraphicalObjectItemType);
            }
            set
            {
                UpdateValue(PropertyType.GraphicalObjectItemType, value);
            }
        }

        /// <summary>
        /// Carries ItemType as an XML attribute and as a JSON member in its integration-string
        /// form, converting with ToIntegrationString on write and ParseIntegrationString on read.
        /// </summary>
        [XmlAttribute(AttributeName = "ItemType")]
        [DataMember(Name = "ItemType", EmitDefaultValue = false)]
        public string ItemTypeForSerialization
        {
            get
            {
                // An unset ItemType yields null, which leaves the attribute out of XML and,
                // through EmitDefaultValue false, the member out of JSON.
                if (ItemType == null) return null;
                return ItemType.Value.ToIntegrationString();
            }
            set
            {
                // Null and empty input both clear ItemType instead of being parsed; any other text
                // goes to ParseIntegrationString.
                if (string.IsNullOrEmpty(value))
                    ItemType = null;
                else
                    ItemType = value.ParseIntegrationString<GraphicalObjectItemType>();
            }
        }

        /// <inheritdoc />
        [XmlElement]
        public double? RotationAngle
        {
            get
            {
                // A nullable double marked XmlElement, so XmlSerializer writes it only when
                // RotationAngleSpecified below is true.
                return GetValue<double?>(PropertyType.RotationAngle);
            }
            set
            {
                UpdateValue(PropertyType.RotationAngle, value);
            }
        }
        /// <inheritdoc />
        [XmlIgnore]
        public bool RotationAngleSpecified
        {
            get
            {
                // Any set value counts as specified, including 0; unlike the reference properties
                // there is no HasData test.
                return RotationAngle != null;
            }
        }
        /// <summary>
        /// Serialization helper for <see cref="RotationAngle"/>.
        /// </summary>
        [XmlIgnore]
        [XmlAttribute(AttributeName = "RotationAngle")]
        [DataMember(Name = "RotationAngle", EmitDefaultValue = false)]
        public double? RotationAngleForJsonSerialization
        {
            get
            {
                // JSON reads the angle here, and an unset angle becomes null, which
                // EmitDefaultValue false omits.
                if (RotationAngleSpecified) return RotationAngle.Value;
                return null;
            }
            set
            {
                RotationAngle = value;
            }
        }

        /// <inheritdoc />
        [XmlElement]
        public AreaHyperReference Area
        {
            get
            {
                return GetValue<AreaHyperReference>(PropertyType.AreaHyperReference);
            }
            set
            {
                UpdateValue(PropertyType.AreaHyperReference, value);
            }
        }
        /// <inheritdoc />
        [XmlIgnore]
        public bool AreaSpecified
        {
            get
            {
                // Area counts only when it has data, so an empty AreaHyperReference is dropped
                // from both XML and JSON.
                return Area != null && Area.HasData;
            }
        }
        /// <summary>
        /// Serialization helper for <see cref="Area"/>.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "Area", EmitDefaultValue = false)]
        public AreaHyperReference AreaForJsonSerialization
        {
            get
            {
                if (AreaSpecified) return Area;
                return null;
            }
            set
            {
                Area = value;
            }
        }

        /// <inheritdoc />
        [XmlElement]
        public SwitchLegHyperReference SwitchLeg
        {
            get
            {
                return GetValue<SwitchLegHyperReference>(PropertyType.SwitchLegHyperReference);
            }
            set
            {
                UpdateValue(PropertyType.SwitchLegHyperReference, value);
            }
        }
        /// <inheritdoc />
        [XmlIgnore]
        public bool SwitchLegSpecified
        {
            get
            {
                // As with Area, a SwitchLeg reference holding no data is treated as absent by both
                // serializers and by HasData.
                return SwitchLeg != null && SwitchLeg.HasData;
            }
        }
        /// <summary>
        /// Serialization helper for <see cref="SwitchLeg"/>.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "SwitchLeg", EmitDefaultValue = false)]
        public SwitchLegHyperReference SwitchLegForJsonSerialization
        {
            get
            {
                if (SwitchLegSpecified) return SwitchLeg;
                return null;
            }
            set
            {
                SwitchLeg = value;
            }
        }

        /// <inheritdoc />
        [XmlArray]
        [XmlArrayItem(ElementName="SwitchLegGroups")]
        public List<SwitchLegGroupHyperReference> SwitchLegGroups
        {
            get
            {
                // This list comes from the keyed store and is expected to be the empty instance
                // set by the constructors or Initialize, not null.
                return GetValue<List<SwitchLegGroupHyperReference>>(PropertyType.SwitchLegGroupHyperReferences);
            }
            set
            {
                UpdateValue(PropertyType.SwitchLegGroupHyperReferences, value);
            }
        }
        /// <inheritdoc />
        [XmlIgnore]
        public bool SwitchLegGroupsSpecified
        {
            get
            {
                // Reads Count without a null test, so it relies on that pre-created list; an empty
                // list reads as unspecified and is omitted from XML and JSON.
                return SwitchLegGroups.Count != 0;
            }
        }
        /// <summary>
        /// Serialization helper for <see cref="SwitchLegGroups"/>.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "SwitchLegGroups", EmitDefaultValue = false)]
        public List<SwitchLegGroupHyperReference> SwitchLegGroupsForJsonSerialization
        {
            get
            {
                if (SwitchLegGroupsSpecified) return this.SwitchLegGroups;
                return null;
            }
            set
            {
                SwitchLegGroups = value;
            }
        }

        /// <inheritdoc />
        [XmlArray]
        [XmlArrayItem(ElementName = "GraphicalFixtureAssignment")]
        public List<GraphicalFixtureAssignment> GraphicalFixtureAssignments
        {
            get
            {
                return GetValue<List<GraphicalFixtureAssignment>>(PropertyType.GraphicalFixtureAssignments);
            }
            set
            {
                UpdateValue(PropertyType.GraphicalFixtureAssignments, value);
            }
        }
        /// <inheritdoc />
        [XmlIgnore]
        public bool GraphicalFixtureAssignmentsSpecified
        {
            get
            {
                // Same rule as SwitchLegGroupsSpecified: the list must exist, and an empty one is
                // left out of both outputs.
                return GraphicalFixtureAssignments.Count != 0;
            }
        }
        /// <summary>
        /// Serialization helper for <see cref="GraphicalFixtureAssignments"/>.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "GraphicalFixtureAssignments", EmitDefaultValue = false)]
        public List<GraphicalFixtureAssignment> GraphicalFixtureAssignmentsForJsonSerialization
        {
            get
            {
                if (GraphicalFixtureAssignmentsSpecified) return GraphicalFixtureAssignments;
                return null;
            }
            set
            {
                GraphicalFixtureAssignments = value;
            }
        }
        /// <inheritdoc />
        [XmlElement]
        public GraphicalRegionHyperReference GraphicalRegion
        {
            get
            {
                return GetValue<GraphicalRegionHyperReference>(PropertyType.GraphicalRegionHyperReference);
            }
            set
            {
                UpdateValue(PropertyType.GraphicalRegionHyperReference, value);
            }
        }
        /// <inheritdoc />
        [XmlIgnore]
        public bool GraphicalRegionSpecified
        {
            get
            {
                // A region reference with no data is treated as absent, matching Area and
                // SwitchLeg.
                return GraphicalRegion != null && GraphicalRegion.HasData;
            }
        }
        /// <summary>
        /// Serialization helper for  <see cref="GraphicalRegion"/>.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "GraphicalRegion", EmitDefaultValue = false)]
        public GraphicalRegionHyperReference GraphicalRegionForJsonSerializer
        {
            get
            {
                if (GraphicalRegionSpecified) return GraphicalRegion;
                return null;
            }
            set
            {
                GraphicalRegion = value;
            }
        }

        /// <summary>
        /// See DataContractBase.HasData
        /// </summary>
        public override bool HasData
        {
            get
            {
                // Becomes true as soon as the base or any single part here is set. Lists count
                // only when non-empty and references only when they have data. RotationAngle is
                // not among the tests, so an object whose only value is an angle reports no data
                // unless base.HasData is true.
                if (base.HasData == true ||
                    CenterPointSpecified == true ||
                    ItemType != null ||
                    AreaSpecified == true ||
                    SwitchLegSpecified == true ||
                    SwitchLegGroupsSpecified == true ||
                    GraphicalFixtureAssignmentsSpecified == true ||
                    GraphicalRegionSpecified == true)
                {
                    return true;
                }
                return false;
            }
        }

        /// <inheritdoc />
        public override object Clone()
        {
            // Each reference is copied through its own Clone, and each string through
            // String.Clone, which returns the same immutable instance. The new object's lists
            // start empty from this constructor.
            GraphicalSwitchLegDefinition graphicalSwitchLegDefinition =
                new GraphicalSwitchLegDefinition(
                    Name == null ? null : (string)Name.Clone(),
                    Href == null ? null : (string)Href.Clone(),
                    CenterPoint == null ? null : (GraphicalPoint)CenterPoint.Clone(),
                    RotationAngle,
                    ItemType,
                    Area == null ? null : (AreaHyperReference)Area.Clone(),
                    SwitchLeg == null ? null : (SwitchLegHyperReference)SwitchLeg.Clone(),
                    GraphicalRegion == null ? null : (GraphicalRegionHyperReference)GraphicalRegion.Clone()
                    );
            // Each group reference is cloned into the new object's own list, so adding to one
            // object's groups leaves the other's unchanged.
            SwitchLegGroups.ForEach(
                (SwitchLegGroupHyperReference switchLegGroupHyperReference) =>
                {
                    graphicalSwitchLegDefinition.SwitchLegGroups.Add((SwitchLegGroupHyperReference)switchLegGroupHyperReference.Clone());
                });
            // Fixture assignments are copied item by item the same way; with the constructor
            // arguments, this covers every property the class declares.
            GraphicalFixtureAssignments.ForEach(
                (GraphicalFixtureAssignment graphicalFixtureAssignment) =>
                {
                    graphicalSwitchLegDefinition.GraphicalFixtureAssignments.Add((GraphicalFixtureAssignment)graphicalFixtureAssignment.Clone());
                });
            return graphicalSwitchLegDefinition;

        }
        /// <inheritdoc />
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Adds this class's eight keys to the base set; CenterPoint is covered by the
            // GraphicalPoint key.
            return base.GetAllowablePropertyTypes().Concat(new[]
            {
                PropertyType.GraphicalPoint,
                PropertyType.RotationAngle,
                PropertyType.GraphicalObjectItemType,
                PropertyType.SwitchLegHyperReference,
                PropertyType.SwitchLegGroupHyperReferences,
                PropertyType.AreaHyperReference,
                PropertyType.GraphicalFixtureAssignments,
                PropertyType.GraphicalRegionHyperReference
            });
        }
        /// <inheritdoc />
        protected override void Initialize()
        {
            // Base initialization runs first, then both lists are set to empty instances, giving
            // any object that goes through Initialize the non-null lists that the Count, ForEach
            // and Add calls rely on.
            base.Initialize();
            SwitchLegGroups = new List<SwitchLegGroupHyperReference>();
            GraphicalFixtureAssignments = new List<GraphicalFixtureAssignment>();
        }
    }
}
