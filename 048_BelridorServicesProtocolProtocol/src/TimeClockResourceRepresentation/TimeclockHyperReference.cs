/*
 * Reference to a time clock made only of the identity fields inherited from IdHyperReferenceBase:
 * Id, Name, Href and SortOrder. It adds no property keys of its own, and its data-contract name is
 * Timeclock. Clone rebuilds it through the four-argument constructor.
 */
using System.Collections.Generic;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockResourceRepresentation
{
    [XmlType]
    [DataContract(Name="Timeclock")]
    public class TimeclockHyperReference : IdHyperReferenceBase
    {
        public TimeclockHyperReference()
        {
        }

        public TimeclockHyperReference(PropertyValueDictionary values)
            : base(values)
        {
        }

        public TimeclockHyperReference(int? id, string name, string href, int? sortOrder)
        {
            Id = id;
            Name = name;
            Href = href;
            SortOrder = sortOrder;
        }
        
        /// <summary>
        /// Id and SortOrder are value copies. String.Clone returns the same immutable string, so
        /// the names and links are shared.
        /// </summary>
        public override object Clone()
        {
            return new TimeclockHyperReference(Id, Name == null ? null : (string) Name.Clone(), Href == null ? null : (string) Href.Clone(), SortOrder);
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes();
        }
    }
}
