/*
 * Extends the assignable-object tree view model for the steps of a security-mode sequence.
 * Selecting a step sets PresetContainerModelView from that step, and when no container results
 * every member treats the view as the terminate step through IsTerminatePresetContainer. In that
 * mode load level lists gain a shared restore entry and lose the unaffected entry. Getters map
 * stored level options that carry the Restore bits back to that entry, and setters store a chosen
 * restore as the locked level value rather than as the normal level. Level lists pass through
 * GetLevelParameterCollectionForGoToLevelWithOption, and new assignments get paired LevelOptions
 * on the step and on the terminate preset.
 */
namespace Belridor.Gulliver.QuantumResi.Common
{
    #region Imports

    using Programming;
    using Belridor.Gulliver.QuantumResi.Programming;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Infrastructure.Configuration;
    using Infrastructure.DomainObjectFramework;
    using Infrastructure.I18N;
    using DomainObjects;
    using InfoObjects.ReferenceInfo;
    using InfoObjects.ReferenceInfo.Enums;
    using ModelViews;
    using UIFramework.WpfCore.Events;

    #endregion

    public class SecurityModeAssignableObjectTreeViewModel : AssignableObjectTreeViewModel
    {
        #region Fields

        /// <summary>
        /// Built once in the constructor and reused, so setters can recognise a chosen restore by
        /// comparing the incoming value with this object through Equals.
        /// </summary>
        private ParameterValueDisplayObject restoreCommandObject;

        #endregion

        #region Constructors

        /// <summary>
        ///     Initializes a new instance of the <see cref="SecurityModeAssignableObjectTreeViewModel" /> class.
        /// </summary>
        public SecurityModeAssignableObjectTreeViewModel()
        {
            // Uses the display string and integer value of GoToLevelOption.Restore with the GotoLevelWithOptions
            // command, so the entry can sit in a level list beside the ordinary options.
            this.restoreCommandObject = new ParameterValueDisplayObject(
                BelridorEnum.GetValueString(GoToLevelOption.Restore),
                (int)GoToLevelOption.Restore,
                AssignmentCommandType.GotoLevelWithOptions);
        }

        /// <summary>
        /// Updates the preset container when a sequence step is selected.
        /// </summary>
        /// <param name="eventArguments">
        /// Context for event.
        /// </param>
        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            // The cast yields null for any other data, which keeps the update below from running
            // for unrelated selections.
            var selectedSequenceProgram = eventArguments.Data as SequenceStepModelView;
            // Events raised from another UI context are ignored, so only this tree's own step
            // selection changes the preset container.
            if (eventArguments.UIContext == this.UIContext && selectedSequenceProgram != null)
            {
                this.OnUpdateSequenceStepModelView(eventArguments);
            }

            // Runs after the container update, so the base handling already sees the container of
            // the newly selected step.
            base.OnObjectSelected(eventArguments);
        }

        private void OnUpdateSequenceStepModelView(UIEventArgs eventArgs)
        {
            var updatedSequenceStepModelView = eventArgs.Data as SecurityModeSequenceStepModelView;

            // A step without a StepPresetContainer leaves this null, which is exactly the
            // condition IsTerminatePresetContainer tests.
            this.PresetContainerModelView = updatedSequenceStepModelView.StepPresetContainer;
        }

        /// <summary>
        /// Returns whether user can modify the level value.
        /// </summary>
        /// <returns>Returns true if the user can set the selected level.</returns>
        protected override bool CanUserModifyLevelValue()
        {
            // On the terminate step a keypad's level is fixed; other cases defer to the base rule.
            if (SelectedAssignObjectType == AssignObjectType.Keypad && this.IsTerminatePresetContainer())
            {
                return false;
            }

            return base.CanUserModifyLevelValue();
        }

        #endregion

        public override bool? IsAllOptionsDisplayed
        {
            get
            {
                // Returns null on the terminate step, putting the tri-state option in its
                // indeterminate state; writes are always passed to the base unchanged.
                return this.IsTerminatePresetContainer() ? null : base.IsAllOptionsDisplayed;
            }

            set
            {
                base.IsAllOptionsDisplayed = value;
            }
        }

