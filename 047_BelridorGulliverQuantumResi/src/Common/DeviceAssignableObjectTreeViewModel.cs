/*
 * Specializes the shared assignable-object tree for programming a device's button presets. When
 * security programming is active, the level and switched-level lists are trimmed and rewritten:
 * hold-up and hold-down entries are dropped for the security-input preset, the unaffected entry is
 * removed, and On, Off and GoToLevel become OnWithTimeVariable. Selection events from the
 * template-assignment and programming contexts go to base-class handlers before the base
 * processing runs. A TweaksSynced subscription refreshes the selected preset while the view is
 * active. Shared scenes are turned off for custom lighting control and for security programming,
 * and editing a shared preset may need confirmation to make the press-on preset unique.
 */
#region Imports

using PresetType = Belridor.Gulliver.ModelViews.PresetType;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Unity;

#endregion

namespace Belridor.Gulliver.QuantumResi.Common
{
	public class DeviceAssignableObjectTreeViewModel : AssignableObjectTreeViewModel
	{
		#region Properties

		/// <summary>
		/// Set only by UpdateForDimmerProgrammingModel: the first assigned zone of the ancestor
		/// device when that device counts as a dimmer, otherwise null.
		/// </summary>
		public ZoneModelView DimmerZone { get; protected set; }

		public override bool IsSharedSceneSupported
		{
			get
			{
				// The base capability check comes first; custom lighting control or security
				// programming on a security input then turns support off even when the base allows
				// it.
				if (!this.CanSupportSharedScene())
				{
					return false;
				}

				// With no programming model selected, this falls through to true as long as the
				// base check passed.
				if (this.SelectedProgrammingModelView != null &&
					(this.SelectedProgrammingModelView.LightingControlType == LightingControlType.Custom ||
					 this.AllowSecurityProgrammingOnSecurityInput))
				{
					return false;
				}

				return true;
			}
		}

		public override ProgramAction SupportedProgramAction
		{
			get { return ProgramAction.ProgramDevices; }
		}

		public override ObservableCollection<ParameterValueDisplayObject> LevelParameterValueCollection
		{
			get { return base.LevelParameterValueCollection; }
			set
			{
				var levelCollection = value;
				// A null assignment is ignored, so the previous collection stays in place.
				if (levelCollection == null)
				{
					return;
				}

				if (this.AllowSecurityProgrammingOnSecurityInput)
				{
					// The filter removes entries from the assigned collection itself; the
					// conversion then builds a new collection for the base.
					levelCollection = this.FilterLevelCollectionForSecurityInput(levelCollection);
					base.LevelParameterValueCollection = this.GetLevelParameterCollectionForGoToLevelWithOption(levelCollection);
					return;
				}

				base.LevelParameterValueCollection = levelCollection;
			}
		}

