/*
 * Handlers in this part of the tree view model react to clipboard, paste, programming, preset,
 * project and root-area changes by raising property or command notifications, re-syncing preset
 * assignments or resetting the selected assignable object type. CanExecutePastePreset gates the
 * paste command, and OnClipboardDataChanged makes the command re-query it whenever the clipboard
 * changes. Several handlers call UpdatePresetAssignmentForSelectedPreset or
 * UpdateAssignObjectTypeList and then let bound views re-read properties by name. The assign type
 * selection is held in selectedAssignObjectType and exposed through SelectedAssignObjectType, and
 * the root-area handler saves and restores it around a list refresh.
 */
using System.Collections.Generic;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;

namespace Belridor.Gulliver.QuantumResi.Common
{
	public partial class AssignableObjectTreeViewModel :  TreeViewModel
	{
		/// <summary>
		/// Paste is allowed only when a preset is on the clipboard. For a timeclock-type preset
		/// container it follows the selected programming's AllowDoubleTap, so true allows it, false
		/// blocks it, and null also blocks it.
		/// </summary>
		private bool CanExecutePastePreset(object sender)
		{
			if (Singleton<Clipboard>.Instance.CurrentClipboardObject is PresetModelView)
			{
				if (PresetContainerModelView != null
					&& PresetContainerModelView.PresetType == PresetType.TYPE_ZONAR_TIMECLOCK)
				{
					// we should check if the double tap status is known on the preset or not. If it is unknown  don't allow pasteing
					// as we have no idea whether the preset do allow double tap or not
					if (this.SelectedProgrammingModelView.AllowDoubleTap.HasValue)
                        return this.SelectedProgrammingModelView.AllowDoubleTap.Value;
                    else
						return false;
                }
                else
                {
					return true;
				}	
			}

			// Any clipboard object other than a preset, including no object at all, disables
			// paste.
			return false;
		}

		protected void OnClipboardDataChanged(UICommunicationEventArgs eventArguments)
		{
			// Without this the paste command's enabled state would stay stale after a copy.
			this.RaiseCanExecuteChanged(this.PastePresetCommand);
		}

		protected void OnEnteredOrExitedRealTimeMode(UIEventArgs eventArguments)
		{
			this.RaisePropertyChangedEvent("IsRealTimeModeEnabled");
		}

		protected void OnPasteDeviceCompleted(UIEventArgs eventArguments)
		{
			// Paste completions from other contexts are ignored unless they come from the
			// Programming context.
			if (eventArguments.UIContext == this.UIContext || eventArguments.UIContext == UIContext.Programming)
			{
				this.UpdatePresetAssignmentForSelectedPreset();
                this.RaisePropertyChangedEvent("AllowDoubleTap");
            }
		}

        protected void OnSwitchingFromTemplateToButtonProgramming(UIEventArgs<object> eventArguments)
        {
            // Event data that is not an AssignObjectType is ignored and the selection is left
            // unchanged.
            if (eventArguments.Data is AssignObjectType)
            {
                // Lightstick is default button so set it to Virtual for template pages that don't allow lightstick
                this.selectedAssignObjectType = AssignObjectType.Virtual;
                AssignObjectType newSelectedAssignableObjectType = (AssignObjectType)eventArguments.Data;
                // The list is snapshotted once so that the membership test and the fallback to the
                // first entry read the same items.
                List<AssignObjectType> assignableTypeList = this.AssignableObjectTypeList.ToList();
                if (assignableTypeList.Contains(newSelectedAssignableObjectType))
                {
                    this.SelectedAssignObjectType = newSelectedAssignableObjectType;
                }
                else
                {
                    // If template page doesn't support currently assigned device, pick first device in list.
                    this.SelectedAssignObjectType = assignableTypeList[0];
                }
            }
        }

        private void presetContainerModelView_PropertyChanged(PropertyChangeEventArgs eventArguments)
		{
			// Only a change of the container's Preset property is handled: the new preset becomes
			// the selected preset and SelectedKeyPadAction is re-raised.
			if (eventArguments.Value.PropertyName == "Preset")
			{
				this.SelectedPresetModelView = this.presetContainerModelView.Preset;
				this.RaisePropertyChangedEvent("SelectedKeyPadAction");
			}
		}

