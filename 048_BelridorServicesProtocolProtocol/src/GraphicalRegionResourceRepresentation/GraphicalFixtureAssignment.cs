/*
 * Describes one fixture placed on a floor plan: its name, center point, rotation, item type and
 * the switch leg it is wired to. All of these are held as values keyed by PropertyType in the base
 * class. Each value appears in up to three forms: the typed property, a Specified flag that
 * XmlSerializer consults to skip empty values, and a DataMember twin. The twin returns null when
 * the value is unspecified, so DataContract JSON output leaves it out. HasData and Clone both
 * build on these flags and values.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.SwitchLegResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation
{
    [XmlType(TypeName = "GraphicalFixtureAssignment")]
    [DataContract(Name = "GraphicalFixtureAssignment")]
    public class GraphicalFixtureAssignment : PropertyValueObjectBase, IGraphicalObject
    {
        #region Constructors

        public GraphicalFixtureAssignment()
        {
        }

        public GraphicalFixtureAssignment(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Each argument is assigned through its property, so it is stored with UpdateValue under
        /// the same key a later assignment would use.
        /// </summary>
        public GraphicalFixtureAssignment(string name, GraphicalPoint centerPoint, double? rotationAngle, GraphicalObjectItemType? itemType, SwitchLegHyperReference switchLeg)
        {
            Name = name;
            CenterPoint = centerPoint;
            RotationAngle = rotationAngle;
            ItemType = itemType;
            SwitchLeg = switchLeg;
        }
        #endregion

        #region Properties

        [XmlAttribute(AttributeName = "Name")]
        public string Name
        {
            get { return GetValue<string>(PropertyType.Name); }
            set { UpdateValue(PropertyType.Name, value); }
        }
        [XmlIgnore]
        public bool NameSpecified
        {
            // An empty string counts as unspecified just like null, so XmlSerializer writes no
            // Name attribute and the JSON twin yields null.
            get { return !string.IsNullOrEmpty(Name); }
        }
        [XmlIgnore]
        [DataMember(Name = "Name",EmitDefaultValue = false)]
        public string NameForJsonSerializer
        {
            get { return NameSpecified ? Name : null; }
            set { Name = value; }
        }


        [XmlElement]
        public GraphicalPoint CenterPoint
        {
            get { return GetValue<GraphicalPoint>(PropertyType.GraphicalPoint); }
            set { UpdateValue(PropertyType.GraphicalPoint, value); }
        }
        [XmlIgnore]
        public bool CenterPointSpecified
        {
            // A point that exists but carries no data, such as new GraphicalPoint() with X and Y
            // both null, is treated as absent.
            get { return CenterPoint != null && CenterPoint.HasData; }
        }
        [XmlIgnore]
        [DataMember(Name = "CenterPoint", EmitDefaultValue = false)]
        public GraphicalPoint CenterPointForJsonSerialization
        {
            get { return CenterPointSpecified ? CenterPoint : null; }
            set { CenterPoint = value; }
        }

        [XmlElement]
        public double? RotationAngle
        {
            get { return GetValue<double?>(PropertyType.RotationAngle); }
            set { UpdateValue(PropertyType.RotationAngle, value); }
        }
        [XmlIgnore]
        public bool RotationAngleSpecified
        {
            get { return RotationAngle.HasValue; }
        }

        [XmlIgnore]
        [XmlAttribute(AttributeName = "RotationAngle")]
        [DataMember(Name = "RotationAngle", EmitDefaultValue = false)]
        public double? RotationAngleForJsonSerialization
        {
            get { return RotationAngleSpecified ? (double?)(RotationAngle.Value) : null; }
            set { RotationAngle = value; }
        }

        [XmlIgnore]
        public GraphicalObjectItemType? ItemType
        {
            get { return GetValue<GraphicalObjectItemType?>(PropertyType.GraphicalObjectItemType); }
            set { UpdateValue(PropertyType.GraphicalObjectItemType, value); }
        }
        /// <summary>
        /// ItemType itself is ignored by XmlSerializer and has no DataMember, so this string is the
        /// only form written to XML and JSON. It is converted with the ToIntegrationString and
        /// ParseIntegrationString helpers.
        /// </summary>
        [XmlAttribute(AttributeName = "ItemType")]
        [DataMember(Name = "ItemType", EmitDefaultValue = false)]
        public string ItemTypeForSerialization
        {
            get { return ItemType == null ? null : ItemType.Value.ToIntegrationString(); }
            // A null or empty string clears ItemType instead of being parsed.
            set { ItemType = string.IsNullOrEmpty(value) ? (GraphicalObjectItemType?)null : value.ParseIntegrationString<GraphicalObjectItemType>(); }
        }

        [XmlElement]
        public SwitchLegHyperReference SwitchLeg
        {
            get { return GetValue<SwitchLegHyperReference>(PropertyType.SwitchLegHyperReference); }
            set { UpdateValue(PropertyType.SwitchLegHyperReference, value); }
        }
        [XmlIgnore]
        public bool SwitchLegSpecified
        {
            // Like CenterPointSpecified, this treats a reference with no data the same as a
            // missing one.
            get { return SwitchLeg != null && SwitchLeg.HasData; }
        }
        [XmlIgnore]
        [DataMember(Name = "SwitchLeg", EmitDefaultValue = false)]
        public SwitchLegHyperReference SwitchLegForJsonSerialization
        {
            get { return SwitchLegSpecified ? SwitchLeg : null; }
            set { SwitchLeg = value; }
        }
        #endregion

        #region Methods

        public override bool HasData
        {
            // True when the base reports data or any one of the five values is present; ItemType
            // is tested against null directly because it has no Specified flag.
            get { return base.HasData || NameSpecified || CenterPointSpecified || ItemType != null || RotationAngleSpecified || SwitchLegSpecified; }
        }

        public override object Clone()
        {
            // CenterPoint and SwitchLeg are cloned, so the copy holds its own instances of both;
            // RotationAngle and ItemType are nullable value types and are copied by assignment.
            GraphicalFixtureAssignment graphicalFixtureAssignment =
                new GraphicalFixtureAssignment(
                    Name != null ? (string)Name.Clone() : null,
                    CenterPoint != null ? (GraphicalPoint)CenterPoint.Clone() : null,
                    RotationAngle,
                    ItemType,
                    SwitchLeg != null ? (SwitchLegHyperReference)SwitchLeg.Clone() : null);
            return graphicalFixtureAssignment;
        }

        #endregion

        #region Implementation of PropertyValueObjectBase

        /// <summary>
        /// Lists the PropertyType keys this class stores; unlike the other classes here, it returns
        /// its own list without joining it to the base list.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[] {
                PropertyType.Name,
                PropertyType.GraphicalPoint,
                PropertyType.GraphicalObjectItemType,
                PropertyType.RotationAngle,
                PropertyType.SwitchLegHyperReference};
        }

        #endregion
    }
}