		public override ICollection<ParameterValueDisplayObject> SwitchedLevelParameterValueCollection
		{
			get
			{
				// The cast expects the base getter to return an ObservableCollection. The
				// condition here is the selected assign-object type, while the level setter tests
				// AllowSecurityProgrammingOnSecurityInput, so the two lists can be filtered in
				// different situations.
				var switchedLevelCollection = (ObservableCollection<ParameterValueDisplayObject>)base.SwitchedLevelParameterValueCollection;
				if (this.SelectedAssignObjectType == AssignObjectType.SecurityInput)
				{
					switchedLevelCollection = this.FilterLevelCollectionForSecurityInput(switchedLevelCollection);
					switchedLevelCollection = this.GetLevelParameterCollectionForGoToLevelWithOption(switchedLevelCollection);
				}

				return switchedLevelCollection;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// These three overrides differ only in the device-preset key they return.
		/// </summary>
		protected override string GetKeyForShareScenePopUp()
		{
			return "ShareSceneInDevicePresetKey";
		}

		protected override string GetKeyForNoSharedSceneAlertPopUp()
		{
			return "NoSharedSceneAlertInDevicePresetKey";
		}

		protected override string GetKeyForUseSharedSceneViewPopUp()
		{
			return "UseSharedSceneViewInDevicePresetKey";
		}

		protected override void CopyPressOnPresetAssignments(object parameter)
		{
			if (this.SelectedPresetModelView.IsShared)
			{
				this.PresetContainerModelView.Preset = null;
			}

			// Existing assignments are deleted before copying, so the result replaces the old
			// assignments and does not merge with them.
			this.SelectedPresetModelView.DeleteAllPresetAssignments();

			PresetModelView copiedPreset = null;
			// Load copies from the LoadProgramming preset and ZoneControlStation copies from the
			// RFDSK preset; any other object type leaves copiedPreset null.
			switch (this.SelectedProgrammingModelView.ObjectType)
			{
				case ObjectType.Load:
					copiedPreset = this.GetPresetModelViewOfType(PresetType.LoadProgramming);
					break;
				case ObjectType.ZoneControlStation:
					copiedPreset = this.GetPresetModelViewOfType(PresetType.RFDSK);
					break;
			}


			this.SelectedPresetModelView.CopyPresetAssignmentsFromPresetModelView(copiedPreset);
			this.UpdatePresetAssignmentForSelectedPreset();
			// Raised so bindings read the shared-scene gate again after the preset was detached
			// and refilled.
			base.RaisePropertyChangedEvent("IsSharedSceneSupported");
		}

		protected override bool IsEditingAllowedForSharedScene(AssignableObjectModelViewBase assignableObjectModelView, bool isAddRemovePresetPreset)
		{
			var canEditSharedPreset = base.IsEditingAllowedForSharedScene(assignableObjectModelView, isAddRemovePresetPreset);
			if (canEditSharedPreset)
			{
				// If the base refuses, no prompt is shown. Only superset or complimentary
				// modifications ask for confirmation; any other type keeps the base result.
				var presetModificationInfoType = this.GetPresetModificationInfoType(assignableObjectModelView);
				if (presetModificationInfoType == PresetModificationInfoType.PresetModifiedForSuperset
					|| presetModificationInfoType == PresetModificationInfoType.PresetModifiedForComplimentary)
				{
					canEditSharedPreset = this.ConfirmToMakePressOnUnique();
				}
			}

			return canEditSharedPreset;
		}

		protected override void UpdateForDimmerProgrammingModel()
		{
			// Both are reset first, so a null selection or a missing device leaves the flag false
			// and DimmerZone null.
			this.DimmerZone = null;
			this.IsSelectedProgrammingModelForDimmer = false;

			if (this.SelectedProgrammingModelView != null)
			{
				var device = (ControlStationDeviceModelView)((DomainObjectModelViewBase)this.SelectedProgrammingModelView).GetAncestorObject(ObjectType.ControlStationDevice);
				if (device != null)
				{
					// A device counts as a dimmer when it is not a Dart dimmer or switch and is
					// either in the VCRX family or of QS type; for example, a non-Dart QS device
					// gives true.
					this.IsSelectedProgrammingModelForDimmer = !device.ControlStationDeviceInfo.ControlStationDeviceType.IsDartDimmerOrSwitch() &&
						(device.ControlStationDeviceInfo.DeviceFamilyType == DeviceFamily.VCRX ||
						device.ControlStationDeviceInfo.ControlStationDeviceType == InfoObjects.ModelInfo.ControlStationDeviceType.QS);

					var assignedDevices = device.AssignedZones;
					// An empty AssignedZones list leaves DimmerZone null even when the device
					// counts as a dimmer.
					if (this.IsSelectedProgrammingModelForDimmer && assignedDevices.Count > 0)
					{
						this.DimmerZone = assignedDevices[0];
					}
				}
				else
				{
					this.IsSelectedProgrammingModelForDimmer = false;
				}
			}

			// Both notifications are raised on every call, even when the values did not change.
			this.RaisePropertyChangedEvent("IsSelectedProgrammingModelForDimmer");
			this.RaisePropertyChangedEvent("DimmerZone");
		}
		#endregion Methods
		#region Constructors

		public DeviceAssignableObjectTreeViewModel()
		{
		}

		#endregion

		#region ModelView Overrides

		protected override void ConfigureEventSubscriptions()
		{
			base.ConfigureEventSubscriptions();

			// The base subscriptions stay in place; this adds only the TweaksSynced handler.
			this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
				this.HandleTweaksSynced,
				QuantumResiUICommunicationType.TweaksSynced);
		}

		/// <summary>
		/// Captures an event when an object is selected
		/// </summary>
		/// <param name="eventArguments">Object Selected Event Arguments</param>
		protected override void OnObjectSelected(UIEventArgs eventArguments)
		{
			// Template-assignment events that carry an AssignObjectType switch to button
			// programming. Programming events are dispatched by data type and always end in
			// OnUpdateProgrammingDataModelView, and the base handler runs last in every case.
			if (eventArguments.UIContext == QuantumResiUIContext.TemplateAssignment && eventArguments.Data is AssignObjectType)
			{
				this.OnSwitchingFromTemplateToButtonProgramming(eventArguments);
			}
			else if (eventArguments.UIContext == UIContext.Programming)
			{
				if (eventArguments.Data is AreaModelView)
				{
					this.OnAreaChanged(eventArguments);
				}
				else if (eventArguments.Data is AssignObjectType)
				{
					this.OnAssignableObjectTypeSelected(eventArguments);
				}

				this.OnUpdateProgrammingDataModelView(eventArguments);
			}

			base.OnObjectSelected(eventArguments);
		}

		protected override void OnObjectDeSelected(UIEventArgs eventArguments)
		{
			if (eventArguments.UIContext == UIContext.Programming)
			{
				this.OnDeselectingProgrammingModelView(eventArguments);
			}

			base.OnObjectDeSelected(eventArguments);
		}

		protected override void OnProgramMainTabSelected(UIEventArgs eventArguments)
		{
			// The flag is set before the base handling runs.
			this.IsCurrentAreaSelected = true;
			base.OnProgramMainTabSelected(eventArguments);
		}

		protected override void UpdatePropertiesForNewPresetAssignment(PresetAssignmentModelView newPresetAssignmentModelView)
		{
			var selectedAssignableObject = newPresetAssignmentModelView.AssignableObjectModelView as ZoneModelView;
			// Because && binds tighter than ||, this reads as Allow && ((non-null zone, non-DMX
			// load, supports locking) || the control type can be assigned).
			if (this.AllowSecurityProgrammingOnSecurityInput && 
				(selectedAssignableObject != null && (!selectedAssignableObject.LoadType.IsDMXLoad() && selectedAssignableObject.ControlType.DoesSupportLockingOptions()) ||
				newPresetAssignmentModelView.AssignmentControlType.IsControlTypeCanBeAssignable()))
			{
				// The code finds the parent programming model's SecurityInput preset and, inside
				// it, the assignment whose assignable object equals the new one; that assignment
				// is the one it edits.
				var copiedPresetAssignment = ((ProgrammingModelView)(newPresetAssignmentModelView.PresetModelView).ParentModelView)
					.PresetContainerModelViewCollection.FirstOrDefault(preset => preset.PresetType == PresetType.SecurityInput).Preset.PresetAssignmentModelViewCollection
					.FirstOrDefault(p=> p.AssignableObjectModelView.Equals(newPresetAssignmentModelView.AssignableObjectModelView));
				copiedPresetAssignment.AssignmentCommandType = AssignmentCommandType.OnWithTimeVariable;
				copiedPresetAssignment.LevelOptions = 16; // SecurityInputDisabledBack is Enable for all device locked programming
			}
		}

		private PresetModelView GetPresetModelViewOfType(PresetType presetType)
		{
			// The first container whose type matches wins; null is returned when nothing matches
			// or nothing is selected.
			if (this.SelectedProgrammingModelView != null)
			{
				foreach (var preset in this.SelectedProgrammingModelView.PresetContainerModelViewCollection)
				{
					if (preset.PresetType == presetType)
					{
						return preset.Preset;
					}
				}
			}

			return null;
		}

		/// <summary>
		/// Performs actions when tweaks are synced.
		/// </summary>
		/// <param name="data">Tweaks Synced</param>
		private void HandleTweaksSynced(UICommunicationEventArgs data)
		{
			// Inactive views skip the refresh. The selected preset is force-updated before its
			// assignments are refreshed.
			if (this.IsCurrentViewActive())
			{
				this.ForceUpdateSelectedPreset();
				this.UpdatePresetAssignmentForSelectedPreset();
			}
		}

		/// <summary>
		/// Gets Parameter value display object for go to level with option
		/// </summary>
		/// <param name="levelCollection">Collection of level</param>
		/// <returns>Observable collection </returns>
		private ObservableCollection<ParameterValueDisplayObject> GetLevelParameterCollectionForGoToLevelWithOption(ICollection<ParameterValueDisplayObject> levelCollection)
		{
			var goToValueCollection = new ObservableCollection<ParameterValueDisplayObject>();
			foreach (var level in levelCollection)
			{
				// Each entry is rebuilt as a new object: a GoToLevel entry keeps its display
				// string and value but gets OnWithTimeVariable, and any other command is kept
				// unchanged.
				var assignmentCommand = (level.DisplayObjectCommand == AssignmentCommandType.On ||
										 level.DisplayObjectCommand == AssignmentCommandType.Off ||
										 level.DisplayObjectCommand == AssignmentCommandType.GotoLevel) ?
										AssignmentCommandType.OnWithTimeVariable : level.DisplayObjectCommand;

				goToValueCollection.Add(new ParameterValueDisplayObject(level.DisplayString, level.DisplayValue, assignmentCommand));
			}

			return goToValueCollection;
		}

		/// <summary>
		/// Filters the level collection for security input.
		/// </summary>
		/// <param name="levelCollection">The level collection.</param>
		/// <returns>The level collection</returns>
		private ObservableCollection<ParameterValueDisplayObject> FilterLevelCollectionForSecurityInput(ObservableCollection<ParameterValueDisplayObject> levelCollection)
		{
			// Hold up and hold down are removed only when the current container is the
			// SecurityInput preset, and only the first match of each.
			if (PresetContainerModelView.PresetType.Equals(PresetType.SecurityInput))
			{
				levelCollection.Remove(
					levelCollection.FirstOrDefault(p => p.DisplayObjectCommand == AssignmentCommandType.HoldingPositionUp));
				levelCollection.Remove(
					levelCollection.FirstOrDefault(p => p.DisplayObjectCommand == AssignmentCommandType.HoldingPositionDown));
			}

			// The unaffected entry is removed for every preset type, judged by
			// ProgrammingHelper.IsUnaffectedValue on the display value's string form.
			levelCollection.Remove(
				levelCollection.FirstOrDefault(p => ProgrammingHelper.IsUnaffectedValue(p.DisplayValue.ToString())));
			return levelCollection;
		}


        #endregion



    }
}
