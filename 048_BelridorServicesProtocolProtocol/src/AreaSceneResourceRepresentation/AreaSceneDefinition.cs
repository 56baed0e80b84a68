/*
 * Extends AreaSceneHyperReference into a full area scene record with a parent area link, a
 * daylighting flag and four assignment lists: preset, white tuning, unaffected and spectrum
 * tuning. All of these are held in the inherited property store. Each value has an XML shape and a
 * JSON shape: Specified flags leave empty lists out of XML, and the JSON views return null for
 * empty lists or for a parent area without data. The dictionary and full constructors and
 * Initialize create the empty lists, and HasData, Clone and GetAllowablePropertyTypes each extend
 * the base handling with the new members.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.AreaResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.ColorTuningResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.AreaSceneResourceRepresentation
{
    [XmlType(TypeName = "Scene")]
    [DataContract(Name = "Scene")]
    public class AreaSceneDefinition : AreaSceneHyperReference
    {
        #region Constructors

        public AreaSceneDefinition()
        {
        }

        /// <summary>
        /// Creates the four empty assignment lists after the base constructor has run.
        /// </summary>
        public AreaSceneDefinition(PropertyValueDictionary values) : base(values)
        {
            CreateCollections();
        }

        /// <summary>
        /// Passes number, name, href, icon and scene type to the base. It always wraps parentArea
        /// in a new ParentAreaHyperReference, even when parentArea is null, then sets the
        /// daylighting flag and starts with empty assignment lists.
        /// </summary>
        public AreaSceneDefinition(int? number, string name, string href, string icon, AreaSceneType? areaSceneType, AreaHyperReference parentArea, bool? isDaylightingScene)
            : base(number, name, href, icon, areaSceneType)
        {
            ParentArea = new ParentAreaHyperReference(parentArea);
            IsDaylightingScene = isDaylightingScene;
            CreateCollections();
        }

        #endregion

        #region Public properties

        [XmlElement]
        public ParentAreaHyperReference ParentArea
        {
            get
            {
                return GetValue<ParentAreaHyperReference>(PropertyType.ParentArea);
            }
            set
            {
                UpdateValue(PropertyType.ParentArea, value);
            }
        }

        /// <summary>
        /// The parent area is written to XML and JSON only when it is non-null and reports data.
        /// </summary>
        [XmlIgnore]
        public bool ParentAreaSpecified
        {
            get
            {
                return ParentArea != null && ParentArea.HasData;
            }
        }

        /// <summary>
        /// The JSON member is named ParentArea and is null, and therefore omitted, whenever
        /// ParentAreaSpecified is false.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ParentArea", EmitDefaultValue = false)]
        public ParentAreaHyperReference ParentAreaForJsonSerializer
        {
            get
            {
                return ParentAreaSpecified ? ParentArea : null;
            }
            set
            {
                ParentArea = value;
            }
        }

        /// <summary>
        /// The nullable flag is hidden from XmlSerializer and written as an element through
        /// IsDaylightingSceneForXmlSerializer. For JSON it is emitted directly, and null is left
        /// out.
        /// </summary>
        [XmlIgnore]
        [DataMember(EmitDefaultValue = false)]
        public bool? IsDaylightingScene
        {
            get
            {
                return GetValue<bool?>(PropertyType.IsDaylightingScene);
            }
            set
            {
                UpdateValue(PropertyType.IsDaylightingScene, value);
            }
        }

        /// <summary>
        /// Reading this while IsDaylightingScene is null throws InvalidOperationException. The
        /// Specified property below keeps XmlSerializer from reading it in that case.
        /// </summary>
        [XmlElement("IsDaylightingScene")]
        public bool IsDaylightingSceneForXmlSerializer
        {
            get
            {
                return IsDaylightingScene.Value;
            }
            set
            {
                IsDaylightingScene = value;
            }
        }

        /// <summary>
        /// Only null suppresses the element. For example, IsDaylightingScene = false is still
        /// written as an IsDaylightingScene element containing false.
        /// </summary>
        [XmlIgnore]
        public bool IsDaylightingSceneForXmlSerializerSpecified
        {
            get
            {
                return IsDaylightingScene.HasValue;
            }
        }

        /// <summary>
        /// The XML element is named ScenePresetAssignments, which matches the JSON member name,
        /// while the property keeps its Area prefix.
        /// </summary>
        [XmlArray("ScenePresetAssignments")]
        public List<AreaScenePresetAssignment> AreaScenePresetAssignments
        {
            get
            {
                return GetValue<List<AreaScenePresetAssignment>>(PropertyType.AreaScenePresetAssignment);
            }
            set
            {
                UpdateValue(PropertyType.AreaScenePresetAssignment, value);
            }
        }

        /// <summary>
        /// Reads Count with no null check, relying on CreateCollections. An empty list returns
        /// false and leaves the element out of the XML.
        /// </summary>
        [XmlIgnore]
        public bool AreaScenePresetAssignmentsSpecified
        {
            get
            {
                return AreaScenePresetAssignments.Count > 0;
            }
        }

        /// <summary>
        /// Returns null for an empty list so that EmitDefaultValue = false drops the member; a
        /// deserialized list replaces the current one.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "ScenePresetAssignments", EmitDefaultValue = false)]
        public List<AreaScenePresetAssignment> AreaScenePresetAssignmentForJsonSerialization
        {
            get
            {
                return AreaScenePresetAssignmentsSpecified ? AreaScenePresetAssignments : null;
            }
            set
            {
                AreaScenePresetAssignments = value;
            }
        }

        [XmlArray("WhiteTuningLevelAssignments")]
        public List<WhiteTuningLevelAssignmentDefinition> WhiteTuningLevelAssignments
        {
            get
            {
                return GetValue<List<WhiteTuningLevelAssignmentDefinition>>(PropertyType.WhiteTuningLevelAssignmentDefinition);
            }
            set
            {
                UpdateValue(PropertyType.WhiteTuningLevelAssignmentDefinition, value);
            }
        }

        /// <summary>
        /// Applies the same emptiness rule to the white tuning list: a list with zero items is not
        /// written to XML.
        /// </summary>
        [XmlIgnore]
        public bool WhiteTuningLevelAssignmentsSpecified
        {
            get
            {
                return WhiteTuningLevelAssignments.Count > 0;
            }
        }

        /// <summary>
        /// Returns null for an empty white tuning list, which keeps the member out of JSON.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "WhiteTuningLevelAssignments", EmitDefaultValue = false)]
        public List<WhiteTuningLevelAssignmentDefinition> WhiteTuningLevelAssignmentsForJsonSerialization
        {
            get
            {
                return WhiteTuningLevelAssignmentsSpecified ? WhiteTuningLevelAssignments : null;
            }
            set
            {
                WhiteTuningLevelAssignments = value;
            }
        }

        [XmlArray("UnaffectedAssignments")]
        public List<UnaffectedAssignment> UnaffectedAssignments
        {
            get
            {
                return GetValue<List<UnaffectedAssignment>>(PropertyType.UnaffectedAssignment);
            }
            set
            {
                UpdateValue(PropertyType.UnaffectedAssignment, value);
            }
        }

        /// <summary>
        /// Applies the same emptiness rule to the unaffected assignments list.
        /// </summary>
        [XmlIgnore]
        public bool UnaffectedAssignmentsSpecified
        {
            get
            {
                return UnaffectedAssignments.Count > 0;
            }
        }

        /// <summary>
        /// Returns null for an empty unaffected list, so the member is omitted from JSON.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "UnaffectedAssignments", EmitDefaultValue = false)]
        public List<UnaffectedAssignment> UnaffectedAssignmentsForJsonSerialization
        {
            get
            {
                return UnaffectedAssignmentsSpecified ? UnaffectedAssignments : null;
            }
            set
            {
                UnaffectedAssignments = value;
            }
        }

        [XmlArray("SpectrumTuningLevelAssignments")]
        public List<SpectrumTuningLevelAssignmentDefinition> SpectrumTuningLevelAssignments
        {
            get
            {
                return GetValue<List<SpectrumTuningLevelAssignmentDefinition>>(PropertyType.SpectrumTuningLevelAssignmentDefinition);
            }
            set
            {
                UpdateValue(PropertyType.SpectrumTuningLevelAssignmentDefinition, value);
            }
        }

        /// <summary>
        /// Applies the same emptiness rule to the spectrum tuning list.
        /// </summary>
        [XmlIgnore]
        public bool SpectrumTuningLevelAssignmentsSpecified
        {
            get
            {
                return SpectrumTuningLevelAssignments.Count > 0;
            }
        }

        /// <summary>
        /// Returns null for an empty spectrum tuning list, so the member is omitted from JSON.
        /// </summary>
        [XmlIgnore]
        [DataMember(Name = "SpectrumTuningLevelAssignments", EmitDefaultValue = false)]
        public List<SpectrumTuningLevelAssignmentDefinition> SpectrumTuningLevelAssignmentsForJsonSerialization
        {
            get
            {
                return SpectrumTuningLevelAssignmentsSpecified ? SpectrumTuningLevelAssignments : null;
            }
            set
            {
                SpectrumTuningLevelAssignments = value;
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Any one of the following makes this true: base data, a parent area with data, a set
        /// daylighting flag, or a non-empty list. For example, a scene whose only value is
        /// IsDaylightingScene = false still has data.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData ||
                       ParentAreaSpecified ||
                       IsDaylightingScene.HasValue ||
                       AreaScenePresetAssignmentsSpecified ||
                       WhiteTuningLevelAssignmentsSpecified ||
                       UnaffectedAssignmentsSpecified ||
                       SpectrumTuningLevelAssignmentsSpecified;
            }
        }

        /// <summary>
        /// Rebuilds the scene through the full constructor, so the copy starts with empty lists and
        /// then receives a clone of every item from the four lists, one list at a time.
        /// </summary>
        public override object Clone()
        {
            // ParentArea is unwrapped to its Area and cloned. When either ParentArea or its Area
            // is null, null is passed on and the constructor wraps it again.
            var areaSceneDefinition = new AreaSceneDefinition(Number,
                                                              Name != null ? (string)Name.Clone() : null,
                                                              Href != null ? (string)Href.Clone() : null,
                                                              Icon != null ? (string)Icon.Clone() : null,
                                                              AreaSceneType,
                                                              ParentArea != null ? ParentArea.Area != null ? (AreaHyperReference)ParentArea.Area.Clone() : null : null,
                                                              IsDaylightingScene);
            // Items are cloned one at a time into the copy's own lists, so no list or item is
            // shared with the original.
            AreaScenePresetAssignments.ForEach(areaScenePresetAssignment => areaSceneDefinition.AreaScenePresetAssignments.Add((AreaScenePresetAssignment)areaScenePresetAssignment.Clone()));
            WhiteTuningLevelAssignments.ForEach(whiteTuningLevelAssignment => areaSceneDefinition.WhiteTuningLevelAssignments.Add((WhiteTuningLevelAssignmentDefinition)whiteTuningLevelAssignment.Clone()));
            UnaffectedAssignments.ForEach(unaffectedAssignment => areaSceneDefinition.UnaffectedAssignments.Add((UnaffectedAssignment)unaffectedAssignment.Clone()));
            SpectrumTuningLevelAssignments.ForEach(spectrumTuningLevelAssignment => areaSceneDefinition.SpectrumTuningLevelAssignments.Add((SpectrumTuningLevelAssignmentDefinition)spectrumTuningLevelAssignment.Clone()));

            return areaSceneDefinition;
        }

        #endregion

        #region Protected methods

        /// <summary>
        /// Adds the six members introduced in this class to the property types that the base
        /// returns.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat(new[]
                                                               {
                                                                   PropertyType.ParentArea, PropertyType.IsDaylightingScene, PropertyType.AreaScenePresetAssignment,
                                                                   PropertyType.WhiteTuningLevelAssignmentDefinition, PropertyType.UnaffectedAssignment, PropertyType.SpectrumTuningLevelAssignmentDefinition
                                                               });
        }

        /// <summary>
        /// Base initialization runs first, then fresh empty lists are created so that the Count
        /// checks can run.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Assigns new empty lists through the setters, replacing whatever lists were stored
        /// before.
        /// </summary>
        private void CreateCollections()
        {
            AreaScenePresetAssignments = new List<AreaScenePresetAssignment>();
            WhiteTuningLevelAssignments = new List<WhiteTuningLevelAssignmentDefinition>();
            UnaffectedAssignments = new List<UnaffectedAssignment>();
            SpectrumTuningLevelAssignments = new List<SpectrumTuningLevelAssignmentDefinition>();
        }

        #endregion
    }
}
