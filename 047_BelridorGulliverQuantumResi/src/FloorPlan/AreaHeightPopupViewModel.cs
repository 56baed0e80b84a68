/*
 * Backs the popup that edits the mounting height of the area currently selected on the floor plan.
 * Every property reads through to the selected GraphicalArea held by the shared
 * FloorPlanViewCommonData singleton, and a selection change there re-raises the bound properties.
 * Typing a height stops the area following its floor's height. Turning the floor setting on, or
 * changing the height, runs a coverage check. That check shows a callout near the selected shape
 * when sensors or keypad devices would lose coverage at the new height. The subscription to the
 * singleton lasts from construction until OnDispose.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Point = System.Windows.Point;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class AreaHeightPopupViewModel : ViewModelBase
    {
        public ICommand DoneCommand { get; private set; }

        #region Construction

        /// <summary>
        /// The singleton keeps a reference to this view model through the handler until OnDispose
        /// removes it, so an undisposed instance stays reachable and keeps reacting to selection
        /// changes.
        /// </summary>
        public AreaHeightPopupViewModel()
        {
            FloorPlanViewCommonData.GetInstance().PropertyChanged +=
                FloorPlanViewCommonData_PropertyChanged;
        }

        /// <summary>
        /// Reads the current selection on every access rather than caching it, so all properties
        /// below follow whichever area is selected now.
        /// </summary>
        public GraphicalArea GraphicalArea
        {
            get
            {
                return FloorPlanViewCommonData.GetInstance().SelectedGraphicalArea;
            }
        }

        /// <summary>
        /// True when the area's domain object has at most one assigned graphical object, or when
        /// none of them sits on a floor other than this area's default parent floor; for example,
        /// two shapes on floors 1 and 2 give false.
        /// </summary>
        public bool HasAssociatedAreas
        {
            get
            {
                return (GraphicalArea.AssociatedDomainObject.AssignedGraphicalObjectReadOnlyCollection.Count <= 1) ||
                            !(GraphicalArea.AssociatedDomainObject.AssignedGraphicalObjectReadOnlyCollection.Any(abc => abc.DefaultParentFloor != GraphicalArea.DefaultParentFloor)); 
            }
        }

        public double FloorHeight
        {
            get
            {
                return GraphicalArea.FloorHeight;
            }

            set
            {
                // Equal values return early, so re-entering the same height neither clears the
                // floor setting nor repeats the warning.
                if (GraphicalArea.FloorHeight != value)
                {
                    // An explicit height means the area no longer follows its floor, so the floor
                    // setting is cleared before the new value is stored; that setter raises its
                    // own notifications and runs no check when turning off.
                    if (IsUsingFloorSetting)
                    {
                        IsUsingFloorSetting = false;
                    }

                    GraphicalArea.FloorHeight = value;
                    OnPropertyChanged("FloorHeight");
                    // Runs after the value is stored because the coverage checks read FloorHeight
                    // back from the area.
                    ShowWarningMessageForSensorIfRequired(true, FloorHeight);
                }
            }
        }
        #endregion

        public bool IsUsingFloorSetting
        {
            get
            {
                // Every read also raises a change for HasAssociatedAreas, so its binding is
                // refreshed whenever this property is read, including after a selection change.
                OnPropertyChanged("HasAssociatedAreas");
                return GraphicalArea.IsUsingFloorSetting;
            }
            set
            {
                if (GraphicalArea.IsUsingFloorSetting != value)
                {
                    GraphicalArea.IsUsingFloorSetting = value;
                    OnPropertyChanged("IsUsingFloorSetting");
                    OnPropertyChanged("FloorHeight");
                    // The check runs only when switching to the floor setting, using the height
                    // FloorHeight then reports.
                    if (GraphicalArea.IsUsingFloorSetting)
                    {
                        ShowWarningMessageForSensorIfRequired(true, FloorHeight);
                    }
                }
            }
        }


        public string PhysicalScaleUnitString
        {
            get
            {
                // Label and message follow the project's metric setting; heights are held in feet
                // and converted only for display.
                if (!ProjectModelView.Instance.IsMetricSystemEnabled)
                {
                    return languageManager.GetString(I18NStringKey.QRGen_RouteControlFloorHeightTextBoxPhysicalScaleUnit);
                }
                return VisualIdManager.GetManager().GetString(I18NStringKey.QRGen_RouteControlFloorHeightTextBoxPhysicalScaleUnitMetric);

            }
        }

        public string UseFloorHeightMessage
        {
            get
            {
                if (!ProjectModelView.Instance.IsMetricSystemEnabled)
                {
                    return languageManager.GetString(I18NStringKey.QRGen_RouteControlFloorHeightAreaUseFloorHeight, GraphicalArea.DefaultParentFloor.FloorHeight);
                }
                // The parent floor's height is converted and rounded to three decimals, so 3.04812
                // shows as 3.048.
                double floorHeightInMeters = Math.Round(MetricConversionUtilities.ConvertFeetToMeters(GraphicalArea.DefaultParentFloor.FloorHeight), 3);
                return languageManager.GetString(I18NStringKey.QRGen_RouteControlFloorHeightAreaUseFloorHeightMetric, floorHeightInMeters);
            }
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            DoneCommand = new DelegateCommand<object>(OnDone);
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            FloorPlanViewCommonData.GetInstance().PropertyChanged -= FloorPlanViewCommonData_PropertyChanged;

        }

        /// <summary>
        /// A new selection changes what every property reads, so the bound values are re-raised;
        /// HasAssociatedAreas is refreshed as a side effect of reading IsUsingFloorSetting.
        /// </summary>
        private void FloorPlanViewCommonData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedGraphicalArea")
            {
                RaisePropertyChangedEvent("GraphicalArea");
                OnPropertyChanged("FloorHeight");
                OnPropertyChanged("IsUsingFloorSetting");
                OnPropertyChanged("UseFloorHeightMessage");
            }
        }

        private void OnDone(object parameter)
        {
            ClosePopupView("AreaHeightPopupView");
        }

        /// <summary>
        /// Nothing is shown when no shape is selected on the canvas, since the callout is placed
        /// from the first selected shape's bounds. Both callers pass true; false would instead
        /// throw an Exception carrying the warning text.
        /// </summary>
        private void ShowWarningMessageForSensorIfRequired(bool showOnCanvas, double floorHeight)
        {

            IDrawableShape drawableShape =
                ((DrawingCanvas)(object)FloorPlanViewCommonData.GetInstance().FloorPlanCanvas).SelectedShapes.FirstOrDefault();

            if (drawableShape != null)
            {
                Area area = GraphicalArea.AssociatedDomainObject;
                // Counts control stations with at least one device whose model needs a coverage
                // warning at the current height; only when none qualify are affected sensors
                // counted instead. For example, zero such stations and two flagged sensors give 2,
                // while one station and two flagged sensors give 1.
                int deviceCount =
                    area.ObservableControlStations.Where(
                        controlStation => controlStation.ObservableControlStationDevices.Count > 0 &&
                            controlStation.ObservableControlStationDevices.Where(csd => csd.ModelInfo.IsCoverageWarningRequired(this.FloorHeight)).Count() > 0).Count();

                int affectedSensorCount = area.ObservableSensors.Count(sensor => sensor.ModelInfo.IsCoverageWarningRequired(this.FloorHeight));
                if (deviceCount == 0)
                {
                    deviceCount += affectedSensorCount;
                }
                if (deviceCount > 0)
                {
                    // The limited-coverage LOS2 text applies only when the count equals the
                    // affected sensor count and every sensor in the area is LOS2 with a coverage
                    // range containing the height; otherwise the general area-function warning is
                    // used.
                    var onlyLOS2SensorsPresent = deviceCount == affectedSensorCount && area.ObservableSensors.All(sensor => sensor.ModelInfo.IsLOS2Sensor() && sensor.ModelInfo.SensorCoverageInfos.Any(info => this.FloorHeight >= info.MinimumHeight && this.FloorHeight <= info.MaximumHeight));
                    var isMetricSystem = ProjectModelView.Instance.IsMetricSystemEnabled;
                    var warningKey = GetWarningStringKey(onlyLOS2SensorsPresent, isMetricSystem);
                    // Coverage tests use the FloorHeight property while the message shows the
                    // floorHeight argument; both callers pass FloorHeight, so they agree.
                    var valueToDisplay = isMetricSystem ? Math.Round(MetricConversionUtilities.ConvertFeetToMeters(floorHeight), 3) : floorHeight;
                    var warning = BelridorI18NReader.GetReader().GetInstance().GetString(warningKey, valueToDisplay);
                    if (showOnCanvas)
                    {
                        RectangleData shapeData = drawableShape.GetBounds();
                        Point CalloutLocation = new Point();
                        // Without an application main window the callout location stays at the
                        // default point (0,0).
                        if ((System.Windows.Application.Current != null) && (System.Windows.Application.Current.MainWindow != null))
                        {
                            CalloutLocation = ((System.Windows.UIElement)drawableShape.GetParentDrawingCanvas()).TranslatePoint(new Point(shapeData.Left, shapeData.Bottom),
                              System.Windows.Application.Current.MainWindow); // Because callout acceps position on main window reference
                        }
                        Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowMessageBoxOfType(typeof(Belridor.Gulliver.CommonWpfControls.ErrorMessagePopupView), warning, CalloutLocation);
                    }
                    else
                    {
                        throw new Exception(warning);
                    }
                }
            }

        }

        /// <summary>
        /// Picks one of four keys: LOS2 or general text, each in metric or imperial form.
        /// </summary>
        private I18NStringKey GetWarningStringKey(bool isLOS2Sensors, bool isMetricSystem)
        {
            if (isLOS2Sensors)
            {
                return isMetricSystem ? I18NStringKey.Common_ChangingFloorToLimitedCoverageLosSensors_Metric : I18NStringKey.Common_ChangingFloorToLimitedCoverageLosSensors_Imperial;
            }
            return isMetricSystem ? I18NStringKey.QRGen_RouteControlFloorHeightAreaFunctionWarningMetric :
                                    I18NStringKey.QRGen_RouteControlFloorHeightAreaFunctionWarning;


        }

    }
}