        public override List<ParameterValueDisplayObject> LockedLevelParameterValueCollection
        {
            get
            {
                var lockedLevel = base.LockedLevelParameterValueCollection;
                var lockedParameters = lockedLevel;
                // Takes out the Go entry before returning. First throws when the base list holds
                // no Go entry, so its presence is a precondition of this getter.
                lockedParameters.Remove(lockedParameters.First(p => p.DisplayValue == (int)GoToLevelOption.Go));

                return lockedLevel;
            }
        }

        public override ObservableCollection<ParameterValueDisplayObject> LevelParameterValueCollection
        {
            get
            {
                return base.LevelParameterValueCollection;
            }

            set
            {
                // The incoming collection is edited in place, so the caller's own collection also
                // gains the restore entry and loses the unaffected one.
                var levelCollection = value;
                if (levelCollection != null && this.SelectedAssignObjectType == AssignObjectType.Load)
                {
                    // The filtering applies only to a zone whose load type is neither DMX nor LED,
                    // or to any other object, and never to an area that holds only DMX lighting
                    // loads.
                    if ((!(AssignableObjectMV is ZoneModelView zoneModelView) || (zoneModelView.LoadType != LoadType.DMX && zoneModelView.LoadType != LoadType.LED))
                        && !(AssignableObjectMV is AreaModelView areaModelView && areaModelView.HasOnlyDMXLightingLoad))
                    {
                        if (this.IsTerminatePresetContainer())
                        {
                            // Restore is offered only on the terminate step, because that step
                            // returns devices to their earlier state.
                            levelCollection.Add(this.restoreCommandObject);
                        }

                        // When no entry matches, FirstOrDefault gives null and the remove leaves
                        // the collection unchanged.
                        levelCollection.Remove(levelCollection.FirstOrDefault(p => ProgrammingHelper.IsUnaffectedValue(p.DisplayValue.ToString())));
                    }
                }

                // A null value is ignored completely, so the base collection keeps its earlier
                // contents.
                if (levelCollection != null)
                {
                    // The base receives a newly built collection with rewritten commands, not the
                    // instance that was passed in.
                    base.LevelParameterValueCollection = this.GetLevelParameterCollectionForGoToLevelWithOption(levelCollection);
                }
            }
        }

        public override ICollection<ParameterValueDisplayObject> SwitchedLevelParameterValueCollection
        {
            get
            {
                // Loads get the same restore and unaffected handling as the level setter, though
                // without the DMX and LED checks applied there.
                var levelCollection = base.SwitchedLevelParameterValueCollection;

                if (this.SelectedAssignObjectType == AssignObjectType.Load)
                {
                    if (this.IsTerminatePresetContainer())
                    {
                        levelCollection.Add(this.restoreCommandObject);
                    }

                    levelCollection.Remove(levelCollection.FirstOrDefault(p => ProgrammingHelper.IsUnaffectedValue(p.DisplayValue.ToString())));
                }

                // Every read returns a fresh collection from the helper.
                return this.GetLevelParameterCollectionForGoToLevelWithOption(levelCollection);
            }
        }

