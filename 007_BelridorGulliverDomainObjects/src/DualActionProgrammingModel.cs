/*
 * Keeps the press, release, optional double-tap and grace-period presets of one input in step,
 * each preset held in a PresetContainer that is built on first access. Add, delete and move events
 * on the press, release and double-tap preset lists are mirrored into the other two. Each handler
 * detaches its peer handlers first, so a mirrored edit does not bounce back as a new event.
 * Property handlers on single press and release assignments copy occupancy-related command types
 * between matching entries. Loading, saving, cloning, conversion from other models and processor
 * mapping all work through these containers, and bulk edits run with the handlers detached.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Belridor.Gulliver.DomainObjects
{
	/// <summary>
	/// Most members read ReleasePreset and AllowDoubleTap.Value directly, so both are expected to
	/// be set once the model is initialized. PressPreset is routinely null, which happens under a
	/// vacancy-programmed occupancy group, and is null-checked almost everywhere.
	/// </summary>
	public class DualActionProgrammingModel : ProgrammingModel
	{
		/// <summary>
		/// Built on first read by PressPresetContainer, which also picks its label from the
		/// ancestors at that moment.
		/// </summary>
		private PresetContainer pressPresetContainer;

		#region protected attributes

		/// <summary>
		/// Built on first read; it holds a preset only while AllowDoubleTap is true, and
		/// SetPropertyInternal creates or clears that preset.
		/// </summary>
		private PresetContainer doubleTapPresetContainer;

		/// <summary>
		/// Built on first read by ReleasePresetContainer; the press and double-tap lists are
		/// mirrored into it.
		/// </summary>
		private PresetContainer releasePresetContainer;

		/// <summary>
		/// No list-changed handler is passed for this container, so grace-period assignments are
		/// never mirrored into the other presets.
		/// </summary>
		private PresetContainer gracePeriodPresetContainer;
		#endregion

		#region Constructor/Destructor

		/// <summary>
		/// Runs once per type before first use and registers the business rules that PreValidate in
		/// SetPropertyInternal later checks for this type.
		/// </summary>
		static DualActionProgrammingModel()
		{
			ProgrammingModelSpannedAcrossSystem.Create(typeof (DualActionProgrammingModel), I18NStringKey.ProgrammingModelSpansAcrossLightingSystemErrorMessage);
			// The area-and-zone rule is bound only to the "PressPreset" property, so release and
			// double-tap assignments are not checked by it.
			CanProgramAreaAndZoneOnSamePreset.Create(typeof (DualActionProgrammingModel), "PressPreset", I18NStringKey.AreaAndZoneOnSamePresetErrorMessage);
		}

		/// <summary>
		/// Sets only the object type; it attaches no parent and skips SetDefaultValues.
		/// </summary>
		internal DualActionProgrammingModel()
		{
			ObjectType = ObjectType.DualActionProgrammingModel;
		}

		/// <summary>
		/// Every model made through this constructor gets the name "DAPM".
		/// </summary>
		private DualActionProgrammingModel(ProjectDomainObjectBase belridorParent)
			: this("DAPM", belridorParent)
		{
		}

		private DualActionProgrammingModel(string name, ProjectDomainObjectBase belridorParent)
			: base(name, belridorParent, ObjectType.DualActionProgrammingModel)
		{
			// Runs after the base constructor has attached the parent, because SetDefaultValues
			// inspects IsParentVoiceCommandKeypad.
			SetDefaultValues();
		}

		#endregion

		#region public properties

		/// <summary>
		/// False only when an ancestor occupancy group uses Vacancy programming; with no occupancy
		/// group, or with Occupancy programming, it is true.
		/// </summary>
		public bool IsPressPresetApplicable
		{
			get
			{
				var flag = true;
				var occupancyGroup = GetAncestorObject(ObjectType.OccupancyGroup) as OccupancyGroup;
				if (occupancyGroup != null && occupancyGroup.OccupancyProgrammingType == OccupancyProgrammingType.Vacancy)
				{
					flag = false;
				}

				return flag;
			}
		}

		/// <summary>
		/// On first read, the label is chosen by the first match in this order: contact closure
		/// input, occupancy group, partition wall, voice-command keypad, door, then a generic press
		/// label. The label is fixed at creation, so a later change of ancestors does not relabel
		/// it.
		/// </summary>
		public PresetContainer PressPresetContainer
		{
			get
			{
				if (pressPresetContainer == null)
				{
					var controlSensorConnection = (ContactClosureInputSensorConnection)GetAncestorObject(ObjectType.ContactClosureInputSensorConnection);
					if (controlSensorConnection != null)
					{
						// A normally open contact labels press as the closed-contact command; the
						// release container uses the opposite label, and a normally closed contact
						// swaps the two.
						if (controlSensorConnection.ContactClosureInputNormalState == ContactNormalState.NormallyOpen)
						{
							pressPresetContainer = new PresetContainer(this, modelInfoStringManager.GetString(I18NStringKey.ClosedContactCommand, null), pressPreset_BelridorListChanged, "PressPreset");
						}
						else
						{
							pressPresetContainer = new PresetContainer(this, modelInfoStringManager.GetString(I18NStringKey.OpenedContactCommand, null), pressPreset_BelridorListChanged, "PressPreset");
						}
					}
					else if (GetAncestorObject(ObjectType.OccupancyGroup) != null)
					{
						pressPresetContainer = new PresetContainer(this, modelInfoStringManager.GetString(I18NStringKey.OccupiedCommand, null), pressPreset_BelridorListChanged, "PressPreset");
					}
					else if (GetAncestorObject(ObjectType.PartitionWall) != null)
					{
						pressPresetContainer = new PresetContainer(this, modelInfoStringManager.GetString(I18NStringKey.OpenCommand, null), pressPreset_BelridorListChanged, "PressPreset");
					}
					else if (IsParentVoiceCommandKeypad)
					{
						pressPresetContainer = new PresetContainer(this, VisualIdManager.GetManager().GetString(VisualId.OnCommand), pressPreset_BelridorListChanged, "PressPreset");
					}
					else if (GetAncestorObject(ObjectType.Door) != null)
					{
						pressPresetContainer = new PresetContainer(this, modelInfoStringManager.GetString(I18NStringKey.OpenedContactCommand, null), pressPreset_BelridorListChanged, "PressPreset");
					}
					else
					{
						pressPresetContainer = new PresetContainer(this, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.PressCommand, null), pressPreset_BelridorListChanged, "PressPreset");
					}

					// Replacing the preset object inside the container raises "Preset", and the
					// handler then seeds release and double-tap from the new preset's assignments.
					pressPresetContainer.PropertyChanged += pressPresetContainer_PropertyChanged;
				}

				return pressPresetContainer;
			}
		}

		/// <summary>
		/// When a new press preset object is installed, each of its assignments is passed to
		/// OnPresetAssignmentAddedToPressPreset with its list position. The double-tap and release
		/// list handlers are detached during the walk so the added entries are not mirrored back
		/// into press. For a shared press preset, the third argument is false, so only the
		/// double-tap preset is seeded and the release preset is left as it is.
		/// </summary>
		private void pressPresetContainer_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Preset")
			{
				if (AllowDoubleTap.GetValueOrDefault())
				{
					DoubleTapPreset.BelridorListChanged -= doubleTapPreset_BelridorListChanged;
				}

				ReleasePreset.BelridorListChanged -= releasePreset_BelridorListChanged;
				for (var i = 0; i < PressPreset.ObservablePresetAssignments.Count; i++)
				{
					// Passing i keeps order: the third press entry, i = 2, lands at index 2
					// wherever the mirror uses the index.
					OnPresetAssignmentAddedToPressPreset(PressPreset.ObservablePresetAssignments[i], i, !PressPreset.IsShared);
				}

				if (AllowDoubleTap.GetValueOrDefault())
				{
					DoubleTapPreset.BelridorListChanged += doubleTapPreset_BelridorListChanged;
				}

				ReleasePreset.BelridorListChanged += releasePreset_BelridorListChanged;
			}
		}

		/// <summary>
		/// The setter is internal, so outside code changes the press preset through
		/// SetPropertyInternal("PressPreset"), which runs business-rule prevalidation first.
		/// </summary>
		public Preset PressPreset
		{
			get
			{
				return PressPresetContainer.Preset;
			}

			internal set
			{
				PressPresetContainer.Preset = value;
			}
		}

		/// <summary>
		/// The label is a fixed, non-localized string, and no list handler is attached, unlike the
		/// other three containers.
		/// </summary>
		public PresetContainer GracePeriodPresetContainer
		{
			get
			{
				if (gracePeriodPresetContainer == null)
				{
					gracePeriodPresetContainer = new PresetContainer(this, "GracePeriod", null, "GracePeriod");
				}
				return gracePeriodPresetContainer;
			}
		}

		/// <summary>
		/// Read only by GetDoubleTapPresetId in this class, as a fallback processor ID for
		/// occupancy groups with a grace period.
		/// </summary>
		public Preset GracePeriodPreset
		{
			get
			{
				return GracePeriodPresetContainer.Preset;
			}

			internal set
			{
				GracePeriodPresetContainer.Preset = value;
			}
		}

		/// <summary>
		/// Uses the same ancestor order as PressPresetContainer with the opposite labels: opened
		/// against closed contact, unoccupied, close, off for a voice-command keypad, closed
		/// contact for a door, or a generic release label.
		/// </summary>
		public PresetContainer ReleasePresetContainer
		{
			get
			{
				if (releasePresetContainer == null)
				{
					var controlSensorConnection = (ContactClosureInputSensorConnection)GetAncestorObject(ObjectType.ContactClosureInputSensorConnection);
					if (controlSensorConnection != null)
					{
						if (controlSensorConnection.ContactClosureInputNormalState == ContactNormalState.NormallyOpen)
						{
							releasePresetContainer = new PresetContainer(this, modelInfoStringManager.GetString(I18NStringKey.OpenedContactCommand, null), releasePreset_BelridorListChanged, "ReleasePreset");
						}
						else
						{
							releasePresetContainer = new PresetContainer(this, modelInfoStringManager.GetString(I18NStringKey.ClosedContactCommand, null), releasePreset_BelridorListChanged, "ReleasePreset");
						}
					}
					else if (GetAncestorObject(ObjectType.OccupancyGroup) != null)
					{
						releasePresetContainer = new PresetContainer(this, modelInfoStringManager.GetString(I18NStringKey.UnoccupiedCommand, null), releasePreset_BelridorListChanged, "ReleasePreset");
					}
					else if (GetAncestorObject(ObjectType.PartitionWall) != null)
					{
						releasePresetContainer = new PresetContainer(this, modelInfoStringManager.GetString(I18NStringKey.CloseCommand, null), releasePreset_BelridorListChanged, "ReleasePreset");
					}
					else if (IsParentVoiceCommandKeypad)
					{
						releasePresetContainer = new PresetContainer(this, VisualIdManager.GetManager().GetString(VisualId.OffCommand), releasePreset_BelridorListChanged, "ReleasePreset");
					}
					else if (GetAncestorObject(ObjectType.Door) != null)
					{
						releasePresetContainer = new PresetContainer(this, modelInfoStringManager.GetString(I18NStringKey.ClosedContactCommand, null), releasePreset_BelridorListChanged, "ReleasePreset");
					}
					else
					{
						releasePresetContainer = new PresetContainer(this, modelInfoStringManager.GetString(I18NStringKey.ReleaseCommand, null), releasePreset_BelridorListChanged, "ReleasePreset");
					}

					releasePresetContainer.PropertyChanged += releasePresetContainer_PropertyChanged;
				}

				return releasePresetContainer;
			}
		}

		/// <summary>
		/// The counterpart of the press handler. Every assignment of a newly installed release
		/// preset is added to press (when present) and to double-tap. The double-tap and press list
		/// handlers are detached around the walk. There is no shared-preset check here.
		/// </summary>
		private void releasePresetContainer_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "Preset")
			{
				if (AllowDoubleTap.GetValueOrDefault())
				{
					DoubleTapPreset.BelridorListChanged -= doubleTapPreset_BelridorListChanged;
				}

				// The press preset may be null here, for example under a vacancy occupancy group,
				// so its handler is only touched when it exists.
				if (PressPreset != null)
				{
					PressPreset.BelridorListChanged -= pressPreset_BelridorListChanged;
				}

				for (var i = 0; i < ReleasePreset.ObservablePresetAssignments.Count; i++)
				{
					OnPresetAssignmentAddedToReleasePreset(ReleasePreset.ObservablePresetAssignments[i], i);
				}

				if (AllowDoubleTap.GetValueOrDefault())
				{
					DoubleTapPreset.BelridorListChanged += doubleTapPreset_BelridorListChanged;
				}

				if (PressPreset != null)
				{
					PressPreset.BelridorListChanged += pressPreset_BelridorListChanged;
				}
			}
		}

		public Preset ReleasePreset
		{
			get
			{
				return ReleasePresetContainer.Preset;
			}

			internal set
			{
				ReleasePresetContainer.Preset = value;
			}
		}

		/// <summary>
		/// Built on first read, even while AllowDoubleTap is false; Preset then stays empty until
		/// double-tap is enabled.
		/// </summary>
		public PresetContainer DoubleTapPresetContainer
		{
			get
			{
				if (doubleTapPresetContainer == null)
				{
					doubleTapPresetContainer = new PresetContainer(this, modelInfoStringManager.GetString(I18NStringKey.DoubleTapCommand, null), doubleTapPreset_BelridorListChanged, "DoubleTapPreset");
				}

				return doubleTapPresetContainer;
			}
		}

		public Preset DoubleTapPreset
		{
			get
			{
				return DoubleTapPresetContainer.Preset;
			}

			// Throws only when AllowDoubleTap is explicitly false. With AllowDoubleTap null,
			// GetValueOrDefault gives false, which matches, but HasValue is false, so the
			// non-short-circuit & yields false and the set goes ahead. The reference check skips
			// assigning the instance already held.
			internal set
			{
				var flag = AllowDoubleTap;
				const bool doubleTapNotAllowed = false;
				if (flag.GetValueOrDefault() == doubleTapNotAllowed & flag.HasValue)
				{
					throw new BelridorInvalidArgumentException(I18NStringKey.NotApplicableDoubleTapWhileSettingPreset);
				}

				if (!ReferenceEquals(DoubleTapPresetContainer.Preset, value))
				{
					DoubleTapPresetContainer.Preset = value;
				}
			}
		}

		/// <summary>
		/// Rebuilt into the base field on every read, in the order press, release, double-tap.
		/// Press is included only when there is no occupancy group or it uses Occupancy
		/// programming. AllowDoubleTap.Value needs a value here, because reading Value on a null
		/// nullable throws InvalidOperationException.
		/// </summary>
		protected override List<Preset> ChildPresets
		{
			get
			{
				childPresets = new List<Preset>();
				if (PressPreset != null)
				{
					var occupancyGroup = GetAncestorObject(ObjectType.OccupancyGroup) as OccupancyGroup;
					if (occupancyGroup == null || occupancyGroup.OccupancyProgrammingType == OccupancyProgrammingType.Occupancy)
					{
						childPresets.Add(PressPreset);
					}
				}

				if (ReleasePreset != null)
				{
					childPresets.Add(ReleasePreset);
				}

				if (AllowDoubleTap.Value)
				{
					childPresets.Add(DoubleTapPreset);
				}

				return childPresets;
			}
		}

		/// <summary>
		/// Clears and refills the inherited list, so a list returned earlier changes contents on
		/// the next read. Each child preset is matched against press, then release, then
		/// double-tap, and the first match picks the container.
		/// </summary>
		public override List<PresetContainer> ChildPresetContainers
		{
			get
			{
				childPresetContainers.Clear();
				foreach (var preset in ChildPresets)
				{
					if (preset == PressPreset)
					{
						childPresetContainers.Add(PressPresetContainer);
					}
					else if (preset == ReleasePreset)
					{
						childPresetContainers.Add(ReleasePresetContainer);
					}
					else if (preset == DoubleTapPreset)
					{
						childPresetContainers.Add(DoubleTapPresetContainer);
					}
				}

				return childPresetContainers;
			}
		}

		#endregion

		#region methods

		internal new static DualActionProgrammingModel Create(ProjectDomainObjectBase belridorParent)
		{
			return new DualActionProgrammingModel(belridorParent);
		}

		/// <summary>
		/// A null or empty name falls back to the single-argument constructor and the default name
		/// "DAPM".
		/// </summary>
		internal static new DualActionProgrammingModel Create(string name, ProjectDomainObjectBase belridorParent)
		{
			if (string.IsNullOrEmpty(name))
			{
				return new DualActionProgrammingModel(belridorParent);
			}

			return new DualActionProgrammingModel(name, belridorParent);
		}

		/// <summary>
		/// Creates the press preset only when press applies (not vacancy) and always creates the
		/// release preset. No double-tap preset is created here; that happens when AllowDoubleTap
		/// is set to true.
		/// </summary>
		internal override void OnInitialized()
		{
			if (IsPressPresetApplicable)
			{
				PressPresetContainer.CreateNewLocalPreset();
			}

			ReleasePresetContainer.CreateNewLocalPreset();
			base.OnInitialized();
		}

		/// <summary>
		/// Events are suppressed for the whole load so that filling fields and fetching presets
		/// raises no change notifications, and MarkOld runs only after suppression ends. The model
		/// is added to the cache before its presets are fetched, so it is already cached while they
		/// load.
		/// </summary>
		protected override void InitializeFromDatabase(IBelridorDataReader reader)
		{
			SuppressEvent = true;
			id = reader.GetNotNullUInt32("ProgrammingModelID");
			var whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
			templateID = reader.GetUInt32("TemplateID");
			templateUsedID = reader.GetUInt32("TemplateUsedID");
			templateReferenceID = reader.GetUInt32("TemplateReferenceID");
			templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
			SetWhereUsed(whereUsedId);
			name = reader.GetNotNullString("Name");
			databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
			sortOrder = reader.GetNotNullInt32("SortOrder");
			ledLogic = (LedLogicType)reader.GetByte("LedLogic");
			useReverseLedLogic = reader.GetBool("UseReverseLedLogic");
			notes = reader.GetNotNullString("Notes");
			stopQedShadesIfMoving = reader.GetBool("StopQedShadesIfMoving");
			// ControlType is nullable in the reader; when it is null, lightingControlType keeps
			// whatever value it already had.
			if (reader.GetNullableByte("ControlType").HasValue)
			{
				lightingControlType = (LightingControlType)reader.GetByte("ControlType");
			}

			// ParentType must be non-null, because Value on an empty nullable throws.
			SetParent((ObjectType)reader.GetUInt16("ParentType").Value, reader.GetUInt32("ParentID"));
			Cache.GetCache().Add(this);
			// Each preset is fetched only when its ID column is non-null; a missing column leaves
			// that container without a preset.
			if (reader.GetUInt32("PressPresetID").HasValue)
			{
				PressPresetContainer.FetchPreset(reader.GetUInt32("PressPresetID").Value);
			}

			allowDoubleTap = reader.GetBool("AllowDoubleTap");
			if (reader.GetUInt32("ReleasePresetID").HasValue)
			{
				ReleasePresetContainer.FetchPreset(reader.GetUInt32("ReleasePresetID").Value);
			}

			if (reader.GetUInt32("DoubleTapPresetID").HasValue)
			{
				DoubleTapPresetContainer.FetchPreset(reader.GetUInt32("DoubleTapPresetID").Value);
			}

			// Hooks the assignment-level handlers of the loaded press and release presets before
			// events are re-enabled.
			AddPropertyChangedHandler();
			SuppressEvent = false;
			MarkOld();
			xid = reader.GetString("Xid");
			// Records stored without an Xid get one generated on load.
			if (xid == null)
			{
				generateXID(true);
			}
		}

		/// <summary>
		/// Double-tap always starts disabled. Models under a time-clock event or a domain return
		/// before the base defaults and the LED-logic preference are applied.
		/// </summary>
		internal override void InitializeDefaultValuesFromPreference()
		{
			allowDoubleTap = false;
			if (BelridorParent is TimeClockEvent || BelridorParent is Domain)
			{
				return;
			}

			base.InitializeDefaultValuesFromPreference();
			var preferenceDomainObject = ProgrammingModelFactory.GetDefaultLedLogicPreferenceForProgrammingModelType(ProgrammingModelType.DualActionProgrammingModel);
			if (preferenceDomainObject != null)
			{
				// The stored preference value is cast directly to LedLogicType, so it must hold a
				// valid member of that enum.
				LedLogic = (LedLogicType)preferenceDomainObject.PreferenceValue;
			}
		}

		/// <summary>
		/// Wraps the parent ID in a lazy reference whose fetch method matches the parent type.
		/// Parent types not listed fall through and set no parent.
		/// </summary>
		protected override void SetParent(ObjectType parentObjectType, uint? parentID)
		{
			switch (parentObjectType)
			{
				case ObjectType.Domain:
					SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Domain.Fetch));
					break;
				case ObjectType.ContactClosureInputSensorConnection:
					SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, SensorConnection.Fetch));
					break;
				case ObjectType.Button:
					SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, KeypadButton.Fetch));
					break;
				case ObjectType.PartitionWall:
					SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, PartitionWall.Fetch));
					break;
				case ObjectType.ConditionalState:
					SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ConditionalState.Fetch));
					break;
				case ObjectType.OccupancyGroup:
					SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, OccupancyGroup.Fetch));
					break;
				case ObjectType.LoadShedding:
					SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, LoadShedding.Fetch));
					break;
				case ObjectType.Door:
					SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Door.Fetch));
					break;
			}
		}

		/// <summary>
		/// Each -= runs before its matching +=, so calling this twice still leaves each press and
		/// release assignment with one subscription. Double-tap assignments get no property
		/// handler.
		/// </summary>
		private void AddPropertyChangedHandler()
		{
			if (ReleasePreset != null)
			{
				foreach (var presetAssignment in ReleasePreset.GetChildPresetAssignments())
				{
					presetAssignment.PropertyChanged -= releasePresetAssignment_PropertyChanged;
					presetAssignment.PropertyChanged += releasePresetAssignment_PropertyChanged;
				}
			}

			if (PressPreset != null)
			{
				foreach (var presetAssignment2 in PressPreset.GetChildPresetAssignments())
				{
					presetAssignment2.PropertyChanged -= pressPresetAssignment_PropertyChanged;
					presetAssignment2.PropertyChanged += pressPresetAssignment_PropertyChanged;
				}
			}
		}

		/// <summary>
		/// Voice-command keypad parents default to StayOffWhenPressed LED logic; other parents keep
		/// the inherited default.
		/// </summary>
		private void SetDefaultValues()
		{
			if (IsParentVoiceCommandKeypad)
			{
				LedLogic = LedLogicType.StayOffWhenPressed;
			}
		}

		/// <summary>
		/// Clears all four containers, including double-tap and grace period, whether or not
		/// double-tap is enabled.
		/// </summary>
		protected override void DeleteDescendants()
		{
			PressPresetContainer.Clear();
			ReleasePresetContainer.Clear();
			DoubleTapPresetContainer.Clear();
			GracePeriodPresetContainer.Clear();
		}

		/// <summary>
		/// Prevalidation runs before any change and may reject it. The previous value is returned.
		/// For AllowDoubleTap, only a real change acts: true creates a fresh local double-tap
		/// preset and seeds it from press, false clears the container, and then the change is
		/// raised and the model marked dirty. Here propertyValue must be a boxed bool.
		/// </summary>
		public override object SetPropertyInternal(string propertyName, object propertyValue)
		{
			BusinessRuleManager.GetInstance().PreValidate(GetType(), this, propertyName, propertyValue);
			object result;
			switch (propertyName)
			{
				case "AllowDoubleTap":
					result = AllowDoubleTap;
					if (this.allowDoubleTap != (bool ?) propertyValue)
					{
						this.allowDoubleTap = (bool?)propertyValue;
						if ((bool)propertyValue)
						{
							DoubleTapPresetContainer.CreateNewLocalPreset();
							InitializeDoubleTapPresetAssignments();
						}
						else
						{
							DoubleTapPresetContainer.Clear();
						}

						RaisePropertyChangeAndMarkDirty("AllowDoubleTap");
						break;
					}

					break;
				// The preset cases go through the internal setters, so the container "Preset"
				// handlers then re-seed the other presets.
				case "PressPreset":
					result = PressPreset;
					PressPreset = (Preset)propertyValue;
					break;
				case "ReleasePreset":
					result = ReleasePreset;
					ReleasePreset = (Preset)propertyValue;
					break;
				case "DoubleTapPreset":
					result = DoubleTapPreset;
					DoubleTapPreset = (Preset)propertyValue;
					break;
				default:
					result = base.SetPropertyInternal(propertyName, propertyValue);
					break;
			}

			return result;
		}

		/// <summary>
		/// Only "PressPreset" detaches anything; any other property name is ignored.
		/// </summary>
		public override void RemovePresetAssignmentHandler(string presetProperty)
		{
			if (presetProperty == "PressPreset")
			{
				RemoveListnersOfPressPresetAssignments();
			}
		}

		/// <summary>
		/// A model under a manually programmed control station or enclosure is mapped by Id alone.
		/// Otherwise the parent's processor list and master processor are used when the list is
		/// non-empty and the master is set, with an Id-only mapping as the last case. The parent
		/// must be a ProjectDomainObjectBase, because it is cast directly.
		/// </summary>
		public override void CompileProcessorsToTransferTo()
		{
			if (GetAncestorObject(ObjectType.ControlStationDevice) is ControlStationDevice controlStationDevice && controlStationDevice.IsManuallyProgrammed)
			{
				ObjectToProcessorMap.Add(Id);
				return;
			}

			if (GetAncestorObject(ObjectType.EnclosureDevice) is EnclosureDevice enclosureDevice && enclosureDevice.IsManuallyProgrammed)
			{
				ObjectToProcessorMap.Add(Id);
				return;
			}

			var processorsToTransferToIds = ((ProjectDomainObjectBase)BelridorParent).ProcessorsToTransferToIds;
			var masterProcessorId = ((ProjectDomainObjectBase)BelridorParent).MasterProcessorId;
			if (processorsToTransferToIds.Count > 0 && masterProcessorId.HasValue)
			{
				ObjectToProcessorMap.Add(this, processorsToTransferToIds, masterProcessorId);
				return;
			}

			ObjectToProcessorMap.Add(Id);
		}

		internal override void OrphanAllPresets()
		{
			OrphanPressPreset();
			OrphanDoubleTapPreset();
			OrphanReleasePreset();
		}

		/// <summary>
		/// Reports only the objects assigned in the press preset; release and double-tap are not
		/// consulted, and a missing press preset yields an empty read-only list.
		/// </summary>
		public override ReadOnlyCollection<IAssignableObject> GetAssignableObjectsAssigned()
		{
			if (PressPreset != null)
			{
				return PressPreset.GetListOfAssignableObjects();
			}

			return new List<IAssignableObject>().AsReadOnly();
		}

		internal override void AddNewPresetAssignmentsForTemplateValues(IAssignableObject assignableObject, TemplateProgrammingModelInfo templateProgrammingModelInfo)
		{
		}

		internal override void UpdatePresetAssignmentsForTemplateValues(IAssignableObject assignableObject, TemplateProgrammingModelInfo templateProgrammingModelInfo)
		{
		}

		/// <summary>
		/// Removes the object from every active preset: press when present, release always, and
		/// double-tap only while it is enabled.
		/// </summary>
		internal override void RemoveAllPresetAssignmentsForAssignableObject(IAssignableObject assignableObject)
		{
			if (PressPreset != null)
			{
				PressPreset.RemovePresetAssignment(assignableObject);
			}

			ReleasePreset.RemovePresetAssignment(assignableObject);
			if (AllowDoubleTap.Value)
			{
				DoubleTapPreset.RemovePresetAssignment(assignableObject);
			}
		}

		/// <summary>
		/// Counts how many slots of this model hold a preset with the same Id, from 0 to 3. For
		/// example, press and release both with Id 42 and double-tap disabled give 2.
		/// </summary>
		internal override int GetPresetReferenceCount(Preset preset)
		{
			var num = 0;
			if (PressPreset != null && PressPreset.Id == preset.Id)
			{
				num++;
			}

			if (ReleasePreset.Id == preset.Id)
			{
				num++;
			}

			if (AllowDoubleTap.GetValueOrDefault() && DoubleTapPreset.Id == preset.Id)
			{
				num++;
			}

			return num;
		}

		/// <summary>
		/// Nothing is raised while SuppressEvent is set. After the base raise, a press preset that
		/// is now shared causes the release preset to be rebuilt from it.
		/// </summary>
		protected override void OnPropertyChanged(string propertyName)
		{
			if (!SuppressEvent)
			{
				base.OnPropertyChanged(propertyName);
				if (propertyName == "PressPreset" && PressPreset.IsShared)
				{
					SyncPressAndReleasePreset(true);
				}
			}
		}

		/// <summary>
		/// The clone is created through the new parent's CreateProgrammingModel; any parent other
		/// than the four listed throws NotImplementedException. Its handlers are removed and events
		/// suppressed before presets are cloned into it, so that filling its presets is not
		/// mirrored between them. The earlier SuppressEvent value is restored afterwards.
		/// </summary>
		protected override DomainObjectBase CloneInternal(DomainObjectBase parent)
		{
			DualActionProgrammingModel dualActionProgrammingModel;
			switch (parent.ObjectType)
			{
				case ObjectType.Button:
					var keypadButton = (KeypadButton)parent;
					keypadButton.CreateProgrammingModel(ObjectType.DualActionProgrammingModel);
					dualActionProgrammingModel = (DualActionProgrammingModel)keypadButton.ProgrammingModelContainer.ProgrammingModel;
					break;
				case ObjectType.ConditionalState:
					dualActionProgrammingModel = (DualActionProgrammingModel)((ConditionalState)parent).CreateProgrammingModel(ObjectType.DualActionProgrammingModel);
					break;
				case ObjectType.ContactClosureInputSensorConnection:
					dualActionProgrammingModel = (DualActionProgrammingModel)((ContactClosureInputSensorConnection)parent).CreateProgrammingModel(ObjectType.DualActionProgrammingModel);
					break;
				case ObjectType.OccupancyGroup:
					dualActionProgrammingModel = (DualActionProgrammingModel)((OccupancyGroup)parent).CreateProgrammingModel(ObjectType.DualActionProgrammingModel);
					break;
				default:
					throw new NotImplementedException("Cannot create clone  for " + GetType().ToString() + "parent" + parent.GetType().ToString() + ".");
			}

			CopySingleChildProperty(dualActionProgrammingModel);
			dualActionProgrammingModel.RemoveEventHandlers();
			var suppressEvent = dualActionProgrammingModel.SuppressEvent;
			dualActionProgrammingModel.SuppressEvent = true;
			// Double-tap is cloned only when the target can take it and has it enabled. A target
			// that cannot take it has a non-null AllowDoubleTap forced to false.
			if (CanCloneDoubleTap(dualActionProgrammingModel))
			{
				if (dualActionProgrammingModel.AllowDoubleTap.HasValue)
				{
					if (dualActionProgrammingModel.AllowDoubleTap.Value)
					{
						ClonePreset(DoubleTapPreset, dualActionProgrammingModel, dualActionProgrammingModel.DoubleTapPresetContainer);
					}
				}
			}
			else if (dualActionProgrammingModel.AllowDoubleTap.HasValue)
			{
				dualActionProgrammingModel.AllowDoubleTap = false;
			}

			ClonePreset(ReleasePreset, dualActionProgrammingModel, dualActionProgrammingModel.ReleasePresetContainer);
			if (PressPreset != null)
			{
				ClonePreset(PressPreset, dualActionProgrammingModel, dualActionProgrammingModel.PressPresetContainer);
			}

			dualActionProgrammingModel.SuppressEvent = suppressEvent;
			// Records the source-to-clone pair in the clipboard cache; handlers on the clone stay
			// detached here and CloneAssociations restores them for occupancy-group parents.
			ClipboardContext.Instance.Cache.Add(this, dualActionProgrammingModel);
			return dualActionProgrammingModel;
		}

		/// <summary>
		/// Under an occupancy group, the release and press presets resolve their own associations
		/// and the clone's handlers are then restored; every other parent uses the base behaviour.
		/// </summary>
		internal override void CloneAssociations()
		{
			if (BelridorParent is OccupancyGroup)
			{
				ReleasePreset.CloneAssociations();
				if (PressPreset != null)
				{
					PressPreset.CloneAssociations();
				}

				RestoreEventHandlersForClonedProgrammingModel();
			}
			else
			{
				base.CloneAssociations();
			}
		}

		protected override bool CanCloneDoubleTap(ProgrammingModel copiedProgrammingModel)
		{
			return copiedProgrammingModel.IsDoubleTapApplicable();
		}

		/// <summary>
		/// True only when the base comparison matches and release, double-tap and (when this side
		/// has one) press are all clones. A null press on this side skips the press check, whatever
		/// the target holds.
		/// </summary>
		protected override bool IsCloneOfInternal(DomainObjectBase target)
		{
			if (base.IsCloneOfInternal(target))
			{
				var dualActionProgrammingModel = (DualActionProgrammingModel)target;
				if ((PressPreset != null && !PressPreset.IsCloneOf(dualActionProgrammingModel.PressPreset)) || (!ReleasePreset.IsCloneOf(dualActionProgrammingModel.ReleasePreset) || !IsDoubleTapPresetClonned(dualActionProgrammingModel)))
				{
					return false;
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Only the press preset draws preference values for new assignments; it is compared by
		/// reference, not by Id.
		/// </summary>
		internal override bool ShouldPresetUsePreferenceValueForPresetAssignment(Preset childPreset)
		{
			return ReferenceEquals(PressPresetContainer.Preset, childPreset);
		}

		/// <summary>
		/// When double-tap does not apply to the clone it is ignored and counts as matching.
		/// Otherwise AllowDoubleTap must have a value, and the two double-tap presets must be both
		/// null or a clone pair.
		/// </summary>
		private bool IsDoubleTapPresetClonned(DualActionProgrammingModel clonedProgrammingModel)
		{
			if (CanCloneDoubleTap(clonedProgrammingModel))
			{
				return AllowDoubleTap.HasValue && ((DoubleTapPreset == null && clonedProgrammingModel.DoubleTapPreset == null) || DoubleTapPreset.IsCloneOf(clonedProgrammingModel.DoubleTapPreset));
			}

			return true;
		}

		private void OrphanDoubleTapPreset()
		{
			AllowDoubleTap = false;
			DoubleTapPreset = null;
		}

		private void OrphanPressPreset()
		{
			PressPreset = null;
		}

		private void OrphanReleasePreset()
		{
			ReleasePreset = null;
		}

		/// <summary>
		/// Only a global press preset is detached; a local one is left in place.
		/// </summary>
		public void RemoveGlobalPressPreset()
		{
			if (PressPreset != null && PressPreset.IsGlobal)
			{
				PressPreset = null;
			}
		}

		public void RemoveGlobalReleasePreset()
		{
			if (ReleasePreset.IsGlobal)
			{
				ReleasePreset = null;
			}
		}

		public void RemoveGlobalDoubleTapPreset()
		{
			if (AllowDoubleTap.Value && DoubleTapPreset.IsGlobal)
			{
				DoubleTapPreset = null;
			}
		}

		/// <summary>
		/// Removes only the assignment-level press handlers; the press list handler stays attached.
		/// </summary>
		public void RemoveListnersOfPressPresetAssignments()
		{
			if (PressPreset != null)
			{
				foreach (var presetAssignment in PressPreset.GetChildPresetAssignments())
				{
					presetAssignment.PropertyChanged -= pressPresetAssignment_PropertyChanged;
				}
			}
		}

		/// <summary>
		/// Adds without a prior -=, so it must follow a matching remove, or each change on a press
		/// assignment reaches the handler twice.
		/// </summary>
		public void RestoreListnersOfPressPresetAssignments()
		{
			if (PressPreset != null)
			{
				foreach (var presetAssignment in PressPreset.GetChildPresetAssignments())
				{
					presetAssignment.PropertyChanged += pressPresetAssignment_PropertyChanged;
				}
			}
		}

		/// <summary>
		/// Detaches the assignment, list and container handlers that link the presets. After this
		/// call, edits to one preset are no longer mirrored into the others until
		/// RestoreEventHandlers runs.
		/// </summary>
		protected override void RemoveEventHandlers()
		{
			if (PressPreset != null)
			{
				RemoveListnersOfPressPresetAssignments();
			}

			if (ReleasePreset != null)
			{
				foreach (var presetAssignment in ReleasePreset.GetChildPresetAssignments())
				{
					presetAssignment.PropertyChanged -= releasePresetAssignment_PropertyChanged;
				}

				ReleasePreset.BelridorListChanged -= releasePreset_BelridorListChanged;
			}

			if (PressPreset != null)
			{
				PressPreset.BelridorListChanged -= pressPreset_BelridorListChanged;
			}

			if (AllowDoubleTap.Value)
			{
				DoubleTapPreset.BelridorListChanged -= doubleTapPreset_BelridorListChanged;
			}

			PressPresetContainer.PropertyChanged -= pressPresetContainer_PropertyChanged;
			ReleasePresetContainer.PropertyChanged -= releasePresetContainer_PropertyChanged;
		}

		/// <summary>
		/// Adds handlers without removing them first, so it must be paired with
		/// RemoveEventHandlers. A shared press preset gets neither its assignment handlers nor its
		/// list handler back, so its edits do not drive the release preset.
		/// </summary>
		protected override void RestoreEventHandlers()
		{
			if (PressPreset != null && !PressPreset.IsShared)
			{
				RestoreListnersOfPressPresetAssignments();
			}

			if (ReleasePreset != null)
			{
				foreach (var presetAssignment in ReleasePreset.GetChildPresetAssignments())
				{
					presetAssignment.PropertyChanged += releasePresetAssignment_PropertyChanged;
				}
			}

			if (PressPreset != null && !PressPreset.IsShared)
			{
				PressPreset.BelridorListChanged += pressPreset_BelridorListChanged;
			}

			ReleasePreset.BelridorListChanged += releasePreset_BelridorListChanged;
			if (AllowDoubleTap.Value)
			{
				DoubleTapPreset.BelridorListChanged += doubleTapPreset_BelridorListChanged;
			}

			PressPresetContainer.PropertyChanged += pressPresetContainer_PropertyChanged;
			ReleasePresetContainer.PropertyChanged += releasePresetContainer_PropertyChanged;
		}

		/// <summary>
		/// Copies settings from another kind of programming model. The reverse flag is copied first
		/// because the valid LED types depend on it. The LED preference wins over the source's LED
		/// logic. The result falls back to the first valid type when only one exists or when the
		/// choice is invalid; with valid types [A, B] and a preference of C, LedLogic becomes A.
		/// </summary>
		internal override void LoadState(ProgrammingModel programmingModel)
		{
			UseReverseLedLogic = programmingModel.UseReverseLedLogic;
			var validLedLogicTypes = ProgrammingModelLedLogicInfo.GetValidLedLogicTypes(ObjectType, UseReverseLedLogic);
			ProgrammingModelLedLogicInfo.GetValidLedLogicTypes(programmingModel.ObjectType, programmingModel.UseReverseLedLogic);
			var ledLogicType = LedLogicType.StayOnWhenPressed;
			var preferenceDomainObject = ProgrammingModelFactory.GetDefaultLedLogicPreferenceForProgrammingModelType(ProgrammingModelType.DualActionProgrammingModel);
			if (preferenceDomainObject != null)
			{
				ledLogicType = (LedLogicType)preferenceDomainObject.PreferenceValue;
			}
			else
			{
				ledLogicType = programmingModel.LedLogic;
			}

			if (validLedLogicTypes.Count == 1 || !validLedLogicTypes.Contains(ledLogicType))
			{
				LedLogic = validLedLogicTypes[0];
			}
			else
			{
				LedLogic = ledLogicType;
			}

			Notes = programmingModel.Notes;
			// Each branch sets AllowDoubleTap before DoubleTapPreset, because the double-tap
			// setter throws while AllowDoubleTap is explicitly false. A source model of any other
			// type leaves the presets unchanged.
			switch (programmingModel.ObjectType)
			{
				case ObjectType.SingleActionProgrammingModel:
					var singleActionProgrammingModel = (SingleActionProgrammingModel)programmingModel;
					AllowDoubleTap = singleActionProgrammingModel.AllowDoubleTap;
					PressPreset = singleActionProgrammingModel.Preset;
					if (singleActionProgrammingModel.AllowDoubleTap.Value)
					{
						DoubleTapPreset = singleActionProgrammingModel.DoubleTapPreset;
					}

					break;
				case ObjectType.SimpleDualActionProgrammingModel:
					var simpleDualActionProgrammingModel = (SimpleDualActionProgrammingModel)programmingModel;
					AllowDoubleTap = simpleDualActionProgrammingModel.AllowDoubleTap;
					PressPreset = simpleDualActionProgrammingModel.PressPreset;
					if (simpleDualActionProgrammingModel.AllowDoubleTap.Value)
					{
						DoubleTapPreset = simpleDualActionProgrammingModel.DoubleTapPreset;
					}

					break;
				case ObjectType.ToggleProgrammingModel:
					var toggleProgrammingModel = (ToggleProgrammingModel)programmingModel;
					AllowDoubleTap = toggleProgrammingModel.AllowDoubleTap;
					PressPreset = toggleProgrammingModel.Preset;
					if (toggleProgrammingModel.AllowDoubleTap.Value)
					{
						DoubleTapPreset = toggleProgrammingModel.DoubleTapPreset;
					}

					break;
				case ObjectType.SingleSceneRaiseLowerProgrammingModel:
					var singleSceneRaiseLowerProgrammingModel = (SingleSceneRaiseLowerProgrammingModel)programmingModel;
					PressPreset = singleSceneRaiseLowerProgrammingModel.Preset;

					break;
				case ObjectType.AdvancedToggleProgrammingModel:
					var advancedToggleProgrammingModel = (AdvancedToggleProgrammingModel)programmingModel;
					// The advanced toggle's own listeners on its on-level assignments are removed
					// before that preset becomes this model's press preset.
					advancedToggleProgrammingModel.RemoveListnersForOnPresetAssignments();
					PressPreset = advancedToggleProgrammingModel.OnLevelPreset;
					AllowDoubleTap = advancedToggleProgrammingModel.AllowDoubleTap;
					if (advancedToggleProgrammingModel.AllowDoubleTap.Value)
					{
						DoubleTapPreset = advancedToggleProgrammingModel.DoubleTapPreset;
					}

					break;
			}

			// After the press preset is taken over, the release preset is seeded with one matching
			// entry per press assignment.
			InitializeReleasePresetAssignments();
		}

		/// <summary>
		/// Actions are listed in the order Hold, Release, MultiTap, each only when its
		/// preset holds programming.
		/// </summary>
		internal override ReadOnlyCollection<ButtonActionTypes> ButtonActionsNeeded()
		{
			var list = new List<ButtonActionTypes>();
			if (PressPreset != null && DoesProgrammingExist(PressPreset))
			{
				list.Add(ButtonActionTypes.Hold);
			}

			if (DoesProgrammingExist(ReleasePreset))
			{
				list.Add(ButtonActionTypes.Release);
			}

			if (AllowDoubleTap.Value && DoesProgrammingExist(DoubleTapPreset))
			{
				list.Add(ButtonActionTypes.MultiTap);
			}
			//for empty/unprogrammed buttons, send the Press + Hold button action 
			if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() && list.Count == 0)
			{
				list.Add(ButtonActionTypes.Hold);
			}
			return list.AsReadOnly();
		}

		/// <summary>
		/// Skips when press is missing or both presets already have the same number of entries,
		/// treating equal counts as already in step. Fan and shade objects get Unaffected entries,
		/// and others get the default command. The double-tap list handler is off during the
		/// additions so they are not copied into press and release.
		/// </summary>
		private void InitializeDoubleTapPresetAssignments()
		{
			if (PressPreset == null)
			{
				return;
			}

			var childPresetAssignments = PressPreset.GetChildPresetAssignments();
			if (DoubleTapPreset.GetChildPresetAssignments().Count == childPresetAssignments.Count)
			{
				return;
			}

			if (childPresetAssignments.Count > 0)
			{
				DoubleTapPreset.BelridorListChanged -= doubleTapPreset_BelridorListChanged;
				var assignmentCommandType = default(AssignmentCommandType);
				foreach (var presetAssignment in childPresetAssignments)
				{
					if (!DoubleTapPreset.ContainsAssignableObject(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup))
					{
						assignmentCommandType = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultCommandType(presetAssignment);
						if (presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.FanSpeed || presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.QSShadeLevel)
						{
							DoubleTapPreset.AddNewUnaffectedPresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
						}
						else
						{
							DoubleTapPreset.AddNewPresetAssignment(presetAssignment.AssignableObject, assignmentCommandType);
						}
					}
				}

				DoubleTapPreset.BelridorListChanged += doubleTapPreset_BelridorListChanged;
			}
		}

		/// <summary>
		/// Uses the same count shortcut as the double-tap version. Stop and GoToStoredPosition are
		/// copied as they are, and other commands are replaced by the default for the command
		/// group. The release list handler is off during the additions, so they do not flow back
		/// into press.
		/// </summary>
		private void InitializeReleasePresetAssignments()
		{
			if (PressPreset == null)
			{
				return;
			}

			var childPresetAssignments = PressPreset.GetChildPresetAssignments();
			if (ReleasePreset.GetChildPresetAssignments().Count == childPresetAssignments.Count)
			{
				return;
			}

			if (childPresetAssignments.Count > 0)
			{
				ReleasePreset.BelridorListChanged -= releasePreset_BelridorListChanged;
                AssignmentCommandType assignmentCommandType = default(AssignmentCommandType);
                foreach (var presetAssignment in childPresetAssignments)
				{
					if (presetAssignment.AssignmentCommandType == AssignmentCommandType.Stop || presetAssignment.AssignmentCommandType == AssignmentCommandType.GoToStoredPosition)
					{
						assignmentCommandType = presetAssignment.AssignmentCommandType;
					}
					else
					{
						assignmentCommandType = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultCommandType(presetAssignment.AssignmentCommandGroup);
					}

					// The parent itself is checked here, while
					// OnPresetAssignmentAddedToPressPreset checks any ancestor. Keypad buttons get
					// a full command, load shedding keeps Unaffected entries, and everything else
					// gets a default-off entry.
					if (BelridorParent is KeypadButton)
                    {
                        ReleasePreset.AddNewPresetAssignment(presetAssignment.AssignableObject, assignmentCommandType);
                    }
                    else if (BelridorParent is LoadShedding && presetAssignment.AssignmentCommandType == AssignmentCommandType.Unaffected)
					{
						ReleasePreset.AddNewUnaffectedPresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
					}
					else
                    {						
						ReleasePreset.AddDefaultOffPresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
                    }

					// The entry exists because one of the three branches above just added it; both
					// handlers are re-hooked with -= before += so each is attached once.
					var presetAssignment2 = ReleasePreset.GetPresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
					presetAssignment.PropertyChanged -= pressPresetAssignment_PropertyChanged;
					presetAssignment2.PropertyChanged -= releasePresetAssignment_PropertyChanged;
					presetAssignment.PropertyChanged += pressPresetAssignment_PropertyChanged;
					presetAssignment2.PropertyChanged += releasePresetAssignment_PropertyChanged;
				}

				ReleasePreset.BelridorListChanged += releasePreset_BelridorListChanged;
			}
		}

		/// <summary>
		/// Mirrors one new press entry. Release gets it only when syncing is asked for and release
		/// lacks the object and command-group pair. Double-tap gets it while enabled, with
		/// Unaffected for fans and shades. For example, a press entry with Stop at index 2 under a
		/// keypad button yields a release entry with Stop at index 2. Without a keypad button, the
		/// default-off entry is added without an index.
		/// </summary>
		private void OnPresetAssignmentAddedToPressPreset(PresetAssignment presetAssignment, int itemIndex, bool syncReleasePreset = true)
		{
			AssignmentCommandType assignmentCommandType;
			if (presetAssignment.AssignmentCommandType == AssignmentCommandType.Stop || presetAssignment.AssignmentCommandType == AssignmentCommandType.GoToStoredPosition)
			{
				assignmentCommandType = presetAssignment.AssignmentCommandType;
			}
			else
			{
				assignmentCommandType = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultCommandType(presetAssignment);
			}

			PresetAssignment presetAssignment2 = null;
			if (syncReleasePreset && !ReleasePreset.ContainsAssignableObject(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup))
			{
				if (GetAncestorObject(ObjectType.Button) is KeypadButton)
				{
					presetAssignment2 = ReleasePreset.AddNewPresetAssignment(itemIndex, presetAssignment.AssignableObject, assignmentCommandType);
				}

				else if (GetAncestorObject(ObjectType.LoadShedding) != null && (presetAssignment.AssignmentCommandType == AssignmentCommandType.Unaffected))
                {                 
                    presetAssignment2 = ReleasePreset.AddNewUnaffectedPresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
                }
                else
                {
					presetAssignment2 = ReleasePreset.AddDefaultOffPresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
                }
			}

			if (AllowDoubleTap.Value && !DoubleTapPreset.ContainsAssignableObject(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup))
			{
				if (presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.FanSpeed || presetAssignment.AssignmentCommandGroup == AssignmentCommandGroup.QSShadeLevel)
				{
					DoubleTapPreset.AddNewUnaffectedPresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
				}
				else
				{
					DoubleTapPreset.AddNewPresetAssignment(itemIndex, presetAssignment.AssignableObject, assignmentCommandType);
				}
			}

			// Both subscriptions are made idempotent with -= before +=, so re-seeding existing
			// assignments never doubles a handler.
			presetAssignment.PropertyChanged -= pressPresetAssignment_PropertyChanged;
			presetAssignment.PropertyChanged += pressPresetAssignment_PropertyChanged;
			if (presetAssignment2 != null)
			{
				presetAssignment2.PropertyChanged -= releasePresetAssignment_PropertyChanged;
				presetAssignment2.PropertyChanged += releasePresetAssignment_PropertyChanged;
			}
		}

		/// <summary>
		/// Mirrors one new release entry into press, always as a full command at the same index,
		/// and into double-tap while enabled. Double-tap gets no fan or shade special case here,
		/// and new double-tap entries get no property handler.
		/// </summary>
		private void OnPresetAssignmentAddedToReleasePreset(PresetAssignment presetAssignment, int itemIndex)
		{
			AssignmentCommandType assignmentCommandType = default(AssignmentCommandType);
			if (presetAssignment.AssignmentCommandType == AssignmentCommandType.Stop || presetAssignment.AssignmentCommandType == AssignmentCommandType.GoToStoredPosition)
			{
				assignmentCommandType = presetAssignment.AssignmentCommandType;
			}
			else
			{
				assignmentCommandType = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultCommandType(presetAssignment);
			}

			if (PressPreset != null && !PressPreset.ContainsAssignableObject(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup))
            {
                var presetAssignment2 = PressPreset.AddNewPresetAssignment(itemIndex, presetAssignment.AssignableObject, assignmentCommandType);
                presetAssignment2.PropertyChanged -= pressPresetAssignment_PropertyChanged;
                presetAssignment2.PropertyChanged += pressPresetAssignment_PropertyChanged;
            }

            if (AllowDoubleTap.Value && !DoubleTapPreset.ContainsAssignableObject(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup))
			{
				DoubleTapPreset.AddNewPresetAssignment(itemIndex, presetAssignment.AssignableObject, assignmentCommandType);
            }

            presetAssignment.PropertyChanged -= releasePresetAssignment_PropertyChanged;
			presetAssignment.PropertyChanged += releasePresetAssignment_PropertyChanged;

		}

		/// <summary>
		/// Ignores events when there is no release preset or the affected item is not an
		/// assignment. Control-group assignments are not mirrored, but the peer handlers are still
		/// detached and reattached. A deletion reaches double-tap only when the product supports
		/// double-tap and it is enabled.
		/// </summary>
		private void pressPreset_BelridorListChanged(object sender, BelridorListChangedEventArgs e)
		{
			PresetAssignment presetAssignment;
			if (ReleasePreset == null || (presetAssignment = e.ObjectAffected as PresetAssignment) == null)
			{
				return;
			}

			ReleasePreset.BelridorListChanged -= releasePreset_BelridorListChanged;
			if (AllowDoubleTap.Value)
			{
				DoubleTapPreset.BelridorListChanged -= doubleTapPreset_BelridorListChanged;
			}

			if (presetAssignment.AssignableObject.ControlType != ControlType.ControlGroup)
			{
				BelridorListChangedType changeType = e.ChangeType;
				switch (changeType)
				{
					case BelridorListChangedType.ItemAdded:
						OnPresetAssignmentAddedToPressPreset(presetAssignment, e.ItemIndex, true);
						break;
					case BelridorListChangedType.ItemDeleted:
						ReleasePreset.RemovePresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
						if (GulliverConfiguration.Instance.ProductType.IsDoubleTapSupported() && AllowDoubleTap.Value)
						{
							DoubleTapPreset.RemovePresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
						}

						break;
					case BelridorListChangedType.ItemMoved:
						if (ReleasePreset.ContainsAssignableObject(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup))
						{
							ReleasePreset.MovePresetAssignment(e.ItemIndex, ReleasePreset.GetPresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup));
						}

						if (AllowDoubleTap.Value && !DoubleTapPreset.ContainsAssignableObject(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup))
						{
							DoubleTapPreset.MovePresetAssignment(presetAssignment);
						}

						break;
				}
			}

			ReleasePreset.BelridorListChanged += releasePreset_BelridorListChanged;
			if (AllowDoubleTap.Value)
			{
				DoubleTapPreset.BelridorListChanged += doubleTapPreset_BelridorListChanged;
			}
		}

		/// <summary>
		/// On deletion the handler unsubscribes itself from that assignment. On a command change it
		/// acts only for occupancy-group objects that also sit in release, and only for Occupied,
		/// Unoccupied, Stop or GoToStoredPosition. For example, setting a press entry to Occupied
		/// sets the matching release entry to Occupied.
		/// </summary>
		private void pressPresetAssignment_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var propertyName = e.PropertyName;
			PresetAssignment presetAssignment;
			IAssignableObject assignableObject;
			PresetAssignment presetAssignment2;
			if (!(propertyName == "AssignmentCommandType"))
			{
				if (!(propertyName == "IsDeleted"))
				{
					return;
				}

				var presetAssignment3 = (PresetAssignment)sender;
				if (presetAssignment3.IsDeleted)
				{
					presetAssignment3.PropertyChanged -= pressPresetAssignment_PropertyChanged;
				}
			}
			else
			{
				presetAssignment = (PresetAssignment)sender;
				assignableObject = presetAssignment.AssignableObject;
				if (!ReleasePreset.ContainsAssignableObject(assignableObject, presetAssignment.AssignmentCommandGroup) || !(assignableObject is OccupancyGroup))
				{
					return;
				}

				presetAssignment2 = ReleasePreset.GetPresetAssignment(assignableObject, presetAssignment.AssignmentCommandGroup);
				if (presetAssignment.AssignmentCommandType != AssignmentCommandType.Occupied && presetAssignment.AssignmentCommandType != AssignmentCommandType.Stop && presetAssignment.AssignmentCommandType != AssignmentCommandType.Unoccupied && presetAssignment.AssignmentCommandType != AssignmentCommandType.GoToStoredPosition)
				{
					return;
				}

				SetAssignmentCommandTypeOnPropetyChanged(presetAssignment, presetAssignment2);
			}
		}

		/// <summary>
		/// Mirror of the press handler in the release-to-press direction; with no press preset, a
		/// command change is ignored.
		/// </summary>
		private void releasePresetAssignment_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var propertyName = e.PropertyName;
			PresetAssignment presetAssignment;
			IAssignableObject assignableObject;
			PresetAssignment presetAssignment2;
			if (!(propertyName == "AssignmentCommandType"))
			{
				if (!(propertyName == "IsDeleted"))
				{
					return;
				}

				var presetAssignment3 = (PresetAssignment)sender;
				if (presetAssignment3.IsDeleted)
				{
					presetAssignment3.PropertyChanged -= releasePresetAssignment_PropertyChanged;
				}
			}
			else
			{
				if (PressPreset == null)
				{
					return;
				}

				presetAssignment=(PresetAssignment)sender;
				assignableObject = presetAssignment.AssignableObject;
				if (!PressPreset.ContainsAssignableObject(assignableObject, presetAssignment.AssignmentCommandGroup) || !(assignableObject is OccupancyGroup))
				{
					return;
				}

				presetAssignment2 = PressPreset.GetPresetAssignment(assignableObject, presetAssignment.AssignmentCommandGroup);
				if (presetAssignment.AssignmentCommandType != AssignmentCommandType.Occupied && presetAssignment.AssignmentCommandType != AssignmentCommandType.Stop && presetAssignment.AssignmentCommandType != AssignmentCommandType.Unoccupied && presetAssignment.AssignmentCommandType != AssignmentCommandType.GoToStoredPosition)
				{
					return;
				}

				SetAssignmentCommandTypeOnPropetyChanged(presetAssignment, presetAssignment2);
			}
		}

		/// <summary>
		/// The source's events are suppressed while the target is set. When the target's own
		/// handler copies the same value back onto the source, that copy raises no further event,
		/// so the exchange stops after one round.
		/// </summary>
		private void SetAssignmentCommandTypeOnPropetyChanged(PresetAssignment sourcePresetAssignment, PresetAssignment targetPresetAssignment)
		{
			if (sourcePresetAssignment.AssignmentCommandType == AssignmentCommandType.Occupied || sourcePresetAssignment.AssignmentCommandType == AssignmentCommandType.Stop || sourcePresetAssignment.AssignmentCommandType == AssignmentCommandType.Unoccupied || sourcePresetAssignment.AssignmentCommandType == AssignmentCommandType.GoToStoredPosition)
			{
				sourcePresetAssignment.SuppressEvent = true;
				targetPresetAssignment.SetProperty("AssignmentCommandType", sourcePresetAssignment.AssignmentCommandType);
				sourcePresetAssignment.SuppressEvent = false;
			}
		}

		/// <summary>
		/// Ignored when there is no press preset or double-tap is explicitly disabled. With
		/// double-tap support, adds, deletes and moves are copied into both press and release, and
		/// adds use the command group's default at the same index. Without support, only deletions
		/// of objects still in press are passed on.
		/// </summary>
		private void doubleTapPreset_BelridorListChanged(object sender, BelridorListChangedEventArgs e)
		{
			var allowDoubleTap = AllowDoubleTap;
			const bool doubleTapNotAllowed = false;
			if (ReferenceEquals(PressPreset, null) || (allowDoubleTap.GetValueOrDefault() == doubleTapNotAllowed & allowDoubleTap.HasValue))
			{
				return;
			}

			var presetAssignment = e.ObjectAffected as PresetAssignment;
			if (presetAssignment == null)
			{
				return;
			}

			ReleasePreset.BelridorListChanged -= releasePreset_BelridorListChanged;
			PressPreset.BelridorListChanged -= pressPreset_BelridorListChanged;
			if (GulliverConfiguration.Instance.ProductType.IsDoubleTapSupported())
			{
				switch (e.ChangeType)
				{
					case BelridorListChangedType.ItemAdded:
						var defaultCommandType = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultCommandType(presetAssignment.AssignmentCommandGroup);
						PressPreset.AddNewPresetAssignment(e.ItemIndex, presetAssignment.AssignableObject, defaultCommandType);
						ReleasePreset.AddNewPresetAssignment(e.ItemIndex, presetAssignment.AssignableObject, defaultCommandType);
						break;
					case BelridorListChangedType.ItemDeleted:
						PressPreset.RemovePresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
						ReleasePreset.RemovePresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
						break;
					case BelridorListChangedType.ItemMoved:
						PressPreset.MovePresetAssignment(e.ItemIndex, presetAssignment);
						ReleasePreset.MovePresetAssignment(e.ItemIndex, presetAssignment);
						break;
				}
			}
			else
			{
				allowDoubleTap = AllowDoubleTap;
				if (allowDoubleTap.GetValueOrDefault() == doubleTapNotAllowed & allowDoubleTap.HasValue || PressPreset == null)
				{
					return;
				}

				Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultCommandType(presetAssignment.AssignmentCommandGroup);
				if (e.ChangeType == BelridorListChangedType.ItemDeleted && PressPreset.ContainsAssignableObject(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup))
				{
					PressPreset.RemovePresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
					ReleasePreset.RemovePresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
				}
			}

			ReleasePreset.BelridorListChanged += releasePreset_BelridorListChanged;
			PressPreset.BelridorListChanged += pressPreset_BelridorListChanged;
		}

		/// <summary>
		/// Mirrors release changes into press and, while enabled, double-tap, with the same
		/// control-group exclusion and product check as the press handler.
		/// </summary>
		private void releasePreset_BelridorListChanged(object sender, BelridorListChangedEventArgs e)
		{
			PresetAssignment presetAssignment;
			if (PressPreset == null || (presetAssignment = e.ObjectAffected as PresetAssignment) == null)
			{
				return;
			}

			if (presetAssignment.AssignableObject.ControlType != ControlType.ControlGroup)
			{
				PressPreset.BelridorListChanged -= pressPreset_BelridorListChanged;
				if (AllowDoubleTap.Value)
				{
					DoubleTapPreset.BelridorListChanged -= doubleTapPreset_BelridorListChanged;
				}

				BelridorListChangedType changeType = e.ChangeType;
				switch (changeType)
				{
					case BelridorListChangedType.ItemAdded:
						OnPresetAssignmentAddedToReleasePreset(presetAssignment, e.ItemIndex);
						break;
					case BelridorListChangedType.ItemDeleted:
						PressPreset.RemovePresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
						if (GulliverConfiguration.Instance.ProductType.IsDoubleTapSupported() && AllowDoubleTap.Value)
						{
							DoubleTapPreset.RemovePresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
						}

						break;
					case BelridorListChangedType.ItemMoved:
						if (PressPreset.ContainsAssignableObject(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup))
						{
							PressPreset.MovePresetAssignment(e.ItemIndex, PressPreset.GetPresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup));
						}

						if (AllowDoubleTap.Value && !DoubleTapPreset.ContainsAssignableObject(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup))
						{
							DoubleTapPreset.MovePresetAssignment(presetAssignment);
						}

						break;
				}
			}

			PressPreset.BelridorListChanged += pressPreset_BelridorListChanged;
			if (AllowDoubleTap.Value)
			{
				DoubleTapPreset.BelridorListChanged += doubleTapPreset_BelridorListChanged;
			}
		}

		/// <summary>
		/// The parent's template IDs are updated before this model's base logic runs.
		/// </summary>
		internal override void SetTemplateIDBasedOnParent()
		{
			BelridorParent.SetTemplateIDBasedOnParent();
			base.SetTemplateIDBasedOnParent();
		}

		/// <summary>
		/// A deleted model writes only its Id, the delete-descendants flag, NeedsTransfer and Xid.
		/// Otherwise every column is written, and columns used by other programming model kinds are
		/// written as explicit nulls. Template IDs are refreshed first so the written values match
		/// the current parent. AllowDoubleTap and StopQedShadesIfMoving must have values here.
		/// </summary>
		internal override void WriteProperties(IWriter writer)
		{
			writer.Write("Id", Id);
			if (IsDeleted)
			{
				writer.Write("DeleteDescendants", deletePresets);
			}
			else
			{
				writer.Write("WhereUsedId", GetWhereUsedId());
				SetTemplateIDBasedOnParent();
				writer.Write("TemplateID", TemplateID);
				writer.Write("TemplateUsedID", TemplateUsedID);
				writer.Write("TemplateReferenceID", TemplateReferenceID);
				writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
				writer.Write("ObjectType", (ushort)ObjectType);
				writer.Write("ParentId", BelridorParent.Id);
				writer.Write("ParentType", (ushort)BelridorParent.ObjectType);
				const ushort num = 1;
				writer.Write("DesignRevision", num);
				writer.Write("DatabaseRevision", DatabaseRevision);
				writer.Write("SortOrder", SortOrder);
				writer.Write("Name", Name);
				writer.Write("LedLogic", (byte)LedLogic);
				writer.Write("UseReverseLedLogic", UseReverseLedLogic);
				writer.Write("Notes", Notes);
				writer.Write("LightingControlType_Processor", (byte)lightingControlType);
				AdvancedConditionalProgrammingModel.WriteNullProperties(writer);
				writer.Write("AllowDoubleTap", AllowDoubleTap.Value);
				writer.Write("HeldButtonAction", (byte?)null);
				writer.Write("HoldTime", (byte?)null);
				writer.Write("StopQedShadesIfMoving", StopQedShadesIfMoving.Value);
				writer.Write("Direction", (byte?)null);
				writer.Write("PresetId", (int?)null);
				if (PressPreset != null)
				{
					writer.Write("PressPresetId", PressPreset.Id);
				}
				else
				{
					writer.Write("PressPresetId", (int?)null);
				}

				// Each preset is written twice: its own Id, and the ID produced by
				// Preset.GetIdForTransfer for the processor.
				writer.Write("PressPresetIdForProcessor", Preset.GetIdForTransfer(PressPreset));
				if (ReleasePreset != null)
				{
					writer.Write("ReleasePresetId", ReleasePreset.Id);
				}
				else
				{
					writer.Write("ReleasePresetId", (int?)null);
				}

				writer.Write("ReleasePresetIdForProcessor", Preset.GetIdForTransfer(ReleasePreset));
				writer.Write("OnPresetID", (int?)null);
				writer.Write("OffPresetID", (int?)null);
				if (DoubleTapPreset != null)
				{
					writer.Write("DoubleTapPresetId", DoubleTapPreset.Id);
				}
				else
				{
					writer.Write("DoubleTapPresetId", (int?)null);
				}

				// The double-tap processor ID may come from the grace-period preset; see
				// GetDoubleTapPresetId.
				writer.Write("DoubleTapPresetIdForProcessor", GetDoubleTapPresetId());
				writer.Write("HoldPresetId", (int?)null);
				writer.Write("CanNotBeRaiseLowered", CanNotBeRaiseLowered());
				writer.Write("LightingControlType", (byte)lightingControlType);
				writer.Write("VariableId", (int?)null);
                writer.Write("FirmwareVersionLastAppliedToProcessor", FirmwareVersionProvider.Instance.GetLatestPublishedFirmwareVersion(BelridorParent));
				WriteCommonProperties(writer);
			}

			writer.Write("NeedsTransfer", NeedsTransfer);
			writer.Write("Xid", Xid);
		}

		/// <summary>
		/// When double-tap yields no transfer ID, the grace-period preset's Id is used instead.
		/// This requires an ancestor occupancy group with GracePeriod on, a grace-period preset,
		/// and a product type that supports grace periods; otherwise the result stays null.
		/// </summary>
		internal uint? GetDoubleTapPresetId()
		{
			var idForTransfer = Preset.GetIdForTransfer(DoubleTapPreset);
			if (!idForTransfer.HasValue)
			{
				var occupancyGroup = (OccupancyGroup)GetAncestorObject(ObjectType.OccupancyGroup);
				if (occupancyGroup != null && occupancyGroup.GracePeriod && GracePeriodPreset != null)
				{
					if (GulliverConfiguration.Instance.ProductType.IsGracePeriodSupported())
					{
						idForTransfer = GracePeriodPreset.Id;
					}
				}
			}

			return idForTransfer;
		}

		/// <summary>
		/// True when press, release or double-tap holds at least one assignment. The grace-period
		/// preset is ignored, and a double-tap preset counts even if double-tap is now disabled.
		/// </summary>
		public override bool IsProgrammed()
		{
			if ((PressPreset != null && PressPreset.GetChildPresetAssignments().Count > 0) || (ReleasePreset != null && ReleasePreset.GetChildPresetAssignments().Count > 0) || (DoubleTapPreset != null && DoubleTapPreset.GetChildPresetAssignments().Count > 0))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Switching to Occupancy creates a missing press preset and fills it from the release
		/// preset. Any other type detaches the press list handler and clears the press preset.
		/// Either way the container change is raised and the model marked dirty.
		/// </summary>
		internal void AdjustOccupiedPresetForOccupancygroup(OccupancyProgrammingType occupancyProgrammingType)
		{
			if (occupancyProgrammingType == OccupancyProgrammingType.Occupancy)
			{
				if (PressPreset == null)
				{
					PressPresetContainer.CreateNewLocalPreset();
					SyncPressAndReleasePreset(false);
				}
			}
			else
			{
				if (PressPreset != null)
				{
					PressPreset.BelridorListChanged -= pressPreset_BelridorListChanged;
				}

				PressPresetContainer.Clear();
			}

			RaisePropertyChangeAndMarkDirty("PressPresetContainer");
		}

		/// <summary>
		/// All three list handlers are off during the rebuild so that replacing the target's
		/// entries is not mirrored anywhere. true copies press into release, false copies release
		/// into press.
		/// </summary>
		private void SyncPressAndReleasePreset(bool syncFromPressPreset)
		{
			PressPreset.BelridorListChanged -= pressPreset_BelridorListChanged;
			ReleasePreset.BelridorListChanged -= releasePreset_BelridorListChanged;
			if (AllowDoubleTap.Value)
			{
				DoubleTapPreset.BelridorListChanged -= doubleTapPreset_BelridorListChanged;
			}

			if (syncFromPressPreset)
			{
				CopySourcePresetAssignmentsToTarget(PressPreset, ReleasePreset);
			}
			else
			{
				CopySourcePresetAssignmentsToTarget(ReleasePreset, PressPreset);
			}

			PressPreset.BelridorListChanged += pressPreset_BelridorListChanged;
			ReleasePreset.BelridorListChanged += releasePreset_BelridorListChanged;
			if (AllowDoubleTap.Value)
			{
				DoubleTapPreset.BelridorListChanged += doubleTapPreset_BelridorListChanged;
			}
		}

		/// <summary>
		/// The target is emptied first, so it ends with one entry per source assignment in source
		/// order. AddOffProgramming picks between a default-off entry and the source's command,
		/// where Stop and GoToStoredPosition are kept and other commands are replaced by the
		/// default.
		/// </summary>
		private void CopySourcePresetAssignmentsToTarget(Preset source, Preset target)
		{
			target.RemoveAllPresetAssignments();
			var assignmentCommandType = default(AssignmentCommandType);
			foreach (var presetAssignment in source.GetChildPresetAssignments())
			{
				if (presetAssignment.AssignmentCommandType == AssignmentCommandType.Stop || presetAssignment.AssignmentCommandType == AssignmentCommandType.GoToStoredPosition)
				{
					assignmentCommandType = presetAssignment.AssignmentCommandType;
				}
				else
				{
					assignmentCommandType = Singleton<DefaultAssignableObjectValues>.Instance.GetDefaultCommandType(presetAssignment);
				}

				if (AddOffProgramming(target))
				{
					target.AddDefaultOffPresetAssignment(presetAssignment.AssignableObject, presetAssignment.AssignmentCommandGroup);
				}
				else
				{
					target.AddNewPresetAssignment(presetAssignment.AssignableObject, assignmentCommandType);
				}
			}
		}

		/// <summary>
		/// Copies real commands, not off entries, when the target is the press preset under an
		/// occupancy group or the parent is a keypad button. Copying release into press for an
		/// occupancy group therefore keeps commands, while copying press into release gets off
		/// entries.
		/// </summary>
		private bool AddOffProgramming(Preset target)
		{
			var flag = true;
			if ((GetAncestorObject(ObjectType.OccupancyGroup) is OccupancyGroup && PressPreset == target) || BelridorParent is KeypadButton)
			{
				flag = false;
			}
	
			return flag;
		}

		#endregion
	}
}
