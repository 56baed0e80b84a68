/*
 * Holds the parameters of an area report together with its list of AreaReportResult items, both
 * kept in the base property store. The results list is created empty at construction and again
 * after base initialization. Each part is left out of XML and data-contract output when it carries
 * nothing: the parameters when they are null or report no data, and the results when the list is
 * empty. Clone deep-copies both parts.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation
{
  [XmlType(TypeName = "MultipleAreaReportResults")]
  [DataContract]
  public class MultipleAreaReportResults : PropertyValueObjectBase, ICommuniqueBody
  {
    #region Construction

    public MultipleAreaReportResults()
      : this((PropertyValueDictionary)null)
    {
    }

    public MultipleAreaReportResults(PropertyValueDictionary values)
      : base(values)
    {
      CreateCollections();
    }

    /// <summary>
    /// Chains through this(null) so that the results list already exists when the parameters are
    /// stored.
    /// </summary>
    public MultipleAreaReportResults(AreaReportParameters areaReportParameters)
      : this((PropertyValueDictionary)null)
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
    /// A parameters object that is present but reports no data counts as absent, so it is dropped
    /// from both outputs in the same way as null.
    /// </summary>
    [XmlIgnore]
    public bool AreaReportParametersSpecified => AreaReportParameters != null && AreaReportParameters.HasData;

    [XmlIgnore]
    [DataMember(Name = "AreaReportParameters", EmitDefaultValue = false)]
    public AreaReportParameters AreaReportParametersForJsonSerialization
    {
      get {
        return AreaReportParametersSpecified ? AreaReportParameters : null;
      }
      set { AreaReportParameters = value; }
    }

    [XmlArray]
    [XmlArrayItem(ElementName = "AreaReportResult")]
    public List<AreaReportResult> AreaReportResults
    {
      get { return GetValue<List<AreaReportResult>>(PropertyType.AreaReportResults); }
      set { UpdateValue(PropertyType.AreaReportResults, value); }
    }

    [XmlIgnore]
    public bool AreaReportResultsSpecified => AreaReportResults.Count > 0;

    /// <summary>
    /// Serializes the AreaReportResults list under the data-member name AreaReportResults despite
    /// this property's own name. It yields null when the list is empty, so the member is omitted.
    /// </summary>
    [XmlIgnore]
    [DataMember(Name = "AreaReportResults", EmitDefaultValue = false)]
    public List<AreaReportResult> AreaStatusesForJsonSerialization
    {
      get {
        return AreaReportResultsSpecified ? AreaReportResults : null;
      }
      set { AreaReportResults = value; }
    }

    #endregion

    #region Public Overrides

    /// <summary>
    /// True if the base reports data, or the parameters have data, or there is at least one result;
    /// a body holding only empty parts reports false.
    /// </summary>
    public override bool HasData
    {
      get { return base.HasData || AreaReportParametersSpecified || AreaReportResultsSpecified; }
    }

    /// <summary>
    /// Null parameters stay null in the clone; otherwise they are cloned and passed to the
    /// constructor. The clone's fresh results list then gets a clone of each result.
    /// </summary>
    public override object Clone()
    {
      MultipleAreaReportResults clone = new MultipleAreaReportResults(AreaReportParameters == null ? null : (AreaReportParameters)AreaReportParameters.Clone());

      AreaReportResults.ForEach(areaReportResult => clone.AreaReportResults.Add((AreaReportResult)areaReportResult.Clone()));

      return clone;
    }

    #endregion

    #region Protected Overrides

    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
      return new[]
               {
                 PropertyType.AreaReportParameters,
                 PropertyType.AreaReportResults
               };
    }

    /// <summary>
    /// Puts an empty results list back after base initialization, because
    /// AreaReportResultsSpecified and Clone read the list without a null check.
    /// </summary>
    protected override void Initialize()
    {
      base.Initialize();

      CreateCollections();
    }

    #endregion

    #region Private Methods

    private void CreateCollections()
    {
      AreaReportResults = new List<AreaReportResult>();
    }

    #endregion
  }
}