        public override ParameterValueDisplayObject SelectedLevelValue
        {
            get
            {
                ParameterValueDisplayObject levelParameterValue = null;
                // On Quantum Resi or RadioRa 3 a keypad never shows a selected level, so null is
                // returned before the terminate logic is reached.
                if (this.CurrentProductType.IsQuantumResiOrRadioRa3() && this.SelectedAssignObjectType == AssignObjectType.Keypad)
                {
                    return levelParameterValue;
                }
                if (this.IsTerminatePresetContainer())
                {
                    if (AssignableObjectMV is AreaModelView)
                    {
                        // For an area the restore choice is stored as the locked level value, so
                        // that value is read from the handler and not from the base selection.
                        levelParameterValue = this.AssignObjectTypeHandler.GetSelectedLockedLevelValue(this.AssignableObjectMV);
                        // A stored value counts as restore only when it is not Go and has every
                        // Restore bit set; otherwise the base selection is shown.
                        if (levelParameterValue != null && levelParameterValue.DisplayValue != (int)GoToLevelOption.Go && IsPresetAssignmentCreatedWithRestoreCommand(levelParameterValue.DisplayValue))
                        {
                            levelParameterValue = this.restoreCommandObject;
                        }
                        else
                        {
                            levelParameterValue = base.SelectedLevelValue;
                        }
                    }
                    else if (AssignableObjectMV is ZoneModelView && AssignableObjectMV.AssociatedPresetAssignmentModelView != null && IsPresetAssignmentCreatedWithRestoreCommand(AssignableObjectMV.AssociatedPresetAssignmentModelView.LevelOptions))
                    {
                        levelParameterValue = this.restoreCommandObject;
                    }
                    else
                    {
                        levelParameterValue = base.SelectedLevelValue;
                    }
                }
                else
                {
                    levelParameterValue = base.SelectedLevelValue;
                }

                return levelParameterValue;
            }

            set
            {
                var levelValue = value;
                if (levelValue != null)
                {
                    // A restore choice bypasses the base setter entirely: it is saved as the
                    // locked level value and only CurrentLevelValue is announced.
                    if (levelValue.Equals(this.restoreCommandObject))
                    {
                        // With no assignment yet, the value goes through this class's own
                        // locked-level property; with an assignment, the handler writes it onto
                        // the existing object.
                        if (this.AssignableObjectMV.AssociatedPresetAssignmentModelView == null)
                        {
                            this.SelectedLockedLevelValue = levelValue;
                        }
                        else
                        {
                            this.AssignObjectTypeHandler.SetSelectedLockedLevelValue(this.AssignableObjectMV, levelValue);
                        }

                        this.RaisePropertyChangedEvent("CurrentLevelValue");
                        return;
                    }

                    // These checks read the current selection before the base setter replaces it,
                    // so the handler updates the level options while the earlier restore value is
                    // still in effect.
                    if (this.IsTerminatePresetContainer() && this.SelectedLevelValue != null)
                    {
                        var areaModelView = AssignableObjectMV as AreaModelView;
                        // An area counts as restoring when either its normal or its switched-load
                        // restore value has the Restore bits set and is not Go.
                        if (areaModelView != null
                            && ((areaModelView.RestoreLevelValue != null && IsRestoreValueSelected(areaModelView.RestoreLevelValue.DisplayValue))
                                || (areaModelView.RestoreLevelValueForSwitchedLoads != null && IsRestoreValueSelected(areaModelView.RestoreLevelValueForSwitchedLoads.DisplayValue))))
                        {
                            this.AssignObjectTypeHandler.UpdateLevelOptionsForPresetAssignmentForArea(areaModelView);
                        }
                        else if (IsPresetAssignmentCreatedWithRestoreCommand(this.SelectedLevelValue.DisplayValue)
                            && this.SelectedLevelValue.DisplayString.Equals(BelridorEnum.GetValueString(GoToLevelOption.Restore))
                            && AssignableObjectMV is ZoneModelView)
                        {
                            this.AssignObjectTypeHandler.UpdateLevelOptionsForEnterAndExitPresetRestoreSettings(AssignableObjectMV.AssociatedPresetAssignmentModelView);
                        }
                    }

                    base.SelectedLevelValue = levelValue;
                }
            }
        }

