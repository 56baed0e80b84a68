/*
 * Describes one preset of a shade group: its number, name and link, the parent group it belongs
 * to, whether it has a window type, a template position, and a list of per-zone position
 * assignments. Every property is kept in the base class's property-value store under a
 * PropertyType key, read through GetValue and written through UpdateValue. Each value is exposed
 * twice. The XmlSerializer uses the matching Specified property to decide whether to write it. The
 * JSON data-contract serializer skips companion members that return null. Clone rebuilds the whole
 * object, copying each assignment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupResourceRepresentation;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace Belridor.Services.Protocol.ProtocolDataContract.ShadeGroupPresetResourceRepresentation
{
    [XmlType(TypeName = "ShadeGroupPreset")]
    [DataContract(Name = "ShadeGroupPreset")]
    public class ShadeGroupPresetDefinition : NumberHyperReferenceBase
    {
        #region constructors
        public ShadeGroupPresetDefinition()
            : base()
        {
        }

        /// <summary>
        /// Fills the base from the given values, then makes sure the assignment list exists so the
        /// Count checks below do not meet null.
        /// </summary>
        public ShadeGroupPresetDefinition(PropertyValueDictionary values)
            : base(values)
        {
            if (ShadeGroupPresetPresetAssignments == null)
            {
                CreateCollections();
            }
        }

        public ShadeGroupPresetDefinition(int? number, 
                                        string name,
                                        string href,
                                        ShadeGroupHyperReference parentShadeGroup,
                                        bool? hasWindowType,
                                        string templateShadeGroupPosition)
        {
            Number = number;
            Name = name;
            Href = href;
            // The parent is always wrapped, even when parentShadeGroup is null, so
            // ParentShadeGroup is never null after this constructor.
            ParentShadeGroup = new ParentShadeGroupHyperReference(parentShadeGroup);
            HasWindowType = hasWindowType;
            TemplateShadeGroupPosition = templateShadeGroupPosition;
            CreateCollections();
        }

        #endregion

        #region properties
        #region ParentShadeGroup
        [XmlElement]
        public ParentShadeGroupHyperReference ParentShadeGroup
        {
            get { return GetValue<ParentShadeGroupHyperReference>(PropertyType.ParentShadeGroup); }
            set { UpdateValue(PropertyType.ParentShadeGroup, value); }
        }

        [XmlIgnore]
        public bool ParentShadeGroupSpecified
        {
            // The XmlSerializer writes ParentShadeGroup only when this is true, so a parent
            // reference with no data is left out of the XML.
            get { return ParentShadeGroup != null && ParentShadeGroup.HasData; }
        }

        [XmlIgnore]
        [DataMember(Name = "ParentShadeGroup", EmitDefaultValue=false)]
        public ParentShadeGroupHyperReference ParentShadeGroupForJsonSerializer
        {
            get
            {
                // Returning null lets EmitDefaultValue=false drop the member from JSON under the
                // same rule the XML side uses.
                if (ParentShadeGroupSpecified)
                {
                    return ParentShadeGroup;
                }
                return null;
            }
            set
            {
                ParentShadeGroup = value;
            }
        }

        #endregion

        #region ShadeGroupPresetPresetAssignments
        [XmlArray(ElementName="PresetPresetAssignments")]
        public List<ShadeGroupPresetPresetAssignment> ShadeGroupPresetPresetAssignments
        {
            get { return GetValue<List<ShadeGroupPresetPresetAssignment>>(PropertyType.ShadeGroupPresetPresetAssignments); }
            set { UpdateValue(PropertyType.ShadeGroupPresetPresetAssignments, value); }
        }

        [XmlIgnore]
        public bool ShadeGroupPresetPresetAssignmentsSpecified
        {
            // An empty list counts as unspecified, so it is omitted from both XML and JSON; the
            // list must exist, which CreateCollections ensures.
            get { return ShadeGroupPresetPresetAssignments.Count > 0; }
        }

        [XmlIgnore]
        [DataMember(Name="PresetPresetAssignments",EmitDefaultValue=false)]
        public List<ShadeGroupPresetPresetAssignment> ShadeGroupPresetPresetAssignmentsForJsonSerialization
        {
            get 
            {
                if (ShadeGroupPresetPresetAssignmentsSpecified)
                {
                    return ShadeGroupPresetPresetAssignments;
                }
                return null;
            }
            set
            {
                ShadeGroupPresetPresetAssignments = value;
            }
        }
        #endregion

        #region HasWindowType
        /// <summary>
        /// Nullable value that JSON writes directly, omitting null; XML goes through the
        /// non-nullable companion property below.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue=false)]
        public bool? HasWindowType
        {
            get { return GetValue<bool?>(PropertyType.HasWindowType); }
            set { UpdateValue(PropertyType.HasWindowType, value); }
        }

        [XmlElement(ElementName="HasWindowType")]
        public bool HasWindowTypeForXmlSerializer
        {
            // Reading Value throws when HasWindowType is null; the serializer reads it only after
            // HasWindowTypeForXmlSerializerSpecified reports a value.
            get { return HasWindowType.Value; }
            set { HasWindowType = value; }
        }

        [XmlIgnore]
        public bool HasWindowTypeForXmlSerializerSpecified
        {
            get { return HasWindowType != null; }
        }

        #endregion

        #region TemplateShadeGroupPosition
        [XmlElement]
        public String TemplateShadeGroupPosition
        {
            get { return GetValue<String>(PropertyType.TemplateShadeGroupPosition); }
            set { UpdateValue(PropertyType.TemplateShadeGroupPosition, value); }
        }

        [XmlIgnore]
        public bool TemplateShadeGroupPositionSpecified
        {
            // An empty string counts as absent, so a template position of "" is written to neither
            // format.
            get { return !String.IsNullOrEmpty(TemplateShadeGroupPosition); }
        }

        [XmlIgnore]
        [DataMember(Name="TemplateShadeGroupPosition", EmitDefaultValue=false)]
        public String TemplateShadeGroupPositionForJsonSerializer
        {
            get
            {
                if (TemplateShadeGroupPositionSpecified)
                {
                    return TemplateShadeGroupPosition;
                }
                return null;
            }
            set
            {
                TemplateShadeGroupPosition = value;
            }
        }
        #endregion
        #region overrides
        public override bool HasData
        {
            get
            {
                // True if any field holds a value; a missing ParentShadeGroup counts as no data.
                return base.HasData ||
                        (ParentShadeGroup != null && ParentShadeGroup.HasData) ||
                        ShadeGroupPresetPresetAssignmentsSpecified ||
                        TemplateShadeGroupPositionSpecified ||
                        HasWindowType != null;
            }
        }
        #endregion
        #endregion
        #region structured clone
        public override object Clone()
        {
            // Goes through the full constructor so the parent is re-wrapped and a fresh empty
            // assignment list is created.
            ShadeGroupPresetDefinition presetDefinition = new ShadeGroupPresetDefinition(
                    Number,
                    Name != null ? (String)Name.Clone() : null,
                    Href != null ? (String)Href.Clone() : null,
                    ParentShadeGroup != null ? ParentShadeGroup.ShadeGroup != null ? (ShadeGroupHyperReference)ParentShadeGroup.ShadeGroup.Clone() : null : null,
                    HasWindowType != null ? (Boolean)HasWindowType : (Boolean?)null,
                    TemplateShadeGroupPosition != null ? (String)TemplateShadeGroupPosition.Clone() : null);
            // Each assignment is cloned into the new list, so editing the copy's assignments
            // leaves the source's untouched.
            ShadeGroupPresetPresetAssignments.ForEach(
                (presetPresetAssignment) =>
                {
                    presetDefinition.ShadeGroupPresetPresetAssignments.Add((ShadeGroupPresetPresetAssignment)presetPresetAssignment.Clone());
                });
            return presetDefinition;
        }
        #endregion
        #region overrides
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            // Adds the four keys used by this class's properties to those allowed by the base
            // class.
            return base.GetAllowablePropertyTypes().Concat(new[] { PropertyType.ParentShadeGroup,
                                                        PropertyType.ShadeGroupPresetPresetAssignments,
                                                        PropertyType.TemplateShadeGroupPosition,
                                                        PropertyType.HasWindowType});
        }

        protected override void Initialize()
        {
            // Base setup runs first, then the assignment list is created.
            base.Initialize();
            CreateCollections();
        }

        #endregion

        private void CreateCollections()
        {
            ShadeGroupPresetPresetAssignments = new List<ShadeGroupPresetPresetAssignment>();
        }




    }
}
