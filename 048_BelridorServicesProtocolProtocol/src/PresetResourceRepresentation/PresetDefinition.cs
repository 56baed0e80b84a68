/*
 * Models a preset as an identified hyper-reference that carries ten lists of assignment
 * references, each kept in the base property store under its own PropertyType key. Each list is
 * exposed three ways: a property XmlSerializer writes as a wrapped array, a Specified flag that
 * drops the array when it is empty, and a JSON-only twin that returns null when empty.
 * CreateCollections gives every list a fresh empty instance from two constructors and from
 * Initialize. The Specified flags, HasData and Clone all read those lists directly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.ColorTuningResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation;
using Belridor.Services.Protocol.ProtocolDataContract.PresetAssignmentResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.PresetResourceRepresentation
{
    /// <summary>
    /// Both attributes name the type Preset for XML and JSON whatever the class is called. Under
    /// DataContract only members marked DataMember are written, so JSON sees the
    /// ForJsonSerialization twins and never the plain list properties.
    /// </summary>
    [XmlType(TypeName = "Preset")]
    [DataContract(Name = "Preset")]
    public class PresetDefinition : IdHyperReferenceBase
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create the object while
        /// reading. Unlike the other two constructors, this one does not call CreateCollections
        /// itself.
        /// </summary>
        public PresetDefinition() {}

        /// <summary>
        /// CreateCollections runs after the base constructor has handled values, so each of the ten
        /// list setters is then called with a new empty list.
        /// </summary>
        public PresetDefinition( PropertyValueDictionary values ) : base( values ) { CreateCollections(); }

        /// <summary>
        /// Sets Id and Href and then creates empty lists. Clone relies on this constructor so the
        /// copy's lists exist before elements are added to them.
        /// </summary>
        public PresetDefinition(int? id, string href) { Id = id; Href = href; CreateCollections(); }


        #region PresetAssignment

        /// <summary>
        /// Stored under the PresetAssignmentHyperReference key, not a key named after the property.
        /// XmlArray without a name uses the property name, so the wrapper and each item are both
        /// written as PresetAssignment.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "PresetAssignment")]
        public List<PresetAssignmentHyperReference> PresetAssignment
        {
            get { return GetValue<List<PresetAssignmentHyperReference>>( PropertyType.PresetAssignmentHyperReference ); }
            set { UpdateValue( PropertyType.PresetAssignmentHyperReference, value ); }
        }

        /// <summary>
        /// XmlSerializer treats a public bool named after a member plus Specified as the switch for
        /// writing that member, so an empty list produces no wrapper element. Count is read with no
        /// null check, so this depends on CreateCollections having set the list.
        /// </summary>
        [XmlIgnore]
        public bool PresetAssignmentSpecified { get { return PresetAssignment.Count != 0; } }

        /// <summary>
        /// XmlIgnore keeps this twin out of XML, and DataMember under the plain name puts it in
        /// JSON instead. Returning null for an empty list, together with EmitDefaultValue false,
        /// leaves the key out. For example, three items give a three-element PresetAssignment
        /// array, and zero items give no key at all.
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "PresetAssignment", EmitDefaultValue = false )]
        public List<PresetAssignmentHyperReference> PresetAssignmentForJsonSerialization
        {
            get
            {
                return PresetAssignmentSpecified ? PresetAssignment : null;
            }
            set
            {
                // The deserialized list is handed whole to the main property setter and is not
                // appended to the current list.
                PresetAssignment = value;
            }
        }

        #endregion

        #region WhiteTuningLevelAssignment

        /// <summary>
        /// Keyed by WhiteTuningLevelAssignmentHyperReference. Like PresetAssignment, it uses a
        /// singular name for both the wrapper and its items.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "WhiteTuningLevelAssignment")]
        public List<WhiteTuningLevelAssignmentHyperReference> WhiteTuningLevelAssignment
        {
            get { return GetValue<List<WhiteTuningLevelAssignmentHyperReference>>( PropertyType.WhiteTuningLevelAssignmentHyperReference ); }
            set { UpdateValue( PropertyType.WhiteTuningLevelAssignmentHyperReference, value ); }
        }

        /// <summary>
        /// Same Specified pattern as above, so an empty white-tuning list leaves no element in XML.
        /// </summary>
        [XmlIgnore]
        public bool WhiteTuningLevelAssignmentSpecified { get { return WhiteTuningLevelAssignment.Count != 0; } }

        [XmlIgnore]
        [DataMember( Name = "WhiteTuningLevelAssignment", EmitDefaultValue = false )]
        public List<WhiteTuningLevelAssignmentHyperReference> WhiteTuningLevelAssignmentForJsonSerialization
        {
            get
            {
                // The same list instance is returned when it has items, so JSON output reflects it
                // exactly as stored.
                return WhiteTuningLevelAssignmentSpecified ? WhiteTuningLevelAssignment : null;
            }
            set
            {
                WhiteTuningLevelAssignment = value;
            }
        }

        #endregion

        #region DimmedLevelAssignments

        /// <summary>
        /// From here on, property names are plural and match their PropertyType keys, while each
        /// XML item takes the singular name; for example, a DimmedLevelAssignments element wraps
        /// DimmedLevelAssignment elements.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "DimmedLevelAssignment")]
        public List<DimmedLevelAssignmentHyperReference> DimmedLevelAssignments
        {
            get { return GetValue<List<DimmedLevelAssignmentHyperReference>>( PropertyType.DimmedLevelAssignments ); }
            set { UpdateValue( PropertyType.DimmedLevelAssignments, value ); }
        }

        /// <summary>
        /// Example: with two dimmed entries and every other list empty, only this flag is true, so
        /// XML gets one DimmedLevelAssignments wrapper holding two items, and HasData becomes true.
        /// </summary>
        [XmlIgnore]
        public bool DimmedLevelAssignmentsSpecified { get { return DimmedLevelAssignments.Count != 0; } }

        /// <summary>
        /// Written to JSON under the plural name DimmedLevelAssignments, the same as the XML
        /// wrapper.
        /// </summary>
        [XmlIgnore]
        [DataMember( Name = "DimmedLevelAssignments", EmitDefaultValue = false )]
        public List<DimmedLevelAssignmentHyperReference> DimmedLevelAssignmentsForJsonSerialization
        {
            get
            {
                return DimmedLevelAssignmentsSpecified ? DimmedLevelAssignments : null;
            }
            set
            {
                DimmedLevelAssignments = value;
            }
        }

        #endregion

        #region ShadeLevelAssignments

        /// <summary>
        /// Shade assignments follow the same three-property pattern under the ShadeLevelAssignments
        /// key.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "ShadeLevelAssignment")]
        public List<ShadeLevelAssignmentHyperReference> ShadeLevelAssignments
        {
            get { return GetValue<List<ShadeLevelAssignmentHyperReference>>( PropertyType.ShadeLevelAssignments ); }
            set { UpdateValue( PropertyType.ShadeLevelAssignments, value ); }
        }

        [XmlIgnore]
        public bool ShadeLevelAssignmentsSpecified { get { return ShadeLevelAssignments.Count != 0; } }

        [XmlIgnore]
        [DataMember( Name = "ShadeLevelAssignments", EmitDefaultValue = false )]
        public List<ShadeLevelAssignmentHyperReference> ShadeLevelAssignmentsForJsonSerialization
        {
            get
            {
                return ShadeLevelAssignmentsSpecified ? ShadeLevelAssignments : null;
            }
            set
            {
                ShadeLevelAssignments = value;
            }
        }

        #endregion

        #region SwitchedLevelAssignments

        /// <summary>
        /// Switched assignments use the SwitchedLevelAssignments key. Items are written as
        /// SwitchedLevelAssignment elements.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "SwitchedLevelAssignment")]
        public List<SwitchedLevelAssignmentHyperReference> SwitchedLevelAssignments
        {
            get { return GetValue<List<SwitchedLevelAssignmentHyperReference>>( PropertyType.SwitchedLevelAssignments ); }
            set { UpdateValue( PropertyType.SwitchedLevelAssignments, value ); }
        }

        [XmlIgnore]
        public bool SwitchedLevelAssignmentsSpecified { get { return SwitchedLevelAssignments.Count != 0; } }

        [XmlIgnore]
        [DataMember( Name = "SwitchedLevelAssignments", EmitDefaultValue = false )]
        public List<SwitchedLevelAssignmentHyperReference> SwitchedLevelAssignmentsForJsonSerialization
        {
            get
            {
                return SwitchedLevelAssignmentsSpecified ? SwitchedLevelAssignments : null;
            }
            set
            {
                SwitchedLevelAssignments = value;
            }
        }

        #endregion

        #region CCOLevelAssignments

        /// <summary>
        /// The CCO name is used as it stands in the key, the property, the XML item name and the
        /// JSON name.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "CCOLevelAssignment")]
        public List<CCOLevelAssignmentHyperReference> CCOLevelAssignments
        {
            get { return GetValue<List<CCOLevelAssignmentHyperReference>>( PropertyType.CCOLevelAssignments ); }
            set { UpdateValue( PropertyType.CCOLevelAssignments, value ); }
        }

        [XmlIgnore]
        public bool CCOLevelAssignmentsSpecified { get { return CCOLevelAssignments.Count != 0; } }

        [XmlIgnore]
        [DataMember( Name = "CCOLevelAssignments", EmitDefaultValue = false )]
        public List<CCOLevelAssignmentHyperReference> CCOLevelAssignmentsForJsonSerialization
        {
            get
            {
                return CCOLevelAssignmentsSpecified ? CCOLevelAssignments : null;
            }
            set
            {
                CCOLevelAssignments = value;
            }
        }

        #endregion

        #region ReceptacleLevelAssignments

        /// <summary>
        /// Receptacle assignments use the ReceptacleLevelAssignments key and follow the same
        /// empty-means-omitted rule in both formats.
        /// </summary>
        [XmlArray]
        [XmlArrayItem( ElementName = "ReceptacleLevelAssignment" )]
        public List<ReceptacleLevelAssignmentHyperReference> ReceptacleLevelAssignments
        {
            get { return GetValue<List<ReceptacleLevelAssignmentHyperReference>>( PropertyType.ReceptacleLevelAssignments ); }
            set { UpdateValue( PropertyType.ReceptacleLevelAssignments, value ); }
        }

        [XmlIgnore]
        public bool ReceptacleLevelAssignmentsSpecified { get { return ReceptacleLevelAssignments.Count != 0; } }

        [XmlIgnore]
        [DataMember(Name = "ReceptacleLevelAssignments", EmitDefaultValue = false)]
        public List<ReceptacleLevelAssignmentHyperReference> ReceptacleLevelAssignmentsForJsonSerialization
        {
            get
            {
                return ReceptacleLevelAssignmentsSpecified ? ReceptacleLevelAssignments : null;
            }
            set
            {
                ReceptacleLevelAssignments = value;
            }
        }

        #endregion

        #region OccupancySettingsAssignments

        /// <summary>
        /// Occupancy settings and occupancy sensor settings below are separate lists under separate
        /// keys. Neither reads or updates the other.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "OccupancySettingsAssignment")]
        public List<OccupancySettingsAssignmentHyperReference> OccupancySettingsAssignments
        {
            get { return GetValue<List<OccupancySettingsAssignmentHyperReference>>( PropertyType.OccupancySettingsAssignments ); }
            set { UpdateValue( PropertyType.OccupancySettingsAssignments, value ); }
        }
        
        [XmlIgnore]
        public bool OccupancySettingsAssignmentsSpecified { get { return OccupancySettingsAssignments.Count != 0; } }
        
        [XmlIgnore]
        [DataMember( Name = "OccupancySettingsAssignments", EmitDefaultValue = false )]
        public List<OccupancySettingsAssignmentHyperReference> OccupancySettingsAssignmentsForJsonSerialization
        {
            get
            {
                return OccupancySettingsAssignmentsSpecified ? OccupancySettingsAssignments : null;
            }
            set
            {
                OccupancySettingsAssignments = value;
            }
        }
        #endregion

        #region OccupancySensorSettingsAssignments

        /// <summary>
        /// Sensor-settings list, written with OccupancySensorSettingsAssignment items. It is
        /// independent of OccupancySettingsAssignments above.
        /// </summary>
        [XmlArray]
        [XmlArrayItem( ElementName = "OccupancySensorSettingsAssignment" )]
        public List<OccupancySensorSettingsAssignmentHyperReference> OccupancySensorSettingsAssignments
        {
            get { return GetValue<List<OccupancySensorSettingsAssignmentHyperReference>>( PropertyType.OccupancySensorSettingsAssignments ); }
            set { UpdateValue( PropertyType.OccupancySensorSettingsAssignments, value ); }
        }

        [XmlIgnore]
        public bool OccupancySensorSettingsAssignmentsSpecified { get { return OccupancySensorSettingsAssignments.Count != 0; } }

        [XmlIgnore]
        [DataMember(Name = "OccupancySensorSettingsAssignments", EmitDefaultValue = false)]
        public List<OccupancySensorSettingsAssignmentHyperReference> OccupancySensorSettingsAssignmentsForJsonSerialization
        {
            get
            {
                return OccupancySensorSettingsAssignmentsSpecified ? OccupancySensorSettingsAssignments : null;
            }
            set
            {
                OccupancySensorSettingsAssignments = value;
            }
        }
        #endregion

        #region StartSequenceAssignments
        
        /// <summary>
        /// Start-sequence assignments use the StartSequenceAssignments key and complete the ten
        /// lists that HasData, Clone and CreateCollections walk.
        /// </summary>
        [XmlArray]
        [XmlArrayItem(ElementName = "StartSequenceAssignment")]
        public List<StartSequenceAssignmentHyperReference> StartSequenceAssignments
        {
            get { return GetValue<List<StartSequenceAssignmentHyperReference>>(PropertyType.StartSequenceAssignments); }
            set { UpdateValue(PropertyType.StartSequenceAssignments, value); }
        }
        
        [XmlIgnore]
        public bool StartSequenceAssignmentsSpecified { get { return StartSequenceAssignments.Count != 0; } }
        
        [XmlIgnore]
        [DataMember(Name = "StartSequenceAssignments", EmitDefaultValue = false)]
        public List<StartSequenceAssignmentHyperReference> StartSequenceAssignmentsForJsonSerialization
        {
            get
            {
                return StartSequenceAssignmentsSpecified ? StartSequenceAssignments : null;
            }
            set
            {
                StartSequenceAssignments = value;
            }
        }
        #endregion
        
        /// <summary>
        /// True when the base reports data or any of the ten lists is non-empty. Evaluation stops
        /// at the first true term. A preset with only one shade entry is therefore reported as
        /// holding data even when the base alone is false.
        /// </summary>
        public override bool HasData
        {
            get
            {
                return base.HasData ||
                    PresetAssignmentSpecified ||
                    WhiteTuningLevelAssignmentSpecified ||
                    DimmedLevelAssignmentsSpecified ||
                    ShadeLevelAssignmentsSpecified ||
                    SwitchedLevelAssignmentsSpecified ||
					CCOLevelAssignmentsSpecified ||
					ReceptacleLevelAssignmentsSpecified ||
                    OccupancySettingsAssignmentsSpecified ||
                    OccupancySensorSettingsAssignmentsSpecified ||
                    StartSequenceAssignmentsSpecified;
            }
        }

        /// <summary>
        /// Returns a deep copy of Id, Href and the ten lists. Each list element is cloned on its
        /// own, so changing the copy's lists or elements leaves the original untouched.
        /// </summary>
        public override object Clone()
        {
            // String.Clone returns the same string instance. A null Href is passed on as null
            // without a call.
            PresetDefinition presetDefinitionClone = new PresetDefinition(Id, Href != null ? (string)Href.Clone() : null);
            
            // ForEach walks each source list front to back, so the copies keep the original
            // element order. Each cast matches the element type of the list being filled.
            PresetAssignment.ForEach(presetAssignmentHyperReference => presetDefinitionClone.PresetAssignment.Add((PresetAssignmentHyperReference)presetAssignmentHyperReference.Clone()));
            WhiteTuningLevelAssignment.ForEach(whiteTuningLevelAssignment => presetDefinitionClone.WhiteTuningLevelAssignment.Add((WhiteTuningLevelAssignmentHyperReference)whiteTuningLevelAssignment.Clone()));
            DimmedLevelAssignments.ForEach(dimmedLevelAssignment => presetDefinitionClone.DimmedLevelAssignments.Add((DimmedLevelAssignmentHyperReference)dimmedLevelAssignment.Clone()));
            ShadeLevelAssignments.ForEach(shadeLevelAssignment => presetDefinitionClone.ShadeLevelAssignments.Add((ShadeLevelAssignmentHyperReference)shadeLevelAssignment.Clone()));
            SwitchedLevelAssignments.ForEach(switchedLevelAssignment => presetDefinitionClone.SwitchedLevelAssignments.Add((SwitchedLevelAssignmentHyperReference)switchedLevelAssignment.Clone()));
            CCOLevelAssignments.ForEach(ccoLevelAssignment => presetDefinitionClone.CCOLevelAssignments.Add((CCOLevelAssignmentHyperReference)ccoLevelAssignment.Clone()));
			ReceptacleLevelAssignments.ForEach(receptacleLevelAssignment => presetDefinitionClone.ReceptacleLevelAssignments.Add((ReceptacleLevelAssignmentHyperReference)receptacleLevelAssignment.Clone()));
            OccupancySettingsAssignments.ForEach(occupancySettingsAssignment => presetDefinitionClone.OccupancySettingsAssignments.Add((OccupancySettingsAssignmentHyperReference)occupancySettingsAssignment.Clone()));
            OccupancySensorSettingsAssignments.ForEach(occupancySensorSettingsAssignment => presetDefinitionClone.OccupancySensorSettingsAssignments.Add((OccupancySensorSettingsAssignmentHyperReference)occupancySensorSettingsAssignment.Clone()));
            StartSequenceAssignments.ForEach(startSequenceAssignment => presetDefinitionClone.StartSequenceAssignments.Add((StartSequenceAssignmentHyperReference)startSequenceAssignment.Clone()));

            return presetDefinitionClone;
        }

        /// <summary>
        /// Adds the ten list keys to the base set rather than replacing it. A new list property
        /// needs its key here as well as in CreateCollections, HasData and Clone.
        /// </summary>
        protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return base.GetAllowablePropertyTypes().Concat( new[]           {

                PropertyType.PresetAssignmentHyperReference,
                PropertyType.WhiteTuningLevelAssignmentHyperReference,
                PropertyType.DimmedLevelAssignments,
                PropertyType.ShadeLevelAssignments,
                PropertyType.SwitchedLevelAssignments,
                PropertyType.CCOLevelAssignments,
				PropertyType.ReceptacleLevelAssignments,
                PropertyType.OccupancySettingsAssignments,
                PropertyType.OccupancySensorSettingsAssignments,
                PropertyType.StartSequenceAssignments,
            } );
        }

        /// <summary>
        /// The base step runs first and the lists are recreated afterwards, so once this returns
        /// every list is empty and every Specified flag is false.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            CreateCollections();
        }

        /// <summary>
        /// Assigns a new empty list to each of the ten properties through their setters, so every
        /// later Count check and Add has an instance to work on.
        /// </summary>
        void CreateCollections()
        {
            PresetAssignment = new List<PresetAssignmentHyperReference>();
            WhiteTuningLevelAssignment = new List<WhiteTuningLevelAssignmentHyperReference>();
            DimmedLevelAssignments = new List<DimmedLevelAssignmentHyperReference>();
            ShadeLevelAssignments = new List<ShadeLevelAssignmentHyperReference>();
            SwitchedLevelAssignments = new List<SwitchedLevelAssignmentHyperReference>();
            CCOLevelAssignments = new List<CCOLevelAssignmentHyperReference>();
			ReceptacleLevelAssignments = new List<ReceptacleLevelAssignmentHyperReference>();
            OccupancySettingsAssignments = new List<OccupancySettingsAssignmentHyperReference>();
            OccupancySensorSettingsAssignments = new List<OccupancySensorSettingsAssignmentHyperReference>();
            StartSequenceAssignments = new List<StartSequenceAssignmentHyperReference>();
        }
    }
}