        public override ParameterValueDisplayObject SelectedSwitchedLevelValue
        {
            get
            {
                ParameterValueDisplayObject levelParameterValue = null;
                if (this.IsTerminatePresetContainer())
                {
                    if (AssignableObjectMV is AreaModelView)
                    {
                        // Mirrors the normal-level getter, except that an area's switched-load
                        // restore value comes from its own handler call.
                        levelParameterValue = this.AssignObjectTypeHandler.GetSelectedRestoreLevelValueForSwitchedLoadsForAreaInternal(AssignableObjectMV);
                        if (levelParameterValue != null && levelParameterValue.DisplayValue != (int)GoToLevelOption.Go && IsPresetAssignmentCreatedWithRestoreCommand(levelParameterValue.DisplayValue))
                        {
                            levelParameterValue = this.restoreCommandObject;
                        }
                        else
                        {
                            levelParameterValue = base.SelectedSwitchedLevelValue;
                        }
                    }
                    else if (AssignableObjectMV is ZoneModelView && AssignableObjectMV.AssociatedPresetAssignmentModelView != null
                                && IsPresetAssignmentCreatedWithRestoreCommand(AssignableObjectMV.AssociatedPresetAssignmentModelView.LevelOptions))
                    {
                        levelParameterValue = this.restoreCommandObject;
                    }
                    else
                    {
                        levelParameterValue = base.SelectedSwitchedLevelValue;
                    }
                }
                else
                {
                    levelParameterValue = base.SelectedSwitchedLevelValue;
                }

                return levelParameterValue;
            }

            set
            {
                var levelValue = value;
                if (levelValue != null)
                {
                    if (levelValue.Equals(this.restoreCommandObject))
                    {
                        // The handler reads this flag during the locked-level write, so it is set
                        // just before that call and cleared just after, marking the write as
                        // switched-load rather than normal-level.
                        this.AssignObjectTypeHandler.ShouldRestoreSwitchedZone = true;
                        if (this.AssignableObjectMV.AssociatedPresetAssignmentModelView == null)
                        {
                            this.SelectedLockedLevelValue = levelValue;
                        }
                        else
                        {
                            this.AssignObjectTypeHandler.SetSelectedLockedLevelValue(this.AssignableObjectMV, levelValue);
                        }

                        this.AssignObjectTypeHandler.ShouldRestoreSwitchedZone = false;
                        // Both the switched selection and CurrentLevelValue are announced, because
                        // the base setter that would normally raise them is skipped.
                        this.RaisePropertyChangedEvent("SelectedSwitchedLevelValue");
                        this.RaisePropertyChangedEvent("CurrentLevelValue");

                        return;
                    }

                    // Only a switched selection that currently carries the Restore bits makes the
                    // handler update level options before the new value is stored.
                    if (this.IsTerminatePresetContainer() && this.SelectedSwitchedLevelValue != null
                        && IsPresetAssignmentCreatedWithRestoreCommand(this.SelectedSwitchedLevelValue.DisplayValue))
                    {
                        if (AssignableObjectMV is AreaModelView)
                        {
                            this.AssignObjectTypeHandler.UpdateLevelOptionsForPresetAssignmentForArea(
                                AssignableObjectMV as AreaModelView, AssignmentCommandParameterType.OverrideForSwitchedLoads);
                        }
                        else if (AssignableObjectMV is ZoneModelView)
                        {
                            this.AssignObjectTypeHandler.UpdateLevelOptionsForEnterAndExitPresetRestoreSettings(AssignableObjectMV.AssociatedPresetAssignmentModelView);
                        }
                    }

                    base.SelectedSwitchedLevelValue = levelValue;
                }
            }
        }

        public override ParameterValueDisplayObject SelectedLockedLevelValue
        {
            get
            {
                var selectedLockedLevelValue = base.SelectedLockedLevelValue;
                if (selectedLockedLevelValue != null)
                {
                    var selectedValue = selectedLockedLevelValue.DisplayValue;

                    // A stored value that matches no locked-level entry is masked, and a zero
                    // result is replaced by Go. The entry is then looked up with First, which
                    // throws when nothing matches.
                    if (!this.LockedLevelParameterValueCollection.Exists(p => p.DisplayValue == selectedLockedLevelValue.DisplayValue))
                    {
                        selectedValue = selectedLockedLevelValue.DisplayValue & 49 & 62;
                        if (selectedValue == 0)
                        {
                            selectedValue |= (int)GoToLevelOption.Go;
                        }
                    }

                    return base.LockedLevelParameterValueCollection.First(p => p.DisplayValue == selectedValue);
                }

                return selectedLockedLevelValue;
            }

            set
            {
                base.SelectedLockedLevelValue = value;
            }
        }

