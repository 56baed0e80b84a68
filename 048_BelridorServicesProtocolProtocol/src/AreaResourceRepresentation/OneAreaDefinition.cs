/*
 * Wraps a single AreaDefinition as a message body, stored under the AreaDefinition key. Both XML
 * and data-contract output name the type OneArea. The area is written only when it is present and
 * reports data, and Clone deep-copies it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
  [XmlType(TypeName = "OneArea")]
  [DataContract(Name = "OneArea")]
  public class OneAreaDefinition : PropertyValueObjectBase, ICommuniqueBody
  {
    #region Construction

    public OneAreaDefinition()
    {
    }

    public OneAreaDefinition(PropertyValueDictionary values)
      : base(values)
    {
    }

    /// <summary>
    /// Stores the given definition as is. Passing null leaves the body without an area.
    /// </summary>
    public OneAreaDefinition(AreaDefinition areaDefinition)
      : this()
    {
      Area = areaDefinition;
    }

    #endregion

    #region Properties

    [XmlElement]
    public AreaDefinition Area
    {
      get { return GetValue<AreaDefinition>(PropertyType.AreaDefinition); }
      set { UpdateValue(PropertyType.AreaDefinition, value); }
    }

    /// <summary>
    /// An area that is present but has no data is skipped in XML output as well as in data-contract
    /// output.
    /// </summary>
    [XmlIgnore]
    public bool AreaSpecified => Area != null && Area.HasData;

    /// <summary>
    /// Appears as Area in data-contract output and is omitted when null because of EmitDefaultValue
    /// = false.
    /// </summary>
    [XmlIgnore]
    [DataMember(Name = "Area", EmitDefaultValue = false)]
    public AreaDefinition AreaForJsonSerializer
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
    /// Copies a null area as null. Otherwise the clone receives the definition's own Clone result,
    /// so the two bodies share no area.
    /// </summary>
    public override object Clone()
    {
      return new OneAreaDefinition(Area == null ? null : (AreaDefinition)Area.Clone());
    }

    #endregion

    #region Protected Overrides

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
      return new[]
               {
                 PropertyType.AreaDefinition
               };
    }

    #endregion
  }
}
