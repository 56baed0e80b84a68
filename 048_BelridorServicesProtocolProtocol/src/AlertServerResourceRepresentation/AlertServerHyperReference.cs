/*
 * Names an alert server by its Href, a member inherited from IdHyperReferenceBase; the data
 * contract is named AlertServer. Clone builds a new reference from the Href and keeps a null Href
 * null, so the copy is a distinct object.
 */
namespace Belridor.Services.Protocol.ProtocolDataContract.AlertServerResourceRepresentation;

using System.Xml.Serialization;
using System.Runtime.Serialization;

/// <summary>
/// Represents a reference to an alert server resource.  In addition to being used for data
/// serialization, instances of this type are exposed directly by the public API.
/// </summary>
[XmlType]
[DataContract(Name = "AlertServer")]
public class AlertServerHyperReference : IdHyperReferenceBase
{
	public AlertServerHyperReference() { }

    public AlertServerHyperReference(PropertyValueDictionary values) : base(values) { }

    public AlertServerHyperReference(string href)
    {
        Href = href;
    }

    #region ICloneable

    public override object Clone()
    {
        return new AlertServerHyperReference(Href == null ? null : (string)Href.Clone());
    }

    #endregion
}
