/*
 * Holds the light levels, fade time, action and preset flag applied on occupancy. These add to the
 * href inherited from OccupancyLevelSettingsHyperReference. Each value lives in the base
 * property-value store under its own PropertyType key, read with GetValue and written with
 * UpdateValue. Each value reaches XML and JSON through its own members. Nullable values use a
 * non-nullable XML mirror guarded by a Specified flag. Strings are dropped from both formats when
 * null or empty. The action enum travels as a string in both. HasData, Clone and
 * GetAllowablePropertyTypes each name every field explicitly, so a new field has to be added to
 * all three.
 */
using Belridor.Core.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    /// <summary>
    /// Object reperesnting surpise/boost occupancy settings
    /// </summary>
    [XmlType("OccupancyLevelSettings")]
    [DataContract(Name = "OccupancyLevelSettings")]
    public class OccupancyLevelSettingsDefinition : OccupancyLevelSettingsHyperReference
    {
        /// <remarks/>
        public OccupancyLevelSettingsDefinition()
        {
        }

        /// <remarks/>
        public OccupancyLevelSettingsDefinition(PropertyValueDictionary values) : base(values)
        {
        }

        /// <remarks/>
        public OccupancyLevelSettingsDefinition(string href,
                                                int? dimmedLevel,
                                                string switchedLevel,
                                                string fadeTime,
                                                OccupancySettingsAction? action,
                                                string ccoLevel,
                                                string receptacleLevel,
                                                bool? presetAssignmentUnsupported) : base(href)
        {
            // Null arguments are stored as null and are later read as not specified, so the
            // constructor can build a partly filled object.
            DimmedLevel = dimmedLevel;
            SwitchedLevel = switchedLevel;
            FadeTime = fadeTime;
            Action = action;
            CCOLevel = ccoLevel;
            ReceptacleLevel = receptacleLevel;
            PresetAssignmentUnsupported = presetAssignmentUnsupported;
        }

        /// <remarks/>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public int? DimmedLevel
        {
            get { return GetValue<int?>(PropertyType.DimmedLevel); }
            set { UpdateValue(PropertyType.DimmedLevel, value); }
        }

        /// <summary>
        /// XmlSerializer cannot leave out a null int? by itself. This non-nullable mirror carries
        /// DimmedLevel instead, and it is written only when DimmedLevelForXmlSerializerSpecified is
        /// true. Reading Value while DimmedLevel is null would throw, so the getter must only be
        /// reached through that flag.
        /// </summary>
        [XmlElement(ElementName = "DimmedLevel")]
        public int DimmedLevelForXmlSerializer
        {
            get { return DimmedLevel.Value; }
            set { DimmedLevel = value; }
        }

        [XmlIgnore]
        public bool DimmedLevelForXmlSerializerSpecified
        {
            // Zero is a real level here. DimmedLevel = 0 is not null, so the element is written
            // and HasData becomes true.
            get { return DimmedLevel != null; }
        }

        /// <remarks/>
        [XmlElement]
        public string SwitchedLevel
        {
            get { return GetValue<string>(PropertyType.SwitchedLevel); }
            set { UpdateValue(PropertyType.SwitchedLevel, value); }
        }

        /// <remarks/>
        [XmlIgnore]
        public bool SwitchedLevelSpecified
        {
            // Null and empty are both treated as absent, so either one leaves the element out of
            // XML and the member out of JSON.
            get { return !string.IsNullOrEmpty(SwitchedLevel); }
        }

        /// <remarks/>
        [XmlIgnore]
        [DataMember(Name = "SwitchedLevel", EmitDefaultValue = false)]
        public string SwitchedLevelForJsonSerializer
        {
            // Mapping empty to null lets EmitDefaultValue = false drop the JSON member, which
            // keeps the JSON output the same as the XML output.
            get { return SwitchedLevelSpecified ? SwitchedLevel : null; }
            set { SwitchedLevel = value; }
        }

        // ReSharper disable InconsistentNaming
        /// <remarks/>
        [XmlElement]
        public string FadeTime
        {
            get { return GetValue<string>(PropertyType.FadeTime); }
            set { UpdateValue(PropertyType.FadeTime, value); }
        }
        // ReSharper restore InconsistentNaming

        /// <remarks/>
        [XmlIgnore]
        public bool FadeTimeSpecified
        {
            // Follows the same null-or-empty rule as SwitchedLevelSpecified.
            get { return !string.IsNullOrEmpty(FadeTime); }
        }

        /// <remarks/>
        [XmlIgnore]
        [DataMember(Name = "FadeTime", EmitDefaultValue = false)]
        public string FadeTimeForJsonSerializer
        {
            get { return FadeTimeSpecified ? FadeTime : null; }
            set { FadeTime = value; }
        }

        /// <summary>
        /// Neither serializer writes this property directly; ActionForSerialization carries it in
        /// both formats as a string.
        /// </summary>
        [XmlIgnore]
        public OccupancySettingsAction? Action
        {
            get { return GetValue<OccupancySettingsAction?>(PropertyType.OccupancySettingsAction); }
            set { UpdateValue(PropertyType.OccupancySettingsAction, value); }
        }

        /// <remarks/>
        [XmlElement(ElementName = "Action")]
        [DataMember(Name = "Action", EmitDefaultValue = false)]
        public string ActionForSerialization
        {
            get
            {
                // A present value is turned into its wire string with ToIntegrationString. Null
                // stays null, so EmitDefaultValue drops the JSON member and XmlSerializer skips
                // the element.
                return Action == null
                    ? null
                    : Action.Value.ToIntegrationString();
            }
            set
            {
                // Null or empty input clears the action instead of being parsed; any other text is
                // handed to ParseIntegrationString for OccupancySettingsAction.
                if (string.IsNullOrEmpty(value))
                {
                    Action = null;
                }
                else
                {
                    Action = value.ParseIntegrationString<OccupancySettingsAction>();
                }
            }
        }

        /// <remarks/>
        [XmlElement]
        public string CCOLevel
        {
            get { return GetValue<string>(PropertyType.CCOLevel); }
            set { UpdateValue(PropertyType.CCOLevel, value); }
        }

        /// <remarks/>
        [XmlIgnore]
        public bool CCOLevelSpecified
        {
            // Uses the same null-or-empty rule as the other string levels.
            get { return !string.IsNullOrEmpty(CCOLevel); }
        }

        /// <remarks/>
        [XmlIgnore]
        [DataMember(Name = "CCOLevel", EmitDefaultValue = false)]
        public string CCOLevelForJsonSerializer
        {
            // Returns null when empty so the JSON member is dropped.
            get { return CCOLevelSpecified ? CCOLevel : null; }
            set { CCOLevel = value; }
        }

        /// <remarks/>
        [XmlElement]
        public string ReceptacleLevel
        {
            get { return GetValue<string>(PropertyType.ReceptacleLevel); }
            set { UpdateValue(PropertyType.ReceptacleLevel, value); }
        }

        /// <remarks/>
        [XmlIgnore]
        public bool ReceptacleLevelSpecified
        {
            // Uses the same null-or-empty rule as the other string levels.
            get { return !string.IsNullOrEmpty(ReceptacleLevel); }
        }

        /// <remarks/>
        [XmlIgnore]
        [DataMember(Name = "ReceptacleLevel", EmitDefaultValue = false)]
        public string ReceptacleLevelForJsonSerializer
        {
            get { return ReceptacleLevelSpecified ? ReceptacleLevel : null; }
            set { ReceptacleLevel = value; }
        }

        /// <remarks/>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? PresetAssignmentUnsupported
        {
            get { return GetValue<bool?>(PropertyType.PresetAssignmentUnsupported); }
            set { UpdateValue(PropertyType.PresetAssignmentUnsupported, value); }
        }

        /// <remarks/>
        [XmlElement(ElementName = "PresetAssignmentUnsupported")]
        public bool PresetAssignmentUnsupportedForXmlSerializer
        {
            get
            {
                // Works the same as DimmedLevelForXmlSerializer: XmlSerializer reads this only
                // when PresetAssignmentUnsupportedForXmlSerializerSpecified is true, which keeps
                // Value off a null.
                return PresetAssignmentUnsupported.Value;
            }
            set
            {
                PresetAssignmentUnsupported = value;
            }
        }

        /// <remarks/>
        [XmlIgnore]
        public bool PresetAssignmentUnsupportedForXmlSerializerSpecified
        {
            // An explicit false counts as a value: it is written and it makes HasData true. Only
            // null counts as absent.
            get { return PresetAssignmentUnsupported != null; }
        }

        /// <inheritdoc />
        public override bool HasData
        {
            get
            {
                // True when the base has data or any own field passes its Specified rule. For
                // example, an object with only CCOLevel = "" and Action = null fails every own
                // check and returns whatever base.HasData gives.
                return base.HasData ||
                    DimmedLevelForXmlSerializerSpecified ||
                    FadeTimeSpecified ||
                    SwitchedLevelSpecified ||
                    Action != null ||
                    CCOLevelSpecified ||
                    PresetAssignmentUnsupportedForXmlSerializerSpecified ||
                    ReceptacleLevelSpecified;
            }
        }

        /// <inheritdoc />
        public override object Clone()
        {
            // Builds a new object field by field rather than copying the store. Nullable values
            // copy by value, and string Clone returns the same immutable instance. Any field
            // missing from this initializer is lost in the copy.
            return new OccupancyLevelSettingsDefinition
            {
                Href = (string)Href?.Clone(),
                DimmedLevel = DimmedLevel,
                SwitchedLevel = (string)SwitchedLevel?.Clone(),
                FadeTime = (string)FadeTime?.Clone(),
                Action = Action,
                CCOLevel = (string)CCOLevel?.Clone(),
                PresetAssignmentUnsupported = PresetAssignmentUnsupported,
                ReceptacleLevel = (string)ReceptacleLevel?.Clone()
            };
        }

        /// <inheritdoc />
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Adds this class's seven keys to the inherited Href key.
            return base.GetAllowablePropertyTypes().Concat(
                new[]
                {
                    PropertyType.DimmedLevel,
                    PropertyType.FadeTime,
                    PropertyType.SwitchedLevel,
                    PropertyType.OccupancySettingsAction,
                    PropertyType.CCOLevel,
                    PropertyType.ReceptacleLevel,
                    PropertyType.PresetAssignmentUnsupported
                });
        }
    }
}