        public override string CurrentLevelValue
        {
            get
            {
                // Shows the display string of the effective selection, including the shared
                // restore entry, or an empty string when nothing is selected.
                return this.SelectedLevelValue != null ? this.SelectedLevelValue.DisplayString : string.Empty;
            }

            set
            {
                // Uses the same restore test as the level setter, so editing the text from a
                // restore selection updates the handler's level options before the base stores the
                // text.
                if (this.IsTerminatePresetContainer() && this.SelectedLevelValue != null
                    && IsPresetAssignmentCreatedWithRestoreCommand(this.SelectedLevelValue.DisplayValue)
                    && this.SelectedLevelValue.DisplayString.Equals(BelridorEnum.GetValueString(GoToLevelOption.Restore)))
                {
                    if (AssignableObjectMV is AreaModelView)
                    {
                        this.AssignObjectTypeHandler.UpdateLevelOptionsForPresetAssignmentForArea(
                            AssignableObjectMV as AreaModelView);
                    }
                    else if (AssignableObjectMV is ZoneModelView)
                    {
                        this.AssignObjectTypeHandler.UpdateLevelOptionsForEnterAndExitPresetRestoreSettings(AssignableObjectMV.AssociatedPresetAssignmentModelView);
                    }
                }

                base.CurrentLevelValue = value;
            }
        }

        public override ICollection<AssignObjectType> AssignableObjectTypeList
        {
            get
            {
                // ToList copies the base list, so removing the types here leaves the base
                // collection untouched; removing a type that is absent has no effect.
                var supportedObjectCollection = base.AssignableObjectTypeList.ToList();
                supportedObjectCollection.Remove(AssignObjectType.KeypadLED);
                supportedObjectCollection.Remove(AssignObjectType.Sequence);
                supportedObjectCollection.Remove(AssignObjectType.UtilityDevice);
                supportedObjectCollection.Remove(AssignObjectType.ColorControl);
                return supportedObjectCollection;
            }
        }

        #region Private Properties

        /// <summary>
        ///     Gets AssignableObjectMV
        ///     The Assignable Object Model View.
        /// </summary>
        private AssignableObjectModelViewBase AssignableObjectMV
        {
            get
            {
                // Worked out again from SelectedNode on every access, so each use reflects the
                // node selected at that moment.
                return this.GetAssignableObjectForSelectedNode(this.SelectedNode);
            }
        }

        private static bool IsRestoreValueSelected(int selectedValue)
        {
            // Requires every Restore bit to be set and rejects a value equal to Go even if it
            // carries those bits.
            return (selectedValue & (int)GoToLevelOption.Restore) == (int)GoToLevelOption.Restore && selectedValue != (int)GoToLevelOption.Go;
        }

        #endregion

        #region Public Properties

        /// <summary>
        ///     Gets the supported program action.
        /// </summary>
        public override ProgramAction SupportedProgramAction
        {
            get
            {
                return ProgramAction.DefineSecurityMode;
            }
        }

        #endregion

        /// <summary>
        /// Gets the level parameter collection to be displayed.
        /// </summary>
        /// <param name="levelCollection">The level parameter value collection.</param>
        /// <returns>Level parameter collection for the selected Go to level option.</returns>
        private ObservableCollection<ParameterValueDisplayObject> GetLevelParameterCollectionForGoToLevelWithOption(ICollection<ParameterValueDisplayObject> levelCollection)
        {
            var levelParameterValueCollection = new ObservableCollection<ParameterValueDisplayObject>();

            // Decided once from the selected node and applied the same way to every option in the
            // loop.
            var supportsLockingOptions = IsAssignableObjectSupportedForLockingOption(this.AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(base.SelectedNode));
            foreach (ParameterValueDisplayObject option in levelCollection)
            {
                // When the node supports locking options, an Execute option takes the GoToColor
                // value; every other option keeps its own value.
                var value = option.DisplayObjectCommand == AssignmentCommandType.Execute && supportsLockingOptions ? (int)GoToLevelForColorLightsOption.GoToColor : option.DisplayValue;
                // SwitchLED and RampLED always become GotoLevelWithOptions, and Execute becomes GotoLevelWithOptions only when
                // locking is supported; the other commands pass through unchanged.
                var command = option.DisplayObjectCommand == AssignmentCommandType.SwitchLED || option.DisplayObjectCommand == AssignmentCommandType.RampLED || (supportsLockingOptions
                                 && option.DisplayObjectCommand == AssignmentCommandType.Execute) ? AssignmentCommandType.GotoLevelWithOptions : option.DisplayObjectCommand;
                // Every option is copied into a new display object, so the input collection and
                // its items are never modified here.
                levelParameterValueCollection.Add(new ParameterValueDisplayObject(option.DisplayString, value, command));
            }

            return levelParameterValueCollection;
        }

