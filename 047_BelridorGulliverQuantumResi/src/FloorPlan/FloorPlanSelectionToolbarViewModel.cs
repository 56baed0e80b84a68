/*
 * Keeps the floor plan toolbar in step with the shared FloorPlanViewCommonData singleton. It reads
 * and writes the selected handler, floor, RFI and scale values through that singleton. The
 * constructor subscribes to the singleton's PropertyChanged and re-raises every change to the
 * bindings. That same handler moves each newly selected tool into its area or zone daylighting
 * group and rewires the RFI-dependent properties. The FloorHeight setter writes the height to the
 * selected floor and then checks the devices in the affected areas against it, throwing when any
 * fall outside coverage. The scale onboarding hint is opened by a UI communication event, and
 * closing it writes the whole popup status list to preferences as JSON.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.ExceptionFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    /// <summary>
    /// This is the major view model for the Floor Plan Selection Toolbar.
    /// </summary>
    [BelridorLogging]
    public class FloorPlanSelectionToolbarViewModel : ViewModelBase
    {
        #region Constants
        /// <summary>
        /// These strings must match the property names the shared singleton raises, because the
        /// switch in FloorPlanViewCommonData_PropertyChanged compares against them; if the names
        /// drift apart on either side, that branch silently stops running.
        /// </summary>
        const string SelectedHandlerTypePropertyName = "SelectedHandlerType";
        const string SelectedFloorPropertyName = "SelectedFloor";
        const string SelectedRFIPropertyName = "SelectedRFI";
        #endregion

        #region Instance Variable

        /// <summary>
        /// Unlike the area tool, the zone daylighting tool is held here rather than in the shared
        /// data. It starts as Zoning and reaches the shared selection only when its setter
        /// sees a different value.
        /// </summary>
        HandlerType currentZoneDaylightingTool;
        /// <summary>
        /// Set from the ScaleFloorPlanOnboardingPopUp event and cleared on Enter, when the popup is
        /// closed, or when a handler other than Scale is selected.
        /// </summary>
        private bool isScaleFloorPlanOnBoardingPopUpOpened;
        /// <summary>
        /// The RFI that SelectedRFI_PropertyChanged is currently attached to.
        /// </summary>
        private RFI subscribedRFI;
        #endregion


        #region Constructors
        public FloorPlanSelectionToolbarViewModel()
        {
            currentZoneDaylightingTool = HandlerType.Zoning;
            // Every property change on the shared data passes through the handler below, which
            // re-raises it here and keeps the current area and zone tools in sync with the
            // selected handler.
            FloorPlanViewCommonData.GetInstance().PropertyChanged += FloorPlanViewCommonData_PropertyChanged;
            // Both lists are built before Initialize runs, so the toolbar has items even when no
            // saved tool is restored.
            UpdateAreaDrawingTools();
            UpdateZoneDaylightingTools();
        }
        #endregion Constructors
        
        #region [Properties]

        public bool IsFloorPlanSupported 
        { 
            get { return GulliverConfiguration.Instance.ProductType.IsFloorPlanSupported(); }
        }

        public SpellChecker SpellChecker 
        {
            get { return SpellChecker.Instance; }
        }

        //Property Binding for Floor List Combobox

        public GraphicalSheet SelectedFloor
        {
            // There is no setter here; the change notification for SelectedFloor arrives when the
            // shared data's PropertyChanged is re-raised.
            get { return FloorPlanViewCommonData.GetInstance().SelectedFloor; }
        }

        /// <summary>
        /// Property for the currently selected RFI item
        /// </summary>
        public RFI SelectedRFI
        {
            get { return FloorPlanViewCommonData.GetInstance().SelectedRFI; }
        }

        /// <summary>
        /// Rfi Description
        /// </summary>
        public string Description
        {
            get
            {
                // An empty string is returned when no RFI is selected, so the bound text box shows
                // blank instead of failing.
                if (SelectedRFI != null)
                {
                    return SelectedRFI.Description;
                }

                return string.Empty;
            }
            set
            {
                // The setter does nothing without a selected RFI, and the equality check skips
                // notifications when the text is unchanged. The can-execute re-query is needed
                // because CanOpenRFITreeView depends on HasEmptyDescriptions, which an edit can
                // change.
                if ((SelectedRFI != null) && SelectedRFI.Description != value)
                {
                    SelectedRFI.Description = value;
                    OnPropertyChanged("Description");
                    RaiseCanExecuteChanged<object>(OpenRFITreeViewCommand);
                }
            }
        }


        /// <summary>
        /// Rfi Details
        /// </summary>
        public string Details
        {
            get
            {
                if (SelectedRFI != null)
                {
                    return SelectedRFI.Details;
                }

                return string.Empty;
            }
            set
            {
                if ((SelectedRFI != null) && SelectedRFI.Details != value)
                {
                    SelectedRFI.Details = value;
                    OnPropertyChanged("Details");
                    // Unlike Description, a Details edit also publishes the spelling error count
                    // event, so listeners can recount the errors in the new text.
                    RaiseTotalSpellingErrorsCountChangeEvent();
                    RaiseCanExecuteChanged<object>(OpenRFITreeViewCommand);
                }
            }
        }

        public bool IsScaleFloorPlanOnBoardingPopUpOpened
        {
             get { return isScaleFloorPlanOnBoardingPopUpOpened; }
             set
             {
                 isScaleFloorPlanOnBoardingPopUpOpened = value;
                 OnPropertyChanged("IsScaleFloorPlanOnBoardingPopUpOpened");
             }
        }

        /// <summary>
        /// Property for the RFI Type
        /// </summary>
        public RFIType RFIType
        {
            get
            {
                if (SelectedRFI != null)
                {
                    return SelectedRFI.RFIType;
                }
                // General is shown when nothing is selected, and the setter ignores assignments in
                // that case.
                return RFIType.General;
            }
            set
            {
                if (SelectedRFI != null)
                {
                    SelectedRFI.RFIType = value;
                    // RFICategoryUpdated is published before this view model raises its own
                    // RFIType change.
                    UpdateRFIView();
                    OnPropertyChanged("RFIType");
                }
            }
        }

        private void UpdateRFIView()
        {
            EventMessenger.PublishUICommunicationEvent(
                new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.RFICategoryUpdated));
        }

        /// <summary>
        /// Property to fire the count change event.
        /// </summary>
        private void RaiseTotalSpellingErrorsCountChangeEvent()
        {
            EventMessenger.PublishUICommunicationEvent(
                new UICommunicationEventArgs((UICommunicationType)QuantumResiUICommunicationType.RFITotalSpellingErrorCountUpdated));
        }

        public double FloorHeight
        {
            // A floor must be selected, because there is no null check on SelectedFloor here or in
            // ShowWarningMessageForSensor.
            get { return SelectedFloor.FloorHeight; }
            set 
            { 
                try
                {
                    // The height is stored and announced before the coverage check. If
                    // ShowWarningMessageForSensor throws, the floor keeps the new height and the
                    // exception goes to the caller of this setter.
                    SelectedFloor.FloorHeight = value;
                    OnPropertyChanged("FloorHeight");
                    ShowWarningMessageForSensor();
                }
                catch (PreValidationException exception)
                {
                    // Only in metric mode, and only for FloorHeightLessThanAreaCeilingHeight, is
                    // the error replaced with a different message key. Every other
                    // PreValidationException is rethrown with the bare throw, which keeps its
                    // original stack trace.
                    if (ProjectModelView.Instance.IsMetricSystemEnabled)
                    {
                        if(exception.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.FloorHeightLessThanAreaCeilingHeight)
                        {
                            // This is the only exception where the number 0.1 doesn't get reflected in Feet
                            // The rest of the exceptions across the application works fine
                            throw new PreValidationException(I18NStringKey.AreasMustBeAtLeastAFootTallToFitWithAFloorUnderneath);
                        } 
                    }
                    
                    throw;
                }
                
            }
        }
            
        public HandlerType SelectedHandlerType
        {
            get{ return FloorPlanViewCommonData.GetInstance().SelectedHandlerType; }
            set
            {
                // SaveScaleValue runs while the outgoing handler is still the selected one, and
                // only then is the new handler stored.
                FloorPlanViewCommonData.GetInstance().SaveScaleValue();
                FloorPlanViewCommonData.GetInstance().SelectedHandlerType = value;           
            }
        }
       

        public double SelectedFloorScaleCanvasValue
        {
            get { return FloorPlanViewCommonData.GetInstance().SelectedFloorScaleCanvasValue; }
            set
            {
                // Each scale setter also records the pair as the last scaled values: the value
                // just set, plus the current value of the other half. For example, setting canvas
                // to 2 while physical is 10 stores last canvas 2 and last physical 10.
                FloorPlanViewCommonData.GetInstance().SelectedFloorScaleCanvasValue = value;
                FloorPlanViewCommonData.GetInstance().LastScaledCanvasValue = value;
                FloorPlanViewCommonData.GetInstance().LastScaledPhysicalValue = SelectedFloorScalePhysicalValue;
            }
        }

        public double SelectedFloorScalePhysicalValue
        {
            get { return FloorPlanViewCommonData.GetInstance().SelectedFloorScalePhysicalValue; }
            set
            {
                FloorPlanViewCommonData.GetInstance().SelectedFloorScalePhysicalValue = value;
                FloorPlanViewCommonData.GetInstance().LastScaledPhysicalValue = value;
                FloorPlanViewCommonData.GetInstance().LastScaledCanvasValue = SelectedFloorScaleCanvasValue;
            }
        }

        public HandlerType CurrentAreaDrawingTool
        {
            get
            {
                return FloorPlanViewCommonData.GetInstance().CurrentAreaDrawingTool;
            }

            set
            {
                // After the tool is stored in shared data, the list is rebuilt without it.
                // ViewStateManager keeps the tool so that Initialize can restore it later.
                FloorPlanViewCommonData.GetInstance().CurrentAreaDrawingTool = value;
                UpdateAreaDrawingTools();
                ViewStateManager.Instance.CurrentAreaDrawingToolCanvasValue = value;
            }
        }

        /// <summary>
        /// Gets the drawing tools for area which are not currently current or default
        /// </summary>
        public ReadOnlyCollection<HandlerType> AreaDrawingTools { get; set; }

        public HandlerType CurrentZoneDaylightingTool
        {
            get { return currentZoneDaylightingTool; }
            set
            {
                // Assigning the shared SelectedHandlerType can lead the handler below to assign
                // the same value back to this property; this equality check ends that round trip.
                if (currentZoneDaylightingTool != value)
                {
                    currentZoneDaylightingTool = value;
                    FloorPlanViewCommonData.GetInstance().SelectedHandlerType = currentZoneDaylightingTool;

                    UpdateZoneDaylightingTools();
                    OnPropertyChanged("CurrentZoneDaylightingTool");

                    ViewStateManager.Instance.CurrentZoneDaylightingToolCanvasValue = value;
                }
            }
        }

        /// <summary>
        /// Gets the drawing tools for zone daylighting which are not currently current or default
        /// </summary>
        public ReadOnlyCollection<HandlerType> ZoneDaylightingTools { get; set; }

        public bool IsDaylightingAvailable
        {
            get { return GulliverConfiguration.Instance.ProductType.IsDaylightingSupported(); }
        }

        public string PhysicalScaleUnitString
        {
            get
            {
                // Imperial mode pairs feet here with inches in CanvasScaleUnitString, and metric
                // mode pairs meters with centimeters.
                if (!ProjectModelView.Instance.IsMetricSystemEnabled)
                {
                    return languageManager.GetString(I18NStringKey.FeetAbbreviated);
                }

                return VisualIdManager.GetManager().GetString(I18NStringKey.MetersAbbreviated);
            }
        }

        public string CanvasScaleUnitString
        {
            get
            {
                if (!ProjectModelView.Instance.IsMetricSystemEnabled)
                {
                    return languageManager.GetString(I18NStringKey.Inches);
                }

                return VisualIdManager.GetManager().GetString(I18NStringKey.CentimetersAbbreviated);
            }
        }

        public ICommand EnterKeyCommand { get; private set; }
        public ICommand EditCommand { get; private set; }
        public ICommand CurrentDrawingToolCommand { get; private set; }
        public ICommand OpenRFITreeViewCommand { get; private set; }

        public ICommand CloseOnBoardingPopViewCommand { get; private set; }

        private static ILogger<FloorPlanSelectionToolbarViewModel> Log
        {
            get { return BelridorLogging<FloorPlanSelectionToolbarViewModel>.Log; }
        }
        #endregion

        #region [Public Methods]
        /// <summary>
        /// Only OpenRFITreeViewCommand has a can-execute check; the other commands are always
        /// enabled.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            EnterKeyCommand =
                 new DelegateCommand<object>(HandleEnterKey);
            EditCommand =
                new DelegateCommand<object>(Edit);
            CurrentDrawingToolCommand =
                new DelegateCommand<object>(SetSelectedHandlerTypeFromCurrentDrawingTool);
            OpenRFITreeViewCommand =
                new DelegateCommand<object>(OpenRFITreeView, CanOpenRFITreeView);
            CloseOnBoardingPopViewCommand =
                new DelegateCommand<object>(CloseOnBoardingPopView);

        }

        private void CloseOnBoardingPopView(object obj)
        {
            try
            {
                // First throws if the status list has no ScaleFloorPlan entry. Only JsonException
                // is caught here, so that error propagates, but the finally block still closes the
                // popup.
                FloorPlanViewCommonData.Instance.OnBoardingPopUpStatus.First(
                        onBoardingPopUp => onBoardingPopUp.Key == (int)OnBoardingMessageLocation.ScaleFloorPlan)
                        .IsShownOnCanvasView = true;

                // The whole status list is serialized and written back under one preference value,
                // not just the entry that changed.
                var updatedSchemaKeyValues = JsonConvert.SerializeObject(
                        FloorPlanViewCommonData.Instance.OnBoardingPopUpStatus);

                PreferenceManager.Instance.SetPreferenceValue("ApplicationOnBoardingPopUps",
                        "ShowApplicationOnBoardingPopUps", updatedSchemaKeyValues);
            }
            catch (JsonException err)
            {
                Log.LogError(err);
            }
            finally
            {
                // The popup closes whether or not saving the preference succeeded.
                IsScaleFloorPlanOnBoardingPopUpOpened = false;
            }
        }

        private bool CanOpenRFITreeView(object arg)
        {
            // The tree view opens only for a selected RFI with no empty descriptions, which
            // matches the case that ValidateRFI would delete.
            return SelectedRFI != null && !SelectedRFI.HasEmptyDescriptions;
        }

        private void ValidateRFI()
        {
            // An RFI that still has empty descriptions is deleted, not kept.
            if (SelectedRFI != null && SelectedRFI.HasEmptyDescriptions)
            {
                SelectedRFI.Delete();
            }
        }

        private void OpenRFITreeView(object parameters)
        {
            // The RFIAreaTree event carrying SelectedRFI is published after the dialog is prepared
            // and before it is shown.
            DialogHandle dialogHandle = PrepareDialog("RFIAreaTreeView");
            UICommunicationEventArgs eventArgs =
                new UICommunicationEventArgs(UIContext,
                                             (UICommunicationType)QuantumResiUICommunicationType.RFIAreaTree, SelectedRFI);
            EventMessenger.PublishUICommunicationEvent(eventArgs);
            ShowViewAsModalDialog(dialogHandle, true,
                                  languageManager.GetString(I18NStringKey.AssignAreas));

        }

        private void UpdateAreaDrawingTools()
        {
            // The list holds the three area tools minus the current one. For example, if the
            // current tool is AreaPolygon, the list is AreaRectangle and
            // AreaEllipse. If the current tool is not one of the three, Remove finds
            // nothing and all three stay.
            List<HandlerType> areaDrawingTools =
                    new List<HandlerType>
                    {
                        HandlerType.AreaRectangle, HandlerType.AreaPolygon, HandlerType.AreaEllipse
                    };
            areaDrawingTools.Remove(FloorPlanViewCommonData.GetInstance().CurrentAreaDrawingTool);
            AreaDrawingTools = areaDrawingTools.AsReadOnly();
        }

        private void UpdateZoneDaylightingTools()
        {
            // When daylighting is unsupported, the list is left empty. Otherwise, with a current
            // tool of Zoning, only Daylighting remains.
            if (IsDaylightingAvailable)
            {
                List<HandlerType> zoneDaylightingTools =
                        new List<HandlerType>
                        {
                            HandlerType.Zoning, HandlerType.Daylighting
                        };
                zoneDaylightingTools.Remove(currentZoneDaylightingTool);
                ZoneDaylightingTools = zoneDaylightingTools.AsReadOnly();
            }
            else
            {
                ZoneDaylightingTools = new List<HandlerType>().AsReadOnly();
            }
        }

        #endregion [Public Methods]

        #region [Private Methods]

        private void FloorPlanViewCommonData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Every shared property name is re-raised first, so the same-named pass-through
            // properties here refresh before any extra handling below.
            RaisePropertyChangedEvent(e.PropertyName);

            switch (e.PropertyName)
            {
                case SelectedHandlerTypePropertyName:
                    // A newly selected handler becomes the current tool of its group, so that
                    // group's toolbar button remembers the last tool used. Handlers outside both
                    // groups leave the two current tools unchanged.
                    if (SelectedHandlerType.IsAreaHandler())
                    {
                        CurrentAreaDrawingTool = SelectedHandlerType;
                    }
                    else if (SelectedHandlerType.IsZoneDaylightingHandler())
                    {
                        CurrentZoneDaylightingTool = SelectedHandlerType;
                    }

                    // Picking any handler other than the scale tool closes the scale onboarding
                    // hint.
                    if (SelectedHandlerType != HandlerType.Scale &&
                        IsScaleFloorPlanOnBoardingPopUpOpened)
                    {
                        IsScaleFloorPlanOnBoardingPopUpOpened = false;
                    }

                    break;
                case SelectedFloorPropertyName:
                    // FloorHeight reads from SelectedFloor, so it has to be re-raised when the
                    // floor changes.
                    this.OnPropertyChanged(nameof(FloorHeight));
                    break;
                case SelectedRFIPropertyName:
                    {
                        if (subscribedRFI != null)
                        {
                            ((BindableBase)subscribedRFI).PropertyChanged -= SelectedRFI_PropertyChanged;
                            subscribedRFI = null;
                        }

                        if (SelectedRFI == null)
                        {
                            // When the RFI is cleared while the RFI tool is active, the handler
                            // falls back to NONE. This goes through the SelectedHandlerType
                            // setter, so SaveScaleValue runs as well.
                            if (SelectedHandlerType == HandlerType.RFI)
                            {
                                SelectedHandlerType = HandlerType.NONE;
                            }
                        }
                        else
                        {
                            // A non-null RFI refreshes the command state and every property
                            // derived from it. The handler is then removed and re-added, so
                            // selecting the same RFI again never attaches it twice.
                            RaiseCanExecuteChanged<object>(OpenRFITreeViewCommand);

                            OnPropertyChanged(SelectedRFIPropertyName);
                            OnPropertyChanged(nameof(Description));
                            OnPropertyChanged(nameof(Details));
                            OnPropertyChanged(nameof(RFIType));

                            ((BindableBase)SelectedRFI).PropertyChanged -= SelectedRFI_PropertyChanged;
                            ((BindableBase)SelectedRFI).PropertyChanged += SelectedRFI_PropertyChanged;
                            subscribedRFI = SelectedRFI;
                        }
                    }
                    break;
            }
        }

        private void SelectedRFI_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property names from the RFI are raised as this view model's own. For example, a
            // change to Description on the RFI refreshes the Description binding.
            OnPropertyChanged(e.PropertyName);
        }

        private void HandleEnterKey(object parameter)
        {
            // An RFI with empty descriptions is deleted before the handler is escaped.
            ValidateRFI();

            FloorPlanViewCommonData frontEndData = FloorPlanViewCommonData.GetInstance();

            // The scale is committed only when the scale tool is active, and then the current
            // handler is escaped in every case.
            if (SelectedHandlerType == HandlerType.Scale)
            {
                frontEndData.SaveScaleValue();
            }
            frontEndData.EscapeSelectedHandler();

            IsScaleFloorPlanOnBoardingPopUpOpened = false;
        }

        private void Edit(object parameter)
        {
            // Parameters that are not an EditableContentControl are ignored.
            var editableContentControl = parameter as EditableContentControl;
            if (editableContentControl != null)
            {
                editableContentControl.IsEditing = true;
                editableContentControl.Focus();
            }
        }

        private void SetSelectedHandlerTypeFromCurrentDrawingTool(object parameter)
        {
            // The parameter is compared against fixed strings and must not be null, because Equals
            // is called on it. The first two branches switch only when the tool differs from the
            // selection. Connect always reselects Connect and publishes the locate request.
            if (parameter.Equals("AreaDrawingTool") && SelectedHandlerType != CurrentAreaDrawingTool)
            {
                SelectedHandlerType = CurrentAreaDrawingTool;
            }
            else if (parameter.Equals("ZoneDaylightDrawingTool") && SelectedHandlerType != CurrentZoneDaylightingTool)
            {
                SelectedHandlerType = CurrentZoneDaylightingTool;
            }
            else if (parameter.Equals("Connect"))
            {
                SelectedHandlerType = HandlerType.Connect;
                LocateUnassignedDevice();
            }

        }

        private void LocateUnassignedDevice()
        {
            // This event uses the FloorPlan context explicitly, whereas OpenRFITreeView uses
            // UIContext.
            var message = new UICommunicationEventArgs(QuantumResiUIContext.FloorPlan,
                (UICommunicationType)QuantumResiUICommunicationType.LocateUnassignedDevice);

            EventMessenger.PublishUICommunicationEvent(message);
        }

        private void ShowWarningMessageForSensor()
        {
            // Only warehouse areas and areas whose default graphical object is a GraphicalArea
            // using the floor setting are checked. The ?. with == true treats a missing or
            // different graphical object as not using it.
            IList<Area> areas = SelectedFloor.AssociatedDomainObject.GetAllChildAreas(false)
                .Where<Area>(area =>
                    {
                        var graphicalArea = area.DefaultAssignedGraphicalObject as GraphicalArea;
                        return area.IsWarehouseArea || graphicalArea?.IsUsingFloorSetting == true;
                    })
                .ToList();
            //If selected floor height goes out of coverage area of PIR and PHL sensor, throw exception
            if (CheckForOnlyLOS2SensorsHavingHeightRestrictions(areas))
            {
                // FloorHeight is held in feet, so metric mode converts it and rounds to three
                // places; for example, 10 feet becomes 3.048 meters. If this throws, the device
                // check below never runs.
                throw new BelridorException(
                    ProjectModelView.Instance.IsMetricSystemEnabled
                    ? BelridorI18NReader.GetReader().GetInstance().GetString(
                        I18NStringKey.FloorHeightOutOfSensorCoverageMeters,
                        Math.Round(MetricConversionUtilities.ConvertFeetToMeters(FloorHeight), 3))
                    : BelridorI18NReader.GetReader().GetInstance().GetString(
                        I18NStringKey.FloorHeightOutOfSensorCoverageFeet,
                        FloorHeight));
            }

            //If selected floor height goes out of coverage area of any other sensor/light devices , throw warning
            if (areas.Any(area => CheckForDevicesHavingHeightRestrictions(area)))
            {
                // This case throws a plain Exception rather than a BelridorException, and it
                // surfaces through the FloorHeight setter in the same way.
                throw new Exception(
                    ProjectModelView.Instance.IsMetricSystemEnabled
                    ? BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.FloorHeightOutOfDeviceCoverageMeters, Math.Round(MetricConversionUtilities.ConvertFeetToMeters(FloorHeight), 3))
                    : BelridorI18NReader.GetReader().GetInstance().GetString(
                        I18NStringKey.FloorHeightOutOfDeviceCoverageFeet,
                        FloorHeight));
            }
        }

        private bool CheckForOnlyLOS2SensorsHavingHeightRestrictions(IList<Area> areas)
        {
            // This gathers the model infos of every sensor in the areas that needs a coverage
            // warning at the current height. The query stays lazy past ToList, so each Any below
            // re-runs the filter.
            IEnumerable<Belridor.Gulliver.InfoObjects.ModelInfo.ModelInfo> restrictedSensors = areas.SelectMany(area => area.GetAllSensorBases(true))
                .ToList()
                .Where(s => s.ModelInfo.IsCoverageWarningRequired(FloorHeight))
                .Select(s => s.ModelInfo);

            //If no sensor has height restrictions, return false
            //or all the restricted sensors are not of los2 type, return false
            if (!restrictedSensors.Any() ||
                    restrictedSensors.Any(m => !m.IsLOS2Sensor() || !m.SensorCoverageInfos.Any(info => FloorHeight >= info.MinimumHeight && FloorHeight <= info.MaximumHeight)))
            {
                return false;
            }

            // A restricted control station or enclosure device in any area also gives false. True
            // is returned only when every restricted device is an LOS2 sensor whose range includes
            // the height.
            foreach (Area area in areas)
            {
                if (area.GetAllControlStationDevices().Any(c => c.ModelInfo.IsCoverageWarningRequired(FloorHeight)) ||
                        area.GetAllEnclosureDevices().Any(e => e.ModelInfo.IsCoverageWarningRequired(FloorHeight)))
                {
                    return false;
                }
            }
            return true;
        }

        private bool CheckForDevicesHavingHeightRestrictions(Area area)
        {
            // Only leaf areas count, and any one restricted control station, sensor or enclosure
            // device is enough to return true.
            return area.IsLeaf &&
                   (area.GetAllControlStationDevices().Any(csd => csd.ModelInfo.IsCoverageWarningRequired(FloorHeight)) ||
                    area.GetAllSensorBases(true).Any(sensor => sensor.ModelInfo.IsCoverageWarningRequired(FloorHeight)) ||
                    area.GetAllEnclosureDevices().Any(en => en.ModelInfo.IsCoverageWarningRequired(FloorHeight)));
        }

        private void OnScaleFloorPlanOnboardingPopUpOpened(UICommunicationEventArgs obj)
        {
            // The cast cannot fail, because the filter in ConfigureEventSubscriptions admits only
            // bool data.
            IsScaleFloorPlanOnBoardingPopUpOpened = (bool)obj.Data;
        }
        #endregion

        #region [Public Overrides]
        public override void Initialize()
        {
            base.Initialize();
            // Restoring the saved tools goes through their setters, and the zone setter overwrites
            // the shared SelectedHandlerType. The prior selection is captured here and written
            // back at the end, so restoring never changes the active tool. NONE means no tool
            // was saved.
            HandlerType prevSelectedHandlerType = FloorPlanViewCommonData.GetInstance().SelectedHandlerType;

            if (ViewStateManager.Instance.CurrentAreaDrawingToolCanvasValue != HandlerType.NONE)
            {
                CurrentAreaDrawingTool = ViewStateManager.Instance.CurrentAreaDrawingToolCanvasValue;
            }

            if (ViewStateManager.Instance.CurrentZoneDaylightingToolCanvasValue != HandlerType.NONE)
            {
                CurrentZoneDaylightingTool = ViewStateManager.Instance.CurrentZoneDaylightingToolCanvasValue;
            }

            FloorPlanViewCommonData.GetInstance().SelectedHandlerType = prevSelectedHandlerType;
        }

        /// <summary>
        /// Subscribe to event
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // Only events whose Data is a bool reach OnScaleFloorPlanOnboardingPopUpOpened.
            base.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnScaleFloorPlanOnboardingPopUpOpened,
                (UICommunicationType)QuantumResiUICommunicationType.ScaleFloorPlanOnboardingPopUp,
                (args) => args.Data is bool, false);
        }
        #endregion [Public Overrides]
    }
}
