/*
 * Carries the live status of one shade group. That status is a reference to the group, the current
 * preset, the current and next HyperionMode, the time a timed transition finishes, the level that
 * transition will reach, a sensor reading and the HyperionEnableState. Every value is held in the
 * base class's keyed store and exposed as one typed property plus serializer-facing twins. For
 * XML, Specified companions or null strings keep unset values out. For JSON, DataMember twins with
 * EmitDefaultValue false return null in the same cases. HasData, Clone and
 * GetAllowablePropertyTypes each name every field, so a new field appears in all three.
 */
using System;
using System.Xml.Serialization;
using JetBrains.Annotations;
using Belridor.Core.Utils;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.Annotation;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.DateTimeRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation
{
    [XmlType]
    [DataContract]
    public class ShadeGroupStatus : PropertyValueObjectBase
    {
        public ShadeGroupStatus()
        {
        }

        public ShadeGroupStatus(PropertyValueDictionary values)
            : base(values)
        {
        }

        /// <summary>
        /// For callers that only know the group itself. It delegates to the full constructor with
        /// all seven status values null.
        /// </summary>
        public ShadeGroupStatus(int? id, string name, string href, int? sortOrder, bool? isAffectedByHyperion)
            : this(id, name, href, sortOrder, isAffectedByHyperion, null, null, null, null, null, null, null)
        {
        }

        public ShadeGroupStatus(int? id, string name, string href, int? sortOrder, bool? isAffectedByHyperion,
                                int?                   currentPreset,
                                HyperionMode?          hyperionMode,
                                HyperionMode?          nextHyperionMode,
                                DateTimeForSerialization         countDownTimeout, 
                                ShadeLevel             futureShadeLevel,
                                int?                          shadeGroupSensorReading,
                                HyperionEnableState?          hyperionEnableState)
        {
            // The group values are wrapped in a new reference here, so ShadeGroup is never null
            // after this constructor, even when all five group arguments are null.
            ShadeGroup = new ShadeGroupHyperReference(id, name, href, sortOrder, isAffectedByHyperion);

            CurrentPreset = currentPreset;
            HyperionMode = hyperionMode;
            NextHyperionMode = nextHyperionMode;
            CountDownTimeout = countDownTimeout;
            FutureShadeLevel = futureShadeLevel;
            ShadeGroupSensorReading = shadeGroupSensorReading;
            HyperionEnableState = hyperionEnableState;
        }
        
        [XmlElement]
        public ShadeGroupHyperReference ShadeGroup
        {
            get { return this.GetValue<ShadeGroupHyperReference>(PropertyType.ShadeGroupHyperReference); }
            set { UpdateValue(PropertyType.ShadeGroupHyperReference, value); }
        }

        [XmlIgnore]
        public bool ShadeGroupSpecified
        {
            // A reference that holds no data counts as absent, so XmlSerializer writes no empty
            // ShadeGroup element.
            get { return ShadeGroup != null && ShadeGroup.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "ShadeGroup", EmitDefaultValue = false)]
        public ShadeGroupHyperReference ShadeGroupForJsonSerializer
        {
            // JSON uses this twin instead of ShadeGroup. Returning null for an empty reference
            // lets EmitDefaultValue false drop the member. On read the value goes straight into
            // ShadeGroup.
            get { return ShadeGroupSpecified ? ShadeGroup : null; }
            set { ShadeGroup = value; }
        }

        /// <summary>
        /// Current Highest Preset number for the area
        /// </summary>
        [XmlIgnore]
        [StatusProperty(true)]
        [DataMember(EmitDefaultValue=false)]
        public int? CurrentPreset
        {
            get { return GetValue<int?>(PropertyType.CurrentPreset); }
            set { UpdateValue(PropertyType.CurrentPreset, value);}
        }

        //******************************************************************
        // XmlSerializer XmlElement property for CurrentPreset, the XmlSerializer always serializes XmlElements for required parameters
        // have to create an extra property with different name and an XmlIgnore attribute.
        //******************************************************************
        [XmlElement(ElementName = "CurrentPreset")]
        public Int32 CurrentPresetForXmlSerializer
        {
            // Reached during XML serialization only when CurrentPresetForXmlSerializerSpecified is
            // true. JSON uses the nullable CurrentPreset directly, and a null there is skipped.
            get { return CurrentPreset.Value; }
            set { CurrentPreset = value; }
        }

        [XmlIgnore]
        public bool CurrentPresetForXmlSerializerSpecified
        {
            get { return CurrentPreset.HasValue; }
        }


        /// <summary>
        /// Current Hyperion Mode for the ShadeGroup
        /// </summary>
        [XmlIgnore]
        [StatusProperty(true)]
        public HyperionMode? HyperionMode
        {
            get { return GetValue<HyperionMode?>(PropertyType.HyperionMode); }
            set { UpdateValue(PropertyType.HyperionMode, value);}
        }

        //******************************************************************
        // XmlElement & DataMember property for HyperionMode, the XmlSerializer always serializes XmlElements for required parameters
        // have to create an extra property with different name and an XmlIgnore attribute.
        //******************************************************************
        [XmlElement(ElementName = "HyperionMode")]
        [DataMember(Name = "HyperionMode", EmitDefaultValue = false)]
        public string HyperionModeForSerialization
        {
            // Writes the enum as its integration string rather than its number. A null mode yields
            // a null string, which XmlSerializer and the JSON serializer both leave out.
            get { return HyperionMode == null ? null : HyperionMode.Value.ToIntegrationString(); }
            set
            {
                // A blank string clears the mode instead of reaching the parser, so an empty
                // HyperionMode element reads back as null.
                if (String.IsNullOrEmpty(value))
                {
                    HyperionMode = null;
                    return;
                }

                // Any other text goes to ParseIntegrationString, which decides what happens with
                // text that names no mode.
                HyperionMode = value.ParseIntegrationString<HyperionMode>();
            }
        }

        /// <summary>
        /// Next Hyperion Mode for the ShadeGroup
        /// </summary>
        [XmlIgnore]
        [StatusProperty(true)]
        public HyperionMode? NextHyperionMode
        {
            get { return GetValue<HyperionMode?>(PropertyType.NextHyperionMode); }
            set { UpdateValue(PropertyType.NextHyperionMode, value);}
        }

        //******************************************************************
        // XmlElement & DataMember property for NextHyperionMode, the XmlSerializer always serializes XmlElements for required parameters
        // have to create an extra property with different name and an XmlIgnore attribute.
        //******************************************************************
        [XmlElement(ElementName = "NextHyperionMode")]
        [DataMember(Name = "NextHyperionMode", EmitDefaultValue = false)]
        public string NextHyperionModeForSerialization
        {
            // Same string mapping as HyperionModeForSerialization, applied to the mode the group
            // moves to next.
            get { return NextHyperionMode == null ? null : NextHyperionMode.Value.ToIntegrationString(); }
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    NextHyperionMode = null;
                    return;
                }

                NextHyperionMode = value.ParseIntegrationString<HyperionMode>();
            }
        }

        /// <summary>
        /// This will provide the time when the Time Based Transition should be finished
        /// </summary>
        [XmlElement]
        [StatusProperty(true)]
        public DateTimeForSerialization CountDownTimeout
        {
            get { return GetValue<DateTimeForSerialization>(PropertyType.CountDownTimeout); }
            set { UpdateValue(PropertyType.CountDownTimeout, value);}
        }

        [XmlIgnore]
        public bool CountDownTimeoutSpecified
        {
            // A timeout object with no data is treated as unset, so XML omits the CountDownTimeout
            // element.
            get { return CountDownTimeout != null && CountDownTimeout.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "CountDownTimeout", EmitDefaultValue = false)]
        public DateTimeForSerialization CountDownTimeoutForJsonSerialization
        {
            // Returns null for an empty timeout so that JSON drops the member. The setter writes
            // through to CountDownTimeout.
            get { return CountDownTimeoutSpecified ? CountDownTimeout : null; }
            set { CountDownTimeout = value; }
        }

        /// <summary>
        /// This will provide the Future Shade Level  which will be updated in next Time based transition
        /// </summary>
        [XmlElement]
        [StatusProperty(true)]
        public ShadeLevel FutureShadeLevel
        {
            get { return GetValue<ShadeLevel>(PropertyType.FutureShadeLevel); }
            set { UpdateValue(PropertyType.FutureShadeLevel, value);}
        }

        [XmlIgnore]
        public bool FutureShadeLevelSpecified
        {
            // A ShadeLevel whose HasData is false, for example one with neither Level nor
            // IsHyperionEnable set, is left out of XML. Through the twin below it is also left out
            // of JSON.
            get { return FutureShadeLevel != null && FutureShadeLevel.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "FutureShadeLevel", EmitDefaultValue = false)]
        public ShadeLevel FutureShadeLevelForJsonSerializer
        {
            get { return FutureShadeLevelSpecified ? FutureShadeLevel : null; }
            set { FutureShadeLevel = value; }
        }

        /// <summary>
        /// The Current Sensor reading
        /// </summary>
        [XmlIgnore]
        [StatusProperty(true)]
        [DataMember(EmitDefaultValue=false)]
        public int? ShadeGroupSensorReading
        {
            get { return GetValue<int?>(PropertyType.ShadeGroupSensorReading); }
            set { UpdateValue(PropertyType.ShadeGroupSensorReading, value);}
        }

        //******************************************************************
        // XmlSerializer XmlElement property for ShadeGroupSensorReading, the XmlSerializer always serializes XmlElements for required parameters
        // have to create an extra property with different name and an XmlIgnore attribute.
        //******************************************************************
        [XmlElement(ElementName = "ShadeGroupSensorReading")]
        public Int32 ShadeGroupSensorReadingForXmlSerializer
        {
            // Reached during XML serialization only when
            // ShadeGroupSensorReadingForXmlSerializerSpecified is true. A null reading writes no
            // element.
            get { return ShadeGroupSensorReading.Value; }
            set { ShadeGroupSensorReading = value; }
        }

        [XmlIgnore]
        public bool ShadeGroupSensorReadingForXmlSerializerSpecified
        {
            get { return ShadeGroupSensorReading.HasValue; }
        }
        

        /// <summary>
        /// Two(2) state for hyperion Group: Disable and Enable
        /// </summary>
        [XmlIgnore]
        [StatusProperty(true)]
        public HyperionEnableState? HyperionEnableState
        {
            get { return GetValue<HyperionEnableState?>(PropertyType.HyperionEnableState); }
            set { UpdateValue(PropertyType.HyperionEnableState, value);}
        }

        //******************************************************************
        // XmlElement & DataMember property for HyperionEnableState, the XmlSerializer always serializes XmlElements for required parameters
        // have to create an extra property with different name and an XmlIgnore attribute.
        //******************************************************************
        [XmlElement(ElementName = "HyperionEnableState")]
        [DataMember(Name = "HyperionEnableState", EmitDefaultValue = false)]
        public string HyperionEnableStateForSerialization
        {
            // Same integration-string mapping as the two mode properties. A blank string on read
            // sets the state to null.
            get { return HyperionEnableState == null ? null : HyperionEnableState.Value.ToIntegrationString(); }
            set
            {
                if (String.IsNullOrEmpty(value))
                {
                    HyperionEnableState = null;
                    return;
                }

                HyperionEnableState = value.ParseIntegrationString<HyperionEnableState>();
            }
        }

        public override bool HasData
        {
            get
            {
                // True as soon as any one value is present. The nullable fields count when they
                // are non-null. The nested reference, timeout and future level count only when
                // they hold data. For example, a status with only CurrentPreset = 3 has data,
                // while one holding only an empty ShadeGroupHyperReference depends on
                // base.HasData.
                return base.HasData
                       || ShadeGroupSpecified
                       || CurrentPreset != null
                       || HyperionMode != null
                       || ShadeGroupSensorReading != null
                       || HyperionEnableState != null
                       || NextHyperionMode != null
                       || CountDownTimeoutSpecified
                       || FutureShadeLevelSpecified;
            }
        }

        public override Object Clone()
        {
            // Rebuilds the group reference from its parts, so the copy gets its own
            // ShadeGroupHyperReference. When ShadeGroup is null, every part is null and the
            // constructor still creates an empty reference. CountDownTimeout and FutureShadeLevel
            // are copied through their own Clone when present.
            return new ShadeGroupStatus(
                ShadeGroup == null ? null : ShadeGroup.Id,
                ShadeGroup == null ? null : ShadeGroup.Name == null ? null : (string)ShadeGroup.Name.Clone(),
                ShadeGroup == null ? null : ShadeGroup.Href == null ? null : (string)ShadeGroup.Href.Clone(), 
                ShadeGroup == null ? null : ShadeGroup.SortOrder,
                ShadeGroup == null ? (bool?) null : ShadeGroup.IsAffectedByHyperion,
                CurrentPreset,
                HyperionMode,
                NextHyperionMode,
                CountDownTimeout == null ? null : (DateTimeForSerialization)CountDownTimeout.Clone(),
                FutureShadeLevel == null ? null : (ShadeLevel)FutureShadeLevel.Clone(),
                ShadeGroupSensorReading,
                HyperionEnableState
            );
        }

        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Lists exactly the eight keys the properties above use. Unlike
            // ShadeGroupHyperReference, it does not start from the base list.
            return new List<PropertyType>()
                   {
                       PropertyType.ShadeGroupHyperReference,
                       PropertyType.CurrentPreset,
                       PropertyType.HyperionMode,
                       PropertyType.ShadeGroupSensorReading,
                       PropertyType.HyperionEnableState,
                       PropertyType.NextHyperionMode,
                       PropertyType.CountDownTimeout,
                       PropertyType.FutureShadeLevel,
                   };
        }
        
        /// <summary>
        /// This lists the Status property names that apply to all fields in this class
        /// regardless of the current value of the fields.
        /// </summary>
        /// <returns>The status property names that apply to all fields in this class.</returns>
        [UsedImplicitly]
        public static ReadOnlyCollection<string> GetStatusPropertyNames()
        {
            // Scans this type for its status properties, passing false for the flag. Every status
            // field here carries StatusProperty(true).
            return GetStatusPropertyNames(typeof(ShadeGroupStatus), false);
        }

        /// <summary>
        /// This lists the Subscription Status property names that apply to all fields in this class
        /// regardless of the current value of the fields.
        /// </summary>
        /// <returns>The status property names that apply to all fields in this class.</returns>
        [UsedImplicitly]
        public static ReadOnlyCollection<string> GetStatusPropertyNamesForSubscription()
        {
            // Same scan as GetStatusPropertyNames, differing only in passing true.
            return GetStatusPropertyNames(typeof(ShadeGroupStatus), true);
        }
    }
}