		protected virtual void PresetAssignmentModelViewCollection_CollectionChanged(CollectionChangeEventArgs eventArguments)
		{
			// Only removals are handled, and only the first old item is inspected, so removing two
			// items in one event reacts to the first alone.
			if (eventArguments.Value.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
			{
				PresetAssignmentModelView deletedItem = eventArguments.Value.OldItems[0] as PresetAssignmentModelView;
				if (deletedItem != null)
				{
					// Removing a scene assignment re-raises shared scene support, and removing a
					// queued raise/lower scene re-syncs the selected preset's assignment. Other
					// object types are ignored.
					switch (deletedItem.AssignableObjectModelView.ObjectType)
					{
						case ObjectType.Scene:
							this.RaisePropertyChangedEvent("IsSharedSceneSupported");
							break;

						case ObjectType.QueuedRaiseLowerScene:
							this.UpdatePresetAssignmentForSelectedPreset();
							break;
					}
				}
			}
		}

		private void SelectedProgrammingModelView_PropertyChanged(PropertyChangeEventArgs eventArgs)
		{
			// A lighting control type change re-raises double tap and shared scene support and
			// rebuilds the offered assign types.
			if (eventArgs.Value.PropertyName.Equals("LightingControlType"))
			{
				this.RaisePropertyChangedEvent("AllowDoubleTap");
				this.RaisePropertyChangedEvent("IsSharedSceneSupported");
				this.UpdateAssignObjectTypeList();
			}

			if (eventArgs.Value.PropertyName.Equals("AllowDoubleTap"))
			{
                // When AllowDoubleTap becomes null nothing is raised, so bindings keep their last
                // value.
                if (this.SelectedProgrammingModelView.AllowDoubleTap.HasValue)
                {                   
                    this.RaisePropertyChangedEvent("AllowDoubleTap");
                }
			}

			if (eventArgs.Value.PropertyName.Equals("HoldTime"))
			{
				// HoldTime is surfaced under this view model's name SelectedHoldTime.
				this.RaisePropertyChangedEvent("SelectedHoldTime");
			}
        }

		private void ProjectModelView_PropertyChanged(PropertyChangeEventArgs args)
		{
			// PRO-6517 -- Updating preset form every time when user changes tempreture unit
			if (args.Value.PropertyName == "TemperatureUnits")
			{
				// Set points are recomputed for all areas only while CCOHVAC is the current assign
				// type.
				if (this.SelectedAssignObjectType == AssignObjectType.CCOHVAC)
				{
					ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.UpdateTargetSetPointForAllAreas(this.SelectedAssignObjectType);
				}
			}
		}

		private void RootArea_PropertyChanged(PropertyChangeEventArgs args)
		{
			if (args.Value.PropertyName == "DescendantAssignableControlThirdPartyDeviceCount")
			{
				// The list is refreshed only when the third-party device count and the list
				// disagree: zero devices while ThirdPartyKeypadDevice is listed, or a nonzero
				// count while it is not. A null list skips both branches.
				if (ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.DescendantAssignableControlThirdPartyDeviceCount == 0
					&& this.assignableObjectTypeList != null
					&& this.assignableObjectTypeList.Contains(AssignObjectType.ThirdPartyKeypadDevice))
				{
					// The selection is saved before the refresh and restored after it, except that
					// a ThirdPartyKeypadDevice selection is not restored once no such devices
					// remain.
					AssignObjectType tempAssignObjectType = this.selectedAssignObjectType;
					this.OnPropertyChanged("AssignableObjectTypeList");

					if (tempAssignObjectType != AssignObjectType.ThirdPartyKeypadDevice)
					{
						this.SelectedAssignObjectType = tempAssignObjectType;
					}
				}
				else if (ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.DescendantAssignableControlThirdPartyDeviceCount != 0
						 && this.assignableObjectTypeList != null
						 && !this.assignableObjectTypeList.Contains(AssignObjectType.ThirdPartyKeypadDevice))
				{
					// In this branch the saved selection is always restored after the list gains
					// the third-party type.
					AssignObjectType tempAssignObjectType = this.selectedAssignObjectType;
					this.OnPropertyChanged("AssignableObjectTypeList");
					this.SelectedAssignObjectType = tempAssignObjectType;
				}
			}
		}
	}
}
