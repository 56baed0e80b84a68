/*
 * Holds the sun-tracking shade settings as one object that both XmlSerializer and the data
 * contract serializer can read and write. Most settings are keyed values, read with GetValue and
 * written with UpdateValue under a PropertyType key. Each keyed value is exposed as a nullable
 * typed property for code, plus serializer-facing twins that either turn an enum into an
 * integration string or pair a non-nullable XML element with a Specified flag. The four time
 * values are held directly in wrapper objects instead, with a Specified flag built on the
 * wrapper's HasData and a twin that hides empty wrappers from data contract output. HasData,
 * Clone, the full constructor and the allowable-key list each name every setting, so adding a
 * setting means touching all four.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Core.Utils;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.SystemResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.HyperionSettingsResourceRepresentation
{
    /// <summary>
    /// Both serializers see the type under the one name HyperionSettings, so XML and data contract
    /// payloads use that name whatever the class is called.
    /// </summary>
    [XmlType("HyperionSettings")]
    [DataContract(Name = "HyperionSettings")]
    public class HyperionSettingsDefinition : HyperionSettingsHyperReference
    {
        /// <summary>
        /// Parameterless constructor for the serializers; no setting of this class is assigned, so
        /// HasData reflects only the base until properties are set.
        /// </summary>
        public HyperionSettingsDefinition()
        {
        }

        /// <summary>
        /// Hands the dictionary straight to the base; this constructor itself assigns none of the
        /// four time wrappers, which are auto-properties rather than keyed values.
        /// </summary>
        public HyperionSettingsDefinition(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// Full constructor used by Clone: id, href and sortOrder go to the base, the remaining
        /// arguments map one to one onto the properties below, and a null argument leaves that
        /// setting unset.
        /// </summary>
        public HyperionSettingsDefinition(int? id,
                                          string href,
                                          int? sortOrder,
                                          bool? useDefaultManualOverrideSettings,
                                          HyperionManualOverrideBehavior? manualOverrideBehavior,
                                          int? manualOverrideTime,
                                          bool? useDefaultNighttimeSettings,
                                          AstronomicEventType? startAstronomicBaseEvent,
                                          TimeSpan? startAstronomicOffset,
                                          TimeClockOffsetType? startAstronomicOffsetType,
                                          TimeclockEventType? startClockType,
                                          DateTime? startTimeOfDay,
                                          AstronomicEventType? hyperionEndAstronomicBaseEvent,
                                          TimeSpan? hyperionEndAstronomicOffset,
                                          TimeClockOffsetType? hyperionEndAstronomicOffsetType,
                                          TimeclockEventType? hyperionEndClockType,
                                          DateTime? hyperionEndTimeOfDay,
                                          HyperionEndBehavior? hyperionEndBehavior,
                                          bool? useDefaultShadeMovementBehaviorSettings,
                                          HyperionBehavior? shadeMovementBehavior,
                                          bool? useDefaultEnvironmentSettings,
                                          int? workSurfaceHeight,
                                          int? maximumSunlightPenetration)
            : base(id, href, sortOrder)
        {
            // Assignment goes through the property setters, so each keyed value is written with
            // UpdateValue under its PropertyType key rather than into a field of this class.
            this.UseDefaultManualOverrideSettings = useDefaultManualOverrideSettings;
            this.ManualOverrideBehavior = manualOverrideBehavior;
            this.ManualOverrideTime = manualOverrideTime;
            this.UseDefaultNighttimeSettings = useDefaultNighttimeSettings;
            this.StartAstronomicBaseEvent = startAstronomicBaseEvent;
            // A time value is wrapped only when present, so a null argument leaves the wrapper
            // null and StartAstronomicOffsetSpecified false; for example TimeSpan.FromMinutes(-15)
            // becomes a new TimeSpanForSerialization, while null stays null.
            this.StartAstronomicOffset = startAstronomicOffset.HasValue ? new TimeSpanForSerialization(startAstronomicOffset) : null;
            this.StartAstronomicOffsetType = startAstronomicOffsetType;
            this.StartClockType = startClockType;
            // Same rule for the time of day: a DateTime is wrapped in a new
            // DateTimeForSerialization, and a null stays null.
            this.StartTimeOfDay = startTimeOfDay.HasValue ? new DateTimeForSerialization(startTimeOfDay) : null;
            this.EndAstronomicBaseEvent = hyperionEndAstronomicBaseEvent;
            this.EndAstronomicOffset = hyperionEndAstronomicOffset.HasValue ? new TimeSpanForSerialization(hyperionEndAstronomicOffset) : null;
            this.EndAstronomicOffsetType = hyperionEndAstronomicOffsetType;
            this.EndClockType = hyperionEndClockType;
            this.EndTimeOfDay = hyperionEndTimeOfDay.HasValue ? new DateTimeForSerialization(hyperionEndTimeOfDay) : null;
            this.EndBehavior = hyperionEndBehavior;
            this.UseDefaultShadeMovementBehaviorSettings = useDefaultShadeMovementBehaviorSettings;
            this.ShadeMovementBehavior = shadeMovementBehavior;
            this.UseDefaultEnvironmentSettings = useDefaultEnvironmentSettings;
            this.WorkSurfaceHeight = workSurfaceHeight;
            this.MaximumSunlightPenetration = maximumSunlightPenetration;
        }

        #region Public Properties

        /// <summary>
        /// Nullable value for code and for the data contract serializer; XmlIgnore keeps
        /// XmlSerializer on the non-nullable twin below, and EmitDefaultValue = false drops the
        /// member from data contract output while it is null.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [XmlIgnore]
        public bool? UseDefaultManualOverrideSettings
        {
            get { return this.GetValue<bool?>(PropertyType.HyperionUseDefaultManualOverrideSettings); }
            set { this.UpdateValue(PropertyType.HyperionUseDefaultManualOverrideSettings, value); }
        }

        /// <summary>
        /// XmlSerializer cannot leave out a plain bool by itself, so this twin carries the value
        /// under the same element name and relies on the Specified property below to decide whether
        /// the element is written.
        /// </summary>
        [XmlElement(ElementName = "UseDefaultManualOverrideSettings")]
        public bool UseDefaultManualOverrideSettingsForXmlSerializer
        {
            // Reading Value on an unset nullable throws InvalidOperationException, so this getter
            // must only run while UseDefaultManualOverrideSettingsForXmlSerializerSpecified is
            // true, which is the check XmlSerializer makes before reading it.
            get { return this.UseDefaultManualOverrideSettings.Value; }
            set { this.UseDefaultManualOverrideSettings = value; }
        }

        /// <summary>
        /// Paired with the twin through the Specified suffix that XmlSerializer looks for; true
        /// exactly when the nullable value is set, so an unset setting writes no element. Reading
        /// XML fills the nullable through the twin's setter, not through this flag.
        /// </summary>
        [XmlIgnore]
        public bool UseDefaultManualOverrideSettingsForXmlSerializerSpecified
        {
            get { return this.UseDefaultManualOverrideSettings.HasValue; }
        }

        /// <summary>
        /// Typed enum for code only; XmlIgnore and the absence of DataMember leave all serializing
        /// to the string twin below.
        /// </summary>
        [XmlIgnore]
        public HyperionManualOverrideBehavior? ManualOverrideBehavior
        {
            get { return this.GetValue<HyperionManualOverrideBehavior?>(PropertyType.HyperionManualOverrideBehavior); }
            set { this.UpdateValue(PropertyType.HyperionManualOverrideBehavior, value); }
        }

        /// <summary>
        /// One string twin serves both serializers under the name ManualOverrideBehavior, so the
        /// payload carries the integration string rather than the enum itself.
        /// </summary>
        [DataMember(Name = "ManualOverrideBehavior", EmitDefaultValue = false)]
        [XmlElement(ElementName = "ManualOverrideBehavior")]
        public string ManualOverrideBehaviorForSerialization
        {
            // An unset value yields null, which XmlSerializer leaves out for a non-nullable
            // element and which EmitDefaultValue = false keeps out of data contract output.
            get => this.ManualOverrideBehavior.HasValue ? this.ManualOverrideBehavior.Value.ToIntegrationString() : null;
            set
            {
                // Null and empty text both clear the setting, so an empty element reads back as
                // unset; any other text goes to ParseIntegrationString, which decides what happens
                // to text it does not recognise.
                if (string.IsNullOrEmpty(value))
                    this.ManualOverrideBehavior = null;
                else
                    this.ManualOverrideBehavior = value.ParseIntegrationString<HyperionManualOverrideBehavior>();
            }
        }

        /// <summary>
        /// Same nullable-plus-twin pattern as UseDefaultManualOverrideSettings, here for an
        /// integer.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [XmlIgnore]
        public int? ManualOverrideTime
        {
            get { return this.GetValue<int?>(PropertyType.HyperionManualOverrideTime); }
            set { this.UpdateValue(PropertyType.HyperionManualOverrideTime, value); }
        }

        /// <summary>
        /// Like the bool twins, this getter reads Value and so must only run while
        /// ManualOverrideTimeForXmlSerializerSpecified is true.
        /// </summary>
        [XmlElement(ElementName = "ManualOverrideTime")]
        public int ManualOverrideTimeForXmlSerializer
        {
            get { return this.ManualOverrideTime.Value; }
            set { this.ManualOverrideTime = value; }
        }

        [XmlIgnore]
        public bool ManualOverrideTimeForXmlSerializerSpecified
        {
            get { return this.ManualOverrideTime.HasValue; }
        }

        /// <summary>
        /// Nullable flag with the same XML twin and Specified pattern as the other UseDefault
        /// settings.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [XmlIgnore]
        public bool? UseDefaultNighttimeSettings
        {
            get { return this.GetValue<bool?>(PropertyType.HyperionUseDefaultNighttimeSettings); }
            set { this.UpdateValue(PropertyType.HyperionUseDefaultNighttimeSettings, value); }
        }

        [XmlElement(ElementName = "UseDefaultNighttimeSettings")]
        public bool UseDefaultNighttimeSettingsForXmlSerializer
        {
            get { return this.UseDefaultNighttimeSettings.Value; }
            set { this.UseDefaultNighttimeSettings = value; }
        }

        [XmlIgnore]
        public bool UseDefaultNighttimeSettingsForXmlSerializerSpecified
        {
            get { return this.UseDefaultNighttimeSettings.HasValue; }
        }

        /// <summary>
        /// Astronomic base event for the start, kept as a keyed value and serialized only as an
        /// integration string through the twin below.
        /// </summary>
        [XmlIgnore]
        public AstronomicEventType? StartAstronomicBaseEvent
        {
            get { return this.GetValue<AstronomicEventType?>(PropertyType.HyperionStartAstronomicBaseEvent); }
            set { this.UpdateValue(PropertyType.HyperionStartAstronomicBaseEvent, value); }
        }

        /// <summary>
        /// Empty or null input clears the event; any other text is parsed as AstronomicEventType.
        /// </summary>
        [DataMember(Name = "StartAstronomicBaseEvent", EmitDefaultValue = false)]
        [XmlElement(ElementName = "StartAstronomicBaseEvent")]
        public string StartAstronomicBaseEventForSerialization
        {
            get => this.StartAstronomicBaseEvent.HasValue ? this.StartAstronomicBaseEvent.Value.ToIntegrationString() : null;
            set
            {
                if (string.IsNullOrEmpty(value))
                    this.StartAstronomicBaseEvent = null;
                else
                    this.StartAstronomicBaseEvent = value.ParseIntegrationString<AstronomicEventType>();
            }
        }

        /// <summary>
        /// Held directly in a wrapper rather than as a keyed value; XmlSerializer writes the
        /// wrapper as an element named after this property, gated by
        /// StartAstronomicOffsetSpecified.
        /// </summary>
        [XmlElement]
        public TimeSpanForSerialization StartAstronomicOffset { get; set; }

        /// <summary>
        /// True only for a non-null wrapper whose HasData is true, so a null wrapper and a wrapper
        /// holding nothing both count as unset; the name pairs it with StartAstronomicOffset for
        /// XmlSerializer, and HasData and Clone also rely on it.
        /// </summary>
        [XmlIgnore]
        public bool StartAstronomicOffsetSpecified => this.StartAstronomicOffset is {HasData: true};

        /// <summary>
        /// Data contract view of the same wrapper under the name StartAstronomicOffset; the wrapper
        /// property itself carries no DataMember, so this is the only path by which the offset
        /// reaches that serializer.
        /// </summary>
        [DataMember(Name = "StartAstronomicOffset", EmitDefaultValue = false)]
        [XmlIgnore]
        public TimeSpanForSerialization StartAstronomicOffsetForJsonSerialization
        {
            // Returns null for an empty wrapper so EmitDefaultValue = false omits it instead of
            // writing a member with no data; the setter stores whatever arrives, null or empty
            // wrappers included.
            get => this.StartAstronomicOffsetSpecified ? this.StartAstronomicOffset : null;
            set => this.StartAstronomicOffset = value;
        }

        /// <summary>
        /// Offset type for the start event, kept as a keyed value and serialized as an integration
        /// string.
        /// </summary>
        [XmlIgnore]
        public TimeClockOffsetType? StartAstronomicOffsetType
        {
            get { return this.GetValue<TimeClockOffsetType?>(PropertyType.HyperionStartAstronomicOffsetType); }
            set { this.UpdateValue(PropertyType.HyperionStartAstronomicOffsetType, value); }
        }

        [DataMember(Name = "StartAstronomicOffsetType", EmitDefaultValue = false)]
        [XmlElement(ElementName = "StartAstronomicOffsetType")]
        public string StartAstronomicOffsetTypeForSerialization
        {
            get => this.StartAstronomicOffsetType.HasValue ? this.StartAstronomicOffsetType.Value.ToIntegrationString() : null;
            set
            {
                if (string.IsNullOrEmpty(value))
                    this.StartAstronomicOffsetType = null;
                else
                    this.StartAstronomicOffsetType = value.ParseIntegrationString<TimeClockOffsetType>();
            }
        }

        /// <summary>
        /// Clock event type for the start, serialized only through the string twin below.
        /// </summary>
        [XmlIgnore]
        public TimeclockEventType? StartClockType
        {
            get { return this.GetValue<TimeclockEventType?>(PropertyType.HyperionStartClockType); }
            set { this.UpdateValue(PropertyType.HyperionStartClockType, value); }
        }

        [DataMember(Name = "StartClockType", EmitDefaultValue = false)]
        [XmlElement(ElementName = "StartClockType")]
        public string StartClockTypeForSerialization
        {
            get => this.StartClockType.HasValue ? this.StartClockType.Value.ToIntegrationString() : null;
            set
            {
                if (string.IsNullOrEmpty(value))
                    this.StartClockType = null;
                else
                    this.StartClockType = value.ParseIntegrationString<TimeclockEventType>();
            }
        }

        /// <summary>
        /// Start time of day in a wrapper, following the same XML element, Specified flag and data
        /// contract twin scheme as StartAstronomicOffset.
        /// </summary>
        [XmlElement]
        public DateTimeForSerialization StartTimeOfDay { get; set; }

        /// <summary>
        /// Counts as set only when the wrapper exists and reports HasData.
        /// </summary>
        [XmlIgnore]
        public bool StartTimeOfDaySpecified => this.StartTimeOfDay is {HasData: true};

        /// <summary>
        /// Returns null for an empty wrapper so the data contract output leaves it out.
        /// </summary>
        [DataMember(Name = "StartTimeOfDay", EmitDefaultValue = false)]
        [XmlIgnore]
        public DateTimeForSerialization StartTimeOfDayForJsonSerialization
        {
            get => this.StartTimeOfDaySpecified ? this.StartTimeOfDay : null;
            set => this.StartTimeOfDay = value;
        }

        /// <summary>
        /// The End members mirror the Start members one for one, with the same storage and
        /// serialization rules.
        /// </summary>
        [XmlIgnore]
        public AstronomicEventType? EndAstronomicBaseEvent
        {
            get { return this.GetValue<AstronomicEventType?>(PropertyType.HyperionEndAstronomicBaseEvent); }
            set { this.UpdateValue(PropertyType.HyperionEndAstronomicBaseEvent, value); }
        }

        [DataMember(Name = "EndAstronomicBaseEvent", EmitDefaultValue = false)]
        [XmlElement(ElementName = "EndAstronomicBaseEvent")]
        public string EndAstronomicBaseEventForSerialization
        {
            get => this.EndAstronomicBaseEvent.HasValue ? this.EndAstronomicBaseEvent.Value.ToIntegrationString() : null;
            set
            {
                if (string.IsNullOrEmpty(value))
                    this.EndAstronomicBaseEvent = null;
                else
                    this.EndAstronomicBaseEvent = value.ParseIntegrationString<AstronomicEventType>();
            }
        }

        /// <summary>
        /// Filled by the full constructor from its hyperionEndAstronomicOffset argument and held in
        /// a wrapper like the start offset.
        /// </summary>
        [XmlElement]
        public TimeSpanForSerialization EndAstronomicOffset { get; set; }

        [XmlIgnore]
        public bool EndAstronomicOffsetSpecified => this.EndAstronomicOffset is {HasData: true};

        /// <summary>
        /// Returns null unless EndAstronomicOffsetSpecified is true, so an empty end offset is left
        /// out of data contract output.
        /// </summary>
        [DataMember(Name = "EndAstronomicOffset", EmitDefaultValue = false)]
        [XmlIgnore]
        public TimeSpanForSerialization EndAstronomicOffsetForJsonSerialization
        {
            get => this.EndAstronomicOffsetSpecified ? this.EndAstronomicOffset : null;
            set => this.EndAstronomicOffset = value;
        }

        /// <summary>
        /// End offset type, kept as a keyed value and serialized as an integration string.
        /// </summary>
        [XmlIgnore]
        public TimeClockOffsetType? EndAstronomicOffsetType
        {
            get { return this.GetValue<TimeClockOffsetType?>(PropertyType.HyperionEndAstronomicOffsetType); }
            set { this.UpdateValue(PropertyType.HyperionEndAstronomicOffsetType, value); }
        }

        [DataMember(Name = "EndAstronomicOffsetType", EmitDefaultValue = false)]
        [XmlElement(ElementName = "EndAstronomicOffsetType")]
        public string EndAstronomicOffsetTypeForSerialization
        {
            get => this.EndAstronomicOffsetType.HasValue ? this.EndAstronomicOffsetType.Value.ToIntegrationString() : null;
            set
            {
                if (string.IsNullOrEmpty(value))
                    this.EndAstronomicOffsetType = null;
                else
                    this.EndAstronomicOffsetType = value.ParseIntegrationString<TimeClockOffsetType>();
            }
        }

        /// <summary>
        /// End clock type, serialized only as an integration string.
        /// </summary>
        [XmlIgnore]
        public TimeclockEventType? EndClockType
        {
            get { return this.GetValue<TimeclockEventType?>(PropertyType.HyperionEndClockType); }
            set { this.UpdateValue(PropertyType.HyperionEndClockType, value); }
        }

        [DataMember(Name = "EndClockType", EmitDefaultValue = false)]
        [XmlElement(ElementName = "EndClockType")]
        public string EndClockTypeForSerialization
        {
            get => this.EndClockType.HasValue ? this.EndClockType.Value.ToIntegrationString() : null;
            set
            {
                if (string.IsNullOrEmpty(value))
                    this.EndClockType = null;
                else
                    this.EndClockType = value.ParseIntegrationString<TimeclockEventType>();
            }
        }

        /// <summary>
        /// End time of day, gated for XML by EndTimeOfDaySpecified just below.
        /// </summary>
        [XmlElement]
        public DateTimeForSerialization EndTimeOfDay { get; set; }

        [XmlIgnore]
        public bool EndTimeOfDaySpecified => this.EndTimeOfDay is {HasData: true};

        /// <summary>
        /// Same null-for-empty rule as the other time twins.
        /// </summary>
        [DataMember(Name = "EndTimeOfDay", EmitDefaultValue = false)]
        [XmlIgnore]
        public DateTimeForSerialization EndTimeOfDayForJsonSerialization
        {
            get => this.EndTimeOfDaySpecified ? this.EndTimeOfDay : null;
            set => this.EndTimeOfDay = value;
        }

        /// <summary>
        /// End behaviour as a keyed enum serialized as an integration string; it is the only end
        /// setting with no Start counterpart.
        /// </summary>
        [XmlIgnore]
        public HyperionEndBehavior? EndBehavior
        {
            get { return this.GetValue<HyperionEndBehavior?>(PropertyType.HyperionEndBehavior); }
            set { this.UpdateValue(PropertyType.HyperionEndBehavior, value); }
        }

        [DataMember(Name = "EndBehavior", EmitDefaultValue = false)]
        [XmlElement(ElementName = "EndBehavior")]
        public string EndBehaviorForSerialization
        {
            get => this.EndBehavior.HasValue ? this.EndBehavior.Value.ToIntegrationString() : null;
            set
            {
                if (string.IsNullOrEmpty(value))
                    this.EndBehavior = null;
                else
                    this.EndBehavior = value.ParseIntegrationString<HyperionEndBehavior>();
            }
        }

        /// <summary>
        /// Flag with a non-nullable XML twin and Specified property, like the other UseDefault
        /// settings.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [XmlIgnore]
        public bool? UseDefaultShadeMovementBehaviorSettings
        {
            get { return this.GetValue<bool?>(PropertyType.HyperionUseDefaultShadeMovementBehaviorSettings); }
            set { this.UpdateValue(PropertyType.HyperionUseDefaultShadeMovementBehaviorSettings, value); }
        }

        [XmlElement(ElementName = "UseDefaultShadeMovementBehaviorSettings")]
        public bool UseDefaultShadeMovementBehaviorSettingsForXmlSerializer
        {
            get { return this.UseDefaultShadeMovementBehaviorSettings.Value; }
            set { this.UseDefaultShadeMovementBehaviorSettings = value; }
        }

        [XmlIgnore]
        public bool UseDefaultShadeMovementBehaviorSettingsForXmlSerializerSpecified
        {
            get { return this.UseDefaultShadeMovementBehaviorSettings.HasValue; }
        }

        /// <summary>
        /// Shade movement behaviour as HyperionBehavior, serialized only through its string twin.
        /// </summary>
        [XmlIgnore]
        public HyperionBehavior? ShadeMovementBehavior
        {
            get { return this.GetValue<HyperionBehavior?>(PropertyType.HyperionShadeMovementBehavior); }
            set { this.UpdateValue(PropertyType.HyperionShadeMovementBehavior, value); }
        }

        [DataMember(Name = "ShadeMovementBehavior", EmitDefaultValue = false)]
        [XmlElement(ElementName = "ShadeMovementBehavior")]
        public string ShadeMovementBehaviorForSerialization
        {
            get => this.ShadeMovementBehavior.HasValue ? this.ShadeMovementBehavior.Value.ToIntegrationString() : null;
            set
            {
                if (string.IsNullOrEmpty(value))
                    this.ShadeMovementBehavior = null;
                else
                    this.ShadeMovementBehavior = value.ParseIntegrationString<HyperionBehavior>();
            }
        }

        /// <summary>
        /// Last UseDefault flag, with the same nullable, XML twin and Specified pattern.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [XmlIgnore]
        public bool? UseDefaultEnvironmentSettings
        {
            get { return this.GetValue<bool?>(PropertyType.HyperionUseDefaultEnvironmentSettings); }
            set { this.UpdateValue(PropertyType.HyperionUseDefaultEnvironmentSettings, value); }
        }

        [XmlElement(ElementName = "UseDefaultEnvironmentSettings")]
        public bool UseDefaultEnvironmentSettingsForXmlSerializer
        {
            get { return this.UseDefaultEnvironmentSettings.Value; }
            set { this.UseDefaultEnvironmentSettings = value; }
        }

        [XmlIgnore]
        public bool UseDefaultEnvironmentSettingsForXmlSerializerSpecified
        {
            get { return this.UseDefaultEnvironmentSettings.HasValue; }
        }

        /// <summary>
        /// Keyed by PropertyType.WorkSurfaceHeight, the one key in this class without the Hyperion
        /// prefix; the allowable-key list below names the same key.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [XmlIgnore]
        public int? WorkSurfaceHeight
        {
            get { return this.GetValue<int?>(PropertyType.WorkSurfaceHeight); }
            set { this.UpdateValue(PropertyType.WorkSurfaceHeight, value); }
        }

        /// <summary>
        /// Integer twin for XmlSerializer; its getter must only run while
        /// WorkSurfaceHeightForXmlSerializerSpecified is true.
        /// </summary>
        [XmlElement(ElementName = "WorkSurfaceHeight")]
        public int WorkSurfaceHeightForXmlSerializer
        {
            get { return this.WorkSurfaceHeight.Value; }
            set { this.WorkSurfaceHeight = value; }
        }

        [XmlIgnore]
        public bool WorkSurfaceHeightForXmlSerializerSpecified
        {
            get { return this.WorkSurfaceHeight.HasValue; }
        }

        /// <summary>
        /// Integer setting keyed by HyperionMaximumSunlightPenetration, serialized with the same
        /// pattern as WorkSurfaceHeight.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [XmlIgnore]
        public int? MaximumSunlightPenetration
        {
            get { return this.GetValue<int?>(PropertyType.HyperionMaximumSunlightPenetration); }
            set { this.UpdateValue(PropertyType.HyperionMaximumSunlightPenetration, value); }
        }

        [XmlElement(ElementName = "MaximumSunlightPenetration")]
        public int MaximumSunlightPenetrationForXmlSerializer
        {
            get { return this.MaximumSunlightPenetration.Value; }
            set { this.MaximumSunlightPenetration = value; }
        }

        /// <summary>
        /// Without this flag XmlSerializer would always read the twin above, whose Value throws
        /// while the setting is unset.
        /// </summary>
        [XmlIgnore]
        public bool MaximumSunlightPenetrationForXmlSerializerSpecified
        {
            get { return this.MaximumSunlightPenetration.HasValue; }
        }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// True when the base reports data or any one setting of this class is set.
        /// </summary>
        public override bool HasData
        {
            get
            {
                // Keyed settings count when non-null, while the four time wrappers count only
                // through their Specified flags, so an empty wrapper alone does not make this
                // true. For example, with base.HasData false, an object holding only a
                // StartTimeOfDay wrapper whose HasData is false gives false, while setting
                // ManualOverrideTime to 0 gives true, since zero is still non-null.
                return base.HasData || this.UseDefaultManualOverrideSettings != null || this.ManualOverrideBehavior != null ||
                       this.ManualOverrideTime != null || this.UseDefaultNighttimeSettings != null ||
                       this.StartAstronomicBaseEvent != null || this.StartAstronomicOffsetSpecified || this.StartAstronomicOffsetType != null ||
                       this.StartClockType != null || this.StartTimeOfDaySpecified ||
                       this.EndAstronomicBaseEvent != null || this.EndAstronomicOffsetSpecified || this.EndAstronomicOffsetType != null ||
                       this.EndClockType != null || this.EndTimeOfDaySpecified ||
                       this.EndBehavior != null || this.UseDefaultShadeMovementBehaviorSettings != null ||
                       this.ShadeMovementBehavior != null || this.UseDefaultEnvironmentSettings != null ||
                       this.WorkSurfaceHeight != null || this.MaximumSunlightPenetration != null;
            }
        }

        /// <summary>
        /// Builds a new object through the full constructor rather than copying storage, so every
        /// setting passes through its typed property on the way in.
        /// </summary>
        public override object Clone()
        {
            // Time wrappers are unwrapped to their TimeSpan or DateTime value and rewrapped by the
            // constructor, giving the clone its own wrapper objects; an empty wrapper is passed as
            // null and so comes back null rather than empty.
            return new HyperionSettingsDefinition(this.Id,
                                                  this.Href is not null ? (string)this.Href.Clone() : null,
                                                  this.SortOrder,
                                                  this.UseDefaultManualOverrideSettings,
                                                  this.ManualOverrideBehavior,
                                                  this.ManualOverrideTime,
                                                  this.UseDefaultNighttimeSettings,
                                                  this.StartAstronomicBaseEvent,
                    this.StartAstronomicOffsetSpecified ? this.StartAstronomicOffset.TimeSpan : null ,
                                                  this.StartAstronomicOffsetType,
                                                  this.StartClockType,
                    this.StartTimeOfDaySpecified ? this.StartTimeOfDay.DateTime : null,
                                                  this.EndAstronomicBaseEvent,
                    this.EndAstronomicOffsetSpecified ? this.EndAstronomicOffset.TimeSpan : null,
                                                  this.EndAstronomicOffsetType,
                                                  this.EndClockType,
                    this.EndTimeOfDaySpecified ? this.EndTimeOfDay.DateTime : null,
                                                  this.EndBehavior,
                                                  this.UseDefaultShadeMovementBehaviorSettings,
                                                  this.ShadeMovementBehavior,
                                                  this.UseDefaultEnvironmentSettings,
                                                  this.WorkSurfaceHeight,
                                                  this.MaximumSunlightPenetration);
        }
        #endregion

        #region Base Class Member Overrides

        /// <summary>
        /// Returns the base keys followed by the twenty keys of this class, including the four time
        /// keys whose values are held in wrappers rather than read through GetValue.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Concat keeps the base keys first and does not remove duplicates, so a key the base
            // already lists would appear twice in the result.
            return base.GetAllowablePropertyTypes().Concat(new[]
                                                           {
                                                               PropertyType.HyperionUseDefaultManualOverrideSettings,
                                                               PropertyType.HyperionManualOverrideBehavior,
                                                               PropertyType.HyperionManualOverrideTime,
                                                               PropertyType.HyperionUseDefaultNighttimeSettings,
                                                               PropertyType.HyperionStartAstronomicBaseEvent,
                                                               PropertyType.HyperionStartAstronomicOffset,
                                                               PropertyType.HyperionStartAstronomicOffsetType,
                                                               PropertyType.HyperionStartClockType,
                                                               PropertyType.HyperionStartTimeOfDay,
                                                               PropertyType.HyperionEndAstronomicBaseEvent,
                                                               PropertyType.HyperionEndAstronomicOffset,
                                                               PropertyType.HyperionEndAstronomicOffsetType,
                                                               PropertyType.HyperionEndClockType,
                                                               PropertyType.HyperionEndTimeOfDay,
                                                               PropertyType.HyperionEndBehavior,
                                                               PropertyType.HyperionUseDefaultShadeMovementBehaviorSettings,
                                                               PropertyType.HyperionShadeMovementBehavior,
                                                               PropertyType.HyperionUseDefaultEnvironmentSettings,
                                                               PropertyType.WorkSurfaceHeight,
                                                               PropertyType.HyperionMaximumSunlightPenetration
                                                           });
        }
        #endregion
    }
}
