/*
 * A graphical region as defined in the design, extending the region reference with the areas it
 * covers, one corresponding area and a background type. Initialize creates the associated-area
 * list empty, and the Specified flag, the JSON twin and Clone all read that list without a null
 * check. In XML the areas are an array of Area items. JSON leaves the list out when it is empty,
 * because the twin then returns null. BackgroundType travels only as its integration string.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation
{
    [XmlType(TypeName = "GraphicalRegionDefinition")]
    [DataContract(Name = "GraphicalRegionDefinition")]
    public class GraphicalRegionDefinition : GraphicalRegionHyperReference
    {
        #region Constructors

        public GraphicalRegionDefinition()
        {
        }

        public GraphicalRegionDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Takes no associated areas; callers add them to AssociatedArea afterwards, as Clone does.
        /// </summary>
        public GraphicalRegionDefinition(int? id, string name, string href, int? sortOrder, CorrespondingAreaHyperReference correspondingArea, BackgroundType? backgroundType)
        {
            Id = id;
            Name = name;
            Href = href;
            SortOrder = sortOrder;
            CorrespondingArea = correspondingArea;
            BackgroundType = backgroundType;
        }
        #endregion

        #region Properties
        [XmlArray]
        [XmlArrayItem(ElementName = "Area")]
        public List<AreaHyperReference> AssociatedArea
        {
            get { return GetValue<List<AreaHyperReference>>(PropertyType.AssociatedArea); }
            set { UpdateValue(PropertyType.AssociatedArea, value); }
        }
        [XmlIgnore]
        public bool AssociatedAreaSpecified
        {
            // Reads Count directly, relying on the list that CreateCollections installs; an empty
            // list counts as unspecified.
            get { return AssociatedArea.Count != 0;}
        }
        [XmlIgnore]
        [DataMember(Name = "AssociatedArea", EmitDefaultValue = false)]
        public List<AreaHyperReference> AssociatedAreaForJsonSerialization
        {
            get { return AssociatedAreaSpecified ? AssociatedArea : null; }
            set { AssociatedArea = value; }
        }

        [XmlElement]
        public CorrespondingAreaHyperReference CorrespondingArea
        {
            get { return GetValue<CorrespondingAreaHyperReference>(PropertyType.CorrespondingArea); }
            set { UpdateValue(PropertyType.CorrespondingArea, value); }
        }

        [XmlIgnore]
        public bool CorrespondingAreaSpecified
        {
            // Only null counts as absent here; the area reference's own HasData is not consulted.
            get { return CorrespondingArea != null; }
        }
        [XmlIgnore]
        [DataMember(Name = "CorrespondingArea", EmitDefaultValue = false)]
        public CorrespondingAreaHyperReference CorrespondingAreaForJsonSerialization
        {
            get { return CorrespondingAreaSpecified ? CorrespondingArea : null; }
            set { CorrespondingArea = value; }
        }

        [XmlIgnore]
        public BackgroundType? BackgroundType
        {
            get { return GetValue<BackgroundType?>(PropertyType.BackgroundType); }
            set { UpdateValue(PropertyType.BackgroundType, value); }
        }
        [XmlElement(ElementName = "BackgroundType")]
        [DataMember(Name = "BackgroundType", EmitDefaultValue = false)]
        public string BackgroundTypeForSerialization
        {
            get { return this.BackgroundType == null ? null : this.BackgroundType.Value.ToIntegrationString(); }
            // Null or empty input clears the background type; any other string is parsed by
            // ParseIntegrationString.
            set { this.BackgroundType = string.IsNullOrEmpty(value) ? (BackgroundType?)null : value.ParseIntegrationString<BackgroundType>(); }
        }
        #endregion

        #region Methods

        public override bool HasData
        {
            get { return base.HasData || AssociatedAreaSpecified || CorrespondingAreaSpecified ||BackgroundType != null; }
        }

        public override object Clone()
        {
            GraphicalRegionDefinition graphicalRegionDefinition =
                new GraphicalRegionDefinition(
                    Id,
                    Name != null ? (string)Name.Clone() : null,
                    Href != null ? (string)Href.Clone() : null,
                    SortOrder,
                    CorrespondingArea != null ? (CorrespondingAreaHyperReference)CorrespondingArea.Clone() : null,
                    BackgroundType);

            // Each area reference is cloned and added to the new object's own list, which must
            // already exist once the constructor returns; the copy therefore gets separate
            // reference objects in its own list.
            AssociatedArea.ForEach(
                areaHyperReference =>
                graphicalRegionDefinition.AssociatedArea.Add((AreaHyperReference)areaHyperReference.Clone()));
           
            return graphicalRegionDefinition;
        }

        #endregion

        #region Implementation of PropertyValueObjectBase

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Extends the base key list with the three keys this class stores.
            return base.GetAllowablePropertyTypes().Concat(new[] { PropertyType.AssociatedArea, PropertyType.CorrespondingArea, PropertyType.BackgroundType });
        }

        #endregion

        #region Overrides of IdHyperReferenceBase

        protected override void Initialize()
        {
            base.Initialize();

            // Gives AssociatedArea its empty starting list, which AssociatedAreaSpecified and
            // Clone read without checking for null.
            CreateCollections();
        }

        #endregion
        private void CreateCollections()
        {
            AssociatedArea = new List<AreaHyperReference>();
        }
    }
}
