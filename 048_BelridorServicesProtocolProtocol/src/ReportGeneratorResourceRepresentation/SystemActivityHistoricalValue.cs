/*
 * Represents one historical system activity record as a property-bag object. Most values live in
 * the base store through GetValue and UpdateValue, keyed by PropertyType; ActivityDateTime is a
 * plain auto-property instead. Each value has a typed property for code, plus companion properties
 * that shape it for XML and JSON. Enums travel as strings through ToIntegrationString and
 * ParseIntegrationString, and nullable ints get a non-nullable XML twin. Specified flags decide
 * when an element is written. HasData, Clone and GetAllowablePropertyTypes each name every
 * property, so they have to change together when a property is added.
 */
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.ProcessorSystemResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.UserResourceRepresentation;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ReportGeneratorResourceRepresentation
{
  /// <summary>
  /// XmlType and DataContract let the same object pass through XmlSerializer and DataContract-based
  /// JSON. Members marked XmlIgnore are JSON-only views, and members without DataMember are written
  /// only to XML.
  /// </summary>
  [XmlType]
  [DataContract]
  public class SystemActivityHistoricalValue : PropertyValueObjectBase
  {
    public SystemActivityHistoricalValue()
    {
    }

    [XmlElement]
    public DateTimeForSerialization ActivityDateTime { get; set; }

    /// <summary>
    /// XmlSerializer reads this XxxSpecified flag to decide whether to write ActivityDateTime. A
    /// non-null date whose HasData is false is left out too.
    /// </summary>
    [XmlIgnore]
    public bool ActivityDateTimeSpecified
    {
      get { return this.ActivityDateTime != null && this.ActivityDateTime.HasData; }
    }

    /// <summary>
    /// JSON view of ActivityDateTime. It returns null when nothing is specified, so
    /// EmitDefaultValue = false drops the member; on read it writes straight through to
    /// ActivityDateTime.
    /// </summary>
    [XmlIgnore]
    [DataMember(Name = "ActivityDateTime", EmitDefaultValue = false)]
    public DateTimeForSerialization ActivityDateTimeForJsonSerialization
    {
      get { return this.ActivityDateTimeSpecified ? this.ActivityDateTime : null; }
      set { this.ActivityDateTime = value; }
    }

    [XmlIgnore]
    public ActivityGroupType? ActivityGroupType
    {
      get { return this.GetValue<ActivityGroupType?>(PropertyType.ActivityGroupType); }
      set { this.UpdateValue(PropertyType.ActivityGroupType, value); }
    }

    /// <summary>
    /// Both serializers use this string form of ActivityGroupType. Null or empty text clears the
    /// value to null, and any other text is handed to ParseIntegrationString.
    /// </summary>
    [XmlElement(ElementName = "ActivityGroupType")]
    [DataMember(Name = "ActivityGroupType", EmitDefaultValue = false)]
    public string ActivityGroupTypeForSerialization
    {
      get { return this.ActivityGroupType.HasValue ? this.ActivityGroupType.Value.ToIntegrationString() : null; }
      set { this.ActivityGroupType = string.IsNullOrEmpty(value) ? null : (ActivityGroupType?)value.ParseIntegrationString<ActivityGroupType>(); }
    }

    /// <summary>
    /// JSON carries the nullable value directly. For XML this property is ignored in favour of the
    /// int twin below, which is written only when ActivityIdForXmlSerializerSpecified is true.
    /// </summary>
    [XmlIgnore]
    [DataMember(EmitDefaultValue = false)]
    public int? ActivityId
    {
      get { return this.GetValue<int?>(PropertyType.ActivityId); }
      set { this.UpdateValue(PropertyType.ActivityId, value); }
    }

    /// <summary>
    /// Nullable.Value throws when ActivityId is null. The Specified flag below is what keeps
    /// XmlSerializer from reading this getter in that case.
    /// </summary>
    [XmlElement(ElementName = "ActivityId")]
    public int ActivityIdForXmlSerializer
    {
      get { return this.ActivityId.Value; }
      set { this.ActivityId = value; }
    }

    [XmlIgnore]
    public bool ActivityIdForXmlSerializerSpecified
    {
      get { return this.ActivityId.HasValue; }
    }

    [XmlIgnore]
    public ActivityType? ActivityType
    {
      get { return this.GetValue<ActivityType?>(PropertyType.ActivityType); }
      set { this.UpdateValue(PropertyType.ActivityType, value); }
    }

    [XmlElement(ElementName = "ActivityType")]
    [DataMember(Name = "ActivityType", EmitDefaultValue = false)]
    public string ActivityTypeForSerialization
    {
      get { return this.ActivityType.HasValue ? this.ActivityType.Value.ToIntegrationString() : null; }
      set { this.ActivityType = string.IsNullOrEmpty(value) ? null : (ActivityType?)value.ParseIntegrationString<ActivityType>(); }
    }

    [XmlIgnore]
    public ApplicationIds? ApplicationType
    {
      get { return this.GetValue<ApplicationIds?>(PropertyType.ApplicationType); }
      set { this.UpdateValue(PropertyType.ApplicationType, value); }
    }

    [XmlElement(ElementName = "ApplicationType")]
    [DataMember(Name = "ApplicationType", EmitDefaultValue = false)]
    public string ApplicationTypeForSerialization
    {
      get { return this.ApplicationType.HasValue ? this.ApplicationType.Value.ToIntegrationString() : null; }
      // ApplicationIds is parsed with its own ParseApplicationIdsIntegrationString, not the
      // generic ParseIntegrationString used for the other enums.
      set { this.ApplicationType = string.IsNullOrEmpty(value) ? null : (ApplicationIds?)value.ParseApplicationIdsIntegrationString(); }
    }

    [XmlArray]
    [XmlArrayItem(ElementName = "Area")]
    public List<AreaHyperReference> Areas
    {
      get { return this.GetValue<List<AreaHyperReference>>(PropertyType.Areas); }
      set { this.UpdateValue(PropertyType.Areas, value); }
    }

    /// <summary>
    /// An empty Areas list counts as unspecified, just like null, so neither XML nor JSON writes an
    /// empty Areas element.
    /// </summary>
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
    /// Stored under the PropertyType.ProcessorSystemHyperReference key, not a key named after the
    /// property.
    /// </summary>
    [XmlElement]
    public ProcessorSystemHyperReference ProcessorSystem
    {
      get { return this.GetValue<ProcessorSystemHyperReference>(PropertyType.ProcessorSystemHyperReference); }
      set { this.UpdateValue(PropertyType.ProcessorSystemHyperReference, value); }
    }

    [XmlIgnore]
    public bool ProcessorSystemSpecified
    {
      get { return this.ProcessorSystem != null && this.ProcessorSystem.HasData; }
    }

    [XmlIgnore]
    [DataMember(Name = "ProcessorSystem", EmitDefaultValue = false)]
    public ProcessorSystemHyperReference ProcessorSystemForJsonSerializer
    {
      get { return this.ProcessorSystemSpecified ? this.ProcessorSystem : null; }
      set { this.ProcessorSystem = value; }
    }

    /// <summary>
    /// LoginId, like Message below, counts as specified only when non-empty, so an empty string is
    /// omitted from XML and JSON just as null is.
    /// </summary>
    [XmlElement]
    public string LoginId
    {
      get { return this.GetValue<string>(PropertyType.LoginId); }
      set { this.UpdateValue(PropertyType.LoginId, value); }
    }

    [XmlIgnore]
    public bool LoginIdSpecified
    {
      get { return !string.IsNullOrEmpty(this.LoginId); }
    }

    [XmlIgnore]
    [DataMember(Name = "LoginId", EmitDefaultValue = false)]
    public string LoginIdForJsonSerializer
    {
      get { return this.LoginIdSpecified ? this.LoginId : null; }
      set { this.LoginId = value; }
    }

    [XmlElement]
    public string Message
    {
      get { return this.GetValue<string>(PropertyType.Message); }
      set { this.UpdateValue(PropertyType.Message, value); }
    }

    [XmlIgnore]
    public bool MessageSpecified
    {
      get { return !string.IsNullOrEmpty(this.Message); }
    }

    [XmlIgnore]
    [DataMember(Name = "Message", EmitDefaultValue = false)]
    public string MessageForJsonSerializer
    {
      get { return this.MessageSpecified ? this.Message : null; }
      set { this.Message = value; }
    }

    /// <summary>
    /// The negated AND of negations is an OR, so this is true when any value is present. Example:
    /// with base.HasData false, a record holding only ActivityId = 7 gives true, while one with
    /// just an empty Areas list gives false.
    /// </summary>
    public override bool HasData
    {
      get
      {
        return !(!base.HasData &&
                 !this.ActivityDateTimeSpecified &&
                 !this.ActivityGroupType.HasValue &&
                 !this.ActivityId.HasValue &&
                 !this.ActivityType.HasValue &&
                 !this.ApplicationType.HasValue &&
                 !this.AreasSpecified &&
                 !this.ProcessorSystemSpecified &&
                 !this.LoginIdSpecified &&
                 !this.MessageSpecified);
      }
    }

    /// <summary>
    /// Builds an independent copy. The date, each area and the processor system are copied through
    /// their own Clone, while enums and ints are copied by value. Areas is rebuilt as a new list
    /// whenever the source list is non-null, even when it is empty.
    /// </summary>
    public override object Clone()
    {
      var activityDateTime = this.ActivityDateTime == null ? (DateTimeForSerialization)null : (DateTimeForSerialization)this.ActivityDateTime.Clone();
      var loginId = this.LoginId == null ? null : (string)this.LoginId.Clone();
      var message = this.Message == null ? null : (string)this.Message.Clone();

      var systemActivityHistoricalValue = new SystemActivityHistoricalValue(
                activityDateTime,
                this.ActivityGroupType,
                this.ActivityId,
                this.ActivityType,
                this.ApplicationType,
                loginId,
                message);

      if (this.Areas != null)
      {
        systemActivityHistoricalValue.Areas = new List<AreaHyperReference>();
        this.Areas.ForEach(area => { systemActivityHistoricalValue.Areas.Add((AreaHyperReference)area.Clone()); });
      }

      if (this.ProcessorSystem != null)
      {
        systemActivityHistoricalValue.ProcessorSystem = (ProcessorSystemHyperReference)this.ProcessorSystem.Clone();
      }

      return systemActivityHistoricalValue;
    }

    /// <summary>
    /// Builds from an existing property dictionary, then sets Areas to a new empty list once the
    /// base constructor has run, unless the dictionary already supplied one.
    /// </summary>
    public SystemActivityHistoricalValue(PropertyValueDictionary values)
      : base(values)
    {
      if (this.Areas == null)
      {
        this.CreateCollections();
      }
    }

    /// <summary>
    /// Sets only the scalar values. The longer overload below chains here and then assigns Areas
    /// and ProcessorSystem.
    /// </summary>
    public SystemActivityHistoricalValue(
            DateTimeForSerialization activityDateTime,
            ActivityGroupType? activityGroupType,
            int? activityId,
            ActivityType? activityType,
            ApplicationIds? applicationType,
            string loginId,
            string message)
    {
      this.ActivityDateTime = activityDateTime;
      this.ActivityGroupType = activityGroupType;
      this.ActivityId = activityId;
      this.ActivityType = activityType;
      this.ApplicationType = applicationType;
      this.LoginId = loginId;
      this.Message = message;
    }

    public SystemActivityHistoricalValue(
            DateTimeForSerialization activityDateTime,
            ActivityGroupType? activityGroupType,
            int? activityId,
            ActivityType? activityType,
            ApplicationIds? applicationType,
            List<AreaHyperReference> areas,
            ProcessorSystemHyperReference processorSystem,
            string loginId,
            string message) : this(activityDateTime, activityGroupType, activityId, activityType, applicationType, loginId, message)
    {
      this.Areas = areas;
      this.ProcessorSystem = processorSystem;
    }

    /// <summary>
    /// Returns the PropertyType keys read and written by the stored properties above.
    /// ActivityDateTime is absent because it is an auto-property outside the store.
    /// </summary>
    protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
    {
      return new[]
      {
        PropertyType.ActivityGroupType,
        PropertyType.ActivityId,
        PropertyType.ActivityType,
        PropertyType.ApplicationType,
        PropertyType.Areas,
        PropertyType.ProcessorSystemHyperReference,
        PropertyType.LoginId,
        PropertyType.Message,
      };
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
