/*
 * Holds an occupancy sensor's timeout, sensitivity, followed and parent references, and a preset
 * flag. These add to the href inherited from OccupancySensorSettingsHyperReference. Each value
 * sits in the base property-value store under its own PropertyType key. Strings count as absent
 * when null or empty. References count as absent only when null. The nullable flag goes to XML
 * through a non-nullable mirror guarded by its Specified property. Every JSON member returns null
 * when absent so EmitDefaultValue drops it. HasData, Clone and GetAllowablePropertyTypes each list
 * the fields explicitly and have to change together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.AssignableResourceResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation
{
    /// <summary>
    /// Object reperesnting occupancy sensor settings
    /// </summary>
    [XmlType("OccupancySensorSettings")]
    [DataContract(Name = "OccupancySensorSettings")]
    public class OccupancySensorSettingsDefinition : OccupancySensorSettingsHyperReference
    {
        /// <remarks/>
        public OccupancySensorSettingsDefinition()
        {
        }

        /// <remarks/>
        public OccupancySensorSettingsDefinition(PropertyValueDictionary values) : base(values)
        {
        }

        /// <remarks/>
        public OccupancySensorSettingsDefinition(string href, string timeOut, string sensitvity, SharedHyperReference follows, SharedHyperReference parent, bool? presetAssignmentUnsupported) : base(href)
        {
            // Every argument, including nulls, is stored as given, and the two reference arguments
            // are kept without a copy.
            Timeout = timeOut;
            Sensitivity = sensitvity;
            Follows = follows;
            Parent = parent;
            PresetAssignmentUnsupported = presetAssignmentUnsupported;
        }

        /// <remarks/>
        [XmlElement]
        public string Timeout
        {
            get { return GetValue<string>(PropertyType.TimeOut); }
            set { UpdateValue(PropertyType.TimeOut, value); }
        }

        /// <remarks/>
        [XmlIgnore]
        public bool TimeoutSpecified
        {
            // Both null and empty leave Timeout out of XML and JSON.
            get { return !string.IsNullOrEmpty(Timeout); }
        }

        /// <remarks/>
        [XmlIgnore]
        [DataMember(Name = "Timeout", EmitDefaultValue = false)]
        public string TimeoutForJsonSerializer
        {
            // Null here lets EmitDefaultValue = false omit the member.
            get { return TimeoutSpecified ? Timeout : null; }
            set { Timeout = value; }
        }

        /// <remarks/>
        [XmlElement]
        public string Sensitivity
        {
            get { return GetValue<string>(PropertyType.Sensitivity); }
            set { UpdateValue(PropertyType.Sensitivity, value); }
        }

        /// <remarks/>
        [XmlIgnore]
        public bool SensitivitySpecified
        {
            // Uses the same null-or-empty rule as Timeout.
            get { return !string.IsNullOrEmpty(Sensitivity); }
        }

        /// <remarks/>
        [XmlIgnore]
        [DataMember(Name = "Sensitivity", EmitDefaultValue = false)]
        public string SensitivityForJsonSerializer
        {
            // Null here lets EmitDefaultValue = false omit the member.
            get { return SensitivitySpecified ? Sensitivity : null; }
            set { Sensitivity = value; }
        }

        /// <remarks/>
        [XmlElement]
        public SharedHyperReference Follows
        {
            get { return GetValue<SharedHyperReference>(PropertyType.Follows); }
            set { UpdateValue(PropertyType.Follows, value); }
        }

        /// <remarks/>
        [XmlIgnore]
        public bool FollowsSpecified => Follows != null;

        /// <remarks/>
        [XmlIgnore]
        [DataMember(Name = "Follows", EmitDefaultValue = false)]
        public SharedHyperReference FollowsForJsonSerialization
        {
            // Returning null for an absent reference drops the JSON member.
            get { return FollowsSpecified ? Follows : null; }
            set { Follows = value; }
        }

        /// <remarks/>
        [XmlElement]
        public SharedHyperReference Parent
        {
            get { return GetValue<SharedHyperReference>(PropertyType.Parent); }
            set { UpdateValue(PropertyType.Parent, value); }
        }

        /// <remarks/>
        [XmlIgnore]
        public bool ParentSpecified => Parent != null;

        /// <remarks/>
        [XmlIgnore]
        [DataMember(Name = "Parent", EmitDefaultValue = false)]
        public SharedHyperReference ParentForJsonSerialization
        {
            get { return ParentSpecified ? Parent : null; }
            set { Parent = value; }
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
                // XmlSerializer reads this only when
                // PresetAssignmentUnsupportedForXmlSerializerSpecified is true, which keeps Value
                // off a null.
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
            // An explicit false counts as a value: it is written to XML and makes HasData true.
            get { return PresetAssignmentUnsupported != null; }
        }

        /// <inheritdoc />
        public override bool HasData
        {
            get
            {
                // True when any field passes its own presence rule. For example, Timeout = "" with
                // Follows set to an empty SharedHyperReference still returns true, because Follows
                // is only checked for null.
                return base.HasData ||
                    TimeoutSpecified ||
                    SensitivitySpecified ||
                    FollowsSpecified ||
                    ParentSpecified ||
                    PresetAssignmentUnsupportedForXmlSerializerSpecified;
            }
        }

        /// <inheritdoc />
        public override object Clone()
        {
            // Copies field by field. The reference members go through their own Clone, and the
            // nullable flag copies by value. A field missing here is lost in the copy.
            return new OccupancySensorSettingsDefinition
            {
                Href = (string)Href?.Clone(),
                Timeout = (string)Timeout?.Clone(),
                Sensitivity = (string)Sensitivity?.Clone(),
                Follows = (SharedHyperReference)Follows?.Clone(),
                Parent = (SharedHyperReference)Parent?.Clone(),
                PresetAssignmentUnsupported = PresetAssignmentUnsupported
            };
        }

        /// <inheritdoc />
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Returns the inherited Href key followed by this class's five keys.
            return base.GetAllowablePropertyTypes().Concat(
                new[]
                {
                    PropertyType.TimeOut,
                    PropertyType.Sensitivity,
                    PropertyType.Follows,
                    PropertyType.Parent,
                    PropertyType.PresetAssignmentUnsupported
                });
        }
    }
}
