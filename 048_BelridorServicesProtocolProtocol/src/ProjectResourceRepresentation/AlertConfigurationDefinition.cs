/*
 * Holds a project's alert settings as one object that both XmlSerializer and
 * DataContractSerializer can read and write: which fault and status alerts are on, the lamp reset
 * day count, and when daily, weekly, monthly and immediate notifications go out. Most values sit
 * in the base class's keyed store, reached through GetValue and UpdateValue with a PropertyType
 * key. The three notification times are instead plain properties holding DateTimeForSerialization
 * objects. Each nullable value has serializer-facing companions so that unset values are left out
 * of XML and JSON. HasData reports whether anything is set, and Clone rebuilds a copy through the
 * DateTime-based constructor.
 */
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ProjectResourceRepresentation
{
    /// <summary>
    /// Both serializers use the wire name AlertConfiguration, not the class name, so renaming the
    /// class leaves XML and JSON unchanged, while changing either Name breaks exchange with peers
    /// that expect it.
    /// </summary>
    [XmlType(TypeName = "AlertConfiguration")]
    [DataContract(Name = "AlertConfiguration")]
    public class AlertConfigurationDefinition : PropertyValueObjectBase
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the object before it
        /// sets properties. The three notification-time properties stay null here until something
        /// assigns them, and their Specified checks allow for that null.
        /// </summary>
        public AlertConfigurationDefinition()
        {
        }

        /// <summary>
        /// Hands the prepared values to the base, which keeps them under their PropertyType keys.
        /// This constructor itself assigns none of the three notification-time auto-properties.
        /// </summary>
        public AlertConfigurationDefinition(PropertyValueDictionary values) : base(values)
        {
        }

        /// <summary>
        /// Builds a complete configuration from plain values; Clone uses this form. The parameter
        /// order is not the assignment order: lampResetAfterNumberOfDays comes fifth, between the
        /// lamp end-of-life and devices-not-responding flags, and the schedule values follow the
        /// HVAC flags. Most parameters share the type bool?, so positional callers must follow this
        /// signature exactly.
        /// </summary>
        public AlertConfigurationDefinition(string href, bool? ballastFailureAlertEnabled, bool? lampFailureAlertEnabled,
            bool? lampNearingEndOfLifeAlertEnabled, int? lampResetAfterNumberOfDays, bool? devicesNotRespondingAlertEnabled, bool? lowBatteryAlertEnabled,
            bool? loadshedStateAlertEnabled, bool? lightLevelAlarmAlertEnabled, bool? minimumFreeDiskSpaceAlertEnabled, bool? qReportingStatusAlertEnabled,
            bool? changeoverTemperatureSensorFaultAlertEnabled,
            bool? cannotReachSetPointAlertEnabled,
            bool? freezeProtectionActiveAlertEnabled,
            bool? invalidWaterTemperatureAlertEnabled,
            bool? noHvacCommunicationAlertEnabled,
            DateTime? onceADayNotificationTime, int? onceAMonthNotificationDay, DateTime? onceAMonthNotificationTime, DayOfWeek? onceAWeekNotificationDay, DateTime? onceAWeekNotificationTime,
            bool? daliEmergencyAlertEnabled, bool? processorNotRespondingAlertEnabled, string immediateNotificationTime)
        {
            Href = href;
            BallastFailureAlertEnabled = ballastFailureAlertEnabled;
            LampFailureAlertEnabled = lampFailureAlertEnabled;
            LampNearingEndOfLifeAlertEnabled = lampNearingEndOfLifeAlertEnabled;
            DevicesNotRespondingAlertEnabled = devicesNotRespondingAlertEnabled;
            LowBatteryAlertEnabled = lowBatteryAlertEnabled;
            LoadshedStateAlertEnabled = loadshedStateAlertEnabled;
            LightLevelAlarmAlertEnabled = lightLevelAlarmAlertEnabled;
            MinimumFreeDiskSpaceAlertEnabled = minimumFreeDiskSpaceAlertEnabled;
            QReportingStatusAlertEnabled = qReportingStatusAlertEnabled;
            // Assigned here among the flags even though it is the fifth parameter, not the tenth.
            LampResetAfterNumberOfDays = lampResetAfterNumberOfDays;
            ChangeoverTemperatureSensorFaultAlertEnabled = changeoverTemperatureSensorFaultAlertEnabled;
            CannotReachSetPointAlertEnabled = cannotReachSetPointAlertEnabled;
            FreezeProtectionActiveAlertEnabled = freezeProtectionActiveAlertEnabled;
            InvalidWaterTemperatureAlertEnabled = invalidWaterTemperatureAlertEnabled;
            NoHvacCommunicationAlertEnabled = noHvacCommunicationAlertEnabled;
            DaliEmergencyAlertEnabled = daliEmergencyAlertEnabled;
            ProcessorNotRespondingAlertEnabled = processorNotRespondingAlertEnabled;
            // Each DateTime? is wrapped in a new DateTimeForSerialization even when it is null, so
            // after this constructor the three time properties are never null references. Whether
            // they count as set then rests on the wrapper's HasData, which the Specified checks
            // consult.
            OnceADayNotificationTime = new Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation.DateTimeForSerialization(onceADayNotificationTime);
            OnceAMonthNotificationDay = onceAMonthNotificationDay;
            OnceAMonthNotificationTime = new Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation.DateTimeForSerialization(onceAMonthNotificationTime);
            OnceAWeekNotificationDay = onceAWeekNotificationDay;
            OnceAWeekNotificationTime = new Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation.DateTimeForSerialization(onceAWeekNotificationTime);
            ImmediateNotificationTime = immediateNotificationTime;
        }

        /// <summary>
        /// Same assignments as the DateTime-based constructor, but it takes ready
        /// DateTimeForSerialization objects. These may be null, and a null leaves the time property
        /// null, which the Specified checks treat as unset.
        /// </summary>
        public AlertConfigurationDefinition(string href, bool? ballastFailureAlertEnabled, bool? lampFailureAlertEnabled,
            bool? lampNearingEndOfLifeAlertEnabled, int? lampResetAfterNumberOfDays, bool? devicesNotRespondingAlertEnabled, bool? lowBatteryAlertEnabled,
            bool? loadshedStateAlertEnabled, bool? lightLevelAlarmAlertEnabled, bool? minimumFreeDiskSpaceAlertEnabled, bool? qReportingStatusAlertEnabled,
            bool? changeoverTemperatureSensorFaultAlertEnabled,
            bool? cannotReachSetPointAlertEnabled,
            bool? freezeProtectionActiveAlertEnabled,
            bool? invalidWaterTemperatureAlertEnabled,
            bool? noHvacCommunicationAlertEnabled,
            DateTimeForSerialization onceADayNotificationTime, int? onceAMonthNotificationDay, DateTimeForSerialization onceAMonthNotificationTime, DayOfWeek? onceAWeekNotificationDay, DateTimeForSerialization onceAWeekNotificationTime,
            bool? daliEmergencyAlertEnabled, bool? processorNotRespondingAlertEnabled, string immediateNotificationTime)
        {
            Href = href;
            BallastFailureAlertEnabled = ballastFailureAlertEnabled;
            LampFailureAlertEnabled = lampFailureAlertEnabled;
            LampNearingEndOfLifeAlertEnabled = lampNearingEndOfLifeAlertEnabled;
            DevicesNotRespondingAlertEnabled = devicesNotRespondingAlertEnabled;
            LowBatteryAlertEnabled = lowBatteryAlertEnabled;
            LoadshedStateAlertEnabled = loadshedStateAlertEnabled;
            LightLevelAlarmAlertEnabled = lightLevelAlarmAlertEnabled;
            MinimumFreeDiskSpaceAlertEnabled = minimumFreeDiskSpaceAlertEnabled;
            QReportingStatusAlertEnabled = qReportingStatusAlertEnabled;
            LampResetAfterNumberOfDays = lampResetAfterNumberOfDays;
            ChangeoverTemperatureSensorFaultAlertEnabled = changeoverTemperatureSensorFaultAlertEnabled;
            CannotReachSetPointAlertEnabled = cannotReachSetPointAlertEnabled;
            FreezeProtectionActiveAlertEnabled = freezeProtectionActiveAlertEnabled;
            InvalidWaterTemperatureAlertEnabled = invalidWaterTemperatureAlertEnabled;
            NoHvacCommunicationAlertEnabled = noHvacCommunicationAlertEnabled;
            DaliEmergencyAlertEnabled = daliEmergencyAlertEnabled;
            ProcessorNotRespondingAlertEnabled = processorNotRespondingAlertEnabled;
            // The given objects are assigned as they are, with no new wrapper made, unlike the
            // DateTime-based constructor.
            OnceADayNotificationTime = onceADayNotificationTime;
            OnceAMonthNotificationDay = onceAMonthNotificationDay;
            OnceAMonthNotificationTime = onceAMonthNotificationTime;
            OnceAWeekNotificationDay = onceAWeekNotificationDay;
            OnceAWeekNotificationTime = onceAWeekNotificationTime;
            ImmediateNotificationTime = immediateNotificationTime;
        }

        #region Properties

        /// <summary>
        /// Written as an XML attribute named href rather than an element; XmlSerializer writes it
        /// only while HrefSpecified is true.
        /// </summary>
        [XmlAttribute(AttributeName = "href")]
        public string Href
        {
            get { return GetValue<string>(PropertyType.Href); }
            set { UpdateValue(PropertyType.Href, value); }
        }

        /// <summary>
        /// XmlSerializer pairs a public bool named after a member plus Specified with that member,
        /// and false leaves the member out. An empty string counts as unset, so Href set to an
        /// empty string produces no href attribute at all.
        /// </summary>
        [XmlIgnore]
        public bool HrefSpecified
        {
            get { return !string.IsNullOrEmpty(Href); }
        }

        [XmlIgnore]
        [DataMember(Name = "href", EmitDefaultValue = false)]
        public string HrefForJsonSerializer
        {
            // EmitDefaultValue is false, so returning null drops the href member from JSON. An
            // empty Href is mapped to null here so that it is omitted just as in XML.
            get { return HrefSpecified ? Href : null; }
            // Writes straight through to Href, so JSON input lands in the same keyed value the XML
            // attribute uses.
            set { Href = value; }
        }

        /// <summary>
        /// Specifies whether this alert is enabled for ballast failure
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? BallastFailureAlertEnabled
        {
            // Null means the setting was not given, which is different from false. The default of
            // bool? is null, so EmitDefaultValue = false omits only null from JSON and an explicit
            // false is still written.
            get { return GetValue<bool?>(PropertyType.BallastFailureAlertEnabled); }
            set { UpdateValue(PropertyType.BallastFailureAlertEnabled, value); }
        }

        /// <summary>
        /// Xml Serializer Property.
        /// </summary>
        [XmlElement(ElementName = "BallastFailureAlertEnabled")]
        public bool BallastFailureAlertEnabledForXmlSerializer
        {
            // XmlSerializer cannot leave out a bool? element by itself, so it reads this
            // non-nullable copy instead. The getter uses .Value and throws
            // InvalidOperationException while BallastFailureAlertEnabled is null. XmlSerializer
            // reads it only when the Specified companion is true, which holds exactly when a value
            // is present.
            get { return BallastFailureAlertEnabled.Value; }
            // Reading an element sets the nullable property, so the flag becomes non-null and its
            // Specified companion turns true.
            set { BallastFailureAlertEnabled = value; }
        }

        /// <summary>
        /// Has no setter, so after XML input the presence of the element is tracked only through
        /// the nullable value.
        /// </summary>
        [XmlIgnore]
        public bool BallastFailureAlertEnabledForXmlSerializerSpecified
        {
            get { return BallastFailureAlertEnabled != null; }
        }

        /// <summary>
        /// Specifies whether this alert is enabled for device not responding
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? DevicesNotRespondingAlertEnabled
        {
            // Stored under PropertyType.DevicesNotRespondingAlertEnabled. The JSON member name is
            // the property name, because the DataMember gives no Name.
            get { return GetValue<bool?>(PropertyType.DevicesNotRespondingAlertEnabled); }
            set { UpdateValue(PropertyType.DevicesNotRespondingAlertEnabled, value); }
        }

        /// <summary>
        /// Xml Serializer Property.
        /// </summary>
        [XmlElement(ElementName = "DevicesNotRespondingAlertEnabled")]
        public bool DevicesNotRespondingAlertEnabledForXmlSerializer
        {
            // Reading this while DevicesNotRespondingAlertEnabled is null throws, so code outside
            // XML serialization should read the nullable property.
            get { return DevicesNotRespondingAlertEnabled.Value; }
            set { DevicesNotRespondingAlertEnabled = value; }
        }

        [XmlIgnore]
        public bool DevicesNotRespondingAlertEnabledForXmlSerializerSpecified
        {
            get { return DevicesNotRespondingAlertEnabled != null; }
        }

        /// <summary>
        /// Specifies whether this alert is enabled for lamp failure
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? LampFailureAlertEnabled
        {
            // True, false and null are kept as they are; only null is dropped from JSON and,
            // through the Specified flag, from XML.
            get { return GetValue<bool?>(PropertyType.LampFailureAlertEnabled); }
            set { UpdateValue(PropertyType.LampFailureAlertEnabled, value); }
        }

        /// <summary>
        /// Xml Serializer Property.
        /// </summary>
        [XmlElement(ElementName = "LampFailureAlertEnabled")]
        public bool LampFailureAlertEnabledForXmlSerializer
        {
            get { return LampFailureAlertEnabled.Value; }
            set { LampFailureAlertEnabled = value; }
        }

        [XmlIgnore]
        public bool LampFailureAlertEnabledForXmlSerializerSpecified
        {
            get { return LampFailureAlertEnabled != null; }
        }

        /// <summary>
        /// Specifies whether this alert is enabled for lamp nearing end
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? LampNearingEndOfLifeAlertEnabled
        {
            // Uses the keyed value PropertyType.LampNearingEndOfLifeAlertEnabled; the XML element
            // and the JSON member both carry the property name.
            get { return GetValue<bool?>(PropertyType.LampNearingEndOfLifeAlertEnabled); }
            set { UpdateValue(PropertyType.LampNearingEndOfLifeAlertEnabled, value); }
        }

        /// <summary>
        /// Xml Serializer Property.
        /// </summary>
        [XmlElement(ElementName = "LampNearingEndOfLifeAlertEnabled")]
        public bool LampNearingEndOfLifeAlertEnabledForXmlSerializer
        {
            get { return LampNearingEndOfLifeAlertEnabled.Value; }
            set { LampNearingEndOfLifeAlertEnabled = value; }
        }

        [XmlIgnore]
        public bool LampNearingEndOfLifeAlertEnabledForXmlSerializerSpecified
        {
            get { return LampNearingEndOfLifeAlertEnabled != null; }
        }

        /// <summary>
        /// Specifies whether this alert is enabled for lamp Reset after a series of days
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? LampResetAfterNumberOfDays
        {
            // The only integer among the alert settings. This class checks no range before passing
            // it to UpdateValue.
            get { return GetValue<int?>(PropertyType.LampResetAfterNumberOfDays); }
            set { UpdateValue(PropertyType.LampResetAfterNumberOfDays, value); }
        }


        /// <summary>
        /// Xml Serializer Property.
        /// </summary>
        [XmlElement(ElementName = "LampResetAfterNumberOfDays")]
        public int LampResetAfterNumberOfDaysForXmlSerializer
        {
            // An XML element holding 30 sets LampResetAfterNumberOfDays to 30. A missing element
            // never calls this setter.
            get { return LampResetAfterNumberOfDays.Value; }
            set { LampResetAfterNumberOfDays = value; }
        }

        [XmlIgnore]
        public bool LampResetAfterNumberOfDaysForXmlSerializerSpecified
        {
            get { return LampResetAfterNumberOfDays != null; }
        }

        /// <summary>
        /// Specifies whether this alert is enabled for low battery
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? LowBatteryAlertEnabled
        {
            // Setting this to null makes LowBatteryAlertEnabledForXmlSerializerSpecified false, so
            // the element is left out of the next XML write.
            get { return GetValue<bool?>(PropertyType.LowBatteryAlertEnabled); }
            set { UpdateValue(PropertyType.LowBatteryAlertEnabled, value); }
        }

        /// <summary>
        /// Xml Serializer Property.
        /// </summary>
        [XmlElement(ElementName = "LowBatteryAlertEnabled")]
        public bool LowBatteryAlertEnabledForXmlSerializer
        {
            get { return LowBatteryAlertEnabled.Value; }
            set { LowBatteryAlertEnabled = value; }
        }

        [XmlIgnore]
        public bool LowBatteryAlertEnabledForXmlSerializerSpecified
        {
            get { return LowBatteryAlertEnabled != null; }
        }

        /// <summary>
        /// Specifies whether this alert is enabled for loadshed state
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? LoadshedStateAlertEnabled
        {
            // A null here also takes this flag out of HasData, which tests HasValue.
            get { return GetValue<bool?>(PropertyType.LoadshedStateAlertEnabled); }
            set { UpdateValue(PropertyType.LoadshedStateAlertEnabled, value); }
        }

        /// <summary>
        /// Xml Serializer Property.
        /// </summary>
        [XmlElement(ElementName = "LoadshedStateAlertEnabled")]
        public bool LoadshedStateAlertEnabledForXmlSerializer
        {
            get { return LoadshedStateAlertEnabled.Value; }
            set { LoadshedStateAlertEnabled = value; }
        }

        [XmlIgnore]
        public bool LoadshedStateAlertEnabledForXmlSerializerSpecified
        {
            get { return LoadshedStateAlertEnabled != null; }
        }

        /// <summary>
        /// Specifies whether this alert is enabled for light level alarm
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? LightLevelAlarmAlertEnabled
        {
            // The XML copy below throws if read while this is null, so callers outside
            // serialization should read this nullable property instead.
            get { return GetValue<bool?>(PropertyType.LightLevelAlarmAlertEnabled); }
            set { UpdateValue(PropertyType.LightLevelAlarmAlertEnabled, value); }
        }

        /// <summary>
        /// Xml Serializer Property.
        /// </summary>
        [XmlElement(ElementName = "LightLevelAlarmAlertEnabled")]
        public bool LightLevelAlarmAlertEnabledForXmlSerializer
        {
            get { return LightLevelAlarmAlertEnabled.Value; }
            set { LightLevelAlarmAlertEnabled = value; }
        }

        [XmlIgnore]
        public bool LightLevelAlarmAlertEnabledForXmlSerializerSpecified
        {
            get { return LightLevelAlarmAlertEnabled != null; }
        }

        /// <summary>
        /// Specifies whether this alert is enabled for minimum free disk space
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? MinimumFreeDiskSpaceAlertEnabled
        {
            get { return GetValue<bool?>(PropertyType.MinimumFreeDiskSpaceAlertEnabled); }
            set { UpdateValue(PropertyType.MinimumFreeDiskSpaceAlertEnabled, value); }
        }

        /// <summary>
        /// Xml Serializer Property.
        /// </summary>
        [XmlElement(ElementName = "MinimumFreeDiskSpaceAlertEnabled")]
        public bool MinimumFreeDiskSpaceAlertEnabledForXmlSerializer
        {
            // The element name is fixed by XmlElement, so renaming this shadow property does not
            // change the XML.
            get { return MinimumFreeDiskSpaceAlertEnabled.Value; }
            set { MinimumFreeDiskSpaceAlertEnabled = value; }
        }

        [XmlIgnore]
        public bool MinimumFreeDiskSpaceAlertEnabledForXmlSerializerSpecified
        {
            get { return MinimumFreeDiskSpaceAlertEnabled != null; }
        }

        /// <summary>
        /// Specifies the time to send the a day notification
        /// </summary>
        [XmlElement]
        public DateTimeForSerialization OnceADayNotificationTime { get; set; }

        /// <summary>
        /// A time counts as set only when the wrapper exists and reports HasData. A wrapper that
        /// exists but reports no data is treated like a missing one and is left out of XML and JSON
        /// alike. These times are auto-properties outside the keyed store, so
        /// GetAllowablePropertyTypes does not list them.
        /// </summary>
        [XmlIgnore]
        public bool OnceADayNotificationTimeSpecified => OnceADayNotificationTime != null && OnceADayNotificationTime.HasData;

        /// <summary>
        /// The auto-property itself is not a DataMember, so JSON carries the daily time only
        /// through this member, under the name OnceADayNotificationTime.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name ="OnceADayNotificationTime", EmitDefaultValue = false)]
        public DateTimeForSerialization OnceADayNotificationTimeForJsonSerialization
        {
            // DataContractSerializer does not run constructors, so if the member is absent from
            // JSON, OnceADayNotificationTime stays null; the Specified check covers that case.
            get { return OnceADayNotificationTimeSpecified ? OnceADayNotificationTime : null; }
            set { OnceADayNotificationTime = value; }
        }

        /// <summary>
        /// Specifies the day of a month to send the a month notification
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? OnceAMonthNotificationDay
        {
            // Day of the month for the monthly notification. This class checks no range, so a
            // value such as 0 or 40 is passed to UpdateValue unchanged.
            get { return GetValue<int?>(PropertyType.OnceAMonthNotificationDay); }
            set { UpdateValue(PropertyType.OnceAMonthNotificationDay, value); }
        }

        /// <summary>
        /// Xml Serializer Property.
        /// </summary>
        [XmlElement(ElementName = "OnceAMonthNotificationDay")]
        public int OnceAMonthNotificationDayForXmlSerializer
        {
            // Throws if read while OnceAMonthNotificationDay is null;
            // OnceAMonthNotificationDayForXmlSerializerSpecified keeps XmlSerializer from reading
            // it then.
            get { return OnceAMonthNotificationDay.Value; }
            set { OnceAMonthNotificationDay = value; }
        }

        [XmlIgnore]
        public bool OnceAMonthNotificationDayForXmlSerializerSpecified
        {
            get { return OnceAMonthNotificationDay != null; }
        }

        /// <summary>
        /// Specifies the time to send the a month notification
        /// </summary>
        [XmlElement]
        public DateTimeForSerialization OnceAMonthNotificationTime { get; set; }

        /// <summary>
        /// Uses the same rule as the daily time: there must be a wrapper, and the wrapper must have
        /// data.
        /// </summary>
        [XmlIgnore]
        public bool OnceAMonthNotificationTimeSpecified => OnceAMonthNotificationTime != null && OnceAMonthNotificationTime.HasData;

        [XmlIgnore]
        [DataMember(Name ="OnceAMonthNotificationTime", EmitDefaultValue = false)]
        public DateTimeForSerialization OnceAMonthNotificationTimeForJsonSerialization
        {
            // A monthly wrapper without data becomes null here, so EmitDefaultValue = false drops
            // it from JSON.
            get { return OnceAMonthNotificationTimeSpecified ? OnceAMonthNotificationTime : null; }
            set { OnceAMonthNotificationTime = value; }
        }

        /// <summary>
        /// Specifies the day of a week to sent the a week notification
        /// </summary>
        [XmlIgnore]
        public DayOfWeek? OnceAWeekNotificationDay
        {
            // Stored in the keyed store as a DayOfWeek?. It is XmlIgnore and has no DataMember, so
            // neither serializer sees it directly; both go through the string property below.
            get { return GetValue<DayOfWeek?>(PropertyType.OnceAWeekNotificationDay); }
            set { UpdateValue(PropertyType.OnceAWeekNotificationDay, value); }
        }

        /// <summary>
        /// String property for serialization.
        /// </summary>
        [XmlElement(ElementName = "OnceAWeekNotificationDay")]
        [DataMember(Name ="OnceAWeekNotificationDay",EmitDefaultValue = false)]
        public string OnceAWeekNotificationDayForSerialization
        {
            // Converts the day with the ToIntegrationString extension. A null day yields null,
            // which XmlSerializer leaves out and DataContractSerializer omits under
            // EmitDefaultValue = false.
            get { return OnceAWeekNotificationDay?.ToIntegrationString(); }
            set {
                // Null and empty input both clear the day instead of being parsed, so an empty
                // element comes back as no weekly day.
                if(string.IsNullOrEmpty(value))
                {
                    OnceAWeekNotificationDay = null;
                }
                else
                {
                    // Parsing goes through ParseIntegrationString; this setter adds no handling of
                    // its own for text that does not parse.
                    OnceAWeekNotificationDay = value.ParseIntegrationString<DayOfWeek>();
                }
            }
        }

        /// <summary>
        /// Specifies the time to send the a week notification
        /// </summary>
        [XmlElement]
        public DateTimeForSerialization OnceAWeekNotificationTime { get; set; }

        /// <summary>
        /// Uses the same rule as the daily and monthly times.
        /// </summary>
        [XmlIgnore]
        public bool OnceAWeekNotificationTimeSpecified => OnceAWeekNotificationTime != null && OnceAWeekNotificationTime.HasData;

        [XmlIgnore]
        [DataMember(Name ="OnceAWeekNotificationTime",EmitDefaultValue = false)]
        public DateTimeForSerialization OnceAWeekNotificationTimeForJsonSerialization
        {
            // A weekly wrapper without data becomes null, so it is dropped from JSON; the setter
            // accepts null.
            get { return OnceAWeekNotificationTimeSpecified ? OnceAWeekNotificationTime : null; }
            set { OnceAWeekNotificationTime = value; }
        }

        /// <summary>
        /// Specifies whether this alert is enabled for quantum reporting offline
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? QReportingStatusAlertEnabled
        {
            // Stored under PropertyType.QReportingStatusAlertEnabled and listed in
            // GetAllowablePropertyTypes, like every keyed flag.
            get { return GetValue<bool?>(PropertyType.QReportingStatusAlertEnabled); }
            set { UpdateValue(PropertyType.QReportingStatusAlertEnabled, value); }
        }

        /// <summary>
        /// Xml Serializer Property.
        /// </summary>
        [XmlElement(ElementName = "QReportingStatusAlertEnabled")]
        public bool QReportingStatusAlertEnabledForXmlSerializer
        {
            get { return QReportingStatusAlertEnabled.Value; }
            set { QReportingStatusAlertEnabled = value; }
        }

        [XmlIgnore]
        public bool QReportingStatusAlertEnabledForXmlSerializerSpecified
        {
            get { return QReportingStatusAlertEnabled != null; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? ChangeoverTemperatureSensorFaultAlertEnabled
        {
            // The HVAC fault flags from here to NoHvacCommunicationAlertEnabled use the same three
            // members. The nullable value sits in the keyed store and carries the DataMember, a
            // non-nullable copy serves XML, and a read-only Specified flag decides whether the
            // element is written.
            get { return GetValue<bool?>(PropertyType.ChangeoverTemperatureSensorFaultAlertEnabled); }
            set { UpdateValue(PropertyType.ChangeoverTemperatureSensorFaultAlertEnabled, value); }
        }

        [XmlElement(ElementName = "ChangeoverTemperatureSensorFaultAlertEnabled")]
        public bool ChangeoverTemperatureSensorFaultAlertEnabledForXmlSerializer
        {
            get { return ChangeoverTemperatureSensorFaultAlertEnabled.Value; }
            set { ChangeoverTemperatureSensorFaultAlertEnabled = value; }
        }

        [XmlIgnore]
        public bool ChangeoverTemperatureSensorFaultAlertEnabledForXmlSerializerSpecified
        {
            get { return ChangeoverTemperatureSensorFaultAlertEnabled != null; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? CannotReachSetPointAlertEnabled
        {
            // Part of the HasData chain and of Clone's argument list, so a new HVAC flag like this
            // one must be added to both.
            get { return GetValue<bool?>(PropertyType.CannotReachSetPointAlertEnabled); }
            set { UpdateValue(PropertyType.CannotReachSetPointAlertEnabled, value); }
        }

        [XmlElement(ElementName = "CannotReachSetPointAlertEnabled")]
        public bool CannotReachSetPointAlertEnabledForXmlSerializer
        {
            get { return CannotReachSetPointAlertEnabled.Value; }
            set { CannotReachSetPointAlertEnabled = value; }
        }

        [XmlIgnore]
        public bool CannotReachSetPointAlertEnabledForXmlSerializerSpecified
        {
            get { return CannotReachSetPointAlertEnabled != null; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? FreezeProtectionActiveAlertEnabled
        {
            // Null, true and false are kept as is; only null is omitted from both formats.
            get { return GetValue<bool?>(PropertyType.FreezeProtectionActiveAlertEnabled); }
            set { UpdateValue(PropertyType.FreezeProtectionActiveAlertEnabled, value); }
        }

        [XmlElement(ElementName = "FreezeProtectionActiveAlertEnabled")]
        public bool FreezeProtectionActiveAlertEnabledForXmlSerializer
        {
            get { return FreezeProtectionActiveAlertEnabled.Value; }
            set { FreezeProtectionActiveAlertEnabled = value; }
        }

        [XmlIgnore]
        public bool FreezeProtectionActiveAlertEnabledForXmlSerializerSpecified
        {
            get { return FreezeProtectionActiveAlertEnabled != null; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? InvalidWaterTemperatureAlertEnabled
        {
            // Stored under PropertyType.InvalidWaterTemperatureAlertEnabled.
            get { return GetValue<bool?>(PropertyType.InvalidWaterTemperatureAlertEnabled); }
            set { UpdateValue(PropertyType.InvalidWaterTemperatureAlertEnabled, value); }
        }

        [XmlElement(ElementName = "InvalidWaterTemperatureAlertEnabled")]
        public bool InvalidWaterTemperatureAlertEnabledForXmlSerializer
        {
            get { return InvalidWaterTemperatureAlertEnabled.Value; }
            set { InvalidWaterTemperatureAlertEnabled = value; }
        }

        [XmlIgnore]
        public bool InvalidWaterTemperatureAlertEnabledForXmlSerializerSpecified
        {
            get { return InvalidWaterTemperatureAlertEnabled != null; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? NoHvacCommunicationAlertEnabled
        {
            // Last of the HVAC flags; it follows the same pattern as
            // CannotReachSetPointAlertEnabled.
            get { return GetValue<bool?>(PropertyType.NoHvacCommunicationAlertEnabled); }
            set { UpdateValue(PropertyType.NoHvacCommunicationAlertEnabled, value); }
        }

        [XmlElement(ElementName = "NoHvacCommunicationAlertEnabled")]
        public bool NoHvacCommunicationAlertEnabledForXmlSerializer
        {
            get { return NoHvacCommunicationAlertEnabled.Value; }
            set { NoHvacCommunicationAlertEnabled = value; }
        }

        [XmlIgnore]
        public bool NoHvacCommunicationAlertEnabledForXmlSerializerSpecified
        {
            get { return NoHvacCommunicationAlertEnabled != null; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? DaliEmergencyAlertEnabled
        {
            // The property is spelled DaliEmergencyAlertEnabled, but it stores under
            // PropertyType.DALIEmergencyAlertEnabled. The XML element and JSON member names come
            // from the property, so both spellings must stay paired when either one changes.
            get { return GetValue<bool?>(PropertyType.DALIEmergencyAlertEnabled); }
            set { UpdateValue(PropertyType.DALIEmergencyAlertEnabled, value); }
        }

        /// <summary>
        /// Xml Serializer Property.
        /// </summary>
        [XmlElement(ElementName = "DaliEmergencyAlertEnabled")]
        public bool DaliEmergencyAlertEnabledForXmlSerializer
        {
            get { return DaliEmergencyAlertEnabled.Value; }
            set { DaliEmergencyAlertEnabled = value; }
        }

        [XmlIgnore]
        public bool DaliEmergencyAlertEnabledForXmlSerializerSpecified
        {
            get { return DaliEmergencyAlertEnabled != null; }
        }

        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? ProcessorNotRespondingAlertEnabled
        {
            // Stored under PropertyType.ProcessorNotRespondingAlertEnabled; it is the second
            // constructor parameter from the end.
            get { return GetValue<bool?>(PropertyType.ProcessorNotRespondingAlertEnabled); }
            set { UpdateValue(PropertyType.ProcessorNotRespondingAlertEnabled, value); }
        }

        /// <summary>
        /// Xml Serializer Property.
        /// </summary>
        [XmlElement(ElementName = "ProcessorNotRespondingAlertEnabled")]
        public bool ProcessorNotRespondingAlertEnabledForXmlSerializer
        {
            get { return ProcessorNotRespondingAlertEnabled.Value; }
            set { ProcessorNotRespondingAlertEnabled = value; }
        }

        /// <summary>
        /// Returns true exactly when ProcessorNotRespondingAlertEnabled holds a value. This keeps
        /// XmlSerializer from making the throwing .Value read in the property above.
        /// </summary>
        public bool ProcessorNotRespondingAlertEnabledForXmlSerializerSpecified
        {
            get { return ProcessorNotRespondingAlertEnabled != null; }
        }

        /// <summary>
        /// Unlike the three times, this value is kept as a string in the keyed store and written as
        /// an XML element named after the property. This class neither parses nor checks its
        /// format.
        /// </summary>
        [XmlElement]
        public string ImmediateNotificationTime
        {
            get { return GetValue<string>(PropertyType.ImmediateNotificationTime); }
            set { UpdateValue(PropertyType.ImmediateNotificationTime, value); }
        }

        /// <summary>
        /// Null and empty both count as unset, so an empty string is left out of XML and JSON and
        /// comes back as absent after a round trip.
        /// </summary>
        [XmlIgnore]
        public bool ImmediateNotificationTimeSpecified => !string.IsNullOrEmpty(ImmediateNotificationTime);

        [XmlIgnore]
        [DataMember(Name = "ImmediateNotificationTime", EmitDefaultValue = false)]
        public string ImmediateNotificationTimeForJsonSerializer
        {
            // Maps an empty string to null, so EmitDefaultValue = false drops it from JSON.
            get => ImmediateNotificationTimeSpecified ? ImmediateNotificationTime : null;
            set => ImmediateNotificationTime = value;
        }
        #endregion

        /// <summary>
        /// True when the base reports data or any single setting here is present. Flags and day
        /// numbers use HasValue, so a flag set to false still counts. Href,
        /// ImmediateNotificationTime and the three times use their Specified checks, so an empty
        /// string or a wrapper without data does not count. For example, an object whose only
        /// setting is LowBatteryAlertEnabled = false returns true.
        /// </summary>
        public override bool HasData
        {
            get
            {
                // A new setting must be added to this chain, or an object holding only that
                // setting would report no data.
                return base.HasData ||
                    HrefSpecified ||
                    BallastFailureAlertEnabled.HasValue ||
                    LampFailureAlertEnabled.HasValue ||
                    LampNearingEndOfLifeAlertEnabled.HasValue ||
                    DevicesNotRespondingAlertEnabled.HasValue ||
                    LowBatteryAlertEnabled.HasValue ||
                    LoadshedStateAlertEnabled.HasValue ||
                    LightLevelAlarmAlertEnabled.HasValue ||
                    MinimumFreeDiskSpaceAlertEnabled.HasValue ||
                    QReportingStatusAlertEnabled.HasValue ||
                    LampResetAfterNumberOfDays.HasValue ||
                    ChangeoverTemperatureSensorFaultAlertEnabled.HasValue || 
                    FreezeProtectionActiveAlertEnabled.HasValue || 
                    CannotReachSetPointAlertEnabled.HasValue ||
                    InvalidWaterTemperatureAlertEnabled.HasValue ||
                    NoHvacCommunicationAlertEnabled.HasValue ||
                    OnceADayNotificationTimeSpecified ||
                    OnceAWeekNotificationDay.HasValue ||
                    OnceAWeekNotificationTimeSpecified ||
                    OnceAMonthNotificationDay.HasValue ||
                    OnceAMonthNotificationTimeSpecified ||
                    DaliEmergencyAlertEnabled.HasValue ||
                    ProcessorNotRespondingAlertEnabled.HasValue ||
                    ImmediateNotificationTimeSpecified;
            }
        }

        /// <summary>
        /// Copies every setting into a new instance through the DateTime-based constructor, so the
        /// copy gets fresh DateTimeForSerialization wrappers instead of sharing this object's. A
        /// time whose Specified check is false is passed as null. Only the values named here reach
        /// the new object; nothing else the base holds is passed on.
        /// </summary>
        public override object Clone()
        {
            string href = this.Href;
            bool? _BallastFailureAlertEnabled = this.BallastFailureAlertEnabled;
            bool? _LampFailureAlertEnabled = this.LampFailureAlertEnabled;
            bool? _LampNearingEndOfLifeAlertEnabled = this.LampNearingEndOfLifeAlertEnabled;
            int? _LampResetAfterNumberOfDays = this.LampResetAfterNumberOfDays;
            bool? _DevicesNotRespondingAlertEnabled = this.DevicesNotRespondingAlertEnabled;
            bool? _LowBatteryAlertEnabled = this.LowBatteryAlertEnabled;
            bool? _LoadshedStateAlertEnabled = this.LoadshedStateAlertEnabled;
            bool? _LightLevelAlarmAlertEnabled = this.LightLevelAlarmAlertEnabled;
            bool? _MinimumFreeDiskSpaceAlertEnabled = this.MinimumFreeDiskSpaceAlertEnabled;
            bool? _QReportingStatusAlertEnabled = this.QReportingStatusAlertEnabled;
            bool? _ChangeoverTemperatureSensorFaultAlertEnabled = this.ChangeoverTemperatureSensorFaultAlertEnabled;
            bool? _CannotReachSetPointAlertEnabled = this.CannotReachSetPointAlertEnabled;
            bool? _FreezeProtectionActiveAlertEnabled = this.FreezeProtectionActiveAlertEnabled;
            bool? _InvalidWaterTemperatureAlertEnabled = this.InvalidWaterTemperatureAlertEnabled;
            bool? _NoHvacCommunicationAlertEnabled = this.NoHvacCommunicationAlertEnabled;
            // Reads .DateTime only behind the Specified check, and that check also rules out a
            // null wrapper.
            DateTime? onceADayNotificationTime = OnceADayNotificationTimeSpecified ? this.OnceADayNotificationTime.DateTime : (DateTime?)null;
            int? onceAMonthNotificationDay = this.OnceAMonthNotificationDay;
            DateTime? onceAMonthNotificationTime = OnceAMonthNotificationTimeSpecified ? this.OnceAMonthNotificationTime.DateTime : (DateTime?)null;
            DayOfWeek? onceAWeekNotificationDay = this.OnceAWeekNotificationDay;
            DateTime? onceAWeekNotificationTime = OnceAWeekNotificationTimeSpecified ? this.OnceAWeekNotificationTime.DateTime : (DateTime?)null;
            bool? _DaliEmergencyAlertEnabled = this.DaliEmergencyAlertEnabled;
            bool? _ProcessorNotRespondingAlertEnabled = this.ProcessorNotRespondingAlertEnabled;
            // string.Clone returns the same instance, so the copy shares the reference; the null
            // test only avoids calling Clone on null.
            string immediateNotificationTime = ImmediateNotificationTime == null ? null : (string)this.ImmediateNotificationTime.Clone();
            // Arguments follow the constructor's parameter order, with lamp reset days fifth. Many
            // arguments are bool?, so a misplaced one would still compile and silently swap two
            // flags.
            AlertConfigurationDefinition clone =
              new AlertConfigurationDefinition(href, _BallastFailureAlertEnabled, _LampFailureAlertEnabled, _LampNearingEndOfLifeAlertEnabled, _LampResetAfterNumberOfDays, _DevicesNotRespondingAlertEnabled, _LowBatteryAlertEnabled,
                _LoadshedStateAlertEnabled, _LightLevelAlarmAlertEnabled, _MinimumFreeDiskSpaceAlertEnabled, _QReportingStatusAlertEnabled, _ChangeoverTemperatureSensorFaultAlertEnabled, _CannotReachSetPointAlertEnabled,
                _FreezeProtectionActiveAlertEnabled, _InvalidWaterTemperatureAlertEnabled, _NoHvacCommunicationAlertEnabled,
                onceADayNotificationTime, onceAMonthNotificationDay, onceAMonthNotificationTime, onceAWeekNotificationDay, onceAWeekNotificationTime,
                _DaliEmergencyAlertEnabled, _ProcessorNotRespondingAlertEnabled, immediateNotificationTime);
            return clone;
        }

        /// <summary>
        /// Lists the PropertyType keys this type declares for its base store, one for each keyed
        /// property, including DALIEmergencyAlertEnabled with its upper-case spelling. The three
        /// DateTimeForSerialization times are absent because they are auto-properties, not keyed
        /// values.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new PropertyType[]{
                PropertyType.Href,
                PropertyType.BallastFailureAlertEnabled,
                PropertyType.DevicesNotRespondingAlertEnabled,
                PropertyType.LampFailureAlertEnabled,
                PropertyType.LampNearingEndOfLifeAlertEnabled,
                PropertyType.LampResetAfterNumberOfDays,
                PropertyType.LowBatteryAlertEnabled,
                PropertyType.LoadshedStateAlertEnabled,
                PropertyType.LightLevelAlarmAlertEnabled,
                PropertyType.MinimumFreeDiskSpaceAlertEnabled,
                PropertyType.OnceAMonthNotificationDay ,
                PropertyType.OnceAWeekNotificationDay,
                PropertyType.QReportingStatusAlertEnabled,
                PropertyType.ChangeoverTemperatureSensorFaultAlertEnabled,
                PropertyType.CannotReachSetPointAlertEnabled,
                PropertyType.FreezeProtectionActiveAlertEnabled,
                PropertyType.InvalidWaterTemperatureAlertEnabled,
                PropertyType.NoHvacCommunicationAlertEnabled,
                PropertyType.DALIEmergencyAlertEnabled,
                PropertyType.ProcessorNotRespondingAlertEnabled,
                PropertyType.ImmediateNotificationTime,
            };
        }
    }
}
