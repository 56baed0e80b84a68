/*
 * Carries a timeclock event definition together with the level and settings assignments it
 * applies: dimmed, shade, switched, CCO, receptacle, occupancy settings and occupancy sensor
 * settings. Every part lives in the base property store under its own PropertyType key, and
 * CreateCollections fills it with an empty definition and empty lists. It runs from the dictionary
 * and string constructors and from Initialize. Each list is exposed three ways: the typed property
 * for XML, a Specified flag that is true only for a non-empty list, and a JSON view that returns
 * null when empty so it is omitted. HasData is true as soon as any one part is non-empty.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Linq.Expressions;
using System.Runtime.Serialization;
using Belridor.Services.Protocol.ProtocolDataContract.AssignmentResourceRepresentation;

namespace Belridor.Services.Protocol.ProtocolDataContract.TimeClockEventResourceRepresentation
{
	[XmlType]
	[DataContract]
	public class TimeClockEventParameters : PropertyValueObjectBase
	{
		public TimeClockEventParameters()
		{
		}

		public TimeClockEventParameters(PropertyValueDictionary values)
			: base(values)
		{
			CreateCollections();
		}

		/// <summary>
		/// Chains to the dictionary constructor with a null dictionary; CreateCollections then runs
		/// again here, resetting every part to empty.
		/// </summary>
		public TimeClockEventParameters(String href)
			: this((PropertyValueDictionary)null)
		{
			CreateCollections();
		}

		/// <summary>
		/// The event definition. Its Specified flag needs both a non-null value and HasData, so the
		/// empty definition from CreateCollections is not written out.
		/// </summary>
		[XmlElement]
		public TimeclockEventDefinition TimeclockEvent {
			get { return GetValue<TimeclockEventDefinition>(PropertyType.TimeclockEvent); }
			set { UpdateValue(PropertyType.TimeclockEvent, value); }
		}

		[XmlIgnore]
		public Boolean TimeclockEventSpecified {
			get { return TimeclockEvent != null && TimeclockEvent.HasData; }
		}        

		/// <summary>
		/// Gives JSON the event only when it has data; otherwise it returns null, which
		/// EmitDefaultValue = false drops.
		/// </summary>
		[XmlIgnore]
		[DataMember(Name = "TimeclockEvent", EmitDefaultValue = false)]
		public TimeclockEventDefinition TimeclockEventForJsonSerializer {
			get
			{
				if (TimeclockEventSpecified)
				{
					return TimeclockEvent;
				}
				return null;
			}
			set
			{
				TimeclockEvent = value;
			}
		}

		[XmlArray]
		[XmlArrayItem(ElementName = "DimmedLevelAssignment")]
		public List<DimmedLevelAssignmentDefinition> DimmedLevelAssignments {
			get { return GetValue<List<DimmedLevelAssignmentDefinition>>(PropertyType.DimmedLevelAssignments); }
			set { UpdateValue(PropertyType.DimmedLevelAssignments, value); }
		}

		/// <summary>
		/// Reads Count with no null check, so it relies on the list that CreateCollections set; the
		/// other assignment Specified flags below read Count the same way.
		/// </summary>
		[XmlIgnore]
		public Boolean DimmedLevelAssignmentsSpecified {
			get { return DimmedLevelAssignments.Count > 0; }
		}

		/// <summary>
		/// Returns null for an empty list so the JSON member is omitted; the setter stores the
		/// incoming list, which may be null.
		/// </summary>
		[XmlIgnore]
		[DataMember(Name = "DimmedLevelAssignments", EmitDefaultValue = false)]
		public List<DimmedLevelAssignmentDefinition> DimmedLevelAssignmentsForJsonSerialization {
			get
			{
				if (DimmedLevelAssignmentsSpecified)
				{
					return DimmedLevelAssignments;
				}
				return null;
			}
			set
			{
				DimmedLevelAssignments = value;
			}
		}


		[XmlArray]
		[XmlArrayItem(ElementName = "ShadeLevelAssignment")]
		public List<ShadeLevelAssignmentDefinition> ShadeLevelAssignments {
			get { return GetValue<List<ShadeLevelAssignmentDefinition>>(PropertyType.ShadeLevelAssignments); }
			set { UpdateValue(PropertyType.ShadeLevelAssignments, value); }
		}

		[XmlIgnore]
		public Boolean ShadeLevelAssignmentsSpecified {
			get { return ShadeLevelAssignments.Count > 0; }
		}

		/// <summary>
		/// The JSON member here is named ShadeLevelAssignment, singular, while the XML array keeps
		/// the property name ShadeLevelAssignments, so JSON clients read it under the singular
		/// name.
		/// </summary>
		[XmlIgnore]
		[DataMember(Name = "ShadeLevelAssignment", EmitDefaultValue = false)]
		public List<ShadeLevelAssignmentDefinition> ShadeLevelAssignmentsForJsonSerialization {
			get
			{
				if (ShadeLevelAssignmentsSpecified)
				{
					return ShadeLevelAssignments;
				}
				return null;
			}
			set
			{
				ShadeLevelAssignments = value;
			}
		}


		[XmlArray]
		[XmlArrayItem(ElementName = "SwitchedLevelAssignment")]
		public List<SwitchedLevelAssignmentDefinition> SwitchedLevelAssignments {
			get { return GetValue<List<SwitchedLevelAssignmentDefinition>>(PropertyType.SwitchedLevelAssignments); }
			set { UpdateValue(PropertyType.SwitchedLevelAssignments, value); }
		}

		[XmlIgnore]
		public Boolean SwitchedLevelAssignmentsSpecified {
			get { return SwitchedLevelAssignments.Count > 0; }
		}

		[XmlIgnore]
		[DataMember(Name = "SwitchedLevelAssignments", EmitDefaultValue = false)]
		public List<SwitchedLevelAssignmentDefinition> SwitchedLevelAssignmentsForJsonSerialization {
			get
			{
				if (SwitchedLevelAssignmentsSpecified)
				{
					return SwitchedLevelAssignments;
				}
				return null;
			}
			set
			{
				SwitchedLevelAssignments = value;
			}
		}


		[XmlArray]
		[XmlArrayItem(ElementName = "CCOLevelAssignment")]
		public List<CCOLevelAssignmentDefinition> CCOLevelAssignments {
			get { return GetValue<List<CCOLevelAssignmentDefinition>>(PropertyType.CCOLevelAssignments); }
			set { UpdateValue(PropertyType.CCOLevelAssignments, value); }
		}

		[XmlIgnore]
		public Boolean CCOLevelAssignmentsSpecified {
			get { return CCOLevelAssignments.Count > 0; }
		}

		[XmlIgnore]
		[DataMember(Name = "CCOLevelAssignments", EmitDefaultValue = false)]
		public List<CCOLevelAssignmentDefinition> CCOLevelAssignmentsForJsonSerialization {
			get
			{
				if (CCOLevelAssignmentsSpecified)
				{
					return CCOLevelAssignments;
				}
				return null;
			}
			set
			{
				CCOLevelAssignments = value;
			}
		}


		[XmlArray]
		[XmlArrayItem(ElementName = "ReceptacleLevelAssignment")]
		public List<ReceptacleLevelAssignmentDefinition> ReceptacleLevelAssignments {
			get { return GetValue<List<ReceptacleLevelAssignmentDefinition>>(PropertyType.ReceptacleLevelAssignments); }
			set { UpdateValue(PropertyType.ReceptacleLevelAssignments, value); }
		}

		[XmlIgnore]
		public Boolean ReceptacleLevelAssignmentsSpecified {
			get { return ReceptacleLevelAssignments.Count > 0; }
		}

		[XmlIgnore]
		[DataMember(Name = "ReceptacleLevelAssignments", EmitDefaultValue = false)]
		public List<ReceptacleLevelAssignmentDefinition> ReceptacleLevelAssignmentsForJsonSerialization {
			get
			{
				if (ReceptacleLevelAssignmentsSpecified)
				{
					return ReceptacleLevelAssignments;
				}
				return null;
			}
			set
			{
				ReceptacleLevelAssignments = value;
			}
		}


		/// <summary>
		/// Occupancy settings and occupancy sensor settings are separate lists with separate keys
		/// and element names, and each is written only when non-empty.
		/// </summary>
		[XmlArray]
		[XmlArrayItem(ElementName = "OccupancySettingsAssignment")]
		public List<OccupancySettingsAssignmentDefinition> OccupancySettingsAssignments {
			get { return GetValue<List<OccupancySettingsAssignmentDefinition>>(PropertyType.OccupancySettingsAssignments); }
			set { UpdateValue(PropertyType.OccupancySettingsAssignments, value); }
		}

		[XmlIgnore]
		public Boolean OccupancySettingsAssignmentsSpecified {
			get { return OccupancySettingsAssignments.Count > 0; }
		}

		[XmlIgnore]
		[DataMember(Name = "OccupancySettingsAssignments", EmitDefaultValue = false)]
		public List<OccupancySettingsAssignmentDefinition> OccupancySettingsAssignmentsForJsonSerialization {
			get
			{
				if (OccupancySettingsAssignmentsSpecified)
				{
					return OccupancySettingsAssignments;
				}
				return null;
			}
			set
			{
				OccupancySettingsAssignments = value;
			}
		}


		[XmlArray]
		[XmlArrayItem(ElementName = "OccupancySensorSettingsAssignment")]
		public List<OccupancySensorSettingsAssignmentDefinition> OccupancySensorSettingsAssignments {
			get { return GetValue<List<OccupancySensorSettingsAssignmentDefinition>>(PropertyType.OccupancySensorSettingsAssignments); }
			set { UpdateValue(PropertyType.OccupancySensorSettingsAssignments, value); }
		}

		[XmlIgnore]
		public Boolean OccupancySensorSettingsAssignmentsSpecified {
			get { return OccupancySensorSettingsAssignments.Count > 0; }
		}

		[XmlIgnore]
		[DataMember(Name = "OccupancySensorSettingsAssignments", EmitDefaultValue = false)]
		public List<OccupancySensorSettingsAssignmentDefinition> OccupancySensorSettingsAssignmentsForJsonSerialization {
			get
			{
				if (OccupancySensorSettingsAssignmentsSpecified)
				{
					return OccupancySensorSettingsAssignments;
				}
				return null;
			}
			set
			{
				OccupancySensorSettingsAssignments = value;
			}
		}

		/// <summary>
		/// True if the base holds data, the event definition has data, or any one of the seven
		/// lists has at least one entry; the empty parts placed by CreateCollections alone give
		/// false.
		/// </summary>
		public override Boolean HasData
		{
			get
			{
				return base.HasData || 
				       TimeclockEventSpecified ||
				       DimmedLevelAssignmentsSpecified ||
				       ShadeLevelAssignmentsSpecified ||
				       SwitchedLevelAssignmentsSpecified ||
				       CCOLevelAssignmentsSpecified ||
				       ReceptacleLevelAssignmentsSpecified ||
				       OccupancySensorSettingsAssignmentsSpecified ||
				       OccupancySettingsAssignmentsSpecified;
			}
		}

        public override Object Clone()
        {	
			return new TimeClockEventParameters
				{
					TimeclockEvent = TimeclockEvent == null ? null : (TimeclockEventDefinition)TimeclockEvent.Clone(),
					DimmedLevelAssignments = CopyList(DimmedLevelAssignments),
					ShadeLevelAssignments = CopyList(ShadeLevelAssignments),
					SwitchedLevelAssignments = CopyList(SwitchedLevelAssignments),
					CCOLevelAssignments = CopyList(CCOLevelAssignments),
					ReceptacleLevelAssignments = CopyList(ReceptacleLevelAssignments),
					OccupancySettingsAssignments = CopyList(OccupancySettingsAssignments),
					OccupancySensorSettingsAssignments = CopyList(OccupancySensorSettingsAssignments),
				};
		}

		private static List<T> CopyList<T>(List<T> source) where T : ProtocolDataContractBase
		{
			// Each assignment is cloned, so the copy and the original share no item.
			return source == null ? null : source.ConvertAll(item => (T)item.Clone());
		}

		/// <summary>
		/// The eight keys this object may store; each matches one property set in
		/// CreateCollections.
		/// </summary>
		protected override IEnumerable<PropertyType> GetAllowablePropertyTypes()
        {
            return new[]
                {
                   PropertyType.TimeclockEvent,
                   PropertyType.DimmedLevelAssignments,
                   PropertyType.ShadeLevelAssignments,
                   PropertyType.SwitchedLevelAssignments,
                   PropertyType.CCOLevelAssignments,
                   PropertyType.ReceptacleLevelAssignments,
                   PropertyType.OccupancySettingsAssignments,
                   PropertyType.OccupancySensorSettingsAssignments,
                };
        }

		/// <summary>
		/// Runs base initialization first and then creates the empty parts, so they are in place
		/// before any Specified flag or HasData reads Count.
		/// </summary>
		protected override void Initialize()
		{
			base.Initialize();
			CreateCollections();
		}

		/// <summary>
		/// Replaces every part with a new empty object or list through UpdateValue, so whatever
		/// these keys held before is overwritten.
		/// </summary>
		private void CreateCollections()
		{
			TimeclockEvent = new TimeclockEventDefinition();
			DimmedLevelAssignments = new List<DimmedLevelAssignmentDefinition>();
			ShadeLevelAssignments = new List<ShadeLevelAssignmentDefinition>();
			SwitchedLevelAssignments = new List<SwitchedLevelAssignmentDefinition>();
			CCOLevelAssignments = new List<CCOLevelAssignmentDefinition>();
			ReceptacleLevelAssignments = new List<ReceptacleLevelAssignmentDefinition>();
			OccupancySensorSettingsAssignments = new List<OccupancySensorSettingsAssignmentDefinition>();
			OccupancySettingsAssignments = new List<OccupancySettingsAssignmentDefinition>();
		}
	}
}
