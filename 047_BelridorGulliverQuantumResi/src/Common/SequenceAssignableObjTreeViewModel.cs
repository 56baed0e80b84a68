/*
 * Drives the assignment tree and grid while steps of a sequence are being programmed. It tracks
 * the selected sequence and its selected step or terminate step. It points the inherited preset
 * container at that step's container and republishes the container as a selection. Sequence mode
 * decides area filtering: Project mode pins the filter to the root area, and other modes filter on
 * the current area. When a preset is added or removed on a Quantum or MyRoom product and the
 * sequence already uses a shared scene, a dialog lets the user redefine the shared scene, unassign
 * it or cancel. HaveAnySharedSceneAssigned is raised again after each selection or shared-scene
 * change so that bound views refresh.
 */
#pragma warning disable 1591
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.Common
{
	/// <summary>
	/// Leaves sequences, occupancy and shades out of the assignable types, and takes its parent
	/// area from the selected sequence rather than from a preset.
	/// </summary>
	public class SequenceAssignableObjTreeViewModel : AssignableObjectTreeViewModel
	{
		#region public properties

		private SequenceMode selectedSequenceMode;

		public SequenceMode SelectedSequenceMode
		{
			get
			{
				return selectedSequenceMode;
			}

			set
			{
				selectedSequenceMode = value;
				// The backing field for IsCurrentAreaSelected is written directly rather than
				// through the property, so its change notification is raised by hand on the next
				// line.
				IsCurrentAreaVisible = selectedSequenceMode != SequenceMode.Project;
				isCurrentAreaSelected = IsCurrentAreaVisible;
				RaisePropertyChangedEvent("IsCurrentAreaSelected");

				// Project mode resets the area to the root area of the selected root area parent,
				// so an earlier area choice does not carry over into project-wide filtering.
				if (selectedSequenceMode == SequenceMode.Project)
				{
					SelectedArea = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
					SelectedFilterType = AreaFilterType.SelectedFilterArea;
				}
				else
				{
					SelectedFilterType = AreaFilterType.CurrentArea;
				}

				RaisePropertyChangedEvent("SelectedSequenceMode");
				RaisePropertyChangedEvent("FilteringByAreaSupported");
			}
		}

		private bool isCurrentAreaVisible;

		public bool IsCurrentAreaVisible
		{
			get
			{
				return isCurrentAreaVisible;
			}

			set
			{
				isCurrentAreaVisible = value;
				RaisePropertyChangedEvent("IsCurrentAreaVisible");
			}
		}

		#endregion

		#region Commands
		#endregion //Commands

		#region private properties

		/// <summary>
		/// Set only by a step or terminate-step selection; while it is null,
		/// HaveAnySharedSceneAssigned is false and ParentArea is null.
		/// </summary>
		private SequenceModelView SelectedSequenceModelView { get; set; }

		#endregion //private properties

		public SequenceAssignableObjTreeViewModel()
            : base()
		{
		}

		protected override void ConfigureEventSubscriptions()
		{
			base.ConfigureEventSubscriptions();
			// Terminate-step selections arrive as a UI communication event rather than as an
			// object selection, and only those carrying this tree's UIContext are handled.
			SubscribeToUICommunicationEvent<UICommunicationEvent>(OnTerminateStepSelected, 
				UICommunicationType.SequenceTerminateStepSelected, a => a.UIContext == UIContext);
		}	

		protected override void OnObjectDeSelected(UIEventArgs eventArguments)
		{
			base.OnObjectDeSelected(eventArguments);
			// Deselections from the Define Sequences context clear the programming state as well,
			// not only those from this tree's own context.
			if (eventArguments.UIContext == this.UIContext || eventArguments.UIContext == QuantumResiUIContext.DefineSequences)
			{
				OnDeselectingProgrammingModelView(eventArguments);
			}
		}

		protected override void OnObjectSelected(UIEventArgs eventArguments)
		{
			// Area and mode changes are taken from the Define Sequences context, while step
			// selections must carry this tree's own context.
			if (eventArguments.UIContext == QuantumResiUIContext.DefineSequences)
			{
				if (eventArguments.Data is AreaModelView)
				{
					OnAreaChanged(eventArguments);
				}
				else if (eventArguments.Data is SequenceMode)
				{
					OnUpdateSequenceMode(eventArguments);
				}
			}
			if (eventArguments.UIContext == UIContext && eventArguments.Data is SequenceStepModelView)
			{
				OnUpdateSequenceStepModelView(eventArguments);
			}
			if (eventArguments.UIContext == UIContext.Application)
			{
				ApplicationMainTab tab = eventArguments.Data as ApplicationMainTab;
				if (tab != null && tab == ApplicationMainTab.Program)
				{
					OnProgramMainTabSelected(eventArguments);
				}
			}
			// The base handling runs last, so it sees the sequence-specific state set above.
			base.OnObjectSelected(eventArguments);
		}

		private void OnUpdateSequenceStepModelView(UIEventArgs eventArgs)
		{
			SequenceStepModelView step = eventArgs.Data as SequenceStepModelView;
			// The step's parent is stored as the selected sequence, so ParentArea and
			// HaveAnySharedSceneAssigned look at the sequence that owns this step.
			SelectedSequenceModelView = step.ParentModelView as SequenceModelView;
			PresetContainerModelView = step.StepPresetContainer;
			if (PresetContainerModelView != null)
			{
				// Republishes the step's container as a selection in this tree's context so that
				// its subscribers pick up the step's preset.
				UIEventArgs uiEvent = new UIEventArgs(UIContext, PresetContainerModelView);
				EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEvent);
			}

			RaisePropertyChangedEvent("ParentArea");
			RaisePropertyChangedEvent("HaveAnySharedSceneAssigned");
		}

		private void OnTerminateStepSelected(UIEventArgs eventArgs)
		{
			SequenceModelView sequence = eventArgs.Data as SequenceModelView;
			SelectedSequenceModelView = sequence;
			// Same flow as a step selection, but it uses the sequence's TerminatePresetContainer
			// in place of a step container.
			PresetContainerModelView = sequence.TerminatePresetContainer;
			if (PresetContainerModelView != null)
			{
				UIEventArgs uiEvent = new UIEventArgs(UIContext, PresetContainerModelView);
				EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiEvent);
			}

			RaisePropertyChangedEvent("ParentArea");
			RaisePropertyChangedEvent("HaveAnySharedSceneAssigned");
		}

		protected void OnUpdateSequenceMode(UIEventArgs<object> eventArguments)
		{
			// The cast is unchecked; OnObjectSelected routes here only when Data is a
			// SequenceMode.
			SelectedSequenceMode = (SequenceMode)eventArguments.Data;
		}

		public override bool IsSharedSceneSupported
		{
			get
			{
				return CanSupportSharedScene();
			}
		}

		public bool HaveAnySharedSceneAssigned
		{
			get
			{
				if (SelectedSequenceModelView != null)
				{
					// True when any step holds a shared preset, or when the sequence is an automatic
					// one and its terminate preset is shared. For example, an automatic sequence with
					// no shared steps and a shared terminate preset gives true, while the same
					// case for a manual sequence gives false.
					return SelectedSequenceModelView.SequenceStepModelViewCollection.Any(step => step.StepPreset != null && step.StepPreset.IsShared) 
						   || (SelectedSequenceModelView.SequenceType == SequenceType.AutomaticSequence && SelectedSequenceModelView.TerminatePreset != null && SelectedSequenceModelView.TerminatePreset.IsShared);
				} 

				return false;
			}
		}

		public override bool FilteringByAreaSupported
		{
			get
			{
				// For the Sequence object type, only the product type is checked, in place of the
				// base rule.
				if (SelectedAssignObjectType == AssignObjectType.Sequence)
				{
					return GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct();
				}

				return base.FilteringByAreaSupported;
			}
		}

		protected override string GetKeyForShareScenePopUp()
		{
			// These three keys are the same ones that SquenceAssignableObjectTreeViewComposer
			// passes to its base.
			return "ShareSceneInSequenceKey";
		}

		protected override string GetKeyForNoSharedSceneAlertPopUp()
		{
			return "NoSharedSceneAlertInSequenceKey";
		}

		protected override string GetKeyForUseSharedSceneViewPopUp()
		{
			return "UseSharedSceneViewInSequenceKey";
		}

		protected override bool PerformActionIfSharedSceneIsSelected(AssignableObjectModelViewBase assignableObjectModelView, bool isAddRemovePresetPreset)
		{
			// The dialog path runs only while a preset is being added or removed on a Quantum or
			// MyRoom product; every other case uses the base behaviour.
			if (isAddRemovePresetPreset && GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
			{
				// The initial value and the else branch both give PresetIsNotShared, so
				// HaveAnySharedSceneAssigned alone decides whether the dialog appears.
				PresetModificationInfoType presetModificationInfo = PresetModificationInfoType.PresetIsNotShared;
				if (HaveAnySharedSceneAssigned)
				{
					presetModificationInfo = PresetModificationInfoType.PresetIsShared;
				}
				else
				{
					presetModificationInfo = PresetModificationInfoType.PresetIsNotShared;
				}

				// Stays true unless the dialog returns Button3, so a Button1, a Button2 or any other
				// result lets the caller go on.
				bool updateUseSharedscene = true;

				if (presetModificationInfo == PresetModificationInfoType.PresetIsShared)
				{
					// Takes the container of the first step whose preset is shared. The terminate
					// container is used only when no step is shared, which is the Scene-type
					// terminate case that made HaveAnySharedSceneAssigned true.
					PresetContainerModelView containerModelView = SelectedSequenceModelView.SequenceStepModelViewCollection.Any(step => step.StepPreset != null && step.StepPreset.IsShared) 
																  ? SelectedSequenceModelView.SequenceStepModelViewCollection.First(step => step.StepPreset != null && step.StepPreset.IsShared).StepPresetContainer 
																  : SelectedSequenceModelView.TerminatePresetContainer;

					TriStateDialogResult result = 
						MessageDialogService.ShowTriStateMessageBoxWithGrayButton( VisualIdManager.GetManager().GetString(I18NStringKey.PgmEngPresetIsSharedInMultipleStepsMessage),
						languageManager.GetString(I18NStringKey.UNassignAll),
						languageManager.GetString(I18NStringKey.UnassignSharedScene),
						languageManager.GetString(I18NStringKey.DefineSharedScene),
						languageManager.GetString(I18NStringKey.A_Cancel), CustomDialogIcons.Question);

					// Button2 (define shared scene) switches to shared-scene definition, Button1 (unassign
					// shared scene) clears the found container's preset, and Button3 cancels by returning false.
					switch (result)
					{
						case TriStateDialogResult.Button2:
							// Switches the program action to DefineSharedScene, then selects the
							// shared preset in both the SharedScene and DefineSharedScenes
							// contexts.
							UIEventArgs<ProgramAction> ProgramActionEvnt = new UIEventArgs<ProgramAction>(UIContext, ProgramAction.DefineSharedScene);
							EventMessenger.PublishEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(ProgramActionEvnt);
							UICommunicationEventArgs arg = new UICommunicationEventArgs(QuantumResiUIContext.SharedScene, QuantumResiUICommunicationType.SelectSharedScene, containerModelView.Preset);
							EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(arg);
							arg = new UICommunicationEventArgs(QuantumResiUIContext.DefineSharedScenes, QuantumResiUICommunicationType.SelectSharedScene, containerModelView.Preset);
							EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(arg);
							// Since the SharedSceneViewModel would only be created next time assignable obj tree is used, we are sending a fake event to get the views in sync.
							UIEventArgs objSelectedEventArg = new UIEventArgs(QuantumResiUIContext.SharedScene, SelectedAssignObjectType);
							EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(objSelectedEventArg);
							break;
						case TriStateDialogResult.Button1:
							// Only the one container found above loses its preset; any other step
							// sharing a scene keeps its own.
							containerModelView.Preset = null;
							break;
						case TriStateDialogResult.Button3:
							updateUseSharedscene = false;
							break;
					}
				}
				// Raised on every path through this branch, because the Button1 case may have just
				// cleared a shared preset.
				RaisePropertyChangedEvent("HaveAnySharedSceneAssigned");
				return updateUseSharedscene;
			}
			else
			{
				return base.PerformActionIfSharedSceneIsSelected(assignableObjectModelView, isAddRemovePresetPreset);
			}
		}

		protected override PresetModificationInfoType GetPresetModificationInfoType(AssignableObjectModelViewBase assignableObjectModelView)
		{
			// Sharing here is judged from the selected preset alone, while the dialog path checks
			// the whole sequence.
			if (SelectedPresetModelView != null && SelectedPresetModelView.IsShared)
			{
				return PresetModificationInfoType.PresetIsShared;
			}

			return PresetModificationInfoType.PresetIsNotShared;
		}

		public override ICollection<AssignObjectType> AssignableObjectTypeList
		{
			get
			{
				// Works on a copy, so the base collection stays unchanged; removing a type that is
				// not in the list has no effect.
				List<AssignObjectType> assignableObjects = base.AssignableObjectTypeList.ToList();
				assignableObjects.Remove(AssignObjectType.Sequence);
				assignableObjects.Remove(AssignObjectType.Occupancy);
				assignableObjects.Remove(AssignObjectType.Shade);
				return assignableObjects;
			}
		}

		public override AreaModelView ParentArea
		{
		    // Walks up from the selected sequence to its area ancestor; the result is null with no
		    // sequence selected or when that ancestor is not an AreaModelView.
		    get { return SelectedSequenceModelView?.GetAncestorObject(ObjectType.Area) as AreaModelView; }
		}

		/// <summary>
		/// Because ParentArea follows the selected sequence, the shared-scene parent changes
		/// whenever another step or terminate step is selected.
		/// </summary>
		public override ISharedSceneParentModelView CurrentSharedSceneParent => ApplicationViewModel.Instance.GetCurrentSharedSceneParent(ParentArea, true);

		public override ProgramAction SupportedProgramAction
		{
			get
			{
				return ProgramAction.DefineSequences;
			}
		}

		protected override void PastePreset(object parameter)
		{
			// Anything on the clipboard that is not a PresetModelView is ignored.
			if (Singleton<Clipboard>.Instance.CurrentClipboardObject != null
			    && Singleton<Clipboard>.Instance.CurrentClipboardObject is PresetModelView)
			{
				PresetModelView presetModelView = Singleton<Clipboard>.Instance.CurrentClipboardObject as PresetModelView;
				// Pastes into the container most recently set from a step or terminate step.
				PresetContainerModelView.PastePreset(presetModelView);
				UpdateSelectedPresetAfterPaste();
			}
		}

		protected override bool DoesSupportProjectLevelSharedScene()
		{
			// Project-level shared scenes are offered only in Project sequence mode.
			return SelectedSequenceMode == SequenceMode.Project;
		}

		protected override void RaisePropertyChangeOnUpdatingUseSharedScene()
		{
			base.RaisePropertyChangeOnUpdatingUseSharedScene();
			RaisePropertyChangedEvent("HaveAnySharedSceneAssigned");
		}

		/// <summary>
		/// Called when Program tab is selected. This overwrites the basic implementation for Sequences module.
		/// </summary>
		/// <param name="eventArguments">Event argugments</param>
		protected override void OnProgramMainTabSelected(UIEventArgs eventArguments)
		{
			// Update the defaults, first
			if (SelectedSequenceMode == SequenceMode.Area)
			{
				// Area mode filters on the current area; every other mode, Project included,
				// filters on the selected filter area.
				isCurrentAreaSelected = true;
				SelectedFilterType = AreaFilterType.CurrentArea;
			}
			else
			{
				isCurrentAreaSelected = false;
				SelectedFilterType = AreaFilterType.SelectedFilterArea;
			}

			RaisePropertyChangedEvent("IsCurrentAreaSelected");
			base.OnProgramMainTabSelected(eventArguments);
		}
	}
}
#pragma warning restore 1591
