/*
 * The basic reference to a graphical region, carrying the id, name, href and sort order from the
 * id-bearing base, named GraphicalRegion in its data contract. The region definition, graphical
 * data and image data classes extend it.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.GraphicalRegionResourceRepresentation
{
    [XmlType]
    [DataContract(Name = "GraphicalRegion")]
    public class GraphicalRegionHyperReference : IdHyperReferenceBase
    {
        #region Constructors

        public GraphicalRegionHyperReference()
        {
        }

        public GraphicalRegionHyperReference(PropertyValueDictionary values) : base(values)
        {
        }

        public GraphicalRegionHyperReference(int? id, string name, string href, int? sortOrder)
        {
            Id = id;
            Name = name;
            Href = href;
            SortOrder = sortOrder;
        }
        #endregion

        #region Methods

        public override object Clone()
        {
            // Copies the four reference values into a new instance; each subclass overrides Clone
            // to include its own values.
            GraphicalRegionHyperReference graphicalRegionHyperReference =
                new GraphicalRegionHyperReference(Id, Name != null ? (string)Name.Clone() : null, Href != null ? (string)Href.Clone() : null, SortOrder);
            return graphicalRegionHyperReference;
        }

        #endregion
    }
}
