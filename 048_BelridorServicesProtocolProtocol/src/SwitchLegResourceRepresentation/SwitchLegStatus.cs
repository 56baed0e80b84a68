/*
 * Carries the reported state of one switch leg, each value stored in the inherited property-value
 * store under its own PropertyType key: the leg reference, alert counts, high and low end trims,
 * on/off, level, lamp hours remaining, maximum daylighting level, minimum light level and type,
 * and colour tuning. Every value is nullable or a reference, and its absence is what keeps it off
 * the wire. Nullable numbers and IsOn reach XML through non-nullable wrappers guarded by Specified
 * flags. Objects and strings reach JSON through ForJsonSerializer wrappers that yield null when
 * empty. HasData is true when any value is present; empty strings and nested objects without data
 * do not count. The static helpers merge this type's status property names with those of
 * ColorTuningStatus.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
using Belridor.Services.Protocol.ProtocolDataContract.AlertResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.ColorTuningResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.SwitchLegResourceRepresentation
{
    /// <summary>
    ///     Reports switch leg status.
    /// </summary>
    [XmlType]
    [DataContract]
    public class SwitchLegStatus : PropertyValueObjectBase
    {
        #region Constructors ( 3 )

        /// <summary>
        ///     Initializes a new instance of the <see cref="SwitchLegStatus" /> class.
        /// </summary>
        public SwitchLegStatus()
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SwitchLegStatus" /> class.
        /// </summary>
        /// <param name="values">Property values.</param>
        public SwitchLegStatus( PropertyValueDictionary values ) : base( values )
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SwitchLegStatus" /> class.
        /// </summary>
        /// <param name="switchLeg"> The switch leg hyper-reference. </param>
        public SwitchLegStatus( SwitchLegHyperReference switchLeg ) : this( switchLeg, null, null, null, null, null, null, null, null, null )
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="SwitchLegStatus" /> class.
        /// </summary>
        /// <param name="switchLeg"> Switch leg hyper-reference. </param>
        /// <param name="activeAlertCounts"> The active alert counts. </param>
        /// <param name="highEndTrim"> The high end trim. </param>
        /// <param name="isOn"> The leg is on. </param>
        /// <param name="lampHoursRemaining"> The remaining lamp hours. </param>
        /// <param name="level"> The leg level. </param>
        /// <param name="lowEndTrim"> The low end trim. </param>
        /// <param name="maxDaylightingLightLevel"> The maximum daylighting light level. </param>
        /// <param name="minimumLightLevelAndType"> The minimum light level and type. </param>
        /// <param name="colorTuningStatus"> The colour tuning state. </param>
        public SwitchLegStatus( SwitchLegHyperReference switchLeg,
                                ActiveAlertCounts activeAlertCounts,
                                string highEndTrim,
                                bool? isOn,
                                int? lampHoursRemaining,
                                int? level,
                                string lowEndTrim,
                                int? maxDaylightingLightLevel,
                                MinimumLightLevelAndType minimumLightLevelAndType,
                                ColorTuningStatus colorTuningStatus     )
        {
            // Assignment order does not matter because each setter writes a separate PropertyType
            // slot. The parameters are positional, though, and several share a type (int?
            // lampHoursRemaining comes before level, and there are two string trims), so Clone
            // must pass its arguments in exactly this parameter order.
            SwitchLeg = switchLeg;
            ActiveAlertCount = activeAlertCounts;
            HighEndTrim = highEndTrim;
            IsOn = isOn;
            Level = level;
            LowEndTrim = lowEndTrim;
            MaxDaylightingLightLevel = maxDaylightingLightLevel;
            LampHoursRemaining = lampHoursRemaining;
            MinimumLightLevelAndType = minimumLightLevelAndType;
            ColorTuningStatus = colorTuningStatus;
        }

        #endregion

        #region Public Properties ( 15 )

        /// <summary>
        ///     Gets or sets the switch leg.
        /// </summary>
        [XmlElement]
        public SwitchLegHyperReference SwitchLeg
        {
            get
            {
                // Stored under SwitchLegHyperReference; XmlSerializer writes this element only
                // when SwitchLegSpecified is true, which requires a non-null reference that has
                // data.
                return GetValue<SwitchLegHyperReference>( PropertyType.SwitchLegHyperReference );
            }

            set
            {
                UpdateValue( PropertyType.SwitchLegHyperReference, value );
            }
        }

        /// <summary>
        ///     Gets a value indicating whether the switch leg was specified.
        /// </summary>
        [XmlIgnore]
        public bool SwitchLegSpecified => SwitchLeg != null && SwitchLeg.HasData;

        /// <summary>
        ///     Gets or sets switch leg hyper-reference for JSON Serialization.
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "SwitchLeg", EmitDefaultValue = false )]
        public SwitchLegHyperReference SwitchLegForJsonSerializer
        {
            get
            {
                // Returns null for a missing or data-less reference, so EmitDefaultValue = false
                // omits it from JSON.
                return SwitchLegSpecified ? SwitchLeg : null;
            }

            set
            {
                SwitchLeg = value;
            }
        }

        /// <summary>
        ///     Gets or sets the active alert count.
        /// </summary>
        [XmlElement]
        [StatusProperty( true )]
        public ActiveAlertCounts ActiveAlertCount
        {
            get
            {
                // Stored under ActiveAlertCount; ActiveAlertCountsSpecified and the JSON wrapper
                // below treat a value without data the same as null.
                return GetValue<ActiveAlertCounts>( PropertyType.ActiveAlertCount );
            }

            set
            {
                UpdateValue( PropertyType.ActiveAlertCount, value );
            }
        }

        /// <summary>
        ///     Gets a value indicating whether the active alert count was specified.
        /// </summary>
        [XmlIgnore]
        public bool ActiveAlertCountsSpecified =>
            ActiveAlertCount != null && ActiveAlertCount.HasData;

        /// <summary>
        ///     Gets the value that XmlSerializer pairs with the ActiveAlertCount property.
        /// </summary>
        [XmlIgnore]
        public bool ActiveAlertCountSpecified => ActiveAlertCountsSpecified;

        /// <summary>
        ///     Gets or sets active alert counts for JSON Serialization.
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "ActiveAlertCount", EmitDefaultValue = false )]
        public ActiveAlertCounts ActiveAlertCountForJsonSerializer
        {
            get
            {
                // Yields null for a missing or data-less set of counts, so EmitDefaultValue =
                // false leaves it out of JSON.
                return ActiveAlertCountsSpecified ? ActiveAlertCount : null;
            }

            set
            {
                ActiveAlertCount = value;
            }
        }

        /// <summary>
        ///     Gets or sets status property high end trim.
        /// </summary>
        [XmlElement]
        [StatusProperty( true )]
        public string HighEndTrim
        {
            get
            {
                // An empty trim is stored as given, but HighEndTrimSpecified treats it like null,
                // so XmlSerializer omits the element and the JSON wrapper emits nothing.
                return GetValue<string>( PropertyType.HighEndTrim );
            }

            set
            {
                UpdateValue( PropertyType.HighEndTrim, value );
            }
        }

        /// <summary>
        ///     Gets a value indicating if high end trim was specified.
        /// </summary>
        [XmlIgnore]
        public bool HighEndTrimSpecified => string.IsNullOrEmpty( HighEndTrim ) == false;

        /// <summary>
        ///     Gets or sets high end trim for JSON serialization.
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "HighEndTrim", EmitDefaultValue = false )]
        public string HighEndTrimForJsonSerializer
        {
            get
            {
                // For a HighEndTrim of "" this returns null, so JSON never carries an empty trim;
                // a non-empty value passes through unchanged.
                return HighEndTrimSpecified ? HighEndTrim : null;
            }

            set
            {
                HighEndTrim = value;
            }
        }

        /// <summary>
        ///     Gets or sets status property is on.
        /// </summary>
        [XmlIgnore]
        [DataMember( EmitDefaultValue = false )]
        [StatusProperty( true )]
        public bool? IsOn
        {
            get
            {
                // JSON reads this nullable property directly, and EmitDefaultValue = false drops a
                // null; XML goes through IsOnForXmlSerializer instead.
                return GetValue<bool?>( PropertyType.IsOn );
            }

            set
            {
                UpdateValue( PropertyType.IsOn, value );
            }
        }

        /// <summary>
        ///     Gets or sets property is on for XML serialization.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly", Justification = "Needed for XML serialization" )]
        [XmlElement( ElementName = "IsOn" )]
        public bool IsOnForXmlSerializer
        {
            get
            {
                // Throws when IsOn is null; XmlSerializer reads it only after
                // IsOnForXmlSerializerSpecified reports a value.
                return IsOn.Value;
            }

            set
            {
                IsOn = value;
            }
        }

        /// <summary>
        ///     Gets a value indicating If IsOn is specified for XML serializer.
        /// </summary>
        [XmlIgnore]
        public bool IsOnForXmlSerializerSpecified => IsOn != null;

        /// <summary>
        ///     Gets or sets status property lamp_hours_remaining.
        /// </summary>
        [XmlIgnore]
        [DataMember( EmitDefaultValue = false )]
        [StatusProperty( true )]
        public int? LampHoursRemaining
        {
            get
            {
                // Stored under LampHoursRemaining; as with the other nullable numbers, null means
                // the value was not reported, and it then counts for neither serializer nor
                // HasData.
                return GetValue<int?>( PropertyType.LampHoursRemaining );
            }

            set
            {
                UpdateValue( PropertyType.LampHoursRemaining, value );
            }
        }

        /// <summary>
        ///     Gets or sets property lamp hours remaining for XML serialization.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly", Justification = "Needed for XML serialization" )]
        [XmlElement( ElementName = "LampHoursRemaining" )]
        public int LampHoursRemainingForXmlSerializer
        {
            get
            {
                // Guarded by LampHoursRemainingForXmlSerializerSpecified; reading it with no value
                // set throws from .Value.
                return LampHoursRemaining.Value;
            }

            set
            {
                LampHoursRemaining = value;
            }
        }

        /// <summary>
        ///     Gets a value indicating If LampHoursRemaining is specified for XML serializer.
        /// </summary>
        [XmlIgnore]
        public bool LampHoursRemainingForXmlSerializerSpecified => LampHoursRemaining != null;

        /// <summary>
        ///     Gets or sets status property level.
        /// </summary>
        [XmlIgnore]
        [DataMember( EmitDefaultValue = false )]
        [StatusProperty( true )]
        public int? Level
        {
            get
            {
                // JSON takes this nullable value directly; XML uses LevelForXmlSerializer, which
                // must not be read while this value is null.
                return GetValue<int?>( PropertyType.Level );
            }

            set
            {
                UpdateValue( PropertyType.Level, value );
            }
        }

        /// <summary>
        ///     Gets or sets property level for XML serialization.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly", Justification = "Needed for XML serialization" )]
        [XmlElement( ElementName = "Level" )]
        public int LevelForXmlSerializer
        {
            get
            {
                // Reads .Value, so it depends on LevelForXmlSerializerSpecified being checked
                // first, as XmlSerializer does.
                return Level.Value;
            }

            set
            {
                Level = value;
            }
        }

        /// <summary>
        ///     Gets a value indicating If Level is specified for XML serializer.
        /// </summary>
        [XmlIgnore]
        public bool LevelForXmlSerializerSpecified => Level != null;

        /// <summary>
        ///     Gets or sets status property low end trim.
        /// </summary>
        [XmlElement]
        [StatusProperty( true )]
        public string LowEndTrim
        {
            get
            {
                // Follows the same empty-string rule as HighEndTrim: an empty value counts as not
                // specified for XML, for JSON and for HasData.
                return GetValue<string>( PropertyType.LowEndTrim );
            }

            set
            {
                UpdateValue( PropertyType.LowEndTrim, value );
            }
        }

        /// <summary>
        ///     Gets a value indicating if low end trim was specified.
        /// </summary>
        [XmlIgnore]
        public bool LowEndTrimSpecified => string.IsNullOrEmpty( LowEndTrim ) == false;

        /// <summary>
        ///     Gets or sets low end trim for JSON serialization.
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "LowEndTrim", EmitDefaultValue = false )]
        public string LowEndTrimForJsonSerializer
        {
            get
            {
                // Collapses an empty low end trim to null so it is left out of JSON.
                return LowEndTrimSpecified ? LowEndTrim : null;
            }

            set
            {
                LowEndTrim = value;
            }
        }

        /// <summary>
        ///     Gets or sets status property max_daylighting_light_level.
        /// </summary>
        [XmlIgnore]
        [DataMember( EmitDefaultValue = false )]
        [StatusProperty( true )]
        public int? MaxDaylightingLightLevel
        {
            get
            {
                // Null means no maximum daylighting level was reported; JSON drops it and XML
                // skips the wrapper below.
                return GetValue<int?>( PropertyType.MaxDaylightingLightLevel );
            }

            set
            {
                UpdateValue( PropertyType.MaxDaylightingLightLevel, value );
            }
        }

        /// <summary>
        ///     Gets or sets property max daylighting light level for XML serialization.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage( "Microsoft.Design", "CA1044:PropertiesShouldNotBeWriteOnly", Justification = "Needed for XML serialization" )]
        [XmlElement( ElementName = "MaxDaylightingLightLevel" )]
        public int MaxDaylightingLightLevelForXmlSerializer
        {
            get
            {
                // XmlSerializer reaches this getter only when
                // MaxDaylightingLightLevelForXmlSerializerSpecified is true; otherwise .Value
                // would throw.
                return MaxDaylightingLightLevel.Value;
            }

            set
            {
                MaxDaylightingLightLevel = value;
            }
        }

        /// <summary>
        ///     Gets a value indicating If MaxDaylightingLightLevel is specified for XML serializer.
        /// </summary>
        [XmlIgnore]
        public bool MaxDaylightingLightLevelForXmlSerializerSpecified => MaxDaylightingLightLevel != null;

        /// <summary>
        ///     Gets or sets the minimum light level and type.
        /// </summary>
        [XmlElement]
        [StatusProperty( true )]
        public MinimumLightLevelAndType MinimumLightLevelAndType
        {
            get
            {
                // Written to XML only when MinimumLightLevelAndTypeSpecified holds, meaning a
                // non-null object that reports data of its own.
                return GetValue<MinimumLightLevelAndType>( PropertyType.MinimumLightLevelAndType );
            }

            set
            {
                UpdateValue( PropertyType.MinimumLightLevelAndType, value );
            }
        }

        /// <summary>
        ///     Gets a value indicating whether the minimum light level and type was specified.
        /// </summary>
        [XmlIgnore]
        public bool MinimumLightLevelAndTypeSpecified => MinimumLightLevelAndType != null &&
                                                         MinimumLightLevelAndType.HasData;

        /// <summary>
        ///     Gets or sets the minimum light level and type for JSON Serialization.
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "MinimumLightLevelAndType", EmitDefaultValue = false )]
        public MinimumLightLevelAndType MinimumLightLevelAndTypeForJsonSerializer
        {
            get
            {
                // Returns null for a missing or data-less object, so EmitDefaultValue = false
                // leaves it out of JSON.
                return MinimumLightLevelAndTypeSpecified ? MinimumLightLevelAndType : null;
            }

            set
            {
                MinimumLightLevelAndType = value;
            }
        }

        /// <summary>
        /// Gets or sets the colour tuning item.
        /// </summary>
        [XmlElement]
        public ColorTuningStatus ColorTuningStatus
        {
            get
            {
                // Not marked as a status property here; the static helpers at the end of the class
                // add its status names separately by querying ColorTuningStatus itself.
                return GetValue<ColorTuningStatus>( PropertyType.ColorTuningStatus );
            }

            set
            {
                UpdateValue( PropertyType.ColorTuningStatus, value );
            }
        }

        /// <summary>
        /// Color tuning item selected.
        /// </summary>
        [XmlIgnore]
        public bool ColorTuningStatusSpecified => ColorTuningStatus != null && ColorTuningStatus.HasData;

        /// <summary>
        /// JSON Color tuning item selected.
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "ColorTuningStatus", EmitDefaultValue = false )]
        public ColorTuningStatus ColorTuningStatusForJsonSerializer
        {
            get
            {
                // Gives JSON null for a colour tuning object without data, mirroring what
                // ColorTuningStatusSpecified does for XML.
                return ColorTuningStatusSpecified ? ColorTuningStatus : null;
            }

            set
            {
                ColorTuningStatus = value;
            }
        }

        #endregion

        #region Public Methods ( 5 )

        /// <summary>
        ///     Determines of the object has any data.
        /// </summary>
        public override bool HasData =>
            base.HasData ||
            SwitchLegSpecified ||
            ActiveAlertCountsSpecified ||
            HighEndTrimSpecified ||
            IsOn != null ||
            LampHoursRemaining != null ||
            Level != null ||
            LowEndTrimSpecified ||
            MaxDaylightingLightLevel != null ||
            MinimumLightLevelAndTypeSpecified ||
            ColorTuningStatusSpecified;

        /// <summary>
        ///     Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>
        ///     A new object that is a copy of this instance.
        /// </returns>
        public override object Clone()
        {
            // Each object value is deep-copied through its own Clone, nullable numbers copy
            // directly, and string.Clone returns the same immutable string. The arguments follow
            // the constructor's positional order, so IsOn, LampHoursRemaining and Level must stay
            // in this sequence. ColorTuningStatus is copied only when it has data: a non-null but
            // empty instance becomes null in the copy, whereas the other objects are copied
            // whenever they are non-null.
            return new SwitchLegStatus(
                                       ( SwitchLeg == null ) ? null : (SwitchLegHyperReference)SwitchLeg.Clone(),
                                       ( ActiveAlertCount == null ) ? null : (ActiveAlertCounts)ActiveAlertCount.Clone(),
                                       ( HighEndTrim == null ) ? null : (string)HighEndTrim.Clone(),
                                       IsOn,
                                       LampHoursRemaining,
                                       Level,
                                       ( LowEndTrim == null ) ? null : (string)LowEndTrim.Clone(),
                                       MaxDaylightingLightLevel,
                                       ( MinimumLightLevelAndType == null ) ? null : (MinimumLightLevelAndType)MinimumLightLevelAndType.Clone(),
                                       ColorTuningStatusSpecified ? ColorTuningStatus.Clone() as ColorTuningStatus : null );
        }

        /// <summary>
        ///     Gets collection of property types with value that may be included in this message.
        /// </summary>
        /// <returns>Collection of property types.</returns>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Replaces the base list outright, so exactly these ten property types are allowable
            // in a switch leg status.
            return new[]
            {
                PropertyType.SwitchLegHyperReference,
                PropertyType.ActiveAlertCount,
                PropertyType.HighEndTrim,
                PropertyType.IsOn,
                PropertyType.LampHoursRemaining,
                PropertyType.Level,
                PropertyType.LowEndTrim,
                PropertyType.MaxDaylightingLightLevel,
                PropertyType.MinimumLightLevelAndType,
                PropertyType.ColorTuningStatus
            };
        }

        /// <summary>
        ///     Get a list of status properties for a given class.
        /// </summary>
        /// <returns>
        ///     Getter-only property names.
        /// </returns>
        public static ReadOnlyCollection<string> GetStatusPropertyNames()
        {
            // Builds one read-only list from this type's status names followed by those of
            // ColorTuningStatus; Concat keeps both sequences as they are, so a name present in
            // both appears twice.
            return new ReadOnlyCollectionBuilder<string>( GetStatusPropertyNames( typeof( SwitchLegStatus ), false )
                .Concat( GetStatusPropertyNames( typeof( ColorTuningStatus ), false ) ) )
                .ToReadOnlyCollection();
        }

        /// <summary>
        ///     Get a list of status properties for a given class.
        /// </summary>
        /// <returns>
        ///     Getter-only property names.
        /// </returns>
        public static ReadOnlyCollection<string> GetStatusPropertyNamesForSubscription()
        {
            // Performs the same merge as GetStatusPropertyNames but passes true to both lookups,
            // so the subscription list draws on the same two types.
            return new ReadOnlyCollectionBuilder<string>( GetStatusPropertyNames( typeof( SwitchLegStatus ), true )
                .Concat( GetStatusPropertyNames( typeof( ColorTuningStatus ), true ) ) )
                .ToReadOnlyCollection();
        }


        #endregion
    }
}
