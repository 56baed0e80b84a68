/*
 * Wraps a single AreaHyperReference as a message body, stored under the AreaHyperReference key.
 * The reference appears as an AreaHyperReference element in XML and as Area in data-contract
 * output. It is written only when it is present and has data, and Clone deep-copies it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
  [XmlType(TypeName = "OneAreaHyperReference")]
  [DataContract(Name = "OneAreaHyperReference")]
  public class OneAreaHyperReference : PropertyValueObjectBase, ICommuniqueBody
  {
    #region Construction

    public OneAreaHyperReference()
    {
    }

    public OneAreaHyperReference(PropertyValueDictionary values)
      : base(values)
    {
    }

    public OneAreaHyperReference(AreaHyperReference areaHyperReference)
      : this()
    {
      Area = areaHyperReference;
    }

    #endregion

    #region Properties

    /// <summary>
    /// The XML element name comes from this attribute rather than from the property name Area.
    /// </summary>
    [XmlElement(ElementName = "AreaHyperReference")]
    public AreaHyperReference Area
    {
      get { return GetValue<AreaHyperReference>(PropertyType.AreaHyperReference); }
      set { UpdateValue(PropertyType.AreaHyperReference, value); }
    }

    /// <summary>
    /// Treats a reference with no data the same as a missing one, so neither output writes it.
    /// </summary>
    [XmlIgnore]
    public bool AreaSpecified => Area != null && Area.HasData;

    /// <summary>
    /// Yields null when the reference is absent or empty, so EmitDefaultValue = false leaves Area
    /// out of data-contract output.
    /// </summary>
    [XmlIgnore]
    [DataMember(Name = "Area", EmitDefaultValue = false)]
    public AreaHyperReference AreaForJsonSerializer
    {
      get {
        return AreaSpecified ? Area : null;
      }
      set { Area = value; }
    }

    #endregion

    #region Public Overrides

    public override bool HasData => base.HasData || AreaSpecified;

    /// <summary>
    /// A null reference stays null. Otherwise the reference's own Clone result is passed to the
    /// constructor, giving an independent copy.
    /// </summary>
    public override object Clone()
    {
      return new OneAreaHyperReference(Area == null ? null : (AreaHyperReference)Area.Clone());
    }

    #endregion

    #region Protected Overrides

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
      return new[]
               {
                 PropertyType.AreaHyperReference
               };
    }

    #endregion
  }
}
