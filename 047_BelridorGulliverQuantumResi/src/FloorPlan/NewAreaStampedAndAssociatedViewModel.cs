/*
 * Backs the popup that opens after an area shape is drawn on a floor plan canvas, letting the user
 * name a new area or attach the shape to an existing one. The AreaShapeAdded event feeds
 * OnAreaShapeAdded, which stores the command parameter and the floor, proposes a default name and
 * lists the areas the shape can be linked to. The IDataErrorInfo indexer checks the typed name and
 * records the last good one in ValidName; re-checking SelectedArea resets the name, multiplier and
 * template. Close writes the link or name into the stored command parameter and calls CreateArea.
 * Every later handler reads commandParameter and SelectedFloor, so OnAreaShapeAdded must have run
 * first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.Infrastructure.CanvasAssistant;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common.Utility;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class NewAreaStampedAndAssociatedViewModel : ViewModelBase, System.ComponentModel.IDataErrorInfo
    {
        /// <summary>
        /// Existing area chosen for association; null means a new area will be created, which is
        /// the only case OnDone logs analytics for.
        /// </summary>
        Area selectedArea = null;

        string areaName = string.Empty;

        string selectedAreaName = string.Empty;

        IEnumerable<Area> floorAreas;

        /// <summary>
        /// Starts at 1 and is reset to 1 each time a new shape arrives.
        /// </summary>
        int multiplierCount = 1;

        GraphicalSheet selectedFloor;

        /// <summary>
        /// Set in OnAreaShapeAdded and dereferenced by Close and the key handlers, so those
        /// handlers rely on that event having fired first.
        /// </summary>
        AddNewAreaShapeCommandParameter commandParameter;

        /// <summary>
        /// Accepts word characters, punctuation, whitespace and symbols; the * also lets an empty
        /// string match, so emptiness is checked separately before this filter.
        /// </summary>
        private const string printableCharFilter = @"^[\w\p{P}\s\p{S}]*$";
        private const string leadingOrTrainlingSpaceFilter = @"^\S.*\S$|^\S$";
        /// <summary>
        /// Matches only text with no backslash, e.g. "Room 1" passes and "Room\1" fails.
        /// </summary>
        private const string backSpaceFilter = @"^[^\\]*$";

        private bool hasErrors = false;

        private bool isMultiplierCountVisible;

        /// <summary>
        /// Filled lazily by GetAreaShapeHandler, one entry per handler type.
        /// </summary>
        Dictionary<HandlerType, System.Action<AddNewShapeCommandParameter, GraphicalSheet>> addHandlers;

        private bool showAreaTemplates;
        private List<Area> areaTemplates;
        private Area selectedAreaTemplate;
        private bool isAreaIsChildOfMultiConnectedArea;
        /// <summary>
        /// Remembers whether templates were offered for the freshly drawn empty shape, so that
        /// clearing the association later can restore that choice.
        /// </summary>
        private bool showTemplatesForNewlyCreatedArea;
        private List<string> suggestionList;

        public NewAreaStampedAndAssociatedViewModel()
        {
            addHandlers = new Dictionary<HandlerType, System.Action<AddNewShapeCommandParameter, GraphicalSheet>>();
        }

        public ICommand CloseCommand { get; private set; }

        public ICommand DoneCommand { get; private set; }

        public ICommand EnterKeyPressCommand { get; private set; }

        public ICommand KeyUpCommand { get; private set; }

        public ICommand KeyDownCommand { get; private set; }

        public ICommand NameAreaCommand { get; private set; }

        public ICommand SelectAreaNameCommand { get; private set; }

        public ICommand AreaNameUpdateKeyUpCommand { get; private set; }

        public ICommand OnClosingCommand { get; private set; }

        public IEnumerable<Area> FloorAreas
        {
            get => floorAreas;
            private set
            {
                floorAreas = value;
                OnPropertyChanged("FloorAreas");
            }
        }

        /// <summary>
        /// Last trimmed name that passed validation; Close sends this rather than AreaName, so a
        /// later invalid edit is not used.
        /// </summary>
        public string ValidName { get; set; }

        public string AreaName
        {
            get => areaName;
            set
            {
                areaName = value;
                OnPropertyChanged("AreaName");
            }
        }

        public string SelectedAreaName
        {
            get => selectedAreaName;
            set
            {
                selectedAreaName = value;
                OnPropertyChanged("SelectedAreaName");
            }
        }

        /// <summary>
        /// Also announces MultiplierCount and SelectedAreaTemplate, whose defaults depend on the
        /// selected area.
        /// </summary>
        public Area SelectedArea
        {
            get => selectedArea;
            set
            {
                selectedArea = value;
                OnPropertyChanged("SelectedArea");
                OnPropertyChanged("MultiplierCount");
                OnPropertyChanged("SelectedAreaTemplate");
            }
        }

        public List<string> SuggestionList
        {
            get => suggestionList;
            set
            {
                suggestionList = value;
                OnPropertyChanged("SuggestionList");
            }
        }

        public GraphicalSheet SelectedFloor
        {
            get => selectedFloor;
            set
            {
                selectedFloor = value;
                OnPropertyChanged("SelectedFloor");
            }
        }

        public int MultiplierCount
        {
            get => multiplierCount;
            set
            {
                multiplierCount = value;
                OnPropertyChanged("MultiplierCount");
            }
        }

        public bool HasErrors
        {
            get
            {
                return this.hasErrors;
            }

            set
            {
                this.hasErrors = value;

                this.OnPropertyChanged("HasErrors");
            }
        }

        public bool IsMultiplierCountVisible
        {
            get => this.isMultiplierCountVisible;

            private set
            {
                this.isMultiplierCountVisible = value;
                OnPropertyChanged("IsMultiplierCountVisible");
            }
        }

        /// <summary>
        /// Read from the product configuration on each access, not stored.
        /// </summary>
        public bool ShowAreaMultiplier => GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures();

        #region implementation of IDataErrorInfo

        /// <summary>
        /// Always empty; errors are reported per property through the indexer.
        /// </summary>
        public string Error
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Validation with side effects. A null or empty property name is treated as AreaName. The
        /// checks run in order: empty after trim, non-printable characters, backslash, more than 50
        /// characters, then a name already used on the floor. Example: "  Lobby  " trims to
        /// "Lobby"; if the floor has "Lobby", the duplicate message is returned, otherwise
        /// ValidName becomes "Lobby".
        /// </summary>
        public string this[string propertyName]
        {
            get
            {
                // Cleared on every call, so a "SelectedArea" call leaves HasErrors false.
                HasErrors = false;
                string validationResult = string.Empty;

                // Requires SelectedFloor, which exists only after OnAreaShapeAdded.
                var allareas = SelectedFloor.AssociatedDomainObject.ObservableAreas;

                propertyName = propertyName ?? string.Empty;
                if (propertyName == string.Empty || propertyName == "AreaName")
                {
                    string trimmedAreaName = AreaName.Trim();

                    if (string.IsNullOrEmpty(trimmedAreaName))
                    {
                        validationResult = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.GetOneOrMoreAlphanumericCharacterError, (CultureInfo)null);
                    }
                    else if (!Regex.IsMatch(trimmedAreaName, printableCharFilter))
                    {
                        validationResult = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OnlyAlphanumericAndPunctuationTextError, (CultureInfo)null);
                    }
                    else if (!Regex.IsMatch(trimmedAreaName, backSpaceFilter))
                    {
                        validationResult = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.BackslashNotAllowedInTheTextError, (CultureInfo)null);
                    }
                    else if (trimmedAreaName.Length > 50)
                    {
                        validationResult = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MaxTextLengthError, (CultureInfo)null);
                    }
                    else if (allareas.Any(a => a.Name == trimmedAreaName))
                    {
                        validationResult = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NameAlreadyExistsError, (CultureInfo)null);
                    }

                    // ValidName changes only on success, so it keeps the last good name while the
                    // user types invalid text.
                    if (!string.IsNullOrEmpty(validationResult))
                    {
                        HasErrors = true;
                    }
                    else
                    {
                        ValidName = trimmedAreaName;
                    }
                }
                else if (propertyName == "SelectedArea")
                {
                    // Replaces the typed text with the last valid name, then reloads multiplier,
                    // template and parent flag from the selected area, or their defaults when it
                    // is null.
                    AreaName = ValidName;
                    MultiplierCount = SetDefaultMultiplierCount();
                    SelectedAreaTemplate = SetDefaultSelectedAreaTemplate();
                    IsAreaIsChildOfMultiConnectedArea = SetIsAreaIsChildOfMultiConnectedArea();
                    // Passing null sends SetShowAreaTemplates down its re-evaluation branch
                    // instead of treating this as a freshly drawn shape.
                    SetShowAreaTemplates(null);
                }

                return validationResult;
            }
        }

        #endregion
        public Area SelectedAreaTemplate
        {
            get
            {
                return selectedAreaTemplate;
            }
            set
            {
                selectedAreaTemplate = value;
                // Raised asynchronously at Render priority, not synchronously like the other
                // properties.
                RaisePropertyChangedEventAsync("SelectedAreaTemplate", System.Windows.Threading.DispatcherPriority.Render);
            }
        }
        public List<Area> AreaTemplates
        {
            get
            {
                return areaTemplates;
            }
            set
            {
                areaTemplates = value;
                OnPropertyChanged("AreaTemplates");
            }
        }
        public bool ShowAreaTemplates
        {
            get
            {
                return showAreaTemplates;
            }
            set
            {
                showAreaTemplates = value;
                OnPropertyChanged("ShowAreaTemplates");
            }
        }

        public bool IsAreaIsChildOfMultiConnectedArea
        {
            get
            {
                return isAreaIsChildOfMultiConnectedArea;
            }
            set
            {
                isAreaIsChildOfMultiConnectedArea = value;
                OnPropertyChanged("IsAreaIsChildOfMultiConnectedArea");
            }
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            CloseCommand = new DelegateCommand<object>(Close);

            DoneCommand = new DelegateCommand<object>(OnDone);

            // Enter and the name command share one handler, so both apply the suggestion and
            // close.
            EnterKeyPressCommand = new DelegateCommand<object>(NameArea);

            KeyUpCommand = new DelegateCommand<object>(HandleKeyUp);

            KeyDownCommand = new DelegateCommand<object>(HandleKeyDown);

            NameAreaCommand = new DelegateCommand<object>(NameArea);

            SelectAreaNameCommand = new DelegateCommand<object>(SelectAreaName);

            AreaNameUpdateKeyUpCommand = new DelegateCommand<object>(HandleAreaNameKeyUpEvent);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // This subscription is what starts each popup session.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnAreaShapeAdded, (UICommunicationType)QuantumResiUICommunicationType.AreaShapeAdded, null, false);
        }

        private void OnAreaShapeAdded(UICommunicationEventArgs args)
        {
            // Clears the previous session's association before the defaults below are computed
            // from it.
            this.SelectedArea = null;
            showTemplatesForNewlyCreatedArea = false;
            MultiplierCount = 1;

            this.commandParameter = (AddNewAreaShapeCommandParameter)args.Data;
            // The floor is matched through the canvas's parent sheet id, comparing Id cast to int.
            int parentFloorPlanId = FloorPlanRenderer.Instance.GetParentSheetIdForCanvas(this.commandParameter.FloorPlanCanvas);
            this.SelectedFloor = Project.Fetch().ObservableGraphicalFloorPlans.FirstOrDefault(floor => (int)floor.Id == parentFloorPlanId);
            // Both the shown name and ValidName start as a generated name, so closing without
            // typing still sends a valid name.
            ValidName = AreaName = this.selectedFloor.AssociatedDomainObject.GetNextDomainObjectListName(ObjectType.Area, BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.NewAreaSuffix, (CultureInfo)null), 3);
            // Only leaf areas with no default graphic that are not warehouse areas are offered for
            // linking.
            FloorAreas = this.selectedFloor.AssociatedDomainObject.GetLeafAreaUnderFloor().Where(area => area.DefaultAssignedGraphicalObject == null && area.IsWarehouseArea == false);
            IsMultiplierCountVisible = SetIsMultiplierCountVisible(this.commandParameter);
            // AreaTemplates must be set before SetShowAreaTemplates, which reads its Count.
            AreaTemplates = SetAreaTemplates();
            SetShowAreaTemplates(this.commandParameter);
            SelectedAreaTemplate = SetDefaultSelectedAreaTemplate();
            IsAreaIsChildOfMultiConnectedArea = SetIsAreaIsChildOfMultiConnectedArea();
            // Suggestions are filtered against sibling area names so existing names are not
            // proposed again.
            SuggestionList = NameSuggestionProvider.Instance.FilterAreaNameSuggestions(AreaName, this.selectedFloor.AssociatedDomainObject.GetExistingSiblingAreaNames());
        }

        /// <summary>
        /// Closes the popup; the second analytics argument is true when the user did not pick a
        /// suggested name.
        /// </summary>
        private void OnDone(object parameter)
        {
            ClosePopupView("NewAreaStampedAndAssociatedView");
            // Now based on the condition SelectedArea == null(create new area) or == Not (Associating to existing area) we can log analytics
            if (this.selectedArea == null)
            {
                AreaNameUtility.LogAreaNameAnalytics(AreaName, string.IsNullOrEmpty(SelectedAreaName));
            }
        }

        /// <summary>
        /// Copies a picked suggestion into AreaName, logs it and closes.
        /// </summary>
        private void NameArea(object parameter)
        {
            if (!string.IsNullOrEmpty(SelectedAreaName))
            {
                AreaName = SelectedAreaName;
            }
            AreaNameUtility.LogAreaNameAnalytics(AreaName, string.IsNullOrEmpty(SelectedAreaName));
            ClosePopupView("NewAreaStampedAndAssociatedView");
        }

        private void SelectAreaName(object parameter)
        {
            if (!string.IsNullOrEmpty(SelectedAreaName))
            {
                AreaName = SelectedAreaName;
            }
        }

        /// <summary>
        /// Re-filters suggestions on every key release using the current text.
        /// </summary>
        private void HandleAreaNameKeyUpEvent(object parameter)
        {
            SuggestionList = NameSuggestionProvider.Instance.FilterAreaNameSuggestions(AreaName, this.selectedFloor.AssociatedDomainObject.GetExistingSiblingAreaNames());
        }

        /// <summary>
        /// Pressing Ctrl clears current snapping; after any key the snapping type is re-derived
        /// from the selected handler's type.
        /// </summary>
        private void HandleKeyDown(object parameter)
        {
            if(((KeyEventArgs)parameter).Key == Key.LeftCtrl || ((KeyEventArgs)parameter).Key == Key.RightCtrl) 
            {
                if(this.commandParameter.FloorPlanCanvas != null)
                    this.commandParameter.FloorPlanCanvas.ClearSnapping();
            }

            this.commandParameter.FloorPlanCanvas.SnappingType = this.commandParameter.FloorPlanCanvas.SelectedHandler.Type.GetSnappingType();
        }

        /// <summary>
        /// Same as HandleKeyDown, but reacting to Shift being released.
        /// </summary>
        private void HandleKeyUp(object parameter)
        {
            if(((KeyEventArgs)parameter).Key == Key.LeftShift || ((KeyEventArgs)parameter).Key == Key.RightShift) 
            {
                if(this.commandParameter.FloorPlanCanvas != null)
                    this.commandParameter.FloorPlanCanvas.ClearSnapping();
            }

            this.commandParameter.FloorPlanCanvas.SnappingType = this.commandParameter.FloorPlanCanvas.SelectedHandler.Type.GetSnappingType();
        }

        /// <summary>
        /// The creation path. The link target is SelectedArea or, failing that, the listed floor
        /// area whose name equals SelectedAreaName; when both are absent it is null and a new area
        /// named ValidName is made.
        /// </summary>
        private void Close(object parameter)
        {
            this.IsMultiplierCountVisible = false;

            this.commandParameter.DomainObjectToExtend = this.SelectedArea ?? this.FloorAreas.FirstOrDefault(area => area.Name == this.SelectedAreaName);
            this.commandParameter.Name = this.ValidName;
            HasErrors = false;
            this.CreateArea(commandParameter);
            // Cleared so the next popup does not start with stale suggestions.
            SuggestionList?.Clear();
        }

        /// <summary>
        /// Returns true only when at least one enclosed control station or enclosure holds a
        /// MyRoom-exclusive device and every area-child object connected to an enclosed object is
        /// itself enclosed. Example: an enclosed control station with such a device, connected to
        /// an area-child object outside the shape, gives false. Any server-type enclosure returns
        /// false at once.
        /// </summary>
        private bool SetIsMultiplierCountVisible(AddNewAreaShapeCommandParameter commandParameter)
        {
            bool isMultiplierCountVisible = false;
            bool isMultiplierCountApplicable = true;
            // Shapes whose parent item is not a GraphicalDomainObjectBase become null and match
            // none of the checks below.
            var graphicalDomainObjectsEnclosed = commandParameter.ChildrenShapes.Select(shape => shape.ParentGraphicalItem as GraphicalDomainObjectBase).ToList();

            foreach (var gdo in graphicalDomainObjectsEnclosed)
            {
                if (gdo is GraphicalControlStation)
                {
                    if (((GraphicalControlStation)gdo).AssociatedDomainObject.ObservableControlStationDevices.Any(csd => csd.IsMyRoomExclusiveDevice))
                    {
                        isMultiplierCountVisible = true;
                    }
                }
                else if (gdo is GraphicalEnclosure)
                {
                    Enclosure enclosure = ((GraphicalEnclosure)gdo).AssociatedDomainObject;
                    if (enclosure.ModelInfo.EnclosureInfo.EnclosureType.IsServer())
                    {
                        return false;
                    }
                    if (enclosure.ObservableEnclosureDevices.Any(ed => ed.IsMyRoomExclusiveDevice))
                    {
                        isMultiplierCountVisible = true;
                    }
                }

                if (gdo is IGraphicalDomainObject)
                {
                    if (gdo.GetAllConnectedGraphicalObjects().Where(go => go.GraphicalItemType.IsAreaChild()).All(gdo1 => graphicalDomainObjectsEnclosed.Contains(gdo1)) == false)
                    {
                        isMultiplierCountApplicable = false;
                        break;
                    }
                }
            }

            return isMultiplierCountApplicable && isMultiplierCountVisible;
        }

        /// <summary>
        /// Templates appear only when the list has more than one entry (the null entry counts as
        /// one) and the floor's domain has a GCU. A freshly drawn shape with no children shows them
        /// and records that; otherwise the recorded flag is used for a new area, and template areas
        /// hide them to avoid nesting.
        /// </summary>
        private void SetShowAreaTemplates(AddNewAreaShapeCommandParameter commandParameter)
        {
            bool showAreaTemplates = false;
            if (AreaTemplates.Count > 1 && SelectedFloor.AssociatedDomainObject.Domain.GCUCount > 0)
            {
                if (commandParameter != null && commandParameter.ChildrenShapes.Count == 0)
                {
                    showAreaTemplates = true;
                    showTemplatesForNewlyCreatedArea = true;
                }
                else
                {
                    showAreaTemplates = SelectedArea == null? showTemplatesForNewlyCreatedArea : !SelectedArea.IsTemplateArea; // Avoid Nesting of Tempaltes
                }

            }
            ShowAreaTemplates = showAreaTemplates;
        }

        /// <summary>
        /// The list holds a single null entry, the same value SelectedAreaTemplate holds when no
        /// template is applied.
        /// </summary>
        private List<Area> SetAreaTemplates()
        {
            return new List<Area>() { null };
        }

        /// <summary>
        /// Copies the popup choices into the command parameter, then runs the handler for its type
        /// on the parent floor.
        /// </summary>
        void CreateArea(AddNewAreaShapeCommandParameter commandParameter)
        {
            commandParameter.RenameRequired = false;
            commandParameter.MultiplierCount = MultiplierCount;
            commandParameter.TemplateToApply = SelectedAreaTemplate;

            int parentFloorPlanId = FloorPlanRenderer.Instance.GetParentSheetIdForCanvas(commandParameter.FloorPlanCanvas);
            // Reuses SelectedFloor when the canvas still belongs to it, otherwise looks the floor
            // up again.
            GraphicalSheet parentFloor = parentFloorPlanId == (long)this.SelectedFloor.Id ? this.SelectedFloor : Project.Fetch().ObservableGraphicalFloorPlans.FirstOrDefault(floor => (int)floor.Id == parentFloorPlanId);
            Action<AddNewShapeCommandParameter, GraphicalSheet> addHandler = GetAreaShapeHandler(commandParameter.Type);
            if (addHandler != null)
                addHandler(commandParameter, parentFloor);

            IDrawableShape shape = commandParameter.CurrentShape;
            // A shape left without a domain object after the handler, and not allowed to exist
            // that way, is removed from the canvas.
            if (shape.ParentGraphicalItem == null && !shape.CanExistWithoutDomainObject)
            {
                ((DrawingCanvas)(object)FloorPlanRenderer.Instance.FetchGraphicalSheetCanvas(parentFloor)).DeleteShape(shape);
            }

            // The height warning is only for shapes linked to an existing area that ended up with
            // a graphical parent.
            if (commandParameter.DomainObjectToExtend != null && shape.ParentGraphicalItem != null)
            {
                ShowWarningMessageForSensorIfRequired(shape);
            }

            // Warehouse cleanup and the count update run after the handler so they see its result.
            DeleteWareHouseAreaIfEmpty(parentFloor);

            parentFloor.UpdateAreaWithoutGraphicalObjectCount(true);
        }

        /// <summary>
        /// Counts control stations that have a device needing a coverage warning at the area's
        /// floor height; only when there are none are standalone sensors counted.
        /// </summary>
        void ShowWarningMessageForSensorIfRequired(IDrawableShape areaShape)
        {
            var graphicalArea = areaShape.ParentGraphicalItem as GraphicalArea;
            if (areaShape != null && graphicalArea != null)
            {
                Area projectArea = graphicalArea.AssociatedDomainObject;
                //Filtering to pick only ControlStations which does have ControlStationDevices and those are occupancy sensors and daylight sensors as they need minimum height
                int countControlStationsUnderMinimumHeight = projectArea.ObservableControlStations.Where(controlStation => controlStation.ObservableControlStationDevices.Count > 0 && controlStation.ObservableControlStationDevices.Where(csd => csd.ModelInfo.IsCoverageWarningRequired(graphicalArea.FloorHeight)).Count() > 0).Count();

                //Occupancy and Daylight sensors will be under sensors.
                if (countControlStationsUnderMinimumHeight == 0)
                {
                    countControlStationsUnderMinimumHeight += projectArea.ObservableSensors.Where(sensor => sensor.ModelInfo.IsCoverageWarningRequired(graphicalArea.FloorHeight)).Count();
                }

                // Display error message if devices is under minimum height 
                if (countControlStationsUnderMinimumHeight > 0)
                {
                    // Height is shown in meters rounded to three places or in feet, e.g. 8 feet
                    // becomes 2.438 meters.
                    string formattedFloorHeight = (ProjectModelView.Instance.IsMetricSystemEnabled) ? (BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MinimumSensorHeightWarningInMeter, new object[] { Math.Round(MetricConversionUtilities.ConvertFeetToMeters(graphicalArea.FloorHeight), 3) })) : (BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.MinimumSensorHeightWarningInFeet, new object[] { graphicalArea.FloorHeight }));
                    var areaRectangleData = areaShape.GetBounds();
                    // The dialog is placed at the shape's bottom-left corner, translated into main
                    // window coordinates.
                    var point = ((UIElement)areaShape.GetParentDrawingCanvas()).TranslatePoint(new Point(areaRectangleData.Left, areaRectangleData.Bottom), System.Windows.Application.Current.MainWindow);
                    Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowMessageBoxOfType(typeof(ErrorMessagePopupView), formattedFloorHeight, point);
                }
            }
        }

        /// <summary>
        /// Returns the cached handler, or maps the three stacked and associated area types to
        /// AreaShapeActionsHandler.OnAdded and caches it; any other type gives null, and CreateArea
        /// then runs no handler.
        /// </summary>
        Action<AddNewShapeCommandParameter, GraphicalSheet> GetAreaShapeHandler(HandlerType type)
        {
            Action<AddNewShapeCommandParameter, GraphicalSheet> addHandler = null;
            if (addHandlers.ContainsKey(type))
            {
                addHandler = addHandlers[type];
            }
            else if (type == HandlerType.AreaRectangle || type == HandlerType.AreaPolygon || type == HandlerType.AreaEllipse)
            {
                addHandler = AreaShapeActionsHandler.OnAdded;
                addHandlers.Add(type, addHandler);
            }
            return addHandler;
        }

        /// <summary>
        /// The warehouse area is deleted only when it has neither area children nor non-area
        /// children.
        /// </summary>
        void DeleteWareHouseAreaIfEmpty(GraphicalSheet floor)
        {
            //Check if need to delete the Warehouse Area if it is Empty
            if (floor.IsWareHouseAreaExist && !floor.GetWarehouseArea().HasChildren && !floor.GetWarehouseArea().HasNonAreaChildren())
            {
                floor.GetWarehouseArea().Delete();
            }
        }

        /// <summary>
        /// Fetches the template the selected area was built from; null when nothing is selected or
        /// no template was used.
        /// </summary>
        Area SetDefaultSelectedAreaTemplate()
        {
            Area defaultSelectedAreaTemplate = null;
            uint? selectedAreaTemplateId = SelectedArea?.TemplateUsedID;
            if (selectedAreaTemplateId != null)
            {
                defaultSelectedAreaTemplate = Area.Fetch((uint)selectedAreaTemplateId);
            }
            return defaultSelectedAreaTemplate;
        }

        /// <summary>
        /// The selected area's own multiplier, or 1 when creating a new area.
        /// </summary>
        int SetDefaultMultiplierCount()
        {
            if (SelectedArea != null)
            {
                return SelectedArea.MultiplierCount;
            }
            return 1;
        }

        /// <summary>
        /// True only when the selected area's parent is an Area that is a template or an instance
        /// area.
        /// </summary>
        bool SetIsAreaIsChildOfMultiConnectedArea()
        {
            if ((SelectedArea != null) && ((SelectedArea.BelridorParent as Area) is Area))
            {
                if (((SelectedArea.BelridorParent as Area)).IsTemplateArea || ((SelectedArea.BelridorParent as Area)).IsInstanceArea)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
