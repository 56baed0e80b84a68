/*
 * Holds one drawn shape in a keyed property store inherited from IdHyperReferenceBase: line
 * offsets and width, a shape kind, the id and type of the object it stands for, its point list and
 * a rotation angle. Every property reads and writes through GetValue and UpdateValue under a
 * PropertyType key, and GetAllowablePropertyTypes adds those keys to the base set. XmlSerializer
 * never sees a nullable value directly. Each one is hidden and exposed through a non-nullable twin
 * plus a Specified flag, so XML carries only set values. The DataMember entries use
 * EmitDefaultValue false, so JSON drops nulls. HasData tells whether anything is set, and Clone
 * rebuilds the shape through the full constructor with each point copied.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation
{
    /// <inheritdoc />
    [XmlType(TypeName = "GraphicalShape")]
    [DataContract(Name = "GraphicalShape")]
    public class GraphicalShape : IdHyperReferenceBase
    {
        /// <inheritdoc />
        public GraphicalShape()
        {
        }
        /// <inheritdoc />
        public GraphicalShape(PropertyValueDictionary values)
            : base(values)
        {
        }
        /// <inheritdoc />
        public GraphicalShape(
            int? id,
            string href,
            int? associatedObjectId,
            int? lineWidth,
            int? lineLeft,
            int? lineTop,
            int? lineRight,
            int? lineBottom,
            string shapeType,
            string associatedObjectType,
            List<GraphicalPoint> graphicalPoints,
            double? rotationAngle)
        {
            // Each assignment goes through a property setter, so the arguments land in the keyed
            // store via UpdateValue rather than in fields; Id and Href are inherited, and this
            // constructor starts from the parameterless base rather than from a
            // PropertyValueDictionary.
            Id = id;
            Href = href;
            AssociatedObjectId = associatedObjectId;
            LineWidth = lineWidth;
            LineLeft = lineLeft;
            LineTop = lineTop;
            LineRight = lineRight;
            LineBottom = lineBottom;
            ShapeType = shapeType;
            AssociatedObjectType = associatedObjectType;
            // Clone passes either a freshly built list of cloned points or null here, never the
            // source object's own list.
            GraphicalPoints = graphicalPoints;
            RotationAngle = rotationAngle;
        }

        /// <summary>
        /// Reference to the graphics object being represented.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? AssociatedObjectId
        {
            get
            {
                // There is no backing field; the value lives in the shared keyed store under
                // PropertyType.AssociatedObjectId, the same key the setter below writes.
                return this.GetValue<int?>(PropertyType.AssociatedObjectId);
            }
            set
            {
                // Assigning null is how a caller clears the id; the Specified flag and HasData
                // both test HasValue on what the getter returns.
                UpdateValue(PropertyType.AssociatedObjectId, value);
            }
        }

        /// <summary>
        /// XML serialization support.
        /// </summary>
        [XmlElement(ElementName = "AssociatedObjectId")]
        public int AssociatedObjectIdForXmlSerializer { get { return AssociatedObjectId.Value; } set { AssociatedObjectId = value; } }

        /// <summary>
        /// XML serialization support.
        /// </summary>
        [XmlIgnore]
        public bool AssociatedObjectIdForXmlSerializerSpecified { get { return AssociatedObjectId.HasValue; } }

        /// <summary>
        /// Thickness of the line rendered for each point
        /// </summary>
        /// <remarks>
        /// Integer measured in pixels.
        /// </remarks>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? LineWidth
        {
            get
            {
                // Same keyed-store pattern as AssociatedObjectId; the four Line offsets and
                // LineWidth below differ only in their key.
                return this.GetValue<int?>(PropertyType.LineWidth);
            }
            set
            {
                UpdateValue(PropertyType.LineWidth, value);
            }
        }

        /// <summary>
        /// XML serialization support.
        /// </summary>
        [XmlElement(ElementName = "LineWidth")]
        public int LineWidthForXmlSerializer { get { return LineWidth.Value; } set { LineWidth = value; } }

        /// <summary>
        /// XML serialization support.
        /// </summary>
        [XmlIgnore]
        public bool LineWidthForXmlSerializerSpecified { get { return LineWidth.HasValue; } }

        /// <summary>
        /// Specifies how far the line is from the left-side of the image.
        /// </summary>
        /// <remarks>
        /// Integer measured in pixels.
        /// </remarks>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? LineLeft
        {
            get
            {
                return this.GetValue<int?>(PropertyType.LineLeft);
            }
            set
            {
                UpdateValue(PropertyType.LineLeft, value);
            }
        }

        /// <summary>
        /// XML serialization support.
        /// </summary>
        [XmlElement(ElementName = "LineLeft")]
        public int LineLeftForXmlSerializer { get { return LineLeft.Value; } set { LineLeft = value; } }

        /// <summary>
        /// XML serialization support.
        /// </summary>
        [XmlIgnore]
        public bool LineLeftForXmlSerializerSpecified { get { return LineLeft.HasValue; } }

        /// <summary>
        /// Specifies how far the line is from the top of the image.
        /// </summary>
        /// <remarks>
        /// Integer measured in pixels.
        /// </remarks>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? LineTop
        {
            get
            {
                return this.GetValue<int?>(PropertyType.LineTop);
            }
            set
            {
                UpdateValue(PropertyType.LineTop, value);
            }
        }

        /// <summary>
        /// XML serialization support.
        /// </summary>
        [XmlElement(ElementName = "LineTop")]
        public int LineTopForXmlSerializer { get { return LineTop.Value; } set { LineTop = value; } }

        /// <summary>
        /// XML serialization support.
        /// </summary>
        [XmlIgnore]
        public bool LineTopForXmlSerializerSpecified { get { return LineTop.HasValue; } }

        /// <summary>
        /// Specifies how far the line can span horizontally.
        /// </summary>
        /// <remarks>
        /// Integer measured in pixels.
        /// </remarks>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? LineRight
        {
            get
            {
                return this.GetValue<int?>(PropertyType.LineRight);
            }
            set
            {
                UpdateValue(PropertyType.LineRight, value);
            }
        }

        /// <summary>
        /// XML serialization support.
        /// </summary>
        [XmlElement(ElementName = "LineRight")]
        public int LineRightForXmlSerializer { get { return LineRight.Value; } set { LineRight = value; } }

        /// <summary>
        /// XML serialization support.
        /// </summary>
        [XmlIgnore]
        public bool LineRightForXmlSerializerSpecified { get { return LineRight.HasValue; } }

        /// <summary>
        /// Specifies how far the line can span vertically.
        /// </summary>
        /// <remarks>
        /// Integer measured in pixels.
        /// </remarks>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? LineBottom
        {
            get
            {
                return this.GetValue<int?>(PropertyType.LineBottom);
            }
            set
            {
                UpdateValue(PropertyType.LineBottom, value);
            }
        }

        /// <summary>
        /// XML serialization support.
        /// </summary>
        [XmlElement(ElementName = "LineBottom")]
        public int LineBottomForXmlSerializer { get { return LineBottom.Value; } set { LineBottom = value; } }

        /// <summary>
        /// XML serialization support.
        /// </summary>
        [XmlIgnore]
        public bool LineBottomForXmlSerializerSpecified { get { return LineBottom.HasValue; } }

        /// <summary>
        /// Well known shape type represented.
        /// </summary>
        [XmlElement]
        public string ShapeType
        {
            // ShapeType is a plain string marked XmlElement, so XmlSerializer uses
            // ShapeTypeSpecified below to decide whether to write it.
            get
            {
                return this.GetValue<string>(PropertyType.ShapeType);
            }
            set
            {
                UpdateValue(PropertyType.ShapeType, value);
            }
        }

        /// <summary>
        /// Serialization wrapper for <see cref="ShapeType"/>.  This wrapper
        /// will return the current value, if specified, otherwise returns null.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ShapeType", EmitDefaultValue = false)]
        public string ShapeTypeForXmlSerializer
        {
            get
            {
                // Null and empty both count as unspecified, so a ShapeType of "" reaches JSON as a
                // missing member rather than as an empty string.
                if (ShapeTypeSpecified) { return ShapeType; }
                return null;
            }
            set
            {
                // Assigns straight through, so an empty string from JSON is stored as empty and
                // still reads as unspecified.
                ShapeType = value;
            }
        }

        /// <summary>
        /// XML serialization support.
        /// </summary>
        [XmlIgnore]
        public bool ShapeTypeSpecified
        {
            get
            {
                // Serves as the Specified companion of the ShapeType element, so a null or empty
                // ShapeType writes no XML element at all.
                return false == string.IsNullOrEmpty(ShapeType);
            }
        }

        /// <summary>
        /// Indicates the entity type that the graphics is representing
        /// </summary>
        [XmlElement]
        public string AssociatedObjectType
        {
            get
            {
                return this.GetValue<string>(PropertyType.AssociatedObjectType);
            }
            set
            {
                UpdateValue(PropertyType.AssociatedObjectType, value);
            }
        }

        /// <summary>
        /// Serialization wrapper for <see cref="AssociatedObjectType"/>.  This wrapper
        /// will return the current value, if specified, otherwise returns null.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "AssociatedObjectType", EmitDefaultValue = false)]
        public string AssociatedObjectTypeForXmlSerializer
        {
            get
            {
                // Same rule as ShapeType: null or empty gives null, which EmitDefaultValue false
                // then leaves out of JSON.
                if (AssociatedObjectTypeSpecified) { return AssociatedObjectType; }
                return null;
            }
            set
            {
                AssociatedObjectType = value;
            }
        }

        /// <summary>
        /// XML serialization support.
        /// </summary>
        [XmlIgnore]
        public bool AssociatedObjectTypeSpecified
        {
            get
            {
                // XmlSerializer checks this before writing the AssociatedObjectType element, so an
                // empty string is not emitted.
                return false == string.IsNullOrEmpty(AssociatedObjectType);
            }
        }

        /// <summary>
        /// Defines the layout of each point in the shape with X and Y coordinates.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "GraphicalPoint")]
        public List<GraphicalPoint> GraphicalPoints
        {
            get
            {
                // Stored under the GraphicalPoints key; the list may be null, and every reader in
                // this class tests for that before using it.
                return this.GetValue<List<GraphicalPoint>>(PropertyType.GraphicalPoints);
            }
            set
            {
                UpdateValue(PropertyType.GraphicalPoints, value);
            }
        }

        /// <summary>
        /// XML serialization support.
        /// </summary>
        [XmlIgnore]
        public bool GraphicalPointsSpecified
        {
            get
            {
                // Null and an empty list both count as unspecified, so a shape with zero points
                // writes no GraphicalPoints array in XML.
                return null != this.GraphicalPoints && 0 != this.GraphicalPoints.Count;
            }
        }

        /// <summary>
        /// Serialization wrapper for <see cref="GraphicalPoints"/>.  This wrapper
        /// will return the current value, if specified, otherwise returns null.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "GraphicalPoints", EmitDefaultValue = false)]
        public List<GraphicalPoint> GraphicalPointsForJsonSerializer
        {
            get
            {
                // Returns null for an empty list as well as for a missing one, so JSON never
                // carries an empty GraphicalPoints array.
                if (GraphicalPointsSpecified) { return GraphicalPoints; }
                return null;
            }
            set
            {
                GraphicalPoints = value;
            }
        }

        /// <summary>
        /// Defines the clockwise angle of rotation.
        /// </summary>
        /// <remarks>
        /// Specified as a double in degrees.
        /// </remarks>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public double? RotationAngle
        {
            get
            {
                // Kept as a nullable double so that an unset angle differs from a stored 0; the
                // XML twin below reads it only when it is set.
                return this.GetValue<double?>(PropertyType.RotationAngle);
            }
            set
            {
                UpdateValue(PropertyType.RotationAngle, value);
            }
        }

        /// <summary>
        /// XML serialization support.
        /// </summary>
        [XmlElement(ElementName = "RotationAngle")]
        public double RotationAngleForXmlSerializer
        {
            // By XmlSerializer's Specified-suffix convention this is read only when
            // RotationAngleForXmlSerializerSpecified is true, so .Value is reached only when an
            // angle is set; the AssociatedObjectId, LineWidth and Line offset twins follow the
            // same pairing.
            get { return RotationAngle.Value; }
            // On XML read the element value is routed into the nullable RotationAngle, so a parsed
            // 0 is stored as a set 0, not as absent.
            set { RotationAngle = value; }
        }

        /// <summary>
        /// XML serialization support.
        /// </summary>
        [XmlIgnore]
        public bool RotationAngleForXmlSerializerSpecified
        {
            // Testing against null gives the same result as HasValue; HasData also uses this flag
            // to stand for RotationAngle.
            get { return RotationAngle != null; }
        }

        /// <summary>
        /// See DataContractBase.HasData
        /// </summary>
        public override bool HasData
        {
            // Reports false only when the base has no data and every property here is unset, with
            // nullable values lacking a value and strings null or empty. For example, a shape
            // holding only ShapeType "Line" has data, while one holding only ShapeType "" does
            // not.
            get
            {
                //check base class also
                if (false == base.HasData &&
                    false == AssociatedObjectId.HasValue &&
                    false == LineWidth.HasValue &&
                    false == LineLeft.HasValue &&
                    false == LineTop.HasValue &&
                    false == LineRight.HasValue &&
                    false == LineBottom.HasValue &&
                    true == string.IsNullOrEmpty(ShapeType) &&
                    true == string.IsNullOrEmpty(AssociatedObjectType) &&
                    null == GraphicalPoints &&
                    false == RotationAngleForXmlSerializerSpecified)
                {
                    // Reached only when all eleven tests hold; GraphicalPoints is tested only for
                    // null, so a non-null empty list makes this report data even though
                    // GraphicalPointsSpecified is false.
                    return false;
                }
                return true;
            }
        }

        /// <inheritdoc />
        public override object Clone()
        {
            // Stays null unless the source has at least one point, so a source holding an empty
            // list yields a clone whose GraphicalPoints is null.
            List<GraphicalPoint> graphicalPoints = null;
            if (GraphicalPointsSpecified)
            {
                graphicalPoints = new List<GraphicalPoint>();
                // Each point is replaced by its own Clone result rather than shared by reference
                // with the source list.
                foreach (GraphicalPoint point in GraphicalPoints)
                {
                    graphicalPoints.Add((GraphicalPoint)point.Clone());
                }
            }
            // String.Clone returns the same instance, which is enough because strings are
            // immutable, and the nullable numbers copy by value. Only the properties this
            // constructor accepts are carried into the new object.
            return new GraphicalShape(Id, Href == null ? null : (string)Href.Clone(),
            AssociatedObjectId, LineWidth, LineLeft, LineTop, LineRight, LineBottom, ShapeType == null ? null : (string)ShapeType.Clone(),
            AssociatedObjectType == null ? null : (string)AssociatedObjectType.Clone(), graphicalPoints, RotationAngle);
        }
        /// <inheritdoc />
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Appends this class's ten keys to whatever the base permits, so the keys a shape
            // accepts are the base set plus these.
            return base.GetAllowablePropertyTypes().Concat(new[]
            {
                PropertyType.AssociatedObjectId,
                PropertyType.LineWidth,
                PropertyType.LineLeft,
                PropertyType.LineTop,
                PropertyType.LineRight,
                PropertyType.LineBottom,
                PropertyType.ShapeType,
                PropertyType.AssociatedObjectType,
                PropertyType.GraphicalPoints,
                PropertyType.RotationAngle
            });
        }

        /// <inheritdoc />
        protected override void Initialize()
        {
            // Adds nothing to the base initialization and pre-creates no collection, since every
            // use of GraphicalPoints here tolerates null.
            base.Initialize();
        }
    }
}
