/*
 * Backs the floor-plan palette that lists project fixtures and fixture groups. It keeps the
 * palette selection, the shared floor-plan state and the drawn devices in step. A fixture that has
 * an associated group is shown only through that group. The cached list is rebuilt on the next
 * read whenever it is reset to null and its property is raised. Selecting an entry or the HVAC
 * placeholder writes stamp parameters to the shared data object, and changes coming back from that
 * object flow into the same setters, whose equality guards stop the round trip. Commands select,
 * delete from the current floor or delete from the project the devices of one entry, each deletion
 * behind a confirmation dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.FloorPlan;
using Belridor.Gulliver.FloorPlan;
using Belridor.Gulliver.FloorPlan.Drawing;
using Belridor.Gulliver.FloorPlan.Drawing.Shapes;
using Belridor.Gulliver.FloorPlan.Palette;
using Belridor.Gulliver.QuantumResi.Design;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using CollectionChangeEventArgs = Belridor.Gulliver.UIFramework.WpfCore.CollectionChangeEventArgs;
    
namespace Belridor.Gulliver.QuantumResi.FloorPlan
{
    public class FloorPlanFixturePanelViewModel : ViewModelBase, IPaletteViewModel
    {
        /// <summary>
        /// Shared instance from GetInstance, subscribed to in the constructor; it is the exchange
        /// point for the selected floor, the handler type and the stamp parameters that this view
        /// model both reads and writes.
        /// </summary>
        private readonly FloorPlanViewCommonData floorPlanViewCommonData;
     
        // Fixtures and fixture group objects to be displayed on toolbox
        private ObservableCollectionView fixtureToolboxItems;
        /// <summary>
        /// Holds either a Fixture or a FixtureGroup. Setting it to a non-null entry clears the HVAC
        /// flag, and setting the HVAC flag to true clears it, so the two are never chosen at once
        /// through the setters.
        /// </summary>
        private ProjectDomainObjectBase selectedFixture;

          /// <summary>
          /// True when the HVAC placeholder, rather than a palette entry, is the current stamp
          /// source.
          /// </summary>
          private bool isHVACFixtureSelected;

        /// <summary>
        /// Subscribes to the shared data so that floor, handler-type and stamp-parameter changes
        /// made elsewhere in the floor-plan view reach this palette.
        /// </summary>
        public FloorPlanFixturePanelViewModel()
        {
            floorPlanViewCommonData = FloorPlanViewCommonData.GetInstance();
            floorPlanViewCommonData.PropertyChanged += new PropertyChangedEventHandler(FloorPlanViewCommonData_PropertyChanged);
        }

        /// <summary>
        /// HVAC placeholder stamping is offered only when the configured product type passes its
        /// product check; CanSelectAll and SelectAll test this before treating a LoadType parameter
        /// as HVAC.
        /// </summary>
        public bool CanAddHVACFixture
        {
            get { return GulliverConfiguration.Instance.ProductType.IsQuantumResiProduct(); }
        }

        /// <summary>
        /// Gets PaletteType.
        /// </summary>
        public PaletteType PaletteType
        {
            // Fixed value that identifies this palette among the floor-plan palettes.
            get { return PaletteType.Fixture; }
        }

        /// <summary>
        /// Device counts are shown by default; only ShowHideDeviceCountCommand toggles this.
        /// </summary>
        private bool showCount=true;
        public  bool ShowCount
        {
            get { return showCount; }
            set
            {
                // Raises only on a real change, so repeated toggling to the same value does not
                // refresh bindings.
                if (showCount != value)
                {
                    showCount = value;
                    this.OnPropertyChanged("ShowCount");
                }
            }
        }

        /// <summary>
        /// Gets the displayed fixtures and fixture group objects.
        /// </summary>
        public ListCollectionView FixtureToolboxItems
        {
            get
            {
                // A null cache means the list is stale; the schedule-closed handler,
                // Fixture_PropertyChanged and the collection handler reset it to force a rebuild
                // on the next read.
                if (fixtureToolboxItems == null)
                {
                    var fixtureToolboxItemsList = new List<ProjectDomainObjectBase>();

                    // Shade fixtures never appear in the palette; the collection handler applies
                    // the same filter to added and removed fixtures.
                    var fixtures = Project.Fetch().GetNonShadeFixtures();
                    foreach (Fixture fixture in fixtures)
                    {
                        // A grouped fixture is represented by its group, and the Contains check
                        // adds each group once. Example: fixtures A (no group), B and C (both in
                        // group G) give the list [A, G], with G at the position of its first
                        // member.
                        if (fixture.AssociatedFixtureGroup == null) //Associated with fixture group object, not itself
                        {
                            fixtureToolboxItemsList.Add(fixture);
                        }
                        else if (!fixtureToolboxItemsList.Contains(fixture.AssociatedFixtureGroup))
                        {
                            fixtureToolboxItemsList.Add(fixture.AssociatedFixtureGroup);
                        }
                    }

                    // A new wrapper is created on every rebuild, so the view returned after a
                    // reset is a different object from the earlier one.
                    fixtureToolboxItems = new ObservableCollectionView(fixtureToolboxItemsList);
                }

                return fixtureToolboxItems.View; 
            }
        }

        /// <summary>
        /// Gets and sets the selected fixture on the left of the page
        /// </summary>
        public ProjectDomainObjectBase SelectedFixture
        {
            get
            {
                return selectedFixture;
            }
            set
            {
                // The equality guard also ends the round trip with the shared data: publishing
                // stamp parameters raises SelectedFixtureParameters, whose handler assigns the
                // same entry back to this property.
                if (selectedFixture != value)
                {
                    // The listener on the old entry is removed before switching, so device-count
                    // changes of an entry that is no longer selected stop re-querying the
                    // commands.
                    if (selectedFixture != null)
                    {
                        RemovePropertyChangeListener(selectedFixture, SelectedFixture_PropertyChanged);
                    }

                    selectedFixture = value;

                    // The CanExecute checks of both commands read SelectedFixture, so they are
                    // re-queried after every change, including a change to null.
                    RaiseCanExecuteChanged<object>(SelectAllCommand);
                    RaiseCanExecuteChanged<object>(DeleteFromFloorPlanCommand);

                    if (selectedFixture != null)
                    {
                      
                        // Choosing a palette entry drops the HVAC placeholder first, then
                        // publishes the stamp parameters built for that entry.
                        IsHVACFixtureSelected = false;
                        floorPlanViewCommonData.SelectedFixtureParameters = FixtureStampParameters.GetFixtureStampParameters(selectedFixture);

                        // Listens for device-count changes on the new entry; see
                        // SelectedFixture_PropertyChanged.
                        AddPropertyChangeListener(selectedFixture, SelectedFixture_PropertyChanged);
                    }

                    // Raised asynchronously, unlike the synchronous raise used for
                    // FixtureToolboxItems.
                    RaisePropertyChangedEventAsync("SelectedFixture");
                }
            }
        }
        public bool IsHVACFixtureSelected
        {
            get { return isHVACFixtureSelected; }
            set
            {
                if (isHVACFixtureSelected != value)
                {
                    isHVACFixtureSelected = value;
                    // Only turning the flag on changes the selection: it drops the palette entry
                    // and publishes HVAC stamp parameters. Turning it off leaves the stamp
                    // parameters as they are.
                    if (isHVACFixtureSelected)
                    {
                        // The flag is already true at this point, and setting SelectedFixture to
                        // null never touches the flag, so this does not re-enter the setter.
                        this.SelectedFixture = null;
                        // The shared data then reports SelectedFixtureParameters, and its handler
                        // copies the fixture and load type back into these properties; the
                        // equality guards keep that from looping.
                        floorPlanViewCommonData.SelectedFixtureParameters = FixtureStampParameters.GetFixtureStampParameters(
                            Infrastructure.DomainObjectFramework.LoadType.HVAC);
                    }

                    RaisePropertyChangedEventAsync("IsHVACFixtureSelected");
                }
            }
        }
        /// <summary>
        /// Read through from the shared data; bindings learn of changes via the SelectedFloor
        /// branch of the shared-data handler.
        /// </summary>
        public GraphicalSheet SelectedFloor
        {
            get { return floorPlanViewCommonData.SelectedFloor; }
        }

        /// <summary>
        /// Canvas on which selection and template lookup operate; it may be null, which
        /// GetFixtureShapeTemplate checks before use.
        /// </summary>
        public IShape FloorPlanCanvas
        {
            get{return FloorPlanViewCommonData.GetInstance().FloorPlanCanvas;}
        }

        /// <summary>
        /// Fetched on every read rather than cached in a field.
        /// </summary>
        public Project Project
        {
            get { return Project.Fetch(); }
        }

        #region Commands wired to the command bars
  
        /// <summary>
        /// These command properties stay null until ConfigureCommands assigns them, which is why
        /// the shared-data handler checks DeleteFromFloorPlanCommand for null.
        /// </summary>
        public ICommand EditFixtureCommand { get; private set; }
        public ICommand EditCommand { get; private set; }
        public ICommand SelectUndefinedFixtureCommand { get; private set; }
        
        #endregion
   
        #region Commands wired list items

        /// <summary>
        /// Gets the command that sets the currently selected fixture
        /// </summary>
        public ICommand SelectHVACFixtureCommand { get; private set; }

        /// <summary>
        /// Gets the command to hide or show device count 
        /// </summary>
        public ICommand ShowHideDeviceCountCommand { get; private set; }

        /// <summary>
        /// Gets the command that removes the fixture and all associated device from all floor plan
        /// </summary>
        public ICommand DeleteFromFloorPlanCommand { get; private set; }

        /// <summary>
        /// Gets the command that removes the fixture and all associated device from floor plan and from project
        /// </summary>
        public ICommand DeleteFromProjectCommand { get; private set; }

        /// <summary>
        /// Gets the command that selects all devices the selected load gets drawn on the floor plan
        /// </summary>
        public ICommand SelectAllCommand { get; private set; }

        #endregion


        /// <summary>
        /// On FloorPlanViewCommonData_PropertyChanged() event, process event args, do activities
        /// of fixture selected change, fixture panel selected push buttons state update. 
        /// </summary>
        /// <param name="sender">The control that requests the event associated method</param>
        /// <param name="e">The event argument stores the property name changed</param>
        private void FloorPlanViewCommonData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Leaving stamp mode drops both the palette entry and the HVAC choice and clears the
            // stamp parameters, so the next stamp needs a fresh pick.
            if (e.PropertyName == "SelectedHandlerType")
            {
                if (floorPlanViewCommonData.SelectedHandlerType != HandlerType.Fixture)
                {
                    SelectedFixture = null;
                    IsHVACFixtureSelected = false;
                    // Cleared last; the SelectedFixtureParameters branch ignores null, so this
                    // does not reselect anything.
                    floorPlanViewCommonData.SelectedFixtureParameters = null;
                }
            }
            else if (e.PropertyName == "SelectedFloor")
            {
                // The floor can change before ConfigureCommands has run, so the commands are checked
                // for null; a new floor changes which devices can be deleted or selected.
                if (DeleteFromFloorPlanCommand != null)
                {
                    ((DelegateCommand<object>)DeleteFromFloorPlanCommand).RaiseCanExecuteChanged();
                }
                if (SelectAllCommand != null)
                {
                    ((DelegateCommand<object>)SelectAllCommand).RaiseCanExecuteChanged();
                }

                // Forwarded synchronously under the same name so SelectedFloor bindings refresh.
                this.OnPropertyChanged(e.PropertyName);
            }
            else if (e.PropertyName == "SelectedFixtureParameters")
            {
                // Mirrors stamp parameters set elsewhere into the palette. Null parameters are
                // ignored here, so clearing happens only through the handler-type branch or the
                // setters.
                if (floorPlanViewCommonData.SelectedFixtureParameters != null)
                {
                    SelectedFixture = floorPlanViewCommonData.SelectedFixtureParameters.SelectedFixture;
                    // The fixture is assigned before the flag: a non-null fixture first resets the
                    // flag, and the flag is then set from the parameters' load type, leaving both
                    // consistent with the parameters.
                    IsHVACFixtureSelected = floorPlanViewCommonData.SelectedFixtureParameters.SelectedLoadType.IsHvac();
                }
            }
            else
            {
                // Every other shared property is passed on asynchronously under the same name.
                RaisePropertyChangedEventAsync(e.PropertyName);
            }
        }

        /// <summary>
        /// Inherited method from super class. Bind delegates
        /// with commands.
        /// </summary>
        override protected void ConfigureCommands()
        {
            base.ConfigureCommands();
            
            EditFixtureCommand = new DelegateCommand<object>(EditFixture);
            EditCommand = new DelegateCommand<object>(EditFixtureProperties);
            SelectUndefinedFixtureCommand = new DelegateCommand<object>(SelectUndefinedFixture);

            // Selecting the HVAC entry only sets the flag; its setter clears the palette entry and
            // publishes HVAC stamp parameters.
            SelectHVACFixtureCommand = new DelegateCommand<object>((obj) => { this.IsHVACFixtureSelected = true; });
            ShowHideDeviceCountCommand = new DelegateCommand<object>(ShowHideDeviceCount);
            // Only floor-plan delete and select-all have CanExecute predicates;
            // delete-from-project is always enabled and stops only at the confirmation dialog.
            DeleteFromFloorPlanCommand = new DelegateCommand<object>(DeleteFromFloorPlan, CanDeleteFromFloorPlan);
            DeleteFromProjectCommand = new DelegateCommand<object>(DeleteFromProject);
            SelectAllCommand = new DelegateCommand<object>(SelectAll, CanSelectAll);

            // Listening to the project's fixture collection keeps the palette current as fixtures
            // are added or removed anywhere; OnDispose removes this listener.
            AddCollectionChangeListener(Project.Fetch().ObservableFixtures, ObservableFixturesCollection_CollectionChanged);
        }

        override protected void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Refreshes the palette after the fixture schedule dialog closes, but only for events
            // whose context is the floor plan.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnFixtureScheduleViewClosed,
                                                                  (UICommunicationType)QuantumResiUICommunicationType.FixtureScheduleViewClosed,
                                                                  args => args.UIContext == QuantumResiUIContext.FloorPlan);
        }

        private void OnFixtureScheduleViewClosed(UICommunicationEventArgs obj)
        {
            // The selection is captured before the cached list is dropped and is assigned back
            // after the rebuilt view has been announced.
            var selectedFixture = this.SelectedFixture;
            fixtureToolboxItems = null;
            this.RaisePropertyChangedEvent("FixtureToolboxItems");
            this.SelectedFixture = selectedFixture;
        }

        override protected void OnDispose()
        {
            // Detaches the collection listener added in ConfigureCommands before base disposal
            // runs.
            StopListeningToRequiredCollectionChanges();
            floorPlanViewCommonData.PropertyChanged -= FloorPlanViewCommonData_PropertyChanged;
            foreach (Fixture fixture in Project.Fetch().ObservableFixtures)
            {
                fixture.PropertyChanged -= Fixture_PropertyChanged;
            }
            base.OnDispose();
        }

        /// <summary>
        /// Remove added collection change listener
        /// </summary>
        private void StopListeningToRequiredCollectionChanges()
        {
            RemoveCollectionChangeListener(Project.Fetch().ObservableFixtures, ObservableFixturesCollection_CollectionChanged);
        }

        /// <summary>
        /// Change of fixture properties to refresh fixture toolbox 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Fixture_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // a fixture is a part of group
            if (e.PropertyName.Equals("AssociatedFixtureGroup"))
            {
                // Only a change of group membership alters which entry represents a fixture. The
                // target is the group of the selected fixture when it has one, otherwise the
                // current selection. Example: selected fixture F has just joined group G, so G
                // becomes the target.
                var fixtureObject = (this.SelectedFixture is Fixture) && ((Fixture)this.SelectedFixture).AssociatedFixtureGroup != null
                        ? ((Fixture)this.SelectedFixture).AssociatedFixtureGroup
                        : this.SelectedFixture;

                // If that group has been deleted, the first of its members that is not deleted
                // becomes the target instead.
                if (fixtureObject is FixtureGroup && fixtureObject.IsDeleted)
                {
                    fixtureObject = ((FixtureGroup)fixtureObject).ObservableAssignedFixtures.FirstOrDefault(fixture => !fixture.IsDeleted);
                }
                // The list is rebuilt before reselecting, so the target already exists in the new
                // view.
                fixtureToolboxItems = null;
                this.RaisePropertyChangedEvent("FixtureToolboxItems");

                // A null target, as when every member of a deleted group is deleted, leaves the
                // current selection unchanged.
                if (fixtureObject != null)
                {
                    this.SelectedFixture = fixtureObject;
                }
            }
            
        }

        private void ObservableFixturesCollection_CollectionChanged(CollectionChangeEventArgs e)
        {
            // Only additions and removals are handled; other collection actions are ignored.
            if (e.Value.Action == NotifyCollectionChangedAction.Add && e.Value.NewItems != null)
            {
                // The query is lazy and is enumerated several times below, and each pass re-reads
                // NewItems.
                var newFixtures = e.Value.NewItems.OfType<Fixture>().Where(f => !f.ObjectType.IsShadeFixture());

                if (newFixtures.Any())
                {
                    // Fixture group object is shown in the panel, so pick up the fixture group if exist
                    var lastFixture = newFixtures.Last();

                    // The list is rebuilt before the new entry is selected, so the entry exists in
                    // the view.
                    fixtureToolboxItems = null;
                    this.RaisePropertyChangedEvent("FixtureToolboxItems");

                    // Selects the entry that represents the last added fixture: its group when it
                    // is grouped, otherwise the fixture itself. Example: adding F1 and then F2,
                    // where F2 is in group G, selects G.
                    if (lastFixture != null && lastFixture.AssociatedFixtureGroup != null)
                    {
                        SelectedFixture = lastFixture.AssociatedFixtureGroup;
                    }
                    else
                    {
                        SelectedFixture = lastFixture;
                    }

                    // Each added fixture gets a listener so later group-membership changes refresh
                    // the palette; only fixtures added while this view model listens are
                    // subscribed.
                    foreach (Fixture fixture in newFixtures)
                    {
                        fixture.PropertyChanged += Fixture_PropertyChanged;
                    }
                }
            }
            else if (e.Value.Action == NotifyCollectionChangedAction.Remove && e.Value.OldItems != null)
            {
                // Removed shade fixtures are filtered out the same way as in the palette list.
                var removedFixtures = e.Value.OldItems.OfType<Fixture>().Where(f => !f.ObjectType.IsShadeFixture());

                if (removedFixtures.Any())
                {
                    int selectedIndex = -1;
                    // The index of the first removed fixture is taken from the old view before the
                    // cache is dropped. A grouped fixture is not itself in the view, so its index
                    // is -1.
                    int indexOfFixture = FixtureToolboxItems.IndexOf(removedFixtures.First());

                    fixtureToolboxItems = null;
                    // Keeps the same position if the rebuilt list is still long enough, otherwise
                    // takes its new last item. Example: removing index 3 of 4 leaves 3 items, so 3
                    // >= 4 fails and index 2 is chosen. An index of -1 stays -1, since Count >= 0
                    // always holds.
                    selectedIndex = this.FixtureToolboxItems.Count >= indexOfFixture + 1
                            ? indexOfFixture
                            : this.FixtureToolboxItems.Count - 1;
                    this.RaisePropertyChangedEvent("FixtureToolboxItems");
                    // With the HVAC placeholder chosen the palette selection stays as it is;
                    // otherwise the neighbouring entry is selected, or the stamp parameters are
                    // cleared when no entry can be chosen.
                    if (!this.IsHVACFixtureSelected)
                    {
                        if (selectedIndex > -1)
                        {
                            SelectedFixture = this.FixtureToolboxItems.GetItemAt(selectedIndex) as ProjectDomainObjectBase;
                        }
                        else
                        {
                            floorPlanViewCommonData.SelectedFixtureParameters = null;
                        }
                    }

                    // Remove change listener of removed fixture
                    foreach (Fixture fixture in removedFixtures)
                    {
                        // Detaches the listener added in the Add branch.
                        fixture.PropertyChanged -= Fixture_PropertyChanged;
                    }

                    // Clear SelectedFixture field
                    if (removedFixtures.Contains(SelectedFixture))
                    {
                        // Catches the case where no neighbour was selected and the selection still
                        // points at one of the removed fixtures.
                        SelectedFixture = null;
                    }
                }
            }
        }

        private void SelectedFixture_PropertyChanged(PropertyChangeEventArgs e)
        {
            // Only device-count changes matter here, because they decide whether the selected
            // entry has anything on a floor to select or delete.
            if (e.Value.PropertyName == "FixtureAssignmentsCountOnFloors" || e.Value.PropertyName == "SwitchLegGroupCountOnFloors")
            {
                RaiseCanExecuteChanged<object>(SelectAllCommand);
                RaiseCanExecuteChanged<object>(DeleteFromFloorPlanCommand);
            }
        }

        /// <summary>
        /// Determines whether there are already one or more devices drawn for the given fixture or load group on the current floor plan
        /// </summary>
        /// <param name="parameter">The fixture or load group or <see cref="LoadType.Hvac"/> </param>
        /// <returns>true if there are already one or more placed devices for that fixture or load group or load type <see cref="LoadType.Hvac" />; otherwise false</returns>
        private bool CanSelectAll(object parameter)
        {
            // Any other parameter, including null or a non-HVAC load type, leaves the command
            // enabled.
            bool canSelectAll = true;
            if (parameter is ProjectDomainObjectBase)
            {
                // The check reads SelectedFixture; the parameter only decides which branch
                // applies.
                var fixtureObject = SelectedFixture;
                if (SelectedFloor == null)
                {
                    canSelectAll = false;
                }
                else if (fixtureObject is Fixture)
                {
                    // Counts are keyed by floor id; a count of zero on the selected floor disables
                    // the command.
                    canSelectAll =
                        ((Fixture)fixtureObject).FixtureAssignmentsCountOnFloors[SelectedFloor.Id] !=
                        0;
                }
                else if (fixtureObject is FixtureGroup)
                {
                    canSelectAll =
                    ((FixtureGroup)fixtureObject).SwitchLegGroupCountOnFloors[
                        SelectedFloor.Id] != 0;
                }
            }
            else if (this.CanAddHVACFixture &&
                 parameter is Infrastructure.DomainObjectFramework.LoadType)
            {
                // HVAC devices are counted per floor across the whole project, not per fixture.
                var loadType = (Infrastructure.DomainObjectFramework.LoadType)parameter;
                if (loadType.IsHvac())
                {
                    canSelectAll = SelectedFloor != null && Project.Fetch().UndefinedHVACFixtureAssignmentsCountOnFloors[SelectedFloor.Id] != 0;
                }
            }
            return canSelectAll;
        }

        /// <summary>
        /// Selects all drawn devices on the floor plan for the given fixture or load group
        /// </summary>
        /// <param name="parameter">The fixture or load group or <see cref="LoadType.Hvac" /></param>
        private void SelectAll(object parameter)
        {
            // Collects the shapes on the selected floor that belong to the given entry; they
            // replace the current canvas selection at the end.
            var shapesToSelect = new List<GraphicalObjectBase>();
            var fixtureObject = parameter as ProjectDomainObjectBase;
            if (fixtureObject != null)
            {
                // Selecting all of an entry's devices also makes that entry the palette selection.
                SelectedFixture = fixtureObject;

                if (fixtureObject is Fixture)
                {
                    var value = (Fixture)fixtureObject;
                      // Smart-lamp load types are drawn as smart-lamp shapes and other fixtures as
                      // fixture-assignment shapes, so each kind is searched by its own shape type.
                      if (value.LoadType.SupportsSmartLamp())
                      {
                          shapesToSelect.AddRange(FloorPlanViewCommonData.GetInstance().SelectedFloor.GetGraphicalDomainObjects().
                            OfType<GraphicalSmartLamp>().
                            Where(swl => swl.AssociatedFixture.Equals(value)));
                      }
                      else
                      {              
                          shapesToSelect.AddRange(FloorPlanViewCommonData.GetInstance().SelectedFloor.GetGraphicalDomainObjects().
                            OfType<GraphicalFixtureAssignment>().
                            Where(swl => swl.AssociatedFixture.Equals(value)));
                      }
                }
                else if (fixtureObject is FixtureGroup)
                {
                    var value = (FixtureGroup)fixtureObject;
                    // A fixture group is drawn as switch-leg-group shapes, matched by their
                    // associated group.
                    shapesToSelect.AddRange(FloorPlanViewCommonData.GetInstance().SelectedFloor.GetGraphicalDomainObjects().
                                            OfType<GraphicalSwitchLegGroup>().
                                            Where(swlg => swlg.AssociatedFixtureGroup.Equals(value)));
                }

            }
            else
            {
                // Without a palette entry, an HVAC load type selects every HVAC fixture assignment
                // on the floor; any other parameter, including null, selects every
                // non-user-defined, non-HVAC fixture assignment and smart lamp.
                if (this.CanAddHVACFixture && parameter is Infrastructure.DomainObjectFramework.LoadType &&
                    ((Infrastructure.DomainObjectFramework.LoadType)parameter).IsHvac())
                {
                    shapesToSelect.AddRange(FloorPlanViewCommonData.GetInstance().SelectedFloor.GetGraphicalDomainObjects().
                        OfType<GraphicalFixtureAssignment>().Where(gFA => gFA.AssociatedFixture.LoadType.IsHvac()));
                }
                else
                {
                    shapesToSelect.AddRange(FloorPlanViewCommonData.GetInstance().SelectedFloor.GetGraphicalDomainObjects().
                        OfType<GraphicalFixtureAssignment>().
                        Where(gFA => !gFA.AssociatedFixture.IsUserDefined && 
                                     !gFA.AssociatedFixture.LoadType.IsHvac()));

                    shapesToSelect.AddRange(FloorPlanViewCommonData.GetInstance().SelectedFloor.GetGraphicalDomainObjects().
                            OfType<GraphicalSmartLamp>().
                            Where(gFA => !gFA.AssociatedFixture.IsUserDefined &&
                                         !gFA.AssociatedFixture.LoadType.IsHvac()));
                }
            }

            // Leaves stamp mode for select mode; when notified, the handler-type branch of the
            // shared-data handler clears the palette and HVAC choice. The old selection is then
            // cleared before the collected shapes are selected.
            FloorPlanViewCommonData.GetInstance().SelectedHandlerType = HandlerType.Pointer;
            FloorPlanRenderer.Instance.ClearSelection(FloorPlanViewCommonData.GetInstance().SelectedFloor);
            FloorPlanRenderer.Instance.SelectShapes(this.FloorPlanCanvas, shapesToSelect);
        }

        private void EditFixture(object parameter)
        {
            // Circuit reordering is exited before the modal fixture schedule opens.
            FloorPlanViewCommonData.Instance.ExitCircuitReordering();

            var dialog = this.PrepareDialog("FixtureSchedule");
            this.ShowViewAsModalDialog(dialog, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.TitleProjectFixtureList));
        }
   
        private void SelectUndefinedFixture(object parameter)
        {
            // Switching to select mode ends stamping; when notified, the shared-data handler then
            // clears the stamp choice.
            floorPlanViewCommonData.SelectedHandlerType = HandlerType.Pointer;
        }

        /// <summary>
        /// Opens the same dialog as EditFixture, but without leaving circuit reordering and with
        /// the parameter published as the selected object first.
        /// </summary>
        private void EditFixtureProperties(object parameter)
        {
            var dialog = this.PrepareDialog("FixtureSchedule");

            // ObjectSelectedEvent must be called to selectFixture.
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(this.UIContext, parameter));
            this.ShowViewAsModalDialog(dialog, VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.TitleProjectFixtureList));
        }

        /// <summary>
        /// Show hide the device count on all floors for all palette items
        /// </summary>
        /// <param name="parameter"></param>
        private void ShowHideDeviceCount(object parameter)
        {
            // Flips the flag that the palette items bind to for their device counts.
            ShowCount = !ShowCount;
        }

        /// <summary>
        /// Determines whether there are already one or more devices drawn for the given fixture or load group on the current floor plan
        /// </summary>
        /// <param name="parameter">The fixture or load group</param>
        /// <returns>
        /// true if there are already one or more placed devices for that fixture or load group on the current floor plan; otherwise false
        /// </returns>
        private bool CanDeleteFromFloorPlan(object parameter)
        {
            // Reads SelectedFixture, like CanSelectAll. It collects loads of two kinds, those in
            // the floor's areas with no drawn object and those behind drawn shapes on the floor;
            // any one found enables the command.
            var fixtureObject = SelectedFixture;
            var allZonables = new List<IZonable>();

            // Without a selected floor the list stays empty and the command is disabled.
            if (SelectedFloor != null)
            {
                if (fixtureObject is Fixture)
                {
                    var fixture = (Fixture)fixtureObject;
                    if (fixture.LoadType.SupportsSmartLamp())
                    {
                        // For smart-lamp loads, undrawn lamps of this fixture contribute their
                        // emitters, and drawn smart-lamp shapes contribute theirs below.
                        allZonables.AddRange(
                                SelectedFloor.AssociatedDomainObject.GetAllChildAreas().SelectMany(area => area.GetSmartLamps())
                                .Where(lamp => lamp.AssignedGraphicalObjectReadOnlyCollection.Any() == false && lamp.AssignedFixture.Equals(fixture))
                                .OfType<SmartLamp>().Select(lamp => lamp.Emitter));

                        allZonables.AddRange(
                                    SelectedFloor.GetGraphicalDomainObjects().
                                      Where(GDO => (GDO.GraphicalItemType == GraphicalItemType.SmartLamp) &&
                                      (((GraphicalSmartLamp)GDO).AssociatedFixture.Equals(fixture))).
                                      Select(Gswl => ((GraphicalSmartLamp)Gswl).AssociatedDomainObject.Emitter));
                    }
                    else
                    {
                        // For other loads, switch legs whose first fixture assignment has no drawn
                        // object and that use this fixture are counted, plus the parent switch
                        // legs of drawn fixture-assignment shapes.
                        allZonables.AddRange(
                                SelectedFloor.AssociatedDomainObject.GetAllChildAreas().SelectMany(area => area.GetSwitchLegs()).Where(
                                    swl => swl.ObservableFixtureAssignments[0].DefaultAssignedGraphicalObject == null && swl.GetFixtureAssignments().Any(fa => fa.AssignedFixture.Equals(fixture))));

                        allZonables.AddRange(
                                   SelectedFloor.GetGraphicalDomainObjects().
                                     Where(GDO => (GDO.GraphicalItemType == GraphicalItemType.FixtureAssignment) &&
                                     (((GraphicalFixtureAssignment)GDO).AssociatedFixture.Equals(fixture))).
                                     Select(Gswl => (SwitchLeg)((GraphicalFixtureAssignment)Gswl).AssociatedDomainObject.BelridorParent));
                    }
                }
                else if (fixtureObject is FixtureGroup)
                {
                    var fixtureGroup = (FixtureGroup)fixtureObject;
                    // For a group, undrawn switch-leg groups of that group and drawn
                    // switch-leg-group shapes both contribute their switch legs.
                    allZonables.AddRange(
                            SelectedFloor.AssociatedDomainObject.GetAllChildAreas()
                            .SelectMany(area => area.GetSwitchLegGroups())
                            .Where(swlg => swlg.DefaultAssignedGraphicalObject == null && swlg.AssociatedFixtureGroup.Equals(fixtureGroup))
                            .SelectMany(swlg => swlg.GetAssociatedSwitchLegs()));

                    allZonables.AddRange(
                                SelectedFloor.GetGraphicalDomainObjects().
                                  Where(GDO => (GDO.GraphicalItemType == GraphicalItemType.SwitchLegGroup) &&
                                  (((GraphicalSwitchLegGroup)GDO).AssociatedFixtureGroup.Equals(fixtureGroup))).
                                  SelectMany(GswlG => ((GraphicalSwitchLegGroup)GswlG).AssociatedDomainObject.GetAssociatedSwitchLegs()));
                }
            }

            // Duplicates are not removed, since only whether the list is non-empty matters.
            return allZonables.Count > 0;
        }

        /// <summary>
        /// Deletes all drawn devices on the floor plan for the given fixture or load group
        /// </summary>
        /// <param name="parameter">The fixture or load group</param>
        private void DeleteFromFloorPlan(object parameter)
        {
            // The cast expects a palette entry; a null parameter passes the cast, clears the
            // selection, and CheckIfCanBeDeleted then returns false.
            var selectedFixture = (ProjectDomainObjectBase)parameter;
            SelectedFixture = selectedFixture;
            if (CheckIfCanBeDeleted(selectedFixture, false))
            {
                DeleteFixtureFromFloorPlan(selectedFixture, floorPlanViewCommonData.SelectedFloor);
                // Device counts change after deletion, so CanExecute is re-queried.
                this.RaiseCanExecuteChanged<object>(DeleteFromFloorPlanCommand);
            }
        }

        private void DeleteFixtureFromFloorPlan(ProjectDomainObjectBase fixtureObject, GraphicalSheet graphicalFloorPlan)
        {
            // Gathers every domain object to delete before deleting any, so the shape scan below
            // sees the floor as it was.
            var allDomainObjects = new List<DomainObjectBase> ();

            if (fixtureObject is Fixture)
            {
                var fixture = (Fixture)fixtureObject;
                if (fixture.LoadType.SupportsSmartLamp())
                {
                    // Undrawn smart lamps of this fixture in the floor's areas are queued; drawn
                    // ones are added from the shapes below.
                    allDomainObjects.AddRange(SelectedFloor.AssociatedDomainObject.GetAllChildAreas()
                        .SelectMany(area => area.GetSmartLamps())
                        .Where(lamp => lamp.AssignedGraphicalObjectReadOnlyCollection.Any() == false && lamp.AssignedFixture.Equals(fixture))
                        .OfType<SmartLamp>());
                }
                else
                {
                    // For other loads, undrawn fixture assignments of this fixture in the floor's
                    // areas are queued.
                    allDomainObjects.AddRange(graphicalFloorPlan.AssociatedDomainObject.GetAllChildAreas()
                        .SelectMany(area => area.GetSwitchLegs())
                        .SelectMany(swl => swl.GetFixtureAssignments())
                        .Where(fa => fa.DefaultAssignedGraphicalObject == null && fa.AssignedFixture.Equals(fixture)));
                }

                // ToList iterates a copy, so calls inside the loop that change the floor's shapes
                // do not disturb the enumeration.
                foreach (var gSD in graphicalFloorPlan.GetGraphicalDomainObjects().ToList())
                {
                    if (gSD.GraphicalItemType == GraphicalItemType.FixtureAssignment)
                    {
                        GraphicalFixtureAssignment gFA = (GraphicalFixtureAssignment)gSD;
                        if (gFA.AssociatedFixture.Equals(fixture))
                        {
                            // An assignment whose drawn objects all lie on this floor is queued
                            // for deletion. One that is also drawn on another floor is not
                            // deleted; only this shape's fixture is removed. Example: an
                            // assignment drawn on floors 1 and 2 and deleted from floor 1 is kept.
                            if (gFA.AssociatedDomainObject.AssignedGraphicalObjectReadOnlyCollection.All(
                                g => g.BelridorParent.Equals(graphicalFloorPlan)))
                            {
                                // Avoids queuing the same assignment twice when it has several
                                // shapes on this floor.
                                if (!allDomainObjects.Contains(gFA.AssociatedDomainObject))
                                {
                                    allDomainObjects.Add(gFA.AssociatedDomainObject);
                                }
                            }
                            else
                            {
                                gFA.DeleteFixtureFromFixtureAssignment();
                            }
                        }
                    }
                    else if (gSD.GraphicalItemType == GraphicalItemType.SmartLamp)
                    {
                        GraphicalSmartLamp gSL = (GraphicalSmartLamp)gSD;
                        // Each smart lamp is queued once even if several shapes on the floor point
                        // to it.
                        if (gSL.AssociatedFixture.Equals(fixture) && (!allDomainObjects.Contains(gSL.AssociatedDomainObject)))
                        {
                            allDomainObjects.Add(gSL.AssociatedDomainObject);
                        }
                    }
                }
            }
            else if (fixtureObject is FixtureGroup)
            {
                FixtureGroup fixtureGroup = (FixtureGroup)fixtureObject;
                // For a group, the switch legs of undrawn switch-leg groups of that group and of
                // drawn switch-leg-group shapes are queued.
                allDomainObjects.AddRange(
                            graphicalFloorPlan.AssociatedDomainObject.GetAllChildAreas()
                            .SelectMany(area => area.GetSwitchLegGroups())
                            .Where(swlg => swlg.DefaultAssignedGraphicalObject == null && swlg.AssociatedFixtureGroup.Equals(fixtureGroup))
                            .SelectMany(swlg => swlg.GetAssociatedSwitchLegs()));

                allDomainObjects.AddRange(
                                    graphicalFloorPlan.GetGraphicalDomainObjects().
                                      Where(GDO => (GDO.GraphicalItemType == GraphicalItemType.SwitchLegGroup) &&
                                      (((GraphicalSwitchLegGroup)GDO).AssociatedFixtureGroup.Equals(fixtureGroup))).
                                      SelectMany(GswlG => ((GraphicalSwitchLegGroup)GswlG).AssociatedDomainObject.GetAssociatedSwitchLegs()));
            }

            try
            {
                // Deletion runs in list order; a PreValidationException stops at the failing
                // object, leaving earlier deletions in place, and its message is shown as an
                // error.
                allDomainObjects.ForEach(objectToDelete => objectToDelete.Delete());
            }
            catch (PreValidationException ex)
            {
                this.MessageDialogService.ShowError(ex.Message);
            }
        }

        /// <summary>
        /// Deletes all drawn devices on the floor plans and associated objects
        /// </summary>
        /// <param name="parameter">The fixture or load group to be deleted</param>
        private void DeleteFromProject(object parameter)
        {
            // The same cast as DeleteFromFloorPlan; the entry also becomes the palette selection
            // before the prompt.
            var fixture = (ProjectDomainObjectBase)parameter;
            SelectedFixture = fixture;

            if (CheckIfCanBeDeleted(fixture, true))
            {
                try
                {
                    // The busy indicator is shown only outside test mode, and the using block
                    // disposes it when deletion ends, including when deletion throws.
                    if (!UtilityFunctions.IsInTestMode)
                    {
                        using (BusyAnimationIndicator.Instance)
                        {
                            DeleteFromProjectInternal(fixture);
                        }
                    }
                    else
                    {
                        DeleteFromProjectInternal(fixture);
                    }
                }
                catch (PreValidationException ex)
                {
                    // Validation failures are shown to the user instead of propagating out of the
                    // command.
                    this.MessageDialogService.ShowError(ex.Message);
                }
            }
        }

        private void DeleteFromProjectInternal(ProjectDomainObjectBase fixtureObject)
        {
            // Entry types other than Fixture and FixtureGroup are ignored.
            if (fixtureObject is Fixture)
            {
                ((Fixture)fixtureObject).DeleteFixtureAndAssociatedLoadsFromProject();
            }
            else if (fixtureObject is FixtureGroup)
            {
                ((FixtureGroup)fixtureObject).DeleteFixtureGroupAndAssociatedLoadsFromProject();
            }
        }

        /// <summary>
        /// Determines if the given object <paramref name="fixture"/> has any associated devices
        /// </summary>
        /// <param name="fixture"> Fixture object </param>
        /// <param name="isDeleteFromProject">If it is <c>true</c> message will inform user that it will be deleted from project else it is from floor plan</param>
        /// <returns>
        /// true if there are associated devices, else false
        /// </returns>
        private bool CheckIfCanBeDeleted(ProjectDomainObjectBase fixture, bool isDeleteFromProject)
        {
            // Returns true only when the user confirms; a null entry returns false without any
            // dialog.
            var result = false;
            if (fixture != null)
            {
                // Starts as a refusal, so any answer other than Delete means no.
                var messageResult = CustomDialogResults.NoToAll;

                // A group yields null here, and the property pattern below then skips the
                // assignment check for it.
                var visitor = fixture as Fixture;
                // Entries with activated devices get a continue/cancel warning instead of the
                // delete prompt, and that answer alone decides the result.
                if (DeviceUtils.IsAssociatedSmartLampActivated(visitor) ||
                    (visitor is { ObservableAssociatedFixtureAssignments: { } } && visitor.ObservableAssociatedFixtureAssignments.Any(fa => DeviceUtils.IsCCXControllerActivated(fa))))
                {
                    result = this.MessageDialogService.ShowContinueCancel(languageManager.GetString(I18NStringKey.DE33123),
                        languageManager.GetString(I18NStringKey.DE13982, fixture.Name), CustomDialogProminentButton.Second) ==
                                    CustomDialogResults.Continue;
                    return result;
                }

                if (isDeleteFromProject)
                {
                    // Deleting from the project uses the delete-all prompt, naming the entry.
                    string message = languageManager.GetString(I18NStringKey.DE31422, fixture.Name);
                    messageResult = this.MessageDialogService.ShowDeleteAllCancel(message, CustomDialogProminentButton.Third);
                }
                else
                {
                    // Deleting from the floor uses the delete prompt, naming the entry and the
                    // selected floor.
                    string message = languageManager.GetString(I18NStringKey.DE29145, fixture.Name, SelectedFloor.Name);
                    messageResult = this.MessageDialogService.ShowDeleteCancel(message, CustomDialogProminentButton.Third);
                }

                // Only Delete, which the delete and delete-all buttons both answer, counts as confirmation.
                result = (messageResult == CustomDialogResults.Delete);
            }

            return result;
        }

        /// <summary>
        /// If SelectedFixture is a fixture or fixture group, return its fixture data template.
        /// Or if all selected shapes share one template, then return the template.
        /// 
        /// Return null if multiple selected shapes have different templates.
        /// </summary>
        /// <returns>The fixture data by searching for selected shapes</returns>
        public ProjectDomainObjectBase GetFixtureShapeTemplate()
        {
            // Stays null unless every selected shape is a fixture shape with the same first
            // template.
            ProjectDomainObjectBase shapeTemplate = null;

            ProjectDomainObjectBase currentTemplate = null;
            bool shareOneTemplate = true;

            // With no canvas there is no selection to inspect, and null is returned.
            if (FloorPlanCanvas != null)
            {
                // Any non-fixture shape, a shape without a template, or a second distinct template
                // ends the scan with no result. Example: two selected fixture shapes sharing
                // template T give T, T and U give null, and an empty selection gives null because
                // currentTemplate stays null.
                foreach (var graphicalObject in FloorPlanRenderer.Instance.GetSelectedGraphicalItems(FloorPlanCanvas))
                {
                    // A null item skips this test but then fails the interface cast below, which
                    // ends the scan.
                    if (graphicalObject != null && !graphicalObject.GraphicalItemType.IsFixture())
                    {
                        shareOneTemplate = false;
                        break;
                    }

                    IGraphicalDomainObject graphicalDomainObject = graphicalObject as IGraphicalDomainObject;
                    if (graphicalDomainObject != null && graphicalDomainObject.GetAssociatedTemplate() != null)
                    {
                        if (currentTemplate == null)
                        {
                            // Only the first associated template of each shape is compared.
                            currentTemplate = graphicalDomainObject.GetAssociatedTemplate().FirstOrDefault();
                            if (currentTemplate == null)
                            {
                                shareOneTemplate = false;
                                break;
                            }
                        }
                        else
                        {
                            // Templates are compared by reference.
                            if (graphicalDomainObject.GetAssociatedTemplate().FirstOrDefault() == currentTemplate)
                            {
                                continue;
                            }

                            shareOneTemplate = false;
                            break;
                        }
                    }
                    else
                    {
                        shareOneTemplate = false;
                        break;
                    }
                }

                if (shareOneTemplate)
                {
                    // The as-cast returns null for a template that is not a
                    // ProjectDomainObjectBase.
                    shapeTemplate = currentTemplate as ProjectDomainObjectBase;
                }
            }

            return shapeTemplate;
        }
    }
}
