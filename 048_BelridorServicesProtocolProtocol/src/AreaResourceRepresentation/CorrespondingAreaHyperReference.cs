/*
 * Wraps a single area hyperlink in a message body that is serialized as CorrespondingArea. The
 * reference is kept in the base class's property dictionary under the AreaHyperReference key,
 * which is the only key this class allows. The body counts as having content only when the
 * referenced area itself reports data.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
    [XmlType(TypeName = "CorrespondingArea")]
    [DataContract(Name = "CorrespondingArea")]
    public class CorrespondingAreaHyperReference : PropertyValueObjectBase
    {
        public CorrespondingAreaHyperReference()
        {
        }

        public CorrespondingAreaHyperReference(PropertyValueDictionary values)
            : base(values)
        {
        }

        public CorrespondingAreaHyperReference(AreaHyperReference areaHyperReference)
        {
            Area = areaHyperReference;
        }

        [XmlElement]
        [DataMember(EmitDefaultValue = false)]
        public AreaHyperReference Area
        {
            get { return GetValue<AreaHyperReference>(PropertyType.AreaHyperReference); }
            set { UpdateValue(PropertyType.AreaHyperReference, value); }
        }

        public override bool HasData
        {
            // && binds tighter than ||, so a non-null Area that reports no data adds nothing here.
            get { return base.HasData || Area != null && Area.HasData; }
        }

        public override object Clone()
        {
            // Calls Clone on the nested reference instead of passing the same object on, and keeps
            // a null Area as null.
            return new CorrespondingAreaHyperReference(Area == null ? null : (AreaHyperReference)Area.Clone());
        }

        protected override
            IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
                {
                    PropertyType.AreaHyperReference
                };
        }
    }
}
