/*
 * The drawable content of a graphical region: an index, the id of an associated object, image
 * width and height, shape lists for the region and its perimeter, an auto-created flag and a
 * background type. Each scalar has a nullable property for JSON, with EmitDefaultValue off. It
 * also has a non-nullable twin and a Specified flag for XmlSerializer, so a null value leaves no
 * element. The two shape lists are written as XML arrays, and their JSON twins return null when a
 * list is null or empty, so JSON leaves it out. Clone deep-copies both lists shape by shape.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;

namespace Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation
{
    [XmlType(TypeName = "GraphicalRegionGraphicalData")]
    [DataContract(Name = "GraphicalRegionGraphicalData")]
    public class GraphicalRegionGraphicalData : GraphicalRegionHyperReference
    {
        #region Constructors

        public GraphicalRegionGraphicalData()
        {
        }

        public GraphicalRegionGraphicalData(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Parameter order differs from property order: perimeter shapes come last, after the
        /// background type.
        /// </summary>
        public GraphicalRegionGraphicalData(int? id, string name, string href, int? sortOrder, int? index, int? associatedObjectId, int? imageWidth, int? imageHeight, List<GraphicalShape> graphicalShapes, bool? hasAutoCreatedGraphicalShapes, BackgroundType? backgroundType, List<GraphicalShape> perimeterShapes)
        {
            Id = id;
            Name = name;
            Href = href;
            SortOrder = sortOrder;
            Index = index;
            AssociatedObjectId = associatedObjectId;
            ImageWidth = imageWidth;
            ImageHeight = imageHeight;
            GraphicalShapes = graphicalShapes;
            HasAutoCreatedGraphicalShapes = hasAutoCreatedGraphicalShapes;
            BackgroundType = backgroundType;
            PerimeterShapes = perimeterShapes;
        }
        #endregion

        #region Properties

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? Index
        {
            get { return GetValue<int?>(PropertyType.Index); }
            set { UpdateValue(PropertyType.Index, value); }
        }

        /// <summary>
        /// XmlSerializer reads this only when IndexForXmlSerializerSpecified is true, so
        /// Index.Value is not evaluated for a null Index while writing. The same guard covers every
        /// other ForXmlSerializer property below.
        /// </summary>
        [XmlElement(ElementName = "Index")]
        public int IndexForXmlSerializer
        {
            get { return Index.Value; }
            set { Index = value; }
        }
        [XmlIgnore]
        public bool IndexForXmlSerializerSpecified
        {
            get { return Index != null; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? AssociatedObjectId
        {
            get { return GetValue<int?>(PropertyType.AssociatedObjectId); }
            set { UpdateValue(PropertyType.AssociatedObjectId, value); }
        }
        [XmlElement(ElementName = "AssociatedObjectId")]
        public int AssociatedObjectIdForXmlSerializer
        {
            get { return AssociatedObjectId.Value; }
            set { AssociatedObjectId = value; }
        }
        [XmlIgnore]
        public bool AssociatedObjectIdForXmlSerializerSpecified
        {
            get { return AssociatedObjectId != null; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? ImageWidth
        {
            get { return GetValue<int?>(PropertyType.ImageWidth); }
            set { UpdateValue(PropertyType.ImageWidth, value); }
        }

        /// <summary>
        /// Width and height are independent: one may be set while the other is null, and each gets
        /// its own element.
        /// </summary>
        [XmlElement(ElementName = "ImageWidth")]
        public int ImageWidthForXmlSerializer
        {
            get { return ImageWidth.Value; }
            set { ImageWidth = value; }
        }
        [XmlIgnore]
        public bool ImageWidthForXmlSerializerSpecified
        {
            get { return ImageWidth != null; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? ImageHeight
        {
            get { return GetValue<int?>(PropertyType.ImageHeight); }
            set { UpdateValue(PropertyType.ImageHeight, value); }
        }

        [XmlElement(ElementName = "ImageHeight")]
        public int ImageHeightForXmlSerializer
        {
            get { return ImageHeight.Value; }
            set { ImageHeight = value; }
        }
        [XmlIgnore]
        public bool ImageHeightForXmlSerializerSpecified
        {
            get { return ImageHeight != null; }
        }

        /// <summary>
        /// Written as a GraphicalShapes element holding one GraphicalShape element per item.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "GraphicalShape")]
        public List<GraphicalShape> GraphicalShapes
        {
            get { return GetValue<List<GraphicalShape>>(PropertyType.GraphicalShapes); }
            set { UpdateValue(PropertyType.GraphicalShapes, value); }
        }
        [XmlIgnore]
        public bool GraphicalShapesSpecified
        {
            // A null list and an empty one both count as unspecified, so neither reaches JSON and
            // Clone yields null for either.
            get { return GraphicalShapes != null && GraphicalShapes.Count != 0; }
        }
        [XmlIgnore]
        [DataMember(Name = "GraphicalShapes", EmitDefaultValue = false)]
        public List<GraphicalShape> GraphicalShapesForJsonSerializer
        {
            get { return GraphicalShapesSpecified ? GraphicalShapes : null; }
            set { GraphicalShapes = value; }
        }


        /// <summary>
        /// Same pattern as GraphicalShapes, with items named PerimeterShape in XML.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "PerimeterShape")]
        public List<GraphicalShape> PerimeterShapes
        {
            get { return GetValue<List<GraphicalShape>>(PropertyType.PerimeterShapes); }
            set { UpdateValue(PropertyType.PerimeterShapes, value); }
        }
        [XmlIgnore]
        public bool PerimeterShapesSpecified
        {
            get { return PerimeterShapes != null && PerimeterShapes.Count != 0; }
        }
        [XmlIgnore]
        [DataMember(Name = "PerimeterShapes", EmitDefaultValue = false)]
        public List<GraphicalShape> PerimeterShapesForJsonSerializer
        {
            get { return PerimeterShapesSpecified ? PerimeterShapes : null; }
            set { PerimeterShapes = value; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? HasAutoCreatedGraphicalShapes
        {
            get { return GetValue<bool?>(PropertyType.HasAutoCreatedGraphicalShapes); }
            set { UpdateValue(PropertyType.HasAutoCreatedGraphicalShapes, value); }
        }

        /// <summary>
        /// The flag is optional: when unset it is left out of both XML and JSON, and false is
        /// written only when it was set explicitly.
        /// </summary>
        [XmlElement(ElementName = "HasAutoCreatedGraphicalShapes")]
        public bool HasAutoCreatedGraphicalShapesForXmlSerializer
        {
            get { return HasAutoCreatedGraphicalShapes.Value; }
            set { HasAutoCreatedGraphicalShapes = value; }
        }

        [XmlIgnore]
        public bool HasAutoCreatedGraphicalShapesForXmlSerializerSpecified
        {
            get { return HasAutoCreatedGraphicalShapes != null; }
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
            // Null or empty strings clear BackgroundType; any other string is parsed with
            // ParseIntegrationString.
            set { this.BackgroundType = string.IsNullOrEmpty(value) ? (BackgroundType?)null : value.ParseIntegrationString<BackgroundType>(); }
        }
        #endregion

        #region Methods

        public override bool HasData
        {
            get
            {
                // GraphicalShapes and PerimeterShapes are tested against null rather than through
                // their Specified flags, so even an empty list makes HasData true; the other
                // checks are null tests on the scalar values.
                return base.HasData || Index != null || AssociatedObjectId != null || ImageHeight != null || ImageWidth != null || GraphicalShapes != null || PerimeterShapes != null || HasAutoCreatedGraphicalShapes != null || BackgroundType != null;
            }
        }

        public override object Clone()
        {
            List<GraphicalShape> graphicalShapes = null;
            // Only a non-empty list is copied; a null or empty GraphicalShapes leaves
            // graphicalShapes null, so the clone gets no list rather than an empty one. Each shape
            // is cloned, so edits to the copy's shapes leave the original untouched.
            if (GraphicalShapesSpecified)
            {
                graphicalShapes = new List<GraphicalShape>();
                foreach (GraphicalShape graphicalShape in GraphicalShapes)
                {
                    graphicalShapes.Add((GraphicalShape)graphicalShape.Clone());
                }
            }

            List<GraphicalShape> perimeterShapes = null;
            // Perimeter shapes follow the same rule: an original with 2 perimeter shapes gives a
            // clone with 2 new shape objects, while 0 gives null.
            if (PerimeterShapesSpecified)
            {
                perimeterShapes = new List<GraphicalShape>();
                foreach (GraphicalShape graphicalShape in PerimeterShapes)
                {
                    perimeterShapes.Add((GraphicalShape)graphicalShape.Clone());
                }
            }

            // Strings and nullable values pass straight through; the two freshly built lists go
            // into the graphicalShapes and perimeterShapes slots.
            GraphicalRegionGraphicalData graphicalRegionGraphicalData =
                new GraphicalRegionGraphicalData(
                    Id,
                    Name != null ? (string)Name.Clone() : null,
                    Href != null ? (string)Href.Clone() : null,
                    SortOrder,
                    Index,
                    AssociatedObjectId,
                    ImageWidth,
                    ImageHeight,
                    graphicalShapes,
                    HasAutoCreatedGraphicalShapes,
                    BackgroundType,
                    perimeterShapes);
            return graphicalRegionGraphicalData;
        }

        #endregion

        #region Implementation of PropertyValueObjectBase

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Extends the base key list with the eight keys this class stores, including
            // PerimeterShapes.
            return
                base.GetAllowablePropertyTypes().Concat(new[]
                                                        { PropertyType.Index, PropertyType.AssociatedObjectId, PropertyType.ImageWidth, PropertyType.ImageHeight, PropertyType.GraphicalShapes, PropertyType.HasAutoCreatedGraphicalShapes, PropertyType.BackgroundType, PropertyType.PerimeterShapes });
        }

        #endregion

        #region Overrides of IdHyperReferenceBase

        /// <summary>
        /// Only calls the base and creates no collections, unlike GraphicalRegionDefinition, which
        /// is why the shape-list checks here test for null.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
        }

        #endregion

    }
}
