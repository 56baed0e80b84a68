/*
 * Decides which kinds of object the selected control may be programmed to act on, and supplies the
 * list of objects for the chosen kind. The type list starts from the full set and is narrowed by
 * the selected programming model, then filtered for the selected root area parent. It is cached so
 * that readers keep the same list instance while its contents are unchanged. SourceCollection
 * switches on the selected type: area-based types go through the area filter and AreaModelView,
 * while other types read project-wide or system-wide collections. AreasCollectionView groups the
 * result by SequenceType when it holds sequences. Selection, deselection and UI communication
 * events update the selected type, area and programming data, and the chroma-zone handler reports
 * failure through a shared flag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.QuantumResi.Programming;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.InfoObjects.ModelInfo;

namespace Belridor.Gulliver.QuantumResi.Common
{
    public partial class AssignableObjectTreeViewModel : TreeViewModel
    {
        #region Public Properties
        /// <summary>
        /// Recomputed on every read, but the cached assignableObjectTypeList is replaced only when
        /// its contents change, so bindings get the same instance back while the allowed types stay
        /// the same.
        /// </summary>
        public virtual ICollection<AssignObjectType> AssignableObjectTypeList
        {
            get
            {
                // ToList makes a copy, so the removals below never change
                // allassignableObjectTypeList itself.
                System.Collections.Generic.List<AssignObjectType> newAssignableObjectList =
                    this.allassignableObjectTypeList.ToList();
                if (SelectedProgrammingModelView != null)
                {
                    // Raise/lower models are checked first and replace the whole list, so they win
                    // over the shade-sibling and contact-closure branches; the jog variant gets
                    // its own list.
                    if (ProgrammingModelView.IsSingleSceneRaiseLower(SelectedProgrammingModelView.ProgrammingModelType))
                    {
                        newAssignableObjectList = ProgrammingModelView.IsJogRaiseLower(SelectedProgrammingModelView.ProgrammingModelType)
                            ? jogRaiseLowerAssignableObjectList.ToList() : singlesceneraiseassignableObjectTypeList.ToList();
                    }
                    else if (SelectedProgrammingModelView.LightingControlType == LightingControlType.ShadeSibling)
                    {
                        newAssignableObjectList = shadeToggleAssignableObjectList.ToList();
                    }
                    else if (GulliverConfiguration.Instance.ProductType.IsRadioRa3Product() &&
                        SelectedProgrammingModelView.ParentModelView is Belridor.Gulliver.ModelViews.ContactClosureInputSensorConnectionModelView)
                    {
                        newAssignableObjectList.Remove(AssignObjectType.VacationMode);
                    }
                }
                // This runs after the branches above, so LockUnlock is removed for dimmer models
                // even when a replacement list was chosen.
                if (this.IsSelectedProgrammingModelForDimmer)
                {
                    newAssignableObjectList.Remove(AssignObjectType.LockUnlock);
                }

                // Final filtering against the selected root area parent; its result becomes the
                // candidate list.
                newAssignableObjectList = AssignableObjectHelper.GetAssignableObjectTypeList(
                    ApplicationViewModel.Instance.SelectedRootAreaParentModelView, newAssignableObjectList).ToList();

                //If assignableObjectTypeList is null or it contains values that is not available in the newlist
                //then only assign the new value
                if (assignableObjectTypeList == null || assignableObjectTypeList.Count() != newAssignableObjectList.Count() ||
                    assignableObjectTypeList.Intersect(newAssignableObjectList).Count() != assignableObjectTypeList.Count())
                {
                    // Stores a separate copy so later reads compare against a list that no outside
                    // code holds.
                    assignableObjectTypeList = new System.Collections.Generic.List<AssignObjectType>(newAssignableObjectList);
                }

                return assignableObjectTypeList;
            }
        }

        /// <summary>
        /// Get VenetianBlindAffectedProperties By Area
        /// </summary>
        /// <param name="selectedAreaModelView"></param>
        /// <returns></returns>
        private ParameterValueDisplayObject GetVenetianBlindAffectedPropertiesForArea(AreaModelView selectedAreaModelView)
        {
            // A leaf area reads its own shade groups; any other area collects the shade groups of
            // all its child leaf areas. Only venetian blind groups that have an associated preset
            // assignment contribute a value.
            List<VenetianBlindAffectedProperties> shadeGroupVenetianBlindAffectedProperties = selectedAreaModelView.IsLeaf
                ? selectedAreaModelView.ShadeGroupModelViewCollection.Where(
                      p => p.ShadeType == ShadeType.VenetianBlinds && p.AssociatedPresetAssignmentModelView != null).
                      Select(p => p.AssociatedPresetAssignmentModelView.VenetianBlindAffectedValue).ToList()
                : selectedAreaModelView.ChildLeafAreaModelViewList.SelectMany(
                    p => p.ShadeGroupModelViewCollection).Where(
                      p => p.ShadeType == ShadeType.VenetianBlinds && p.AssociatedPresetAssignmentModelView != null).
                      Select(p => p.AssociatedPresetAssignmentModelView.VenetianBlindAffectedValue).ToList();

            // With no contributing groups the method falls through and returns null.
            if (shadeGroupVenetianBlindAffectedProperties.Count > 0)
            {
                // Every value is compared with the first, and the loop stops at the first
                // mismatch. Values X, X, X return X's display entry, while X, X, Y return null,
                // the mixed case.
                VenetianBlindAffectedProperties similarValue = shadeGroupVenetianBlindAffectedProperties[0];
                bool hasQuestionmark = false;
                for (int i = 1; i < shadeGroupVenetianBlindAffectedProperties.Count; i++)
                {
                    if (shadeGroupVenetianBlindAffectedProperties[i] != similarValue)
                    {
                        hasQuestionmark = true;
                        break;
                    }
                }
                if (!hasQuestionmark)
                {
                    // Single requires exactly one display entry whose DisplayValue equals the
                    // integer value of the shared enum value.
                    return this.VenetianBlindAffectedPropertiesCollection.Single(val => val.DisplayValue == (int)similarValue);
                }
            }
            return null;
        }

        private void DisplayInvalidLockUnlockProgrammingMessage()
        {
            // Shows the localized lock/unlock target-area restriction text as an information
            // dialog.
            MessageDialogService.ShowInformation(BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MessageLockUnlockTargetAreaRestrictionMessage, null));
        }

        private int? GetDefaultValueBasedOnControlTypeandAssignmentCommandType(ControlType selectedControlType, AssignmentCommandType selectedAssignmentCommandType, AssignmentCommandParameterType selectedAssignmentCommandParameterType)
        {
            // Reads the default parameter list for the control type and command. Single requires
            // exactly one entry of the requested parameter type, and Convert.ToInt32 turns its
            // stored value into the result.
            return Convert.ToInt32(
                Singleton<DefaultAssignableObjectValues>.Instance.GetParameterValueList(selectedControlType, selectedAssignmentCommandType).Where(
                    p => p.ParameterType == selectedAssignmentCommandParameterType).Single().ParameterValue);
        }

        internal AreaModelView AreaModelView
        {
            get
            {
                return this.areaModelView;
            }

            set
            {
                // Assigning the same instance does nothing. Otherwise the old area's node is
                // collapsed before the field changes, the new one is expanded, and the preset grid
                // is refreshed last so that it reads the new area.
                if (areaModelView != value)
                {
                    SetIsExpanded(areaModelView, false);
                    this.areaModelView = value;

                    SetIsExpanded(areaModelView, true);
                    RefreshPresetAssignableObjectGrid();
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the is all options displayed.
        /// </summary>
        /// <value>
        /// The is all options displayed.
        /// </value>
        public virtual bool? IsAllOptionsDisplayed
        {
            get
            {
                // When security programming on a security input is allowed, the answer is
                // deliberately undetermined (null). Otherwise it is derived from the object behind
                // the selected node, its preset assignment and the selected program action.
                if (AllowSecurityProgrammingOnSecurityInput)
                {
                    return null;
                }
                else
                {
                    AssignableObjectModelViewBase assignableObject = AssignObjectTypeHandler.GetAssignableObjectForSelectedNode(this.SelectedNode);
                    return WhereProgrammedAwareViewModelBase.CanDisplayLockOptions(assignableObject,
                        assignableObject?.AssociatedPresetAssignmentModelView, SelectedProgramAction);
                }
            }
            set
            {
                // The setter writes to the project-wide instance, not to anything the getter
                // reads, so the raised change makes bindings re-read the computed value.
                ProjectModelView.GetInstance.IsAllOptionsDisplayed = value;
                OnPropertyChanged("IsAllOptionsDisplayed");
            }
        }

        /// <summary>
        /// Gets a value indicating whether filtering by area is supported or not.
        /// </summary>
        /// <value>
        /// <c>true</c> if [filtering by area supported]; otherwise, <c>false</c>.
        /// </value>
        public virtual bool FilteringByAreaSupported
        {
            get
            {
                // Types that are not scoped to an area (schedules, variables, sequences,
                // lock/unlock, vacation mode, security sequences, rentable unit groups) cannot be
                // filtered by area; every other type can.
                switch (SelectedAssignObjectType)
                {
                    case AssignObjectType.TimeClockSchedule:
                    case AssignObjectType.Variable:
                    case AssignObjectType.Sequence:
                    case AssignObjectType.LockUnlock:
                    case AssignObjectType.VacationMode:
                    case AssignObjectType.SecuritySequence:
                    case AssignObjectType.RentableUnitGroup:
                        return false;
                    default:
                        return true;
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether shared scene supported or not.
        /// </summary>
        /// <value>
        /// <c>true</c> if shared scene is supported; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsSharedSceneSupported
        {
            get
            {
                // Always false here; subclasses may override it.
                return false;
            }
        }

        /// <summary>
        /// Gets the supported programAction
        /// </summary>
        /// <value>
        /// One of the value of ProgramAction Enum based on subtype
        /// </value>
        public virtual ProgramAction SupportedProgramAction
        {
            get
            {
                // Returns the stored selected program action unchanged.
                return this.selectedProgramAction;
            }
        }
        #endregion

        #region Overrides

        /// <summary>
        /// Gets the source collection.
        /// </summary>
        /// <value>
        /// The source collection.
        /// </value>
        public override System.Collections.ICollection SourceCollection
        {
            get
            {
                // Non-area types read project or system collections directly, regardless of
                // SelectedFilterType.
                switch (SelectedAssignObjectType)
                {
                    case AssignObjectType.Variable:
                        return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.VariableModelViewCollectionWithoutVacationMode.Values;
                    case AssignObjectType.Sequence:
                        // Union drops sequences that appear both in the root list and in the
                        // selected area's available sequences, and the result is sorted by name.
                        return ApplicationViewModel.Instance.SelectedRootAreaParentModelView.SequenceModelViewCollection.Union(this.SelectedArea.AllAvailableSequenceModelView).OrderBy(seq => seq.Name).ToList();
                    case AssignObjectType.SecuritySequence:
                        return ProjectModelView.GetInstance.DomainModelView.SequenceModelViewCollection.OfType<SecurityModeSequenceModelView>().ToList();
                    case AssignObjectType.TimeClockSchedule:
                        return ProjectModelView.GetInstance.DomainModelView.TimeClockModelViewCollectionWithoutVacationMode.Values;
                    case AssignObjectType.RentableUnitGroup:
                        // Flattens the rentable spaces of every processor system into one list.
                        return ProjectModelView.GetInstance.ProcessorSystemsCollection.SelectMany(system => system.RentableSpaceModelViewCollection).ToList();
                    case AssignObjectType.VacationMode:
                        // Wraps the single vacation-mode time clock in a one-element list.
                        return new[] { ProjectModelView.GetInstance.DomainModelView.VacationModeTimeClock }.ToList();
                    default:
                        // Area-based types use the filter: AllArea lists templated and
                        // non-templated areas, while current or selected-filter area shows only
                        // AreaModelView. Any other filter value reaches the final return of null.
                        switch (SelectedFilterType)
                        {
                            case AreaFilterType.AllArea:
                                return this.AreaModelView.TemplatedAndNonTemplatedAreaCollection;
                            case AreaFilterType.CurrentArea:
                            case AreaFilterType.SelectedFilterArea:
                                return new AreaModelView[] { this.AreaModelView };
                        }
                        break;
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the collection view of the AreasCollectionView property.
        /// </summary>
        public override System.Collections.IEnumerable AreasCollectionView
        {
            get
            {
                // GetDefaultView returns the shared default view for the base collection, so group
                // descriptions set here persist between reads.
                ICollectionView collectionView = CollectionViewSource.GetDefaultView(base.AreasCollectionView);

                // Grouping applies only when the element type is exactly SequenceModelView. A list
                // typed as SecurityModeSequenceModelView, as the security sequence case returns,
                // is not grouped.
                if (SourceCollection.AsQueryable().ElementType == typeof(SequenceModelView))
                {
                    // Descriptions are added only when the view has no groups yet, so repeated
                    // reads do not stack duplicate SequenceType groupings.
                    if (collectionView.Groups == null)
                    {
                        collectionView.GroupDescriptions.Clear();
                        collectionView.GroupDescriptions.Add(new PropertyGroupDescription("SequenceType"));
                    }
                }
                else
                {
                    // Removes grouping left over from an earlier sequence selection on the shared
                    // view.
                    if (collectionView.GroupDescriptions.Count > 0)
                    {
                        collectionView.GroupDescriptions.Clear();
                    }
                }

                return collectionView;
            }
        }

        /// <summary>
        /// Configures the event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // Base subscriptions are set up first; the handlers below add programming-specific
            // reactions.
            base.ConfigureEventSubscriptions();


            SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(OnProgramActionChanged);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnClipboardDataChanged, UICommunicationType.ClearClipboard);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnClipboardDataChanged, UICommunicationType.OnClipboardChanged);
            // Entering and leaving real-time edit mode are handled only when raised for the
            // Programming context.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnEnteredOrExitedRealTimeMode,
                QuantumResiUICommunicationType.EnteredRealTimeEditMode, eventArguments => eventArguments.UIContext == UIContext.Programming);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnEnteredOrExitedRealTimeMode,
                QuantumResiUICommunicationType.ExitRealTimeEditMode, eventArguments => eventArguments.UIContext == UIContext.Programming);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnPasteDeviceCompleted, QuantumResiUICommunicationType.PasteDeviceCompleted);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnHyperionSettingsPopupClosing, QuantumResiUICommunicationType.CloseHyperionSettingsPopup);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnSharedSceneApplied, QuantumResiUICommunicationType.ApplySharedScene);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnUseCurrentAreaSharedScreenChanged, QuantumResiUICommunicationType.UseCurrentAreaSharedScreenChanged);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnOblaniaConfigurationUpdated, QuantumResiUICommunicationType.OblaniaConfigurationUpdated);
            // The chroma-zone handler runs only when the event data is the object behind the
            // selected node (see ShouldHookToEvent).
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnAddUpdatePresetAssignmentForChromaZone, QuantumResiUICommunicationType.AddUpdatePresetAssignmentForChromaZone, args => ShouldHookToEvent(args));
            // Property updates are forwarded only when the event data is a string property name.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(args => OnPropertyUpdate(args.Data as string), UICommunicationType.PropertyUpdate, args => args.Data is string);
        }

        /// <summary>
        /// Called when [object selected].
        /// </summary>
        /// <param name="eventArguments">The event arguments.</param>
        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            // Application-level events matter here only when they select the Program main tab.
            if(eventArguments.UIContext == UIContext.Application)
            {
                ApplicationMainTab selectedTab = eventArguments.Data as ApplicationMainTab;
                if(selectedTab != null && selectedTab == ApplicationMainTab.Program)
                {
                    OnProgramMainTabSelected(eventArguments);
                }
            }

            // Events in this view model's own context update the assignable object type or the
            // area first, then always update the programming data, and only then reach the base
            // handler.
            if(eventArguments.UIContext == this.UIContext)
            {
                if(eventArguments.Data is AssignObjectType)
                {
                    OnAssignableObjectTypeSelected(eventArguments);
                }
                else if(eventArguments.Data is AreaModelView)
                {
                    OnAreaChanged(eventArguments);
                }

                OnUpdateProgrammingDataModelView(eventArguments);
            }
            base.OnObjectSelected(eventArguments);
        }

        /// <summary>
        /// Called when [object de selected].
        /// </summary>
        /// <param name="eventArguments">The event arguments.</param>
        protected override void OnObjectDeSelected(UIEventArgs eventArguments)
        {
            // The reverse order of selection: the base handler runs before the local deselection
            // handling.
            base.OnObjectDeSelected(eventArguments);
            if(eventArguments.UIContext == this.UIContext)
            {
                OnDeselectingProgrammingModelView(eventArguments);
            }
        }

        private void OnPropertyUpdate(string propertyName)
        {
            // A change of NaturalShowObjectId re-raises both level properties so their bindings
            // re-read them.
            if(propertyName == "NaturalShowObjectId")
            {
                OnPropertyChanged("SelectedLevelValue");
                OnPropertyChanged("CurrentLevelValue");
            }
        }

        private void OnOblaniaConfigurationUpdated(UICommunicationEventArgs obj)
        {
            // A configuration update may change which types are allowed, so the list and the
            // selected type are re-evaluated.
            SetDefaultAssignableObjectType();
        }

        private void OnAddUpdatePresetAssignmentForChromaZone(UICommunicationEventArgs e)
        {
            // The flag is set before the call so that AddUpdatePresetAssignmentForAssignableObject
            // can clear it. A cleared flag cancels the event for its raiser.
            this.isAreaSceneAndZoneProgrammingMutualExclusivityMaintained = true;
            var assignableObject = e.Data as AssignableObjectModelViewBase;
            this.AddUpdatePresetAssignmentForAssignableObject(assignableObject);
            e.Cancel = !this.isAreaSceneAndZoneProgrammingMutualExclusivityMaintained;
        }

        private bool ShouldHookToEvent(UICommunicationEventArgs e)
        {
            // True only when the data is an assignable object equal to the one behind the selected
            // node; any other data gives false.
            bool shouldHookToEvent = false;
            var assignableObject = e.Data as AssignableObjectModelViewBase;
            if(assignableObject != null)
            {
                AssignableObjectModelViewBase selectedAssignableObject = this.GetAssignableObjectModelViewFromSelectedNode();
                if(selectedAssignableObject != null && selectedAssignableObject.Equals(assignableObject))
                {
                    shouldHookToEvent = true;
                }
            }
            return shouldHookToEvent;
        }

        protected virtual void SetDefaultAssignableObjectType()
        {
            // The current type is saved before the list is re-read, since the refreshed list may
            // no longer contain it; it is then validated, and the default is chosen if it is
            // absent.
            AssignObjectType selectedAssignableObjectType = this.SelectedAssignObjectType;
            RaisePropertyChangedEvent("AssignableObjectTypeList");
            SelectedAssignObjectType = this.SelectAssignObjectTypeIfExistsInListElseReturnDefault(this.GetValidAssignableObjectType(selectedAssignableObjectType));
        }

        #endregion

    }
}
