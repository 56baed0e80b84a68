/*
 * View model for the pop-up that picks an existing shared scene for a target scene container. The
 * container arrives through object-selection events, either directly or as the first container of
 * a time clock event's programming. The choices are the shared-scene collection of
 * CurrentSharedSceneParent, which depends on an area set through a UI communication event. When
 * the container, the area or that collection changes, the choice falls back to the first shared
 * scene. A listener on the collection is added when a processor system is selected and removed
 * when it is deselected. Applying first checks that weather and cloud integration targets get no
 * assignments they refuse, then closes the pop-up and publishes the chosen scene.
 */
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using System.Linq;
using System.Windows.Input;
using static Belridor.Gulliver.QuantumResi.Common.ApplicationViewModel;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// View model for the UseSharedSceneView view.
    /// </summary>
    public class UseSharedSceneViewModel : ProcessorSystemAwareViewModelBase
    {
        #region Private Fields

        private PresetModelView selectedPresetModelView;
        /// <summary>
        /// The container that the chosen shared scene is meant for; only the apply checks read it.
        /// </summary>
        private PresetContainerModelView presetContainerModelView;
        /// <summary>
        /// Set only by SetCurrentArea; ShowUseCurrentAreaScenes is true while it is non-null.
        /// </summary>
        private AreaModelView areaModelView = null;
        /// <summary>
        /// The parent whose shared-scene collection currently carries the collection listener.
        /// </summary>
        private ISharedSceneParentModelView listenedSharedSceneParent = null;

        #endregion

        #region Public Properties

        /// <summary>
        /// Property for cancel command.
        /// </summary>
        public ICommand CancelUseSharedSceneViewCommand { get; private set; }

        /// <summary>
        /// Property for the ApplySharedScene command.
        /// </summary>
        public ICommand ApplySharedSceneViewCommand { get; private set; }

        /// <summary>
        /// Gets or sets the selected preset model view.
        /// </summary>
        public PresetModelView SelectedPresetModelView
        {
            get
            {
                return this.selectedPresetModelView;
            }

            set
            {
                // Reference comparison, so assigning the same scene again raises no change.
                if (value != this.selectedPresetModelView)
                {
                    this.selectedPresetModelView = value;
                    this.RaisePropertyChangedEvent("SelectedPresetModelView");
                }
            }
        }

        /// <summary>
        /// Gets or sets the preset container model view.
        /// </summary>
        public PresetContainerModelView PresetContainerModelView
        {
            get
            {
                return this.presetContainerModelView;
            }

            private set
            {
                // A different container resets the choice to the first shared scene; no change is
                // raised for this property itself.
                if (this.presetContainerModelView != value)
                {
                    this.presetContainerModelView = value;
                    SelectFirstSharedScene();
                }
            }
        }

        /// <summary>
        /// Read only property.
        /// </summary>
        public bool ShowUseCurrentAreaScenes
        {
            get
            {
                return areaModelView != null;
            }
        }
        /// <summary>
        /// Gets the current shared scene parent.
        /// </summary>
        /// <remarks>
        /// In Qr Preset belongs to only shared scene parent. Area is the ancestor of device and SharedSceneParent is ancestor of area
        /// </remarks>
        public ISharedSceneParentModelView CurrentSharedSceneParent
        {
            get
            {
                // Recomputed on each read. The second argument is the inverse of
                // ShowUseCurrentAreaScenes, so it is true while no area is stored and false once
                // SetCurrentArea stores one.
                return ApplicationViewModel.Instance.GetCurrentSharedSceneParent(areaModelView, !ShowUseCurrentAreaScenes);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Method to initialize this view model with associated data.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // Picks an initial choice after base initialisation; with no parent yet the selection
            // stays null.
            SelectFirstSharedScene();
        }

        /// <summary>
        /// Configure commmands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            CancelUseSharedSceneViewCommand = new DelegateCommand<object>(CancelSharedSceneView);
            ApplySharedSceneViewCommand = new DelegateCommand<object>(ApplySharedSceneView);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Configure all event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Both messages end in RaisePropertyChangeAndSelectFirstSharedScene; SetCurrentArea
            // first replaces the stored area.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(SetCurrentArea,
                QuantumResiUICommunicationType.SetCurrentAreaAtUseSharedScreen);

            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnUseCurrentAreaSharedScreenChanged,
              QuantumResiUICommunicationType.UseCurrentAreaSharedScreenChanged);
        }

        /// <summary>
        /// Updates selection to shared scene view model(s).
        /// </summary>
        /// <param name="eventArguments">Event arguments.</param>
        protected override void OnObjectSelected(UIEventArgs eventArguments)
        {
            // Selections from other contexts still reach the base handler but never change the
            // container.
            if (eventArguments.UIContext == UIContext || eventArguments.UIContext == QuantumResiUIContext.ProgrammingAssignableObjectTree)
            {
                OnUpdateProgrammingDataModelView(eventArguments);
            }

            base.OnObjectSelected(eventArguments);
        }

        private void OnUseCurrentAreaSharedScreenChanged(UIEventArgs args)
        {
            RaisePropertyChangeAndSelectFirstSharedScene();
        }

        private void RaisePropertyChangeAndSelectFirstSharedScene()
        {
            // The parent change is announced first. The current choice is kept if the new parent's
            // collection still contains it; otherwise the first scene takes its place, or null for
            // an empty collection. For example, with A selected, a new parent holding B and C
            // selects B, while one holding A and C keeps A.
            RaisePropertyChangedEvent(nameof(CurrentSharedSceneParent));
            ISharedSceneParentModelView currentParent = CurrentSharedSceneParent;
            if (listenedSharedSceneParent != null && currentParent != null && listenedSharedSceneParent != currentParent)
            {
                RemoveCollectionChangeListener(listenedSharedSceneParent.SharedPresetModelViewCollection, PresetModelViewCollection_CollectionChanged);
                AddCollectionChangeListener(currentParent.SharedPresetModelViewCollection, PresetModelViewCollection_CollectionChanged);
                listenedSharedSceneParent = currentParent;
            }
            if (currentParent != null && !currentParent.SharedPresetModelViewCollection.Contains(SelectedPresetModelView))
            {
                SelectFirstSharedScene();
            }
            RaisePropertyChangedEvent("ShowUseCurrentAreaScenes");
        }

        /// <summary>
        /// Closing the UseSharedSceneView popup.
        /// </summary>
        private void CloseSharedScenePopUpView()
        {
            ClosePopupView(GetKeyForPopUp());
        }

        /// <summary>
        /// Get key for popup view.
        /// </summary>
        /// <returns>Popup key.</returns>
        private string GetKeyForPopUp()
        {
            // Contexts not listed below keep the empty key, which is passed to ClosePopupView
            // unchanged.
            string popUpViewKey = string.Empty;

            if (UIContext == QuantumResiUIContext.TimeClock)
            {
                popUpViewKey = "UseSharedSceneViewInTimeClockKey";
            }
            else if (UIContext == UIContext.Programming)
            {
                popUpViewKey = "UseSharedSceneViewInDevicePresetKey";
            }
            else if (UIContext == QuantumResiUIContext.ProgrammingOccupancy)
            {
                popUpViewKey = "UseSharedSceneViewInOccupancyGroupKey";
            }
            else if (UIContext == QuantumResiUIContext.ShadowSensorAssignableObjectTree)
            {
                popUpViewKey = "UseSharedSceneViewInShadowSensorKey";
            }
            else if (UIContext == QuantumResiUIContext.Sequence)
            {
                popUpViewKey = "UseSharedSceneViewInSequenceKey";
            }
            else if (UIContext == QuantumResiUIContext.GPDPresetAssignmentTreeAndGridView)
            {
                popUpViewKey = "UseSharedSceneViewInGPD";
            }
            else if (UIContext == QuantumResiUIContext.CloudIntegrationRightProgramming)
            {
                popUpViewKey = "UseSharedSceneViewInCloudIntegration";
            }
            else if (UIContext == QuantumResiUIContext.WeatherProgramming)
            {
                popUpViewKey = "UseSharedSceneViewInWeatherKey";
            }
            return popUpViewKey;
        }

        private void SetCurrentArea(UICommunicationEventArgs eventArguments)
        {
            // Data that is not an AreaModelView clears the stored area, so
            // ShowUseCurrentAreaScenes becomes false.
            areaModelView = eventArguments.Data as AreaModelView;
            RaisePropertyChangeAndSelectFirstSharedScene();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Updates the preset container model view from the selected data.
        /// </summary>
        private void OnUpdateProgrammingDataModelView(UIEventArgs args)
        {

            if (args.Data != null)
            {
                // Data of any other type leaves the container unchanged.
                if (args.Data is PresetContainerModelView)
                {
                    PresetContainerModelView = args.Data as PresetContainerModelView;
                }

                if (args.Data is TimeClockEventModelView)
                {
                    TimeClockEventModelView timeClockEventModelView = args.Data as TimeClockEventModelView;
                    // Only a time clock event using normal programming supplies a container, and
                    // always the one at index 0.
                    if (timeClockEventModelView.IsNormalProgrammingModelSelected())
                    {
                        PresetContainerModelView = timeClockEventModelView.ProgrammingModelView.PresetContainerModelViewCollection[0];
                    }
                }
            }
        }

        /// <summary>
        /// Handles processor system de-selection.
        /// </summary>
        /// <param name="eventArguments">Event arguments.</param>
        protected override void OnProcessorSystemDeSelected(UIEventArgs eventArguments)
        {
            // The listener is removed from the collection it was attached to.
            if (listenedSharedSceneParent != null)
            {
                RemoveCollectionChangeListener(listenedSharedSceneParent.SharedPresetModelViewCollection, PresetModelViewCollection_CollectionChanged);
                listenedSharedSceneParent = null;
            }

            // With no parent the selection is kept.
            if (CurrentSharedSceneParent != null)
            {
                // Clearing the selection is what lets OnProcessorSystemSelected attach a listener
                // again.
                this.SelectedPresetModelView = null;
            }
        }

        /// <summary>
        /// Handles processor system selection.
        /// </summary>
        /// <param name="eventArguments">Event arguments.</param>
        protected override void OnProcessorSystemSelected(UIEventArgs eventArguments)
        {
            RaisePropertyChangedEvent(nameof(CurrentSharedSceneParent));
             // The listener is attached only while nothing is selected, which always holds after a
             // deselection has cleared the choice.
             if (this.SelectedPresetModelView == null)
             {
                 AddCollectionChangeListener(CurrentSharedSceneParent.SharedPresetModelViewCollection, PresetModelViewCollection_CollectionChanged);
                 listenedSharedSceneParent = CurrentSharedSceneParent;
                 // An empty collection leaves the selection null.
                 if (CurrentSharedSceneParent.SharedPresetModelViewCollection.Count > 0)
                 {
                     SelectFirstSharedScene();
                 }
             }
        }

        private void PresetModelViewCollection_CollectionChanged(CollectionChangeEventArgs eventArgs)
        {
            // Clearing first makes the setter raise a change even when the first scene is the one
            // that was already selected.
            this.SelectedPresetModelView = null;
            SelectFirstSharedScene();
        }

        private void SelectFirstSharedScene()
        {
            // With no parent the selection is left as it is; an empty collection sets it to null.
            if (CurrentSharedSceneParent != null)
            {
                SelectedPresetModelView = CurrentSharedSceneParent.SharedPresetModelViewCollection.FirstOrDefault();
            }
        }
        #endregion

        #region Private Event Handlers

        /// <summary>
        /// Cancel shared name save and close popup
        /// </summary>
        /// <param name="parameter">Command parameter.</param>
        private void CancelSharedSceneView(object parameter)
        {
            CloseSharedScenePopUpView();
        }
        /// <summary>
        /// Apply the Shared Scene name from the selected presetModelView and close popup
        /// </summary>
        /// <param name="parameter">Command parameter.</param>
        private void ApplySharedSceneView(object parameter)
        {
            // The checks run only when a container, its preset and a chosen scene are all present;
            // otherwise the pop-up closes and the message is published unchecked.
            if (PresetContainerModelView != null &&
                PresetContainerModelView.Preset != null &&
                SelectedPresetModelView != null)
            {
                // A target under a weather object refuses shared scenes holding any Hysteresis
                // assignment. Two localized strings joined by a space are shown, and the pop-up
                // stays open.
                if (PresetContainerModelView.Preset.GetAncestorObject(ObjectType.Weather) != null)
                {
                    if (SelectedPresetModelView.PresetAssignmentModelViewCollection.Any(presetAssignment => presetAssignment.AssignableObjectType == AssignObjectType.Hysteresis))
                    {
                        string warningForWeatherSharedScene = string.Format("{0} {1}", VisualIdManager.GetManager().GetString(I18NStringKey.Belridor_Gulliver_QuantumResi_Programming_UseSharedSceneViewModel_sharedSceneIncludesPresetAssignments), VisualIdManager.GetManager().GetString(I18NStringKey.Belridor_Gulliver_QuantumResi_Programming_UseSharedSceneViewModel_weatherSceneInformation));
                        MessageDialogService.ShowInformation(warningForWeatherSharedScene);
                        return;
                    }
                }

                if (PresetContainerModelView.Preset.GetAncestorObject(ObjectType.CloudIntegrationDevice) != null)
                {
                    // A target under a cloud integration device likewise refuses scenes with cloud
                    // integration response, technology resource or technology resource response
                    // assignments.
                    if (this.SelectedPresetModelView.PresetAssignmentModelViewCollection.Any(presetAssignment => 
                            presetAssignment.AssignableObjectType == AssignObjectType.CloudIntegrationResponse || 
                            presetAssignment.AssignableObjectType == AssignObjectType.CloudIntegrationTechnologyResource || 
                            presetAssignment.AssignableObjectType == AssignObjectType.CloudIntegrationTechnologyResourceResponse))
                    {
                        MessageDialogService.ShowInformation(VisualIdManager.GetManager().GetString(I18NStringKey.Belridor_Gulliver_QuantumResi_Programming_UseSharedSceneViewModel_cloudIntegrationSceneInformation));
                        return;
                    }
                }
            }

            // The pop-up is closed before publishing. The ApplySharedScene message carries the
            // chosen scene, which is null if none was selected.
            CloseSharedScenePopUpView();

            UICommunicationEventArgs uiCommunicationEventArgs = new UICommunicationEventArgs(
                QuantumResiUIContext.SharedScene,
                QuantumResiUICommunicationType.ApplySharedScene,
                SelectedPresetModelView);

            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(uiCommunicationEventArgs);
        }

        #endregion private Event Handlers
    }
}
