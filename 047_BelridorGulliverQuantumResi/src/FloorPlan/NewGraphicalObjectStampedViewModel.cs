/*
 * Backs the popup shown after a fixture assignment or area is stamped on a floor plan. Creation
 * and selection events set SelectedGraphicalDomainObject, whose setter copies the fixture count,
 * multiplier, single-room flag and riser name into bindable fields. Commands then write edits
 * back: the fixture count through SetProperty, the multiplier on lost focus, templates through
 * assign/unassign, and risers by name lookup or creation. Nearly every member casts the selected
 * object, so one must have arrived by event before a command runs, and the area-only members need
 * a GraphicalArea. Validation failures are shown as error dialogs, and the bound value is restored
 * from the domain object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.CanvasAssistant;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class NewGraphicalObjectStampedViewModel : ViewModelBase
    {
        /// <summary>
        /// Null until a creation or selection event arrives; every command reads it without a null
        /// check.
        /// </summary>
        private GraphicalDomainObjectBase graphicalDomainObject;

        /// <summary>
        /// Cached copy of the fixture assignment's NumberOfFixtures, updated only after the write
        /// in SetFixtureQuantityOfSwitchLeg succeeds.
        /// </summary>
        private uint fixtureQuantity;

        /// <summary>
        /// Holds the edited multiplier until UpdateMultiplierCount commits it, so between those
        /// steps it may differ from the area's MultiplierCount.
        /// </summary>
        private int multiplierCount;

        private bool isSingleRoomSolutionArea;

        /// <summary>
        /// May hold any typed text, including names that fail validation.
        /// </summary>
        private string selectedRiserName;

        /// <summary>
        /// Last riser name that passed NameValidationHelper.ValidateName; used to restore the combo
        /// text after invalid input or a failed assignment.
        /// </summary>
        private string lastValidSelectedRiserName;

        /// <summary>
        /// Starts empty, and Close resets it to null; readers test with IsNullOrEmpty, so both mean
        /// no pending rename.
        /// </summary>
        private string newSuggestedName = String.Empty;

        private List<string> suggestionList;

        public List<string> SuggestionList
        {
            get { return suggestionList; }

            set
            {
                suggestionList = value;
                OnPropertyChanged("SuggestionList");
            }
        }

        public GraphicalDomainObjectBase SelectedGraphicalDomainObject
        {
            get
            {
                return graphicalDomainObject;
            }

            set
            {
                // Reassigning the same object does nothing, which is why OnGraphicalItemSelected
                // clears to null first.
                if (graphicalDomainObject != value)
                {
                    graphicalDomainObject = value;
                    if (graphicalDomainObject != null)
                    {
                        switch (graphicalDomainObject.GraphicalItemType)
                        {
                            case GraphicalItemType.FixtureAssignment:
                                // Goes through the FixtureQuantity setter, but the domain already
                                // holds this count, so SetFixtureQuantityOfSwitchLeg skips
                                // SetProperty and only updates the cache.
                                this.FixtureQuantity = ((GraphicalFixtureAssignment)graphicalDomainObject).AssociatedDomainObject.NumberOfFixtures;
                                break;

                            case GraphicalItemType.Area:
                                this.MultiplierCount = ((GraphicalArea)graphicalDomainObject).AssociatedDomainObject.MultiplierCount;
                                this.IsSingleRoomSolutionArea = ((GraphicalArea)graphicalDomainObject).AssociatedDomainObject.IsSingleRoomSolutionArea;
                                // With no associated riser, SelectedRiserName keeps whatever the
                                // previously shown item left.
                                if (((GraphicalArea)graphicalDomainObject).AssociatedRiser != null)
                                {
                                    this.SelectedRiserName = ((GraphicalArea)graphicalDomainObject).AssociatedRiser.Name;
                                }

                                // These properties are computed from Area on every read, so
                                // notifying is enough to rebuild the template combo for the new
                                // area.
                                OnPropertyChanged("SelectedAreaTemplate");
                                OnPropertyChanged("AreaTemplates");
                                OnPropertyChanged("IsAreaIsChildOfMultiConnectedArea");
                                break;
                        }
                    }

                    OnPropertyChanged("SelectedGraphicalDomainObject");
                }
            }
        }

        public string NewSuggestedName
        {
            get { return newSuggestedName; }
            set { newSuggestedName = value; OnPropertyChanged("NewSuggestedName"); }
        }

        public bool IsSingleRoomSolutionArea
        {
            get 
            {
                return isSingleRoomSolutionArea;
            }

            private set
            {
                isSingleRoomSolutionArea = value;
                OnPropertyChanged("IsSingleRoomSolutionArea");
            }
        }

        public bool ShowAreaMultiplier
        {

            get
            {
                // Shown only for single-room solution areas, and only when the configured product
                // type supports area multipliers.
                return IsSingleRoomSolutionArea && GulliverConfiguration.Instance.ProductType.IsAreaMultiplierSupported();
            }
        }

        public bool ShowAreaTemplates
        {
            get
            {
                // Visible only when the area is not a template, AreaTemplates has at least two
                // entries, and the domain has a GCU. For example, with TemplateUsedID null the
                // list is just [null], its count is 1, and the selector is hidden.
                return !(Area.IsTemplateArea || (AreaTemplates.Count <= 1) || !(Domain.GCUCount > 0));
            }
        }

        public bool ShowRisers
        {
            get
            {
                // Visible when the area is not a template instance and the product type supports
                // advanced canvas features.
                return (!(Area.IsInstanceArea || !(GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures())));
            }
        }

        public bool IsAreaIsChildOfMultiConnectedArea
        {
            get
            {
                // True only when the parent is an Area that is itself a template or an instance.
                if (Area.BelridorParent is Area)
                {
                    if (((Area)Area.BelridorParent).IsTemplateArea || ((Area)Area.BelridorParent).IsInstanceArea)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public int MultiplierCount
        {
            get { return this.multiplierCount; }

            set
            {
                // The notifications below run even when the value is unchanged, so every
                // assignment makes bindings re-read the template-related properties. Nothing is
                // written to the area here; UpdateMultiplierCount does that.
                if (this.multiplierCount != value)
                {
                    this.multiplierCount = value;
                }
                    
                OnPropertyChanged("MultiplierCount");
                OnPropertyChanged("AreaTemplates");
                OnPropertyChanged("ShowAreaTemplates");
                OnPropertyChanged("SelectedAreaTemplate");
            }
        }

        public Area SelectedAreaTemplate
        {
            get
            {
                Area areaTemplate = null;
                // TemplateUsedID is nullable; an area without a template yields null, which
                // matches the first entry of AreaTemplates.
                if (this.Area.TemplateUsedID != null)
                {
                    areaTemplate = Area.Fetch(this.Area.TemplateUsedID.Value);
                }

                return areaTemplate;
            }

            set
            {
                try
                {
                    // Null is the "no template" entry. After unassigning, the area's graphical
                    // object and shapes are rebuilt, but only if it still has at least one
                    // assigned graphical object.
                    if (value == null)
                    {
                        this.Area.UnassignAreaFromTemplate();
                        if (this.Area.AssignedGraphicalObjectReadOnlyCollection.Count >= 1)
                        {
                            AreaShapeActionsHandler.CreateGraphicalObjectAndShapesForArea(this.Area);
                        }
                    }
                    else
                    {
                        this.Area.AssignAreaToTemplate(value);
                    }
                }
                catch (PreValidationException exception)
                {
                    this.MessageDialogService.ShowError(exception.Message);
                }

                // Queued through the dispatcher at Render priority instead of raised inside the
                // setter.
                this.RaisePropertyChangedEventAsync("SelectedAreaTemplate", System.Windows.Threading.DispatcherPriority.Render);
                this.RaisePropertyChangedEventAsync("ShowRisers", System.Windows.Threading.DispatcherPriority.Render);
            }
        }

        public uint FixtureQuantity
        {
            get { return fixtureQuantity; }

            set
            {
                // SetFixtureQuantityOfSwitchLeg updates the backing field only on success. After a
                // validation error, the notification makes the binding show the old count again.
                if (fixtureQuantity != value)
                {
                    this.SetFixtureQuantityOfSwitchLeg(value);

                    this.OnPropertyChanged("FixtureQuantity");
                }
            }
        }

        public Area Area
        {
            get
            {
                // Valid only while an area is selected; the cast throws if the selection is a
                // fixture assignment.
                return ((GraphicalArea)SelectedGraphicalDomainObject).AssociatedDomainObject;
            }
        }

        public Domain Domain
        {
            get
            {
                // Always uses the project's first domain.
                return Project.Fetch().GetDomains()[0];
            }
        }

        public List<Area> AreaTemplates
        {
            get
            {
                // A fresh list on each read: the null "no template" entry first, then the area's
                // current template if it has one, so there are at most two entries.
                List<Area> areaTemplateList = new List<Area>();
                areaTemplateList.Add(null);
                if (Area.TemplateUsedID.HasValue)
                {
                    areaTemplateList.Add(Area.Fetch(Area.TemplateUsedID.Value));
                }

                return areaTemplateList;
            }
        }

        public List<string> RiserNames
        {
            get
            {
                // Rebuilt on each read in ObservableRisers order; SetSelectedRiser raises the
                // notification after it may have added a riser.
                List<string> riserNameList = new List<string>();
                riserNameList.AddRange(Project.Fetch().ObservableRisers.Select(ris => ris.Name));
                return riserNameList;
            }
        }

        public string SelectedRiserName
        {
            get { return selectedRiserName; }

            set
            {
                selectedRiserName = value;
                // The raw text is kept for display, but only a valid name becomes the fallback.
                if (NameValidationHelper.ValidateName(value))
                {
                    this.lastValidSelectedRiserName = value;
                }

                OnPropertyChanged("SelectedRiserName");
            }
        }

        public ICommand CloseCommand { get; private set; }

        public ICommand KeyUpCommand { get; private set; }

        public ICommand AreaNameUpdateKeyUpCommand { get; private set; }

        public ICommand KeyDownCommand { get; private set; }

        public ICommand MultiplierCountLostFocusCommand { get; private set; }

        public ICommand SetSelectedRiserCommand { get; private set; }

        public ICommand RenameAreaCommand { get; private set; }

        public ICommand SelectAreaNameCommand { get; private set; }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();

            // Creation events are handled only in the Application UI context. Selection events are
            // handled only when their data is a graphical domain object.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnNewGraphicalObjectCreated, (UICommunicationType)QuantumResiUICommunicationType.NewGraphicalItemCreated, (args) => { return args.UIContext == UIContext.Application; });
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this.OnGraphicalItemSelected, (args) => { return args.Data is GraphicalDomainObjectBase; });
        }

        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();

            // Commands taking object receive the raw binding parameter. SetSelectedRiserCommand
            // expects an array whose second element may be SelectionChangedEventArgs.
            CloseCommand = new DelegateCommand<object>(Close);
            KeyUpCommand = new DelegateCommand<object>(HandleKeyUp);
            KeyDownCommand = new DelegateCommand<object>(HandleKeyDown);
            MultiplierCountLostFocusCommand = new DelegateCommand<object>(UpdateMultiplierCount);
            SetSelectedRiserCommand = new DelegateCommand<Object[]>(OnSetSelectedRiserCommand);
            RenameAreaCommand = new DelegateCommand<object>(RenameArea);
            SelectAreaNameCommand = new DelegateCommand<object>(SelectAreaName);
            AreaNameUpdateKeyUpCommand = new DelegateCommand<object>(HandleAreaNameKeyUpEvent);
        }

        private void RenameArea(object parameter)
        {
            // Applies the suggested name first; Close then finds the name already equal and only
            // closes the popup.
            SelectAreaName(null);
            Close(null);
        }

        private void SelectAreaName(object parameter)
        {
            // A null or empty suggestion leaves the current name untouched.
            if (!string.IsNullOrEmpty(this.NewSuggestedName))
            {
                this.SelectedGraphicalDomainObject.Name = this.NewSuggestedName;
            }
        }

        private void OnNewGraphicalObjectCreated(UIEventArgs eventArgs)
        {
            if (eventArgs.Data is GraphicalDomainObjectBase)
            {
                // For a new fixture assignment, the total quantity of the most recent other
                // assignment with the same fixture on the sheet is copied in. For example, a
                // previous total of 4 on a new leg holding 1 makes the setter write
                // NumberOfFixtures = 4 to the new leg.
                this.SelectedGraphicalDomainObject = (GraphicalDomainObjectBase)eventArgs.Data;
                if (this.SelectedGraphicalDomainObject.GraphicalItemType == GraphicalItemType.FixtureAssignment)
                {
                    GraphicalFixtureAssignment addedGraphicalSwitchLeg = this.GetLastAddedGraphicalSwitchLegWithSameFixture();
                    if (addedGraphicalSwitchLeg != null)
                    {
                        this.FixtureQuantity = addedGraphicalSwitchLeg.TotalFixtureQuantity;
                    }
                }
            }

            // Drops suggestions left from the previous item; the list stays null until the first
            // name key-up.
            this.SuggestionList?.Clear();
        }

        private GraphicalFixtureAssignment GetLastAddedGraphicalSwitchLegWithSameFixture()
        {
            // Takes the sheet from the new assignment's BelridorParent and excludes the assignment
            // itself. LastOrDefault returns null when no other assignment shares the fixture.
            GraphicalFixtureAssignment newAddedSwitchLeg = (GraphicalFixtureAssignment)this.SelectedGraphicalDomainObject;
            return ((GraphicalSheet)newAddedSwitchLeg.BelridorParent).GetGraphicalDomainObjects()
                                                                   .OfType<GraphicalFixtureAssignment>()
                                                                   .LastOrDefault((swl) => !swl.Equals(newAddedSwitchLeg) && swl.AssociatedFixture.Equals(newAddedSwitchLeg.AssociatedFixture));
        }

        private void OnGraphicalItemSelected(UIEventArgs eventArgs)
        {
            // Clearing to null first forces the setter to run again when the same object is
            // reselected, so its values are re-read from the domain object.
            if (this.SelectedGraphicalDomainObject == eventArgs.Data)
            {
                this.SelectedGraphicalDomainObject = null;
            }

            this.SelectedGraphicalDomainObject = (GraphicalDomainObjectBase)eventArgs.Data;
        }

        private void Close(object parameter)
        {
            // Commits a pending suggested name only when it differs from the current name.
            if (!string.IsNullOrEmpty(this.NewSuggestedName) && this.SelectedGraphicalDomainObject.Name != this.NewSuggestedName)
            {
                this.SelectedGraphicalDomainObject.Name = this.NewSuggestedName;
            }

            // The popup is closed by view name according to item type; other item types close
            // nothing.
            if (this.SelectedGraphicalDomainObject.GraphicalItemType == GraphicalItemType.FixtureAssignment)
            {
                this.ClosePopupView("NewFixtureStampedView");
            }
            else if (this.SelectedGraphicalDomainObject.GraphicalItemType == GraphicalItemType.Area)
            {
                this.CloseNewAreaStampedPopup();
            }

            this.NewSuggestedName = null;
        }

        private void CloseNewAreaStampedPopup()
        {
            this.ClosePopupView("NewAreaStampedView");
        }

        private void SetFixtureQuantityOfSwitchLeg(uint fixtureQty)
        {
            try
            {
                FixtureAssignment fixture = ((GraphicalFixtureAssignment)this.SelectedGraphicalDomainObject).AssociatedDomainObject;
                // SetProperty runs only on an actual change. If it throws PreValidationException,
                // the cache keeps its previous value and the error is shown.
                if (fixture.NumberOfFixtures != fixtureQty)
                {
                    fixture.SetProperty("NumberOfFixtures", fixtureQty);
                }

                this.fixtureQuantity = fixtureQty;
            }
            catch (PreValidationException exception)
            {
                this.MessageDialogService.ShowError(exception.Message);
            }
        }

        private void HandleKeyUp(object parameter)
        {
            if (this.SelectedGraphicalDomainObject.GraphicalItemType == GraphicalItemType.Area)
            {
                DrawingCanvas areaCanvas = (DrawingCanvas)FloorPlanRenderer.Instance.FetchGraphicalSheetCanvas(this.SelectedGraphicalDomainObject.DefaultParentFloor);
                // For areas, releasing Ctrl clears snapping, and the snapping type is then taken
                // from the selected handler if there is one. Other items let SnappingUtility
                // decide from the canvas.
                if ((((KeyEventArgs)parameter).Key == Key.LeftCtrl) || ((KeyEventArgs)parameter).Key == Key.RightCtrl)
                {
                    areaCanvas.ClearSnapping();
                }

                if (areaCanvas.SelectedHandler != null)
                {
                    areaCanvas.SnappingType = areaCanvas.SelectedHandler.Type.GetSnappingType();
                }
            }
            else
            {
                this.UpdateSnapping();
            }
        }

        private void HandleKeyDown(object parameter)
        {
            if (this.SelectedGraphicalDomainObject.GraphicalItemType == GraphicalItemType.Area)
            {
                DrawingCanvas areaCanvas = (DrawingCanvas)FloorPlanRenderer.Instance.FetchGraphicalSheetCanvas(this.SelectedGraphicalDomainObject.DefaultParentFloor);
                // The same as key-up, except that pressing Shift, not releasing Ctrl, clears
                // snapping.
                if ((((KeyEventArgs)parameter).Key == Key.LeftShift) || ((KeyEventArgs)parameter).Key == Key.RightShift)
                {
                    areaCanvas.ClearSnapping();
                }

                if (areaCanvas.SelectedHandler != null)
                {
                    areaCanvas.SnappingType = areaCanvas.SelectedHandler.Type.GetSnappingType();
                }
            }
            else
            {
                this.UpdateSnapping();
            }
        }

        private void UpdateSnapping()
        {
            DrawingCanvas drawingCanvas = (DrawingCanvas)FloorPlanRenderer.Instance.FetchGraphicalSheetCanvas(this.SelectedGraphicalDomainObject.DefaultParentFloor);
            Singleton<SnappingUtility>.Instance.SetSnappingType(drawingCanvas);
        }

        private void UpdateMultiplierCount(object parameter)
        {
            Area area = ((GraphicalArea)this.SelectedGraphicalDomainObject).AssociatedDomainObject;

            // Defaults to Ok, so when no confirmation is needed the value is committed directly.
            CustomDialogResults result = CustomDialogResults.OK;
            bool closeAreaStampPopup;
            // The parameter's text is parsed as a bool: "True" closes the popup after a successful
            // commit, and null or unparsable text means stay open.
            if (parameter == null || !Boolean.TryParse(parameter.ToString(), out closeAreaStampPopup))
            {
                closeAreaStampPopup = false;
            }

            // Two changes ask first: raising an instance area above 1, and dropping a template
            // area with assigned instances to 1. Cancelling either restores the area's stored
            // multiplier.
            if (area.IsInstanceArea && multiplierCount > 1)
            {
                result = MessageDialogService.ShowOkCancel(languageManager.GetString(Infrastructure.I18N.I18NStringKey.Gulliver_FloorPlan_ResetToTemplateErrorMessage), CustomDialogIcons.None);
            }
            else if (area.IsTemplateArea && multiplierCount == 1 && area.AssignedInstanceCount > 0)
            {
                result = MessageDialogService.ShowOkCancel(languageManager.GetString(Infrastructure.I18N.I18NStringKey.Gulliver_FloorPlan_ConvertTemplateAreaToNormalAreaWrnMsg), CustomDialogIcons.None);
            }

            if (result == CustomDialogResults.OK)
            {
                try
                {
                    // May throw PreValidationException; visibility flags are refreshed only after
                    // a successful write.
                    area.SetProperty("MultiplierCount", multiplierCount);
                    OnPropertyChanged("ShowAreaTemplates");
                    OnPropertyChanged("ShowRisers");

                    if (closeAreaStampPopup)
                    {
                        this.CloseNewAreaStampedPopup();
                    }
                }
                catch (PreValidationException Pex)
                {
                    MessageDialogService.ShowError(Pex.Message);
                    // Restores only when the stored value actually differs from the edit.
                    if (area.MultiplierCount != multiplierCount)
                    {
                        this.RevertMultiplierCountToOrignalValue(area);
                    }
                }
            }
            else
            {
                this.RevertMultiplierCountToOrignalValue(area);
            }
        }

        private void RevertMultiplierCountToOrignalValue(Area area)
        {
            // Writes the field directly, skipping the setter's template notifications.
            this.multiplierCount = area.MultiplierCount;
            OnPropertyChanged("MultiplierCount");
        }

        private void OnSetSelectedRiserCommand(object[] parameter)
        {
            // Invalid typed text is replaced by the last valid name before anything is applied.
            if (!NameValidationHelper.ValidateName(SelectedRiserName))
            {
                this.SelectedRiserName = this.lastValidSelectedRiserName;
            }
            
            // A selection from the drop-down takes the first added item. The case-insensitive
            // compare keeps typed text that differs only in case. A null parameter applies the
            // typed name, and any other parameter does nothing.
            if (parameter != null && parameter[1] is System.Windows.Controls.SelectionChangedEventArgs && (((System.Windows.Controls.SelectionChangedEventArgs)parameter[1]).AddedItems.Count > 0))
            {
                string selectedRiserName = (string)((System.Windows.Controls.SelectionChangedEventArgs)parameter[1]).AddedItems[0];
                if (SelectedRiserName.ToLower() != selectedRiserName.ToLower())
                {
                    SelectedRiserName = selectedRiserName;
                }

                this.SetSelectedRiser();
            }
            else if (parameter == null)
            {
                SetSelectedRiser();
            }
        }

        private void SetSelectedRiser()
        {
            GraphicalArea currentGraphicalArea = this.SelectedGraphicalDomainObject as GraphicalArea;
            Project project = Project.Fetch();
            // Lookup ignores case, so typed "r2" matches an existing "R2". An unknown name creates
            // a new riser with exactly the typed text.
            Riser newRiser = project.ObservableRisers.FirstOrDefault(ris => ris.Name.ToLower() == this.SelectedRiserName.ToLower());
            if (newRiser == null)
            {
                newRiser = project.AddNewRiser(this.SelectedRiserName);
            }

            // Assignment is skipped if the area already belongs to this riser. On failure the
            // combo falls back to the last valid name.
            if (!newRiser.ObservableAssignedGraphicalAreas.Contains(currentGraphicalArea))
            {
                try
                {
                    newRiser.AssignGraphicalArea(currentGraphicalArea);
                }
                catch (PreValidationException exception)
                {
                    this.MessageDialogService.ShowError(exception.Message);
                    this.SelectedRiserName = lastValidSelectedRiserName;
                }
            }

            OnPropertyChanged("RiserNames");
        }

        private void HandleAreaNameKeyUpEvent(object parameter)
        {
            // Filters suggestions by the current name against the names of sibling areas.
            SuggestionList = NameSuggestionProvider.Instance.FilterAreaNameSuggestions(this.SelectedGraphicalDomainObject.Name, Area.GetExistingSiblingAreaNames());
        }
    }
}
