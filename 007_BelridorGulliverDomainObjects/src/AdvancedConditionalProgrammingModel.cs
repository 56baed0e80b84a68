/*
 * Holds an advanced conditional program attached to a keypad button, time clock event, occupancy
 * group, sensor connection, door, integration command argument, conditional state or cloud
 * coverage bucket. The constructor adds one scene through AddNewPreset and binds it with
 * AssignProgrammingModel. It then builds a fixed set of triggers whose kinds depend on the
 * parent's object type. Scenes and triggers live in lazily fetched lists; scene additions and
 * moves go through AddNewChildCommand and MoveChildCommand, which end in the AddNewChildInternal
 * and MoveChildInternal overrides. Loading fills fields from one database row, writing emits a
 * fixed property set, and cloning builds a fresh model on the pasted parent, records it in the
 * ClipboardContext cache, and lets CloneAssociations rewire the LED reference scene afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects.BusinessRules;
using Belridor.Gulliver.DomainObjects.Commands;
using Belridor.Gulliver.DomainObjects.Compiler;
using Belridor.Gulliver.DomainObjects.DatabaseIntegrity;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CachingFramework;
using Belridor.Gulliver.Infrastructure.CommandFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DatabaseFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework.Compiler;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.GuiFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ReferenceLazyLoad;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.PCDesigner.DatabaseAccessServices;

namespace Belridor.Gulliver.DomainObjects {
	/// <summary>
	/// Preset is the only child type that can be added, loaded or moved from outside; triggers are
	/// created only inside this class, from the parent's type.
	/// </summary>
	public class AdvancedConditionalProgrammingModel : ProgrammingModel {

		#region Static Constructor

		/// <summary>
		/// Runs once before the type is first used, so these business rules are registered before
		/// any command touches a model: the last preset cannot be deleted, preset names must stay
		/// unique when a preset is moved or added, and the multi-system spanning rule applies.
		/// </summary>
		static AdvancedConditionalProgrammingModel() {
			// 4642 Preset can not be deleted: Cannot perform Delete as only one preset can not be deleted.
			CannotDeleteLastPresetInACPM.Create(typeof(DeleteCommand), typeof(Preset), ERROR_MESSAGE_STRING_ID);

			// 4653 Preset Name must be unique at same level.
			PresetNameUniqueAtSameLevel.Create(typeof(AdvancedConditionalProgrammingModel), typeof(MoveChildCommand), PRESET_NAME_UNIQUE_ACPM_ERROR);
			PresetNameUniqueAtSameLevel.Create(typeof(AdvancedConditionalProgrammingModel), typeof(AddNewChildCommand), PRESET_NAME_UNIQUE_ACPM_ERROR);

			AdvancedConditionalProgrammingModelSpanningAcrossMultipleSystems.Create();

		}

		#endregion Static Constructor

		#region Constructor

		/// <summary>
		/// Sets only the object type and creates no scene or triggers, so every other field has to
		/// be filled afterwards, for example by DBFetch through InitializeFromDatabase.
		/// </summary>
		internal AdvancedConditionalProgrammingModel()
			: base() {
			ObjectType = ObjectType.AdvancedConditionalProgrammingModel;
		}

		/// <summary>
		/// Models created without a name get ACPM_PROGRAMMING_MODEL.
		/// </summary>
		private AdvancedConditionalProgrammingModel(ProjectDomainObjectBase belridorParent)
			: this(ACPM_PROGRAMMING_MODEL, belridorParent) {
		}

		private AdvancedConditionalProgrammingModel(string name, ProjectDomainObjectBase belridorParent) :
			base(name, belridorParent, ObjectType.AdvancedConditionalProgrammingModel) {

			// The base constructor has already set the parent, which CreateChildTriggers switches
			// on. The first scene goes through AddNewChildCommand, so it passes the same business
			// rules as a scene the user adds.
			this.AddNewPreset().AssignProgrammingModel(this);
			this.CreateChildTriggers();
			this.LedLogic = LedLogicType.Scene;
		}
		#endregion

		#region Properties

		#region ChildScenes

		/// <summary>
		/// Created on first access. Fetch then loads any persisted scenes, so constructing a model
		/// never reads scenes before they are needed.
		/// </summary>
		private PresetList childScenes;
		private PresetList ChildScenes {
			get {
				if (childScenes == null) {
					childScenes = new PresetList(this, CHILD_SCENE_NAME, BelridorI18NReader.GetReader().GetInstance().GetString(SCENE_NAME));
					childScenes.Fetch();
				}
				return childScenes;
			}
		}

		/// <summary>
		/// A read-only view for binding; changes go through AddNewPreset and MovePreset instead.
		/// </summary>
		public BelridorObservableReadOnlyCollection<Preset> ObservableScenes {
			get {
				return ChildScenes.GetObservableContents();
			}
		}
		#endregion

		#region ChildTriggers

		private TriggerList childTriggers;
		private TriggerList ChildTriggers {
			get {
				if (childTriggers == null) {
					// Built and fetched lazily, as ChildScenes is; the largest set
					// CreateChildTriggers builds has four triggers.
					childTriggers = new TriggerList(this, CHILD_TRIGGER_NAME, 4);
					childTriggers.Fetch();
				}
				return childTriggers;
			}
		}

		public BelridorObservableReadOnlyCollection<Trigger> ObservableTriggers {
			get {
				return ChildTriggers.GetObservableContents();
			}
		}
		#endregion

		#endregion Properties

		#region DatabaseIntegrityIssue API

		/// <summary>
		/// Checks the object integrity and attempts to fix
		/// </summary>
		public override List<DatabaseIntegrityIssueDetail> CheckObjectIntegrityAndAttemptToFix() {
			// All association checks and repairs are handed to the shared resolver, which receives
			// this model.
			return DomainObjectAssociationIntegrityIssueResolver.FixAssociationDatabaseIntegrity(this);
		}

		#endregion

		#region Internal static Factory methods

		internal static AdvancedConditionalProgrammingModel Create(ProjectDomainObjectBase belridorParent) {
			return new AdvancedConditionalProgrammingModel(belridorParent);
		}

		/// <summary>
		/// A null or empty name falls back to the constructor that uses the default name.
		/// </summary>
		internal static AdvancedConditionalProgrammingModel Create(string name, ProjectDomainObjectBase belridorParent) {
			if (string.IsNullOrEmpty(name)) {
				return new AdvancedConditionalProgrammingModel(belridorParent);
			}
			return new AdvancedConditionalProgrammingModel(name, belridorParent);
		}

		#endregion Internal static Factory methods

		#region Internal methods

		/// <summary>
		/// Each branch sizes the list with InitializeList to exactly the number of triggers it
		/// adds. Parent types not listed add nothing. A keypad button that is an IR button, sits on
		/// a PICO-class device, or is a VingCard button gets Press only. One under a dimmer switch
		/// or on a DimmingSwitch device gets Press and Release. Any other button gets all four. For
		/// example, a button on a DimmingSwitch device ends up with exactly two triggers.
		/// </summary>
		private void CreateChildTriggers() {
			switch (this.BelridorParent.ObjectType) {
				case ObjectType.Button:
					KeypadButton keypadButton = (KeypadButton)this.BelridorParent;
					DomainDeviceBase jboxDevice = keypadButton.BelridorParent as DomainDeviceBase;
					if ((keypadButton != null && keypadButton.IsIRButton.GetValueOrDefault()) || (jboxDevice != null && jboxDevice.DeviceClassType.IsDeviceClassSupportedForPICO()) || keypadButton.IsVingCardButton) {
						ChildTriggers.InitializeList(1u);
						ChildTriggers.AddNew(TriggerType.Press);
					} else if (keypadButton.GetAncestorObject(ObjectType.DimmerSwitch) != null || (jboxDevice != null && jboxDevice.DeviceClassType == DeviceClassType.DimmingSwitch)) {
						ChildTriggers.InitializeList(2u);
						ChildTriggers.AddNew(TriggerType.Press);
						ChildTriggers.AddNew(TriggerType.Release);
					} else {
						ChildTriggers.InitializeList(4u);
						ChildTriggers.AddNew(TriggerType.Press);
						ChildTriggers.AddNew(TriggerType.Release);
						ChildTriggers.AddNew(TriggerType.DoubleTap);
						ChildTriggers.AddNew(TriggerType.Hold);
					}
					break;
				case ObjectType.TimeClockEvent:
					ChildTriggers.InitializeList(1u);
					ChildTriggers.AddNew(TriggerType.TimeClock);
					break;
				case ObjectType.OccupancyGroup:
				case ObjectType.SensorConnection:
				case ObjectType.Door:
					ChildTriggers.InitializeList(2u);
					ChildTriggers.AddNew(TriggerType.Press);
					ChildTriggers.AddNew(TriggerType.Release);
					break;
				case ObjectType.IntegrationCommandArgument:
				case ObjectType.ConditionalState:
				case ObjectType.CloudCoverageBucket:
					ChildTriggers.InitializeList(1u);
					ChildTriggers.AddNew(TriggerType.Press);
					break;
			}

		}

		/// <summary>
		/// Reads the row for the given id through sel_ProgrammingModel. If no row comes back, the
		/// object is left as it was and no error is raised.
		/// </summary>
		protected virtual void DBFetch(uint id) {
			using (IDBProvider dbProvider = DataAccessManager.NewProjectProvider("sel_ProgrammingModel")) {
				dbProvider.Add("@InpProgrammingModelID", id);
				IBelridorDataReader reader = dbProvider.ExecuteReader();
				if (reader.Read()) {
					InitializeFromDatabase(reader);
				}
			}
		}

		#endregion Internal methods

		#region Public methods & variables

		/// <summary>
		/// When the parent lists processors, the compiler chooses the one with the fewest children.
		/// Outside RadioRa products, this model is mapped to every listed processor, with that one
		/// as the target. Otherwise only the Id is mapped. Example: processors 3 and 7, where 7 has
		/// fewer children, give Add(this, [3, 7], 7).
		/// </summary>
		public override void CompileProcessorsToTransferTo() {
			ReadOnlyCollection<uint> processorIds = BelridorParent.ProcessorsToTransferToIds;
			if (processorIds.Count > 0) {

				Processor processorWithMinChildCount = AdvancedConditionalProgrammingModelCompiler.Instance.GetMinCountProcessor(processorIds);
				if (processorWithMinChildCount != null && !GulliverConfiguration.Instance.ProductType.IsRadioRaProduct()) {
					ObjectToProcessorMap.Add(this, processorIds, processorWithMinChildCount.Id);
				} else {
					ObjectToProcessorMap.Add(Id);
				}

			} else {
				ObjectToProcessorMap.Add(Id);
			}
		}
		#endregion Public methods & variables

		#region Overridden  methods

		/// <summary>
		/// Each overload accepts only Preset and throws with this type's name for anything else.
		/// The index overloads insert at that position instead of appending.
		/// </summary>
		internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType) {
			if (childObjectType == ObjectType.Preset) {
				return ChildScenes.AddNew();
			}
			throw new BelridorInvalidArgumentException(CHILD_OBJECT_TYPE_NOT_SUPPORTED_ERROR, new object[] { typeof(AdvancedConditionalProgrammingModel).ToString() });
		}

		internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, string name) {
			if (childObjectType == ObjectType.Preset) {
				return ChildScenes.AddNew(name);
			}
			throw new BelridorInvalidArgumentException(CHILD_OBJECT_TYPE_NOT_SUPPORTED_ERROR, new object[] { typeof(AdvancedConditionalProgrammingModel).ToString() });
		}

		internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index) {
			if (childObjectType == ObjectType.Preset) {
				return ChildScenes.InsertNew(index);
			}
			throw new BelridorInvalidArgumentException(CHILD_OBJECT_TYPE_NOT_SUPPORTED_ERROR, new object[] { typeof(AdvancedConditionalProgrammingModel).ToString() });
		}

		internal override DomainObjectBase AddNewChildInternal(ObjectType childObjectType, int index, string name) {
			if (childObjectType == ObjectType.Preset) {
				return ChildScenes.InsertNew(index, name);
			}
			throw new BelridorInvalidArgumentException(CHILD_OBJECT_TYPE_NOT_SUPPORTED_ERROR, new object[] { typeof(AdvancedConditionalProgrammingModel).ToString() });
		}

		/// <summary>
		/// Used while loading, through LoadItem; MoveChildInternal uses Add and Insert to re-parent
		/// an existing scene.
		/// </summary>
		internal override void LoadChildInternal(DomainObjectBase child) {
			if (child.ObjectType == ObjectType.Preset) {
				ChildScenes.LoadItem((Preset)child);
			} else {
				throw new BelridorInvalidArgumentException(CHILD_OBJECT_TYPE_NOT_SUPPORTED_ERROR, new object[] { typeof(AdvancedConditionalProgrammingModel).ToString() });
			}
		}

		internal override void MoveChildInternal(DomainObjectBase child) {
			if (child.ObjectType == ObjectType.Preset) {
				ChildScenes.Add((Preset)child);
			} else {
				throw new BelridorInvalidArgumentException(CHILD_OBJECT_TYPE_NOT_SUPPORTED_ERROR, new object[] { typeof(AdvancedConditionalProgrammingModel).ToString() });
			}
		}

		internal override void MoveChildInternal(DomainObjectBase child, int index) {
			if (child.ObjectType == ObjectType.Preset) {
				ChildScenes.Insert(index, (Preset)child);
			} else {
				throw new BelridorInvalidArgumentException(CHILD_OBJECT_TYPE_NOT_SUPPORTED_ERROR, new object[] { typeof(AdvancedConditionalProgrammingModel).ToString() });
			}
		}

		/// <summary>
		/// Deletes all scenes only in test mode; in any other mode the call has no effect.
		/// </summary>
		public void ClearChildScenes() {
			if (DomainObjectUtilities.IsInTestMode) {
				ChildScenes.DeleteAll();
			}
		}


		/// <summary>
		/// Triggers go first. The LED reference is then unassigned before the scenes are deleted,
		/// so the model does not keep pointing at a scene being removed.
		/// </summary>
		protected override void DeleteDescendants() {
			ChildTriggers.DeleteAll();

			ReferencePresetForLed.UnassignProgrammingModel(this);
			ChildScenes.DeleteAll();
		}

		/// <summary>
		/// True as soon as any trigger has at least one action or any scene has at least one preset
		/// assignment. For example, an unused Press trigger next to a scene with one assignment
		/// still counts as programmed.
		/// </summary>
		public override bool IsProgrammed() {
			bool flag = false;

			if (ObservableTriggers.Count(trigger => trigger.GetChildActions().Count > 0) > 0
			   || ChildScenes.Count(preset => preset.GetChildPresetAssignments().Count > 0) > 0) {
				flag = true;
			}
			return flag;
		}

		/// <summary>
		/// Does nothing for this model.
		/// </summary>
		internal override void LoadState(ProgrammingModel programmingModel) {
		}

		/// <summary>
		/// Does nothing for this model; its scenes are deleted in DeleteDescendants instead.
		/// </summary>
		internal override void OrphanAllPresets() {
		}

		/// <summary>
		/// Walks the triggers in list order and adds one action type for each programmed trigger. A
		/// TimeClock trigger adds nothing. For example, programmed Press and Hold triggers give
		/// [OnToScene, HoldToScene].
		/// </summary>
		internal override System.Collections.ObjectModel.ReadOnlyCollection<ButtonActionTypes> ButtonActionsNeeded() {
			List<ButtonActionTypes> buttonActionTypes = new List<ButtonActionTypes>();
			foreach (Trigger trigger in ChildTriggers) {
				if (trigger.IsProgrammed()) {
					switch (trigger.TriggerType) {
						case TriggerType.Press:
							buttonActionTypes.Add(ButtonActionTypes.OnToScene);
							break;
						case TriggerType.Release:
							buttonActionTypes.Add(ButtonActionTypes.OffToScene);
							break;
						case TriggerType.DoubleTap:
							buttonActionTypes.Add(ButtonActionTypes.DoubleTapToScene);
							break;
						case TriggerType.Hold:
							buttonActionTypes.Add(ButtonActionTypes.HoldToScene);
							break;
						default:
							break;
					}

				}
			}
			return buttonActionTypes.AsReadOnly();
		}

		/// <summary>
		/// Returns null rather than an empty collection.
		/// </summary>
		public override ReadOnlyCollection<IAssignableObject> GetAssignableObjectsAssigned() {
			return null;
		}

		/// <summary>
		/// These template and assignment hooks do nothing for this model.
		/// </summary>
		internal override void AddNewPresetAssignmentsForTemplateValues(IAssignableObject assignableObject, TemplateProgrammingModelInfo templateProgrammingModelInfo) {
		}

		internal override void UpdatePresetAssignmentsForTemplateValues(IAssignableObject assignableObject, TemplateProgrammingModelInfo templateProgrammingModelInfo) {
		}

		internal override void RemoveAllPresetAssignmentsForAssignableObject(IAssignableObject assignableObject) {
		}

		protected override void InitializeFromDatabase(IBelridorDataReader reader) {
			// Change events stay off while the fields are assigned, so loading does not mark the
			// object dirty or notify listeners. SetParent turns them back on if it throws.
			SuppressEvent = true;
			this.id = reader.GetNotNullUInt32("ProgrammingModelID");
			uint whereUsedId = reader.GetNotNullUInt32("WhereUsedId");
			this.templateID = reader.GetUInt32("TemplateID");
			this.templateUsedID = reader.GetUInt32("TemplateUsedID");
			this.templateReferenceID = reader.GetUInt32("TemplateReferenceID");
			this.templateInstanceNumber = reader.GetUInt32("TemplateInstanceNumber");
			// Set from the where-used id that was read just above.
			SetWhereUsed(whereUsedId);
			this.name = reader.GetNotNullString("Name");
			this.databaseRevision = reader.GetNotNullUInt16("DatabaseRevision");
			this.sortOrder = reader.GetNotNullInt32("SortOrder");
			this.ledLogic = (LedLogicType)reader.GetByte("LedLogic");
			this.useReverseLedLogic = reader.GetBool("UseReverseLedLogic");
			this.notes = reader.GetNotNullString("Notes");
			SetParent((ObjectType)reader.GetUInt16("ParentType").Value, reader.GetUInt32("ParentID"));
			// HoldTime is assigned only when the column holds a value; otherwise the field keeps
			// its current value.
			if (reader.GetNullableByte("HoldTime").HasValue) {
				this.holdTime = reader.GetByte("HoldTime");
			}
			// The model goes into the cache before the LED reference preset is fetched below.
			Cache.GetCache().Add(this);
			if (reader.GetUInt32("ReferencePresetIDForLed").HasValue) {
				Preset referencedPreset = Preset.Fetch(reader.GetNotNullUInt32("ReferencePresetIDForLed"));
				if (referencedPreset != null) {
					if (!referencedPreset.IsDeleted) {
						// The return value is discarded, so the call is made only for its effects
						// on a preset that is not deleted.
						referencedPreset.GetAssociatedProgrammingModel();
					}
				}
			}
			SuppressEvent = false;
			// Marks the object as already persisted after the events come back on.
			MarkOld();

			xid = reader.GetString("Xid");
			// A row without an Xid gets a new one generated here.
			if (xid == null) {
				generateXID(true);
			}
		}

		/// <summary>
		/// The parent's template ids are updated first, then this model's through the base class.
		/// </summary>
		internal override void SetTemplateIDBasedOnParent() {
			BelridorParent.SetTemplateIDBasedOnParent();
			base.SetTemplateIDBasedOnParent();
		}

		/// <summary>
		/// A deleted model writes only Id, the DeleteDescendants flag, NeedsTransfer and Xid.
		/// Otherwise the full property set is written. Properties this model does not use are
		/// written as typed nulls, and lightingControlType is written under two names.
		/// </summary>
		internal override void WriteProperties(IWriter writer) {
			writer.Write("Id", this.Id);
			if (this.IsDeleted) {
				writer.Write("DeleteDescendants", deletePresets);
			} else {
				//Base class properties
				writer.Write("WhereUsedId", this.GetWhereUsedId());
				// Called just before the template ids are written, so they match the current
				// parent.
				this.SetTemplateIDBasedOnParent();
				writer.Write("TemplateID", TemplateID);
				writer.Write("TemplateUsedID", TemplateUsedID);
				writer.Write("TemplateReferenceID", TemplateReferenceID);
				writer.Write("TemplateInstanceNumber", TemplateInstanceNumber);
				writer.Write("ObjectType", (ushort)this.ObjectType);
				writer.Write("ParentId", this.BelridorParent.Id);
				writer.Write("ParentType", (ushort)this.BelridorParent.ObjectType);
				// Always written as 1 for this model.
				ushort designRevision = 0x01;
				writer.Write("DesignRevision", designRevision);
				writer.Write("DatabaseRevision", this.DatabaseRevision);
				writer.Write("SortOrder", (int?)this.SortOrder);
				writer.Write("Name", this.Name);
				writer.Write("LedLogic", (byte)this.LedLogic);
				writer.Write("UseReverseLedLogic", this.UseReverseLedLogic);
				writer.Write("Notes", this.Notes);
				//ACPM Specific Properties

				writer.Write("LightingControlType_Processor", (byte)this.lightingControlType);

				if (ReferencePresetForLed != null) {
					writer.Write("ReferencePresetIDForLed", ReferencePresetForLed.Id);
					// Alongside the database id, the id used for processor transfer is taken from
					// Preset.GetIdForTransfer.
					writer.Write("ReferencePresetIDForLedToProcessor", Preset.GetIdForTransfer(ReferencePresetForLed));
				} else {
					writer.Write("ReferencePresetIDForLed", (uint?)null);
					writer.Write("ReferencePresetIDForLedToProcessor", (int?)null);
				}

				writer.Write("AllowDoubleTap", (bool?)null);
				writer.Write("HeldButtonAction", (byte?)null);
				writer.Write("HoldTime", HoldTime);
				// Wrapped in a delegate, so MasterProcessorId is read when the writer calls it
				// rather than at this point.
				writer.Write("MasterProcessorId", new PropertyDelegate<uint?>(() => MasterProcessorId));
				writer.Write("StopQedShadesIfMoving", (bool?)null);
				writer.Write("Direction", (byte?)null);
				writer.Write("PresetId", (int?)null);
				writer.Write("PressPresetId", (int?)null);
				writer.Write("ReleasePresetId", (int?)null);
				writer.Write("OnPresetID", (int?)null);
				writer.Write("OffPresetID", (int?)null);
				writer.Write("DoubleTapPresetId", (int?)null);
				writer.Write("HoldPresetId", (int?)null);
				writer.Write("LightingControlType", (byte)this.lightingControlType);
				writer.Write("VariableId", (int?)null);

				WriteCommonProperties(writer);
				writer.Write("CanNotBeRaiseLowered", CanNotBeRaiseLowered());
			}

			writer.Write("NeedsTransfer", NeedsTransfer);
			writer.Write("Xid", Xid);
		}

		/// <summary>
		/// Writes null values for the LED reference columns.
		/// ReferencePresetIDForLedToProcessorDefault is never assigned in this class, so it is
		/// null.
		/// </summary>
		internal static void WriteNullProperties(IWriter writer) {
			writer.Write("ReferencePresetIDForLed", (uint?)null);
			writer.Write("ReferencePresetIDForLedToProcessor", ReferencePresetIDForLedToProcessorDefault);
		}

		/// <summary>
		/// Each supported parent type gets a lazy reference that fetches the parent with that
		/// type's Fetch only when needed.
		/// </summary>
		protected override void SetParent(ObjectType parentObjectType, uint? parentID) {
			switch (parentObjectType) {
				case ObjectType.Button:
					SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, KeypadButton.Fetch));
					break;
				case ObjectType.TimeClockEvent:
					SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, TimeClockEvent.Fetch));
					break;
				case ObjectType.OccupancyGroup:
					SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, OccupancyGroup.Fetch));
					break;
				case ObjectType.SensorConnection:
					SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, SensorConnection.Fetch));
					break;
				case ObjectType.IntegrationCommandArgument:
					SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, IntegrationCommandArgument.Fetch));
					break;
				case ObjectType.ConditionalState:
					SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, ConditionalState.Fetch));
					break;
				case ObjectType.CloudCoverageBucket:
					SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, CloudCoverageBucket.Fetch));
					break;
				case ObjectType.Door:
					SetParent(new ReferenceLazyLoad<uint, ObjectType, DomainObjectBase>(parentID, Door.Fetch));
					break;
				default:
					// InitializeFromDatabase turned events off before calling here, so they are
					// turned back on before throwing; otherwise events would stay suppressed.
					SuppressEvent = false;
					throw new BelridorInvalidArgumentException(OBJECT_TYPE_NOT_VALID_PARENT_FOR_ACPM_ERROR);
			}
		}

		public override object SetPropertyInternal(string propertyName, object propertyValue) {
			// Pre-validation runs for every property, including those passed on to the base class.
			BusinessRuleManager.GetInstance().PreValidate(this.GetType(), this, propertyName, propertyValue);
			switch (propertyName) {
				case "HoldTime":
					// Returns the value held before the call, whether or not it changed. For
					// example, holdTime 5 set to 5 returns 5 and raises no event. The cast throws
					// unless propertyValue is a boxed byte.
					object propertyValueBeforeChange = HoldTime;
					if (holdTime != ((byte)propertyValue)) {
						holdTime = (byte)propertyValue;
						RaisePropertyChangeAndMarkDirty(propertyName);
					}

					return propertyValueBeforeChange;
				default:
					return base.SetPropertyInternal(propertyName, propertyValue);
			}
		}

		/// <summary>
		/// The base defaults are applied first, then the hold time preference, if one exists,
		/// overrides holdTime. It is then adjusted by
		/// SetHoldTimeForHWIKeypadFromExistingProgrammingModel.
		/// </summary>
		internal override void InitializeDefaultValuesFromPreference() {
			base.InitializeDefaultValuesFromPreference();
			PreferenceDomainObjectBase holdTimePreference = PreferenceManager.Instance.GetPreference(PreferenceInfoType.OtherPreference, PreferenceTypes.HoldTime);
			if (holdTimePreference != null) {
				holdTime = Convert.ToByte(holdTimePreference.PreferenceValue);
				SetHoldTimeForHWIKeypadFromExistingProgrammingModel();
			}
		}

		/// <summary>
		/// This model always uses the preference value for its presets' assignments.
		/// </summary>
		internal override bool ShouldPresetUsePreferenceValueForPresetAssignment(Preset childPreset) {
			return true;
		}

		/// <summary>
		/// The command's result is cast to this model. The new scene is read as the last item,
		/// since AddNew appends.
		/// </summary>
		public Preset AddNewPreset() {
			AdvancedConditionalProgrammingModel returnedAdvancedConditionalProgrammingModel = (AdvancedConditionalProgrammingModel)new AddNewChildCommand(this, ObjectType.Preset).Execute();
			return returnedAdvancedConditionalProgrammingModel.ChildScenes[returnedAdvancedConditionalProgrammingModel.ChildScenes.Count - 1];
		}

		public Preset AddNewPreset(string name) {
			AdvancedConditionalProgrammingModel returnedAdvancedConditionalProgrammingModel = (AdvancedConditionalProgrammingModel)new AddNewChildCommand(this, ObjectType.Preset, name).Execute();
			return returnedAdvancedConditionalProgrammingModel.ChildScenes[returnedAdvancedConditionalProgrammingModel.ChildScenes.Count - 1];
		}

		/// <summary>
		/// The inserted scene is read back at the index that was passed in.
		/// </summary>
		public Preset AddNewPreset(int index) {
			AdvancedConditionalProgrammingModel returnedAdvancedConditionalProgrammingModel = (AdvancedConditionalProgrammingModel)new AddNewChildCommand(this, ObjectType.Preset, index).Execute();
			return returnedAdvancedConditionalProgrammingModel.ChildScenes[index];
		}

		public Preset AddNewPreset(int index, string name) {
			// The command takes the name before the index, the reverse order of this method's
			// parameters.
			AdvancedConditionalProgrammingModel returnedAdvancedConditionalProgrammingModel = (AdvancedConditionalProgrammingModel)new AddNewChildCommand(this, ObjectType.Preset, name, index).Execute();
			return returnedAdvancedConditionalProgrammingModel.ChildScenes[index];
		}

		/// <summary>
		/// Goes through MoveChildCommand, so the unique-name rule runs before MoveChildInternal
		/// re-parents the scene.
		/// </summary>
		public void MovePreset(Preset child) {
			new MoveChildCommand(this, child).Execute();
		}

		public void MovePreset(int index, Preset child) {
			new MoveChildCommand(this, child, index).Execute();
		}

		/// <summary>
		/// Asks the target parent to create a fresh model, whose constructor builds a default scene
		/// and the triggers for that parent's type. CloudCoverageBucket parents are not handled
		/// here and throw NotImplementedException.
		/// </summary>
		protected override DomainObjectBase CloneInternal(DomainObjectBase parent) {
			AdvancedConditionalProgrammingModel clonedProgrammingModel = null;
			switch (parent.ObjectType) {
				case ObjectType.SensorConnection:
				case ObjectType.OccupancyGroup:
				case ObjectType.Button:
				case ObjectType.Door:
				case ObjectType.TimeClockEvent:
				case ObjectType.ConditionalState:
				case ObjectType.IntegrationCommandArgument:
					IProgrammableItem progrogrammableItem = (IProgrammableItem)parent;
					progrogrammableItem.CreateProgrammingModel(ObjectType.AdvancedConditionalProgrammingModel);
					clonedProgrammingModel = (AdvancedConditionalProgrammingModel)progrogrammableItem.ProgrammingModel;
					break;
				default:
					throw new NotImplementedException("Cannot create clone  for " + GetType().ToString() + "parent" + parent.GetType().ToString() + ".");
			}
			CopySingleChildProperty(clonedProgrammingModel);

			// Only triggers whose type exists on the new model are pasted. For example, a
			// four-trigger keypad model pasted onto a door keeps only Press and Release.
			IEnumerable<TriggerType> triggerTypesAllowed = clonedProgrammingModel.ChildTriggers.Select(trigger => trigger.TriggerType);
			ChildTriggers.Where(trigger => triggerTypesAllowed.Contains(trigger.TriggerType)).ToList().ForEach(trigger => trigger.PasteIn(clonedProgrammingModel));

			// The new model's default scene is cleared so that it holds only the pasted copies.
			clonedProgrammingModel.ChildScenes.Clear();
			this.ChildScenes.PasteAllIn(clonedProgrammingModel);

			// The LED reference scene is copied as a shared scene only when GPDCloningUtility says
			// it is needed and no copy is cached yet. This stops two copies being made when
			// several models share it.
			if (GPDCloningUtility.NeedToClonePreset(this.ReferencePresetForLed, ClipboardContext.Instance) && !ClipboardContext.Instance.Cache.ContainsKey(this.ReferencePresetForLed)) {
				Preset clonedReferencePreset = GPDCloningUtility.CreateSharedScene(clonedProgrammingModel, this.ReferencePresetForLed);
				ClipboardContext.Instance.Cache.Add(this.ReferencePresetForLed, clonedReferencePreset);
			}

			// CloneAssociations finds the copy through this cache entry.
			ClipboardContext.Instance.Cache.Add(this, clonedProgrammingModel);
			return clonedProgrammingModel;
		}

		/// <summary>
		/// Acts only on models copied in the current clipboard operation. A shared reference scene
		/// with no copy stays shared, and the copy is bound to the original scene. Otherwise the
		/// copy is bound to the cached copy of the scene. Trigger and scene associations follow.
		/// </summary>
		internal override void CloneAssociations() {
			if (ClipboardContext.Instance.Cache.ContainsKey(this)) {
				AdvancedConditionalProgrammingModel clonedProgrammingModel = (AdvancedConditionalProgrammingModel)ClipboardContext.Instance.Cache[this];

				if (this.ReferencePresetForLed.IsShared && !ClipboardContext.Instance.Cache.ContainsKey(this.ReferencePresetForLed)) {
					this.ReferencePresetForLed.AssignProgrammingModel(clonedProgrammingModel);
				} else {
					((Preset)ClipboardContext.Instance.Cache[this.ReferencePresetForLed]).AssignProgrammingModel(clonedProgrammingModel);
				}

				ChildTriggers.CloneAssociations();
				this.ChildScenes.CloneAssociations();
			}
		}

		/// <summary>
		/// Builds a localized label from the trigger type and parent type; any combination not
		/// handled returns an empty string. For example, Press on a door gives the Open string, and
		/// Release on a door gives Close. Parents other than buttons, sensors and doors get
		/// Occupied or Unoccupied. DoubleTap and Hold are labelled only for keypad buttons, and
		/// TimeClock always gets an empty string.
		/// </summary>
		internal static string GetNameForTrigger(Trigger trigger, DomainObjectBase parentObject) {
			String retVal = String.Empty;
			IBelridorI18NReaderInstance belridorI18NReaderInstance = BelridorI18NReader.GetReader().GetInstance();
			switch (trigger.TriggerType) {
				case TriggerType.Press:
					if (parentObject.ObjectType == ObjectType.Button) {
						retVal = belridorI18NReaderInstance.GetString(I18NStringFileMapping.Instance.GPDStrings.SourceUnitOn, I18NManager.CurrentCulture);
					} else if (parentObject.ObjectType == ObjectType.SensorConnection) {
						retVal = belridorI18NReaderInstance.GetString(I18NStringFileMapping.Instance.GPDStrings.Close, I18NManager.CurrentCulture);
					} else if (parentObject.ObjectType == ObjectType.Door) {
						retVal = belridorI18NReaderInstance.GetString(I18NStringFileMapping.Instance.GPDStrings.Open, I18NManager.CurrentCulture);
					} else {
						retVal = belridorI18NReaderInstance.GetString(I18NStringFileMapping.Instance.GPDStrings.Occupied, I18NManager.CurrentCulture);
					}
					break;
				case TriggerType.Release:
					if (parentObject.ObjectType == ObjectType.Button) {
						retVal = belridorI18NReaderInstance.GetString(I18NStringFileMapping.Instance.GPDStrings.SourceUnitOff, I18NManager.CurrentCulture);
					} else if (parentObject.ObjectType == ObjectType.SensorConnection) {
						retVal = belridorI18NReaderInstance.GetString(I18NStringFileMapping.Instance.GPDStrings.Open, I18NManager.CurrentCulture);
					} else if (parentObject.ObjectType == ObjectType.Door) {
						retVal = belridorI18NReaderInstance.GetString(I18NStringFileMapping.Instance.GPDStrings.Close, I18NManager.CurrentCulture);
					} else {
						retVal = belridorI18NReaderInstance.GetString(I18NStringFileMapping.Instance.GPDStrings.Unoccupied, I18NManager.CurrentCulture);
					}
					break;
				case TriggerType.DoubleTap:
					if (parentObject.ObjectType == ObjectType.Button) {
						retVal = belridorI18NReaderInstance.GetString(I18NStringFileMapping.Instance.GPDStrings.DoubleTap, I18NManager.CurrentCulture);
					}
					break;
				case TriggerType.Hold:
					if (parentObject.ObjectType == ObjectType.Button) {
						retVal = belridorI18NReaderInstance.GetString(I18NStringFileMapping.Instance.GPDStrings.SourceUnitHold, I18NManager.CurrentCulture);
					}
					break;
			}
			return retVal;
		}

		#endregion Overriden  methods

		#region Internal static Methods

		/// <summary>
		/// Runs over every cached model. Adding a scene first guarantees that ChildScenes[0] exists
		/// before it becomes the LED reference when none is set.
		/// </summary>
		internal static void UpdateProgrammingModelPostExtraction() {
			foreach (AdvancedConditionalProgrammingModel acpm in Cache.GetCache().GetAll(ObjectType.AdvancedConditionalProgrammingModel)) {
				if (acpm.ChildScenes.Count == 0) {
					acpm.AddNewPreset();
				}
				if (acpm.ReferencePresetForLed == null) {
					acpm.ChildScenes[0].AssignProgrammingModel(acpm);
				}

			}
		}

		/// <summary>
		/// Both assignments go on the first scene. First() throws InvalidOperationException when
		/// there are no scenes.
		/// </summary>
		internal void AddOccupiedandUnoccupiedPresetAssignments() {
			this.ChildScenes.First().AddNewPresetAssignment(this.BelridorParent as OccupancyGroup, AssignmentCommandType.OccupiedOn);
			this.ChildScenes.First().AddNewPresetAssignment(this.BelridorParent as OccupancyGroup, AssignmentCommandType.OccupiedOff);
		}
		#endregion Internal static Methods

		#region Private Variables
		/// <summary>
		/// Default name for models created without a name.
		/// </summary>
		private const string ACPM_PROGRAMMING_MODEL = "AdvanceConditionalProgrammingModel";
		private const int SCENE_NAME = 20344;
		private const string CHILD_SCENE_NAME = "ChildScenes";
		private const string CHILD_TRIGGER_NAME = "ChildTriggers";
		private const int CHILD_OBJECT_TYPE_NOT_SUPPORTED_ERROR = 369;
		private const int OBJECT_TYPE_NOT_VALID_PARENT_FOR_ACPM_ERROR = 20400;
		private const int ERROR_MESSAGE_STRING_ID = 20634;
		private const int PRESET_NAME_UNIQUE_ACPM_ERROR = 20637;
		/// <summary>
		/// Has no initializer and is never set in this class, so it stays null.
		/// </summary>
		internal static readonly int? ReferencePresetIDForLedToProcessorDefault;
		#endregion Private Variables
	}
}