        private static bool IsPresetAssignmentCreatedWithRestoreCommand(int commandValue)
        {
            var ret = false;
            // Zero and negative values never count as restore, whatever bits they hold.
            if (commandValue > 0)
            {
                if ((commandValue & (int)GoToLevelOption.Restore) == (int)GoToLevelOption.Restore)
                {
                    ret = true;
                }
            }

            return ret;
        }

        protected override void AddRemovePresetAssignment(object parameter)
        {
            // Runs after the base add or remove, so the assignment checked below is the one in
            // place once that change is made.
            base.AddRemovePresetAssignment(parameter);
            if (this.SelectedAssignObjectType == AssignObjectType.Load && this.IsTerminatePresetContainer() && this.SelectedLevelValue != null
                && IsPresetAssignmentCreatedWithRestoreCommand(this.SelectedLevelValue.DisplayValue) && AssignableObjectMV.AssociatedPresetAssignmentModelView != null)
            {
                // Overwrites every other bit, so a restore assignment holds exactly the Restore
                // value.
                AssignableObjectMV.AssociatedPresetAssignmentModelView.LevelOptions = (int)GoToLevelOption.Restore;
            }
        }

        /// <summary>
        /// Returns true, if assignment must have default values. False otherwise.
        /// </summary>
        /// <returns>Determines whether new assignment must be assigned default values.</returns>
        protected override bool ShouldPresetAssignmentHaveDefaultValues()
        {
            // Only assignments created on the terminate step receive default values.
            return this.IsTerminatePresetContainer();
        }

        private bool IsTerminatePresetContainer()
        {
            // No preset container means the terminate step, as set by the step-selection handler.
            return this.PresetContainerModelView == null;
        }

        /// <summary>
        /// Updates the properties for new preset assignment being created.
        /// </summary>
        /// <param name="newPresetAssignmentModelView">The new preset assignment model view.</param>
        protected override void UpdatePropertiesForNewPresetAssignment(PresetAssignmentModelView newPresetAssignmentModelView)
        {
            var zoneMV = newPresetAssignmentModelView.AssignableObjectModelView as ZoneModelView;
            // Applies to a zone that has no DMX load and supports locking options, or to any
            // assignment whose control type can be assigned.
            if (((zoneMV != null && !zoneMV.LoadType.IsDMXLoad() && zoneMV.ControlType.DoesSupportLockingOptions()) || newPresetAssignmentModelView.AssignmentControlType.IsControlTypeCanBeAssignable()))
            {
                // Both branches below always overwrite this value.
                newPresetAssignmentModelView.LevelOptions = 1;

                if (this.IsTerminatePresetContainer())
                {
                    newPresetAssignmentModelView.LevelOptions = 16;
                    // On the terminate step the paired assignment is the enter-tab counterpart
                    // returned by the handler, and it gets the other value of the pair.
                    this.AssignObjectTypeHandler.GetEnterTabPresetAssignment(newPresetAssignmentModelView).LevelOptions = 32;
                }
                else
                {
                    newPresetAssignmentModelView.LevelOptions = 32;

                    ((SecurityModeSequenceModelView)newPresetAssignmentModelView.PresetModelView.ParentModelView.ParentModelView).TerminatePreset.PresetAssignmentModelViewCollection
                        .First(p => p.AssignableObjectModelView.Equals(newPresetAssignmentModelView.AssignableObjectModelView)).LevelOptions = 16;
                }
            }
        }
    }
}
