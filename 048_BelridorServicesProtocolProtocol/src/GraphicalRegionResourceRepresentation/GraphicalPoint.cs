/*
 * A two-dimensional point whose X and Y are optional doubles, kept as PropertyType values on an
 * id-bearing base. XML and JSON handle each coordinate differently. JSON uses the nullable
 * properties directly with EmitDefaultValue off. XML goes through non-nullable shadow properties
 * whose Specified flags drop the element when the coordinate is null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation
{
    [XmlType(TypeName = "GraphicalPoint")]
    [DataContract(Name = "GraphicalPoint")]
    public class GraphicalPoint : IdHyperReferenceBase
    {
        #region Constructors

        public GraphicalPoint()
        {
        }

        public GraphicalPoint(PropertyValueDictionary values) : base(values)
        {
        }

        public GraphicalPoint(double? x, double? y)
        {
            X = x;
            Y = y;
        }

        #endregion

        #region Properties

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public double? X
        {
            get { return GetValue<double?>(PropertyType.X); }
            set { UpdateValue(PropertyType.X, value); }
        }

        /// <summary>
        /// XmlSerializer reads this only when XForXmlSerializerSpecified is true, so X.Value is not
        /// reached for a null X; on reading, the value goes back into X through the setter.
        /// </summary>
        [XmlElement(ElementName = "X")]
        public double XForXmlSerializer
        {
            get { return X.Value; }
            set { X = value; }
        }
        [XmlIgnore]
        public bool XForXmlSerializerSpecified
        {
            get { return X != null; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public double? Y
        {
            get { return GetValue<double?>(PropertyType.Y); }
            set { UpdateValue(PropertyType.Y, value); }
        }

        
        [XmlElement(ElementName = "Y")]
        public double YForXmlSerializer
        {
            get { return Y.Value; }
            set { Y = value; }
        }
        [XmlIgnore]
        public bool YForXmlSerializerSpecified
        {
            get { return Y != null; }
        }
        #endregion

        #region Methods

        public override bool HasData
        {
            // A point with only one coordinate set, such as (3, null), still counts as having
            // data.
            get { return base.HasData || X != null || Y != null; }
        }

        public override object Clone()
        {
            // Builds the copy from X and Y only; both are nullable doubles, so the copy shares
            // nothing with the source.
            return new GraphicalPoint(X, Y);
        }

        #endregion

        #region Implementation of PropertyValueObjectBase

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[] { PropertyType.X, PropertyType.Y });
        }

        #endregion

        #region Overrides of IdHyperReferenceBase

        protected override void Initialize()
        {
            base.Initialize();
        }

        #endregion

    }
}
