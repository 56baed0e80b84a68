/*
 * Carries the request parameters for a system activity report on top of ReportParameters. These
 * are the activity groups and areas to include, a time window in Duration, the values
 * ActivityOffset, LoadDirection and NumberOfRecordsToGet, and a LocaleId. Stored values go through
 * the base GetValue/UpdateValue store keyed by PropertyType, except Duration, which is an
 * auto-property. Each value has a typed property plus XML and JSON views. Specified flags decide
 * what XmlSerializer writes, and null getters let JSON skip unset members. Constructor overloads
 * build either a Duration-based request or an offset-based one, and Clone feeds the fullest
 * overload.
 */
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
  [XmlType]
  [DataContract]
  public class SystemActivityReportParameters : ReportParameters
  {
    public SystemActivityReportParameters()
    {
    }

    /// <summary>
    /// XML writes this list directly, one ActivityGroupType element per item, using XmlSerializer's
    /// own enum handling. JSON uses the string list below instead.
    /// </summary>
    [XmlArrayItem(ElementName = "ActivityGroupType")]
    public List<ActivityGroupType> ActivityGroupTypes
    {
      get { return this.GetValue<List<ActivityGroupType>>(PropertyType.ActivityGroupTypes); }
      set { this.UpdateValue(PropertyType.ActivityGroupTypes, value); }
    }

    /// <summary>
    /// Null and empty lists both count as unspecified, so XML omits the element and the JSON view
    /// returns null.
    /// </summary>
    [XmlIgnore]
    public bool ActivityGroupTypesSpecified
    {
      get { return this.ActivityGroupTypes != null && this.ActivityGroupTypes.Count > 0; }
    }

    /// <summary>
    /// JSON view of ActivityGroupTypes. On read each enum becomes its integration string. On write,
    /// a null or empty list clears ActivityGroupTypes to null; otherwise a fresh list is built by
    /// parsing each string. For example, two strings replace any earlier list with a two-item list.
    /// </summary>
    [XmlIgnore]
    [DataMember(Name = "ActivityGroupTypes", EmitDefaultValue = false)]
    public List<string> ActivityGroupTypesForSerialization
    {
      get
      {
        if (this.ActivityGroupTypesSpecified)
        {
          var activityGroupTypes = new List<string>();

          foreach (var activityGroupType in this.ActivityGroupTypes)
          {
            activityGroupTypes.Add(activityGroupType.ToIntegrationString());
          }

          return activityGroupTypes;
        }

        return null;
      }
      set
      {
        if (value == null || value.Count < 1)
        {
          this.ActivityGroupTypes = null;
        }
        else
        {
          this.ActivityGroupTypes = new List<ActivityGroupType>();
          foreach (var activityGroupType in value)
          {
            this.ActivityGroupTypes.Add(activityGroupType.ParseIntegrationString<ActivityGroupType>());
          }
        }
      }
    }

    /// <summary>
    /// JSON carries the nullable value directly. XML uses the int twin below, written only when a
    /// value is present.
    /// </summary>
    [XmlIgnore]
    [DataMember(EmitDefaultValue = false)]
    public int? ActivityOffset
    {
      get { return this.GetValue<int?>(PropertyType.ActivityOffset); }
      set { this.UpdateValue(PropertyType.ActivityOffset, value); }
    }

    [XmlElement(ElementName = "ActivityOffset")]
    public int ActivityOffsetForXmlSerializer
    {
      // Nullable.Value throws when ActivityOffset is null. The Specified flag keeps XmlSerializer
      // from reading this getter then; the same holds for LocaleId and NumberOfRecordsToGet below.
      get { return this.ActivityOffset.Value; }
      set { this.ActivityOffset = value; }
    }

    [XmlIgnore]
    public bool ActivityOffsetForXmlSerializerSpecified
    {
      get { return this.ActivityOffset.HasValue; }
    }

    [XmlArray]
    [XmlArrayItem(ElementName = "Area")]
    public List<AreaHyperReference> Areas
    {
      get { return this.GetValue<List<AreaHyperReference>>(PropertyType.Areas); }
      set { this.UpdateValue(PropertyType.Areas, value); }
    }

    [XmlIgnore]
    public bool AreasSpecified
    {
      get { return this.Areas != null && this.Areas.Count > 0; }
    }

    [XmlIgnore]
    [DataMember(Name = "Areas", EmitDefaultValue = false)]
    public List<AreaHyperReference> AreasForJsonSerialization
    {
      get { return this.AreasSpecified ? this.Areas : null; }
      set { this.Areas = value; }
    }

    /// <summary>
    /// Duration lives outside the property store, so it has no PropertyType key and is not reached
    /// through GetValue.
    /// </summary>
    [XmlElement]
    public DateTimePeriodForSerialization Duration { get; set; }

    /// <summary>
    /// Any non-null Duration counts as specified; its own content is not inspected here.
    /// </summary>
    [XmlIgnore]
    public bool DurationSpecified
    {
      get { return this.Duration != null; }
    }

    [XmlIgnore]
    [DataMember(Name = "Duration", EmitDefaultValue = false)]
    public DateTimePeriodForSerialization DurationForJsonSerialization
    {
      get { return this.DurationSpecified ? this.Duration : null; }
      set { this.Duration = value; }
    }

    [XmlIgnore]
    public LoadDirection? LoadDirection
    {
      get { return this.GetValue<LoadDirection?>(PropertyType.LoadDirection); }
      set { this.UpdateValue(PropertyType.LoadDirection, value); }
    }

    /// <summary>
    /// The string form of LoadDirection is shared by XML and JSON. Null or empty text clears the
    /// value, and other text goes to ParseIntegrationString.
    /// </summary>
    [XmlElement(ElementName = "LoadDirection")]
    [DataMember(Name = "LoadDirection", EmitDefaultValue = false)]
    public string LoadDirectionForSerialization
    {
      get { return this.LoadDirection.HasValue ? this.LoadDirection.Value.ToIntegrationString() : null; }
      set { this.LoadDirection = string.IsNullOrEmpty(value) ? null : (LoadDirection?)value.ParseIntegrationString<LoadDirection>(); }
    }

    [XmlIgnore]
    [DataMember(EmitDefaultValue = false)]
    public int? LocaleId
    {
      get { return this.GetValue<int?>(PropertyType.LocaleId); }
      set { this.UpdateValue(PropertyType.LocaleId, value); }
    }

    [XmlElement(ElementName = "LocaleId")]
    public int LocaleIdForXmlSerializer
    {
      get { return this.LocaleId.Value; }
      set { this.LocaleId = value; }
    }

    [XmlIgnore]
    public bool LocaleIdForXmlSerializerSpecified
    {
      get { return this.LocaleId.HasValue; }
    }

    [XmlIgnore]
    [DataMember(EmitDefaultValue = false)]
    public int? NumberOfRecordsToGet
    {
      get { return this.GetValue<int?>(PropertyType.NumberOfRecordsToGet); }
      set { this.UpdateValue(PropertyType.NumberOfRecordsToGet, value); }
    }

    [XmlElement(ElementName = "NumberOfRecordsToGet")]
    public int NumberOfRecordsToGetForXmlSerializer
    {
      get { return this.NumberOfRecordsToGet.Value; }
      set { this.NumberOfRecordsToGet = value; }
    }

    [XmlIgnore]
    public bool NumberOfRecordsToGetForXmlSerializerSpecified
    {
      get { return this.NumberOfRecordsToGet.HasValue; }
    }

    /// <summary>
    /// True as soon as one base value or one of these values is set. An ActivityGroupTypes list
    /// with no items does not count.
    /// </summary>
    public override bool HasData
    {
      get
      {
        return !(!base.HasData &&
                 !this.ActivityOffset.HasValue &&
                 !this.ActivityGroupTypesSpecified &&
                 !this.AreasSpecified &&
                 !this.DurationSpecified &&
                 !this.LoadDirection.HasValue &&
                 !this.LocaleId.HasValue &&
                 !this.NumberOfRecordsToGet.HasValue);
      }
    }

    /// <summary>
    /// Copies through the seven-argument constructor, then sets the base report values with an
    /// object initializer. ActivityGroupTypes and DateTimePeriods get new lists only when
    /// specified, so an empty source list becomes null in the copy; the period objects themselves
    /// are added as they are. Duration and each area are cloned, and Areas is rebuilt whenever the
    /// source list is non-null, even when it is empty.
    /// </summary>
    public override object Clone()
    {
      List<ActivityGroupType> activityGroupTypes = null;
      if (this.ActivityGroupTypesSpecified)
      {
        activityGroupTypes = new List<ActivityGroupType>();
        foreach (var activityGroupType in this.ActivityGroupTypes)
        {
          activityGroupTypes.Add(activityGroupType);
        }
      }

      List<DateTimePeriodForSerialization> dateTimePeriods = null;
      if (this.DateTimePeriodsSpecified)
      {
        dateTimePeriods = new List<DateTimePeriodForSerialization>();
        foreach (var dateTimePeriod in this.DateTimePeriods)
        {
          dateTimePeriods.Add(dateTimePeriod);
        }
      }

      var systemActivityReportParameters =
                new SystemActivityReportParameters(
                    this.ReportType,
                    activityGroupTypes,
                    this.ActivityOffset,
                    this.Duration == null ? (DateTimePeriodForSerialization)null : (DateTimePeriodForSerialization)this.Duration.Clone(),
                    this.LoadDirection,
                    this.LocaleId,
                    this.NumberOfRecordsToGet)
                {
                  ReportDuration = this.ReportDuration,
                  ReportResolution = this.ReportResolution,
                  DateTimePeriods = dateTimePeriods
                };

      if (this.Areas != null)
      {
        systemActivityReportParameters.Areas = new List<AreaHyperReference>();
        this.Areas.ForEach(area => { systemActivityReportParameters.Areas.Add((AreaHyperReference)area.Clone()); });
      }

      return systemActivityReportParameters;
    }

    /// <summary>
    /// Builds from an existing property dictionary, then sets Areas to a new empty list when the
    /// dictionary holds no list of areas.
    /// </summary>
    public SystemActivityReportParameters(PropertyValueDictionary values)
      : base(values)
    {
      if (this.Areas == null)
      {
        this.CreateCollections();
      }
    }

    /// <summary>
    /// Duration-based form without paging. ActivityOffset, LoadDirection and NumberOfRecordsToGet
    /// are not assigned here.
    /// </summary>
    public SystemActivityReportParameters(
            ReportType? reportType,
            List<ActivityGroupType> activityGroupTypes,
            DateTimePeriodForSerialization duration,
            int? localeId)
      : base(reportType)
    {
      this.ActivityGroupTypes = activityGroupTypes;
      this.Duration = duration;
      this.LocaleId = localeId;
    }

    /// <summary>
    /// Same Duration-based form, plus a NumberOfRecordsToGet value.
    /// </summary>
    public SystemActivityReportParameters(
            ReportType? reportType,
            List<ActivityGroupType> activityGroupTypes,
            DateTimePeriodForSerialization duration,
            int? localeId,
            int? numberOfRecordsToGet)
      : base(reportType)
    {
      this.ActivityGroupTypes = activityGroupTypes;
      this.Duration = duration;
      this.LocaleId = localeId;
      this.NumberOfRecordsToGet = numberOfRecordsToGet;
    }

    /// <summary>
    /// Offset-based form. No Duration is passed, so DurationSpecified is false unless Duration is
    /// set later.
    /// </summary>
    public SystemActivityReportParameters(
            ReportType? reportType,
            List<ActivityGroupType> activityGroupTypes,
            int? activityOffset,
            LoadDirection? loadDirection,
            int? localeId,
            int? numberOfRecordsToGet)
      : base(reportType)
    {
      this.ActivityOffset = activityOffset;
      this.ActivityGroupTypes = activityGroupTypes;
      this.LoadDirection = loadDirection;
      this.LocaleId = localeId;
      this.NumberOfRecordsToGet = numberOfRecordsToGet;
    }

    /// <summary>
    /// Fullest form, used by Clone, taking both Duration and the offset, direction and count
    /// values.
    /// </summary>
    public SystemActivityReportParameters(
            ReportType? reportType,
            List<ActivityGroupType> activityGroupTypes,
            int? activityOffset,
            DateTimePeriodForSerialization duration,
            LoadDirection? loadDirection,
            int? localeId,
            int? numberOfRecordsToGet)
      : base(reportType)
    {
      this.ActivityGroupTypes = activityGroupTypes;
      this.ActivityOffset = activityOffset;
      this.Duration = duration;
      this.LoadDirection = loadDirection;
      this.LocaleId = localeId;
      this.NumberOfRecordsToGet = numberOfRecordsToGet;
    }

    /// <summary>
    /// Extends the base key list rather than replacing it. Duration has no key because it is not
    /// kept in the store.
    /// </summary>
    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
      return base.GetAllowablePropertyTypes()
          .Concat(new[]
          {
                    PropertyType.ActivityGroupTypes,
                    PropertyType.ActivityOffset,
                    PropertyType.Areas,
                    PropertyType.LoadDirection,
                    PropertyType.LocaleId,
                    PropertyType.NumberOfRecordsToGet
                });
    }

    /// <summary>
    /// Runs base initialization first, then gives Areas an empty list.
    /// </summary>
    protected override void Initialize()
    {
      base.Initialize();

      this.CreateCollections();
    }

    private void CreateCollections()
    {
      this.Areas = new List<AreaHyperReference>();
    }
  }
}
