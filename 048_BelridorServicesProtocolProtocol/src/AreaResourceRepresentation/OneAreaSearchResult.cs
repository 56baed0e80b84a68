/*
 * Wraps a single AreaSearchResult as a message body, stored under the AreaSearchResult key. The
 * result is written to XML or data-contract output only when it is present and has data, and Clone
 * deep-copies it.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
  [XmlType]
  [DataContract]
  public class OneAreaSearchResult : PropertyValueObjectBase, ICommuniqueBody
  {
    #region Construction

    public OneAreaSearchResult()
    {
    }

    public OneAreaSearchResult(PropertyValueDictionary values)
      : base(values)
    {
    }

    public OneAreaSearchResult(AreaSearchResult areaSearchResult)
      : this()
    {
      AreaSearchResult = areaSearchResult;
    }

    #endregion

    #region Properties

    [XmlElement]
    public AreaSearchResult AreaSearchResult
    {
      get { return GetValue<AreaSearchResult>(PropertyType.AreaSearchResult); }
      set { UpdateValue(PropertyType.AreaSearchResult, value); }
    }

    /// <summary>
    /// Null and data-less results are both treated as not specified, so XmlSerializer writes no
    /// element for them.
    /// </summary>
    [XmlIgnore]
    public bool AreaSearchResultSpecified => AreaSearchResult != null && AreaSearchResult.HasData;

    /// <summary>
    /// Null in the same cases, which lets EmitDefaultValue = false omit the member from
    /// data-contract output.
    /// </summary>
    [XmlIgnore]
    [DataMember(Name = "AreaSearchResult", EmitDefaultValue = false)]
    public AreaSearchResult AreaSearchResultForJsonSerializer
    {
      get {
        return AreaSearchResultSpecified ? AreaSearchResult : null;
      }
      set { AreaSearchResult = value; }
    }

    #endregion

    #region Public Overrides

    public override bool HasData => base.HasData || AreaSearchResultSpecified;

    /// <summary>
    /// A null result stays null. Otherwise the result's own Clone gives the new body an independent
    /// copy.
    /// </summary>
    public override object Clone()
    {
      return new OneAreaSearchResult(AreaSearchResult == null ? null : (AreaSearchResult)AreaSearchResult.Clone());
    }

    #endregion

    #region Protected Overrides

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
      return new[]
               {
                 PropertyType.AreaSearchResult
               };
    }

    #endregion
  }
}
