/*
 * Wraps one AreaReportParameters object as a message body, stored under the AreaReportParameters
 * key. The parameters are serialized only when they are present and report data. Clone deep-copies
 * them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
  [XmlType]
  [DataContract]
  public class OneAreaReportParameter : PropertyValueObjectBase, ICommuniqueBody
  {
    #region Construction

    public OneAreaReportParameter()
    {
    }

    public OneAreaReportParameter(PropertyValueDictionary values)
      : base(values)
    {
    }

    public OneAreaReportParameter(AreaReportParameters areaReportParameters)
      : this()
    {
      AreaReportParameters = areaReportParameters;
    }

    #endregion

    #region Properties

    [XmlElement]
    public AreaReportParameters AreaReportParameters
    {
      get { return GetValue<AreaReportParameters>(PropertyType.AreaReportParameters); }
      set { UpdateValue(PropertyType.AreaReportParameters, value); }
    }

    /// <summary>
    /// Parameters that exist but hold no data count as absent, so XmlSerializer skips the element
    /// for both null and empty parameters.
    /// </summary>
    [XmlIgnore]
    public bool AreaReportParametersSpecified => AreaReportParameters != null && AreaReportParameters.HasData;

    /// <summary>
    /// Returns null in the same cases, so EmitDefaultValue = false drops the member from
    /// data-contract output. The setter stores whatever arrives, including null.
    /// </summary>
    [XmlIgnore]
    [DataMember(Name = "AreaReportParameters", EmitDefaultValue = false)]
    public AreaReportParameters AreaReportParametersForJsonSerializer
    {
      get {
        return AreaReportParametersSpecified ? AreaReportParameters : null;
      }
      set { AreaReportParameters = value; }
    }

    #endregion

    #region Public Overrides

    public override bool HasData => base.HasData || AreaReportParametersSpecified;

    /// <summary>
    /// Null parameters are copied as null. Otherwise the parameters object is cloned before it is
    /// stored in the new body.
    /// </summary>
    public override object Clone()
    {
      return new OneAreaReportParameter(AreaReportParameters == null ? null : (AreaReportParameters)AreaReportParameters.Clone());
    }

    #endregion

    #region Protected Overrides

    /// <summary>
    /// This type declares only the AreaReportParameters key to the base.
    /// </summary>
    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
      return new[]
               {
                 PropertyType.AreaReportParameters
               };
    }

    #endregion
  }
}
