/*
 * Drives an occupancy preset assignment grid. It shows a read-only default row, depending on the
 * product type, ahead of the selected preset's own assignments, and builds the list of level
 * choices for the selected area from the preset type. Selection events set the area or sensor, the
 * preset container and the preset. Each preset change re-hooks the assignment listener, names the
 * default row, rebuilds both lists and installs a default sort. Later additions and removals are
 * copied into the grid list and published to other views. The default row's scene name reads and
 * writes the area's occupancy settings, and one flag per state reports whether the area's
 * occupancy programming differs from unaffected.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Data;
using System.Windows.Threading;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.CommonWpfControls;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework;
using PresetType = Belridor.Gulliver.ModelViews.PresetType;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    /// <summary>
    /// Fills in the base grid's hooks for validity, active view, deletion, clearing, event handling
    /// and sorting with occupancy-specific behaviour.
    /// </summary>
    public class OccupancyPresetAssignmentGridViewModel : PresetAssignmentGridViewModelBase
    {
        /// <summary>
        /// Comes from an area selection or from the container's programming area, and is cleared
        /// whenever a sensor is selected.
        /// </summary>
        private AreaModelView selectedArea;
        /// <summary>
        /// Is set only by the sensor-selection path and cleared when an area is selected.
        /// </summary>
        private SensorModelView selectedSensor;
        /// <summary>
        /// Built lazily by ReadOnlyPresetAssignments and reset to null by Initialize, so it is
        /// rebuilt on the next read.
        /// </summary>
        private Collection<ReadOnlyOccupancyDefaultPresetAssignment> readOnlyPresetAssignments;
        /// <summary>
        /// Backs the grid. PopulateOccupancyPresetAssignmentCollection replaces it with a new list,
        /// and the collection-changed handler edits it in place.
        /// </summary>
        private ObservableCollection<object> occupancyPresetAssignmentCollection;
        /// <summary>
        /// One instance is reused. It is cleared and refilled, so any binding keeps the same
        /// object.
        /// </summary>
        private ObservableCollection<ParameterValueDisplayObject> occupancySceneCollection;
        /// <summary>
        /// Cached display name for the default row's level. It is filled on first read and replaced
        /// by the setter.
        /// </summary>
        private string sceneName;
        /// <summary>
        /// Whether occupied programming differs from unaffected. The area and sensor paths both
        /// reset it to false before computing it.
        /// </summary>
        private bool occupiedProgrammingEffected;
        /// <summary>
        /// Whether unoccupied programming differs from unaffected, computed alongside the occupied
        /// flag.
        /// </summary>
        private bool unoccupiedProgrammingEffected;
        #region Constants

        /// <summary>
        /// The level names are passed to SetOccupancySettingsProperty. The matching String names
        /// are raised as change notices when that call reports an error.
        /// </summary>
        private const string OccupiedLevel = "OccupiedLevel";
        private const string OccupiedLevelString = "OccupiedLevelString";
        private const string UnoccupiedLevel = "UnoccupiedLevel";
        private const string UnoccupiedLevelString = "UnoccupiedLevelString";
        private const string WarningLevel = "WarningLevel";
        private const string WarningLevelString = "WarningLevelString";
        #endregion

        /// <summary>
        /// The default rows, which normally hold at most one row.
        /// </summary>
        private Collection<ReadOnlyOccupancyDefaultPresetAssignment> ReadOnlyPresetAssignments
        {
            get
            {
                // The collection is created on first read. It gets its single default row only
                // when the product check passes, so for other products it stays empty and every
                // Count > 0 guard in this class skips its work.
                if (readOnlyPresetAssignments == null)
                {
                    readOnlyPresetAssignments = new Collection<ReadOnlyOccupancyDefaultPresetAssignment>();
                    if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                    {
                        readOnlyPresetAssignments.Add(new ReadOnlyOccupancyDefaultPresetAssignment());
                    }
                }
                
                return readOnlyPresetAssignments;
            }
        }

        public ObservableCollection<object> OccupancyPresetAssignmentCollection
        {
            get
            {
                // Stays null until a preset is selected. After the first build, later rebuilds
                // replace the field directly, and callers raise the change notice themselves.
                if (occupancyPresetAssignmentCollection == null && SelectedPresetModelView != null)
                {
                    occupancyPresetAssignmentCollection = new ObservableCollection<object>();
                    PopulateOccupancyPresetAssignmentCollection();
                }

                return occupancyPresetAssignmentCollection;
            }
        }

        public ObservableCollection<ParameterValueDisplayObject> OccupancySceneCollection
        {
            get
            {
                // Every read clears and refills the choices from the current area and preset type.
                // It returns null if no area has been selected since the list was created.
                PopulateOccupancySceneCollection();
                return occupancySceneCollection;
            }
        }

        public AreaModelView SelectedArea
        {
            get { return selectedArea; }
            private set
            {
                // Only a real change updates the default row, the notices and the flags.
                if (selectedArea != value)
                {
                    selectedArea = value;
                    // Keeps the first default row pointed at the same area as the grid.
                    if (ReadOnlyPresetAssignments.Count > 0)
                    {
                        ReadOnlyPresetAssignments[0].SelectedArea = selectedArea;
                    }

                    RaisePropertyChangedEvent("SelectedArea");
                    // The flags are recomputed from the area's sensors before the combined flag is
                    // announced, so bindings read fresh values.
                    SetOccupancyProgrammingEffectedForArea();
                    RaisePropertyChangedEvent("OccupancyProgrammingEffected");
                }
            }
        }

        public SensorModelView SelectedSensor
        {
            get { return selectedSensor; }
            private set
            {
                // The flags are recomputed from the sensor's ancestor area rather than from the
                // area field, which the sensor path sets to null.
                if (selectedSensor != value)
                {
                    selectedSensor = value;
                    RaisePropertyChangedEvent("SelectedSensor");
                    SetOccupancyProgrammingEffectedForSensor();
                    RaisePropertyChangedEvent("OccupancyProgrammingEffected");
                }
            }
        }

        public override bool ShowInformationIcon
        {
            // Always false for this grid.
            get { return false; }
        }

        public bool OccupancyProgrammingEffected
        {
            get
            {
                // Warning presets and any other non-occupied type fall through to the unoccupied
                // flag.
                if (PresetContainerModelView.PresetType == PresetType.PressPreset)
                {
                    return occupiedProgrammingEffected;
                }

                return unoccupiedProgrammingEffected;
            }
        }

        private void SetOccupancyProgrammingEffectedForArea()
        {
            // Both flags start false, so a null area yields false for both.
            occupiedProgrammingEffected = false;
            unoccupiedProgrammingEffected = false;
            if (SelectedArea != null)
            {
                // A flag is true when any child sensor has an occupancy group with programming
                // other than unaffected for that state. Sensors with no group are skipped, and the
                // casts throw if an item is not an OccupancySensorModelView.
                occupiedProgrammingEffected =
                    SelectedArea.ChildOccupancySensor.Any(
                        sensor =>
                            ((OccupancySensorModelView)sensor).OccupancyGroupModelView != null &&
                            ((OccupancySensorModelView)sensor).OccupancyGroupModelView.HasProgrammingOtherThanUnaffected(
                                PresetType.PressPreset));
                unoccupiedProgrammingEffected =
                    SelectedArea.ChildOccupancySensor.Any(
                        sensor =>
                            ((OccupancySensorModelView)sensor).OccupancyGroupModelView != null &&
                            ((OccupancySensorModelView)sensor).OccupancyGroupModelView.HasProgrammingOtherThanUnaffected(
                                PresetType.ReleasePreset));
            }
        }

        private void SetOccupancyProgrammingEffectedForSensor()
        {
            // Both flags start false, so no sensor means no programming shown.
            occupiedProgrammingEffected = false;
            unoccupiedProgrammingEffected = false;
            if (SelectedSensor != null)
            {
                var selectedArea =
                    SelectedSensor.GetAncestorObject(ObjectType.Area) as AreaModelView;
                // Reads the whole area's occupancy group rather than one sensor's group.
                occupiedProgrammingEffected =
                    selectedArea.OccupancyGroupModelView.HasProgrammingOtherThanUnaffected(
                        PresetType.PressPreset);
                // With no group programming, the flag also turns true when the area's stored
                // occupied level differs from 65280. A null level reads as 0 through
                // GetValueOrDefault, so it also sets the flag (0 != 65280).
                if (!occupiedProgrammingEffected)
                {
                    occupiedProgrammingEffected = selectedArea.AreaOccupancySettings.OccupiedLevel.GetValueOrDefault() != 65280;
                }
                unoccupiedProgrammingEffected =
                    selectedArea.OccupancyGroupModelView.HasProgrammingOtherThanUnaffected(
                        PresetType.ReleasePreset);
                // Same fallback for the unoccupied level.
                if (!unoccupiedProgrammingEffected)
                {
                    unoccupiedProgrammingEffected = selectedArea.AreaOccupancySettings.UnoccupiedLevel.GetValueOrDefault() != 65280;
                }
            }
        }

        public override void Initialize()
        {
            base.Initialize();
            // Dropping the default rows after base initialization makes the next read rebuild them
            // under the current product type.
            readOnlyPresetAssignments = null;
        }

        protected override void ConfigureEventSubscriptions()
        {
            // Registers the handler for combined preset and container selections, with the preset
            // at index 0 and the container at index 1.
            SubscribeToEvent<ObjectSelectedEvent<List<NotifiableDependencyObjectBase>>,
            UIEventArgs<List<NotifiableDependencyObjectBase>>>(OnPresetContainerAndPresetSelected, null, false);
            base.ConfigureEventSubscriptions();
        }

        protected override bool IsValidPresetAvailable()
        {
            // A preset counts as available as soon as any programming model view is selected.
            return SelectedProgrammingModelView != null;
        }

        protected override bool IsCurrentViewActive(ProgramAction programAction)
        {
            // Only the occupancy programming action activates this grid.
            return programAction == ProgramAction.ProgramOccupancy;
        }

        protected override void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArgs)
        {
            // Flags are refreshed for the occupancy action before the base class reacts to the
            // change.
            if (eventArgs.Data == ProgramAction.ProgramOccupancy)
            {
                SetOccupancyProgrammingEffected(eventArgs);
            }
            base.OnProgramActionChanged(eventArgs);
        }

        protected override void SelectedPresetModelViewBeforeChanged()
        {
            // Detaches the listener from the outgoing preset, so its later changes no longer edit
            // this grid's list.
            if (SelectedPresetModelView!=null&&SelectedPresetModelView.PresetAssignmentModelViewCollection != null)
            {
                RemoveCollectionChangeListener(SelectedPresetModelView.PresetAssignmentModelViewCollection,
                                               PresetAssignmentModelViewCollection_CollectionChanged);
            }            
        }

        protected override void SelectedPresetModelViewChanged()
        {
            if (SelectedPresetModelView != null)
            {
                // Links the single default row to the newly selected preset.
                if (GulliverConfiguration.Instance.ProductType.IsQuantumOrMyRoomProduct())
                {
                    if (ReadOnlyPresetAssignments == null)
                    {
                        readOnlyPresetAssignments = new Collection<ReadOnlyOccupancyDefaultPresetAssignment>();
                    }

                    // Runs only when no default row already points at this preset.
                    if (!ReadOnlyPresetAssignments.Any(pa => pa.SelectedPresetModelViewForpreset == SelectedPresetModelView))
                    {
                        // With exactly one row, that row is retargeted rather than duplicated. A
                        // new row is added only when there are none or several, and the last row
                        // takes the preset.
                        if (ReadOnlyPresetAssignments.Count != 1)
                        {
                            readOnlyPresetAssignments.Add(new ReadOnlyOccupancyDefaultPresetAssignment());                         
                        }
                        readOnlyPresetAssignments.Last().SelectedPresetModelViewForpreset = SelectedPresetModelView;
                    }
                }

                if (SelectedPresetModelView.PresetAssignmentModelViewCollection != null)
                {
                    // Removing before adding leaves exactly one handler attached, even when the
                    // same preset is selected again.
                    RemoveCollectionChangeListener(SelectedPresetModelView.PresetAssignmentModelViewCollection,
                                                   PresetAssignmentModelViewCollection_CollectionChanged);

                    AddCollectionChangeListener(SelectedPresetModelView.PresetAssignmentModelViewCollection,
                                                PresetAssignmentModelViewCollection_CollectionChanged);
                    if (ReadOnlyPresetAssignments.Any(r => r.SelectedPresetModelViewForpreset == SelectedPresetModelView))
                    {

                        // Names the default row. Advanced conditional programming gets the
                        // advanced default name; otherwise the name follows the container's preset
                        // type.
                        if (SelectedPresetModelView.ParentModelView is AdvancedConditionalProgrammingModelView)
                        {
                            ReadOnlyPresetAssignments.FirstOrDefault(r => r.SelectedPresetModelViewForpreset == SelectedPresetModelView).PresetContainerDefaultName =
                                BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DefaultPresetContainerName_Advanced, null);
                        }
                        else
                        {
                            if (PresetContainerModelView.PresetType == PresetType.PressPreset)
                            {
                                ReadOnlyPresetAssignments.FirstOrDefault(r => r.SelectedPresetModelViewForpreset == SelectedPresetModelView).PresetContainerDefaultName =
                                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OccupiedParameter, null);
                            }
                            else if (PresetContainerModelView.PresetType == PresetType.ReleasePreset)
                            {
                                ReadOnlyPresetAssignments.FirstOrDefault(r => r.SelectedPresetModelViewForpreset == SelectedPresetModelView).PresetContainerDefaultName =
                                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UnoccupiedParameter, null);
                            }
                            else if (PresetContainerModelView.ProgrammingModelView.ProgrammingModelType == ProgrammingModelType.ClassicRa3 && PresetContainerModelView.PresetType == PresetType.WarningPreset)
                            {
                                ReadOnlyPresetAssignments.FirstOrDefault(r => r.SelectedPresetModelViewForpreset == SelectedPresetModelView).PresetContainerDefaultName =
                                    BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.DefaultPresetContainerName_WARNING, null);
                            }
                        }

                    }

                    // Both lists are rebuilt, then announced, so the grid and the level choices
                    // match the new preset.
                    PopulateOccupancyPresetAssignmentCollection();
                    PopulateOccupancySceneCollection();
                    OnPropertyChanged("OccupancyPresetAssignmentCollection");
                    OnPropertyChanged("OccupancySceneCollection");
                }

                // The grid list is an ObservableCollection, so its default view is a
                // ListCollectionView and the cast holds.
                var listCollectionView =
                    (ListCollectionView)CollectionViewSource.GetDefaultView(OccupancyPresetAssignmentCollection);
                if (listCollectionView != null)
                {
                    DefaultOccupancyPresetAssignmentGridSort sort = new DefaultOccupancyPresetAssignmentGridSort();
                    // Any column sort the user chose earlier is replaced by the default ordering.
                    listCollectionView.CustomSort = sort;
                }
                // The flag getter depends on the container's preset type, which may have changed
                // with this selection.
                OnPropertyChanged("OccupancyProgrammingEffected");
            }
        }

        protected override bool CanDeletePresetAssignment(PresetAssignmentModelView presetAssignmentModelView)
        {
            // An assignment can be deleted unless it is an OccupancyScene assignment under
            // advanced conditional programming. For example, an OccupancyScene under an ordinary
            // programming parent can be deleted.
            return (presetAssignmentModelView.AssignmentControlType != ControlType.OccupancyScene ||
                    !(presetAssignmentModelView.ParentModelView.ParentModelView is AdvancedConditionalProgrammingModelView));
        }

        /// <summary>
        /// Clears assignments by one of three paths: a shared press preset, a shared scene, or the
        /// general confirmation.
        /// </summary>
        protected override void ClearAllPresetAssignments(object parameter)
        {
            if (SelectedPresetModelView != null)
            {
                // Stays null unless the preset belongs to a ProgrammingModelView, and only then is
                // the general confirm-and-delete step reached.
                DomainObjectModelViewBase containerModelViewForDelete = null;
                string message;
                PresetModelView pressPresetModelView = GetPressPresetModelView();
                if (SelectedPresetModelView.ParentModelView is ProgrammingModelView)
                {
                    containerModelViewForDelete = SelectedPresetModelView.ParentModelView as ProgrammingModelView;
                    //in ProgrammingModelView, this ClearAllPresetAssignments is used for irregular presets.
                    //for press on and off, there are two presets and two confirmation messages.
                    //So we will clear all preset assignments for the shared scene.
                    if ((IsDoubleTapAction() || IsPressOffAction()) &&
                        pressPresetModelView != null && pressPresetModelView.IsShared && pressPresetModelView.PresetAssignmentModelViewCollection.Count > 0)
                    {
                        if (ConfirmToMakePressOnUnique())
                        {
                            ClearAllPresetAssignmentforSelectedPreset();
                        }

                        containerModelViewForDelete = null;
                    }
                }
                else if (SelectedPresetModelView.ParentModelView is ISharedSceneParentModelView &&
                    SelectedPresetModelView.IsShared && IsEditingAllowedForSharedScene())
                {
                    ClearAllPresetAssignmentforSelectedPreset();
                }

                if (containerModelViewForDelete != null)
                {
                    message = languageManager.GetString(I18NStringKey.PresetAssignmentClearWarning);
                    if (ConfirmDelete(message))
                    {
                        // Under advanced conditional programming, assignments that are occupancy
                        // settings survive the clear.
                        if (SelectedPresetModelView.ParentModelView is AdvancedConditionalProgrammingModelView)
                        {
                            SelectedPresetModelView.DeleteAllNonOccupancySettingPresetAssignments();
                        }
                        else
                        {
                            SelectedPresetModelView.DeleteAllPresetAssignments();
                        }
                    }
                }
            }
        }

        private void OnPresetContainerAndPresetSelected(UIEventArgs<List<NotifiableDependencyObjectBase>> args)
        {
            // Ignores events from other contexts and payloads with fewer than two items.
            if (args.UIContext == UIContext && args.Data.Count > 1)
            {
                PresetModelView presetModelViewForThisContainer = args.Data[0] as PresetModelView;
                if (presetModelViewForThisContainer != null)
                {
                    var presetContainerModelView = args.Data[1] as PresetContainerModelView;
                    if (presetContainerModelView != null)
                    {
                        // An area already chosen is kept. The container's programming area is used
                        // only as a fallback.
                        if (SelectedArea == null)
                        {
                            SelectedArea = presetContainerModelView.ProgrammingModelView?.AreaModelView;
                        }
                        // The container is assigned before the preset, because the preset-change
                        // handling in this class reads PresetContainerModelView.PresetType.
                        PresetContainerModelView = presetContainerModelView;
                        SelectedPresetModelView = presetModelViewForThisContainer;
                    }
                }
            }
        }

        private void PopulateOccupancyPresetAssignmentCollection()
        {
            // Does nothing until a preset with an assignment collection is selected, so the
            // previous list stays bound.
            if (SelectedPresetModelView?.PresetAssignmentModelViewCollection != null)
            {
                var tempList = new ObservableCollection<object>();
                // Default rows go first, and only when an area is selected and the preset is not
                // under advanced conditional programming. For example, one default row plus three
                // assignments gives four items with the default row at index 0 before sorting. A
                // sensor selection clears the area, so the sensor view lists no default row.
                if (SelectedArea != null)
                {
                    if (!(SelectedPresetModelView.ParentModelView is AdvancedConditionalProgrammingModelView))
                    {
                        foreach (var PresetAssignment in ReadOnlyPresetAssignments)
                        {
                            tempList.Add(PresetAssignment);
                        }
                    }                  
                }

                foreach (var presetAssignment in SelectedPresetModelView.PresetAssignmentModelViewCollection)
                {
                    tempList.Add(presetAssignment);
                }

                // Swaps in the finished list in one step. Callers then raise
                // OccupancyPresetAssignmentCollection themselves.
                occupancyPresetAssignmentCollection = tempList;
            }
        }

        private void PopulateOccupancySceneCollection()
        {
            // Without an area or a preset the previous choices are left untouched.
            if (SelectedArea != null && SelectedPresetModelView != null)
            {
                if (occupancySceneCollection == null)
                {
                    occupancySceneCollection = new ObservableCollection<ParameterValueDisplayObject>();
                }

                occupancySceneCollection.Clear();

                // Advanced conditional programming always offers the occupied levels, whatever the
                // preset type.
                if (SelectedPresetModelView.ParentModelView is AdvancedConditionalProgrammingModelView)
                {
                    foreach (var item in SelectedArea.AreaOccupancySettings.OccupiedLevelCollectionWithoutUnaffectedParameter)
                    {
                        occupancySceneCollection.Add(item);
                    }
                }
                else if (PresetContainerModelView.PresetType == PresetType.PressPreset)
                {
                    foreach (var item in SelectedArea.AreaOccupancySettings.OccupiedLevelCollectionWithoutUnaffectedParameter)
                    {
                        occupancySceneCollection.Add(item);
                    }

                    if (ReadOnlyPresetAssignments.Count > 0)
                    {
                        // Setting SceneName to the area's own string stores and announces it.
                        // Because the value equals the area's current string, the setter does not
                        // write it back.
                        SceneName = SelectedArea.AreaOccupancySettings.OccupiedLevelString;
                    }
                }
                else if (PresetContainerModelView.PresetType == PresetType.ReleasePreset)
                {
                    foreach (var item in SelectedArea.AreaOccupancySettings.UnoccupiedLevelCollectionWithoutUnaffectedParameter)
                    {
                        occupancySceneCollection.Add(item);
                    }
                    if (ReadOnlyPresetAssignments.Count > 0)
                    {
                        SceneName = SelectedArea.AreaOccupancySettings.UnoccupiedLevelString;
                    }
                }
                else if (PresetContainerModelView.ProgrammingModelView.ProgrammingModelType == ProgrammingModelType.ClassicRa3 && PresetContainerModelView.PresetType == PresetType.WarningPreset)
                {
                    foreach (var item in SelectedArea.AreaOccupancySettings.OccupiedLevelCollectionWithoutUnaffectedParameter)
                    {
                        occupancySceneCollection.Add(item);
                    }
                    if (ReadOnlyPresetAssignments.Count > 0)
                    {
                        SceneName = SelectedArea.AreaOccupancySettings.WarningLevelString;
                    }
                }
            }
        }

        public string SceneName
        {
            get
            {
                //If SceneName  is null, get the value from the area object
                if (string.IsNullOrEmpty(sceneName) && SelectedArea != null)
                {
                    if (PresetContainerModelView.PresetType == PresetType.WarningPreset)
                    {
                        sceneName = SelectedArea.AreaOccupancySettings.WarningLevelString;
                    }
                    else if (PresetContainerModelView.PresetType == PresetType.PressPreset)
                    {
                        sceneName = SelectedArea.AreaOccupancySettings.OccupiedLevelString;
                    }
                    else if (PresetContainerModelView.PresetType == PresetType.ReleasePreset)
                    {
                        sceneName = SelectedArea.AreaOccupancySettings.UnoccupiedLevelString;
                    }
                }

                return sceneName;
            }
            set
            {
                if (sceneName != value)
                {
                    // Changes are ignored unless a default row exists.
                    if (ReadOnlyPresetAssignments.Count > 0)
                    {
                        sceneName = value;

                        // Outside advanced conditional programming, the new value is written to
                        // the area's matching level, and only when it differs from the area's
                        // current string.
                        if (!(SelectedPresetModelView.ParentModelView is AdvancedConditionalProgrammingModelView))
                        {
                            if (PresetContainerModelView.PresetType == PresetType.WarningPreset
                                && SelectedArea.AreaOccupancySettings.WarningLevelString != value)
                            {
                                SetOccupancyLevel(WarningLevel, value, WarningLevelString);
                            }
                            else if (PresetContainerModelView.PresetType == PresetType.PressPreset
                                && SelectedArea.AreaOccupancySettings.OccupiedLevelString != value)
                            {
                                SetOccupancyLevel(OccupiedLevel, value, OccupiedLevelString);
                            }
                            else if (PresetContainerModelView.PresetType == PresetType.ReleasePreset
                                     && SelectedArea.AreaOccupancySettings.UnoccupiedLevelString != value)
                            {
                                SetOccupancyLevel(UnoccupiedLevel, value, UnoccupiedLevelString);
                            }
                        }

   
                    }
                }

                // The notice is raised on every set, even when the value was unchanged or ignored.
                OnPropertyChanged("SceneName");
            }
        }

        private void SetOccupancyLevel(string levelName, string value, string propertyName)
        {
            // When the area rejects the value, a change notice for the matching String property is
            // raised at ApplicationIdle priority, after pending dispatcher work.
            if (SelectedArea.AreaOccupancySettings.SetOccupancySettingsProperty(levelName, value).IsError)
            {
                RaisePropertyChangedEventAsync(propertyName, DispatcherPriority.ApplicationIdle);
            }
        }

        protected override void OnObjectSelected(UIEventArgs args)
        {
            // Handles three contexts. The main Program tab refreshes the flags only while
            // occupancy programming is the selected action.
            if (args.UIContext == UIContext.Application)
            {
                ApplicationMainTab applicationMainTab = args.Data as ApplicationMainTab;
                if (applicationMainTab != null && applicationMainTab == ApplicationMainTab.Program)
                {
                    if (ApplicationViewModel.Instance.SelectedProgramAction == ProgramAction.ProgramOccupancy)
                    {
                        SetOccupancyProgrammingEffected(args);
                    }
                }
            }
            else if (args.UIContext == QuantumResiUIContext.ConfigureAllAreas)
            {
                // An area coming back from the configure-all-areas context rebuilds both lists.
                if (args.Data is AreaModelView)
                {
                    OnAdvancedOccupancySettingsClosed(args);
                }
            }
            else if (args.UIContext == QuantumResiUIContext.DefineProgramOccupancy)
            {
                if (args.Data is SensorModelView)
                {
                    OnSelectedSensorChanged(args);
                }
                else if (args.Data is AreaModelView)
                {
                    OnSelectedAreaChanged(args);
                }
            }
            // Any selection carrying a preset container fills in the area if none is set, whatever
            // its context.
            var container = args.Data as PresetContainerModelView;
            if (container != null && SelectedArea == null)
            {
                SelectedArea = container.ProgrammingModelView?.AreaModelView;
            }
            base.OnObjectSelected(args);
        }

        private void OnSelectedAreaChanged(UIEventArgs args)
        {
            // The sensor is cleared first, so the area setter's flag computation is the last to
            // run.
            SelectedSensor = null;
            SelectedArea = args.Data as AreaModelView;
            OnAdvancedOccupancySettingsClosed(args);
        }

        private void OnSelectedSensorChanged(UIEventArgs args)
        {
            // Clearing the area also detaches the default row from it and resets both flags. The
            // sensor setter then recomputes them from the sensor's ancestor area.
            SelectedArea = null;
            SelectedSensor = args.Data as SensorModelView;
            // Rebuilt because the area is now null, so the default row drops out of the grid.
            PopulateOccupancyPresetAssignmentCollection();
            OnPropertyChanged("OccupancyPresetAssignmentCollection");
        }

        /// <summary>
        /// The argument is ignored, and nothing happens without a selected area. The notice is
        /// deferred to ApplicationIdle priority.
        /// </summary>
        private void SetOccupancyProgrammingEffected(object obj)
        {
            if (SelectedArea != null)
            {
                SetOccupancyProgrammingEffectedForArea();
                RaisePropertyChangedEventAsync("OccupancyProgrammingEffected", DispatcherPriority.ApplicationIdle);
            }
        }

        private void PresetAssignmentModelViewCollection_CollectionChanged(CollectionChangeEventArgs e)
        {
            // Each notification is handled through its first item only, at index 0 of NewItems or
            // OldItems. Add and Remove are copied into the grid list.
            if (e.Value.Action == NotifyCollectionChangedAction.Add)
            {
                var presetAssignment = (PresetAssignmentModelView)e.Value.NewItems[0];
                occupancyPresetAssignmentCollection.Add(presetAssignment);
            }
            else if (e.Value.Action == NotifyCollectionChangedAction.Remove)
            {
                var deletedPresetAssignment = (PresetAssignmentModelView)e.Value.OldItems[0];
                occupancyPresetAssignmentCollection.Remove(deletedPresetAssignment);
            }

            // Every change, including actions not copied into the list, is published with its
            // action as an occupancy programming modification.
            var args = new UICommunicationEventArgs(UIContext, QuantumResiUICommunicationType.OccupancyProgrammingModified, e.Value.Action);
            EventMessenger.PublishUICommunicationEvent(args);
        }
        private void OnAdvancedOccupancySettingsClosed(UIEventArgs args)
        {
            // Rebuilds and announces both lists after area settings change in the
            // configure-all-areas context.
            PopulateOccupancyPresetAssignmentCollection();
            PopulateOccupancySceneCollection();
            OnPropertyChanged("OccupancyPresetAssignmentCollection");
            OnPropertyChanged("OccupancySceneCollection");

        }

        protected override void CustomSort(DataGridCustomSortCellArgs cellArgs)
        {
            // A column sort from the grid replaces the default sort with one built from the
            // clicked cell. It is ignored while no preset is selected.
            if (SelectedPresetModelView != null)
            {
                var listCollectionView =
                    (ListCollectionView)CollectionViewSource.GetDefaultView(OccupancyPresetAssignmentCollection);
                OccupancyPresetAssignmentGridSort sort = new OccupancyPresetAssignmentGridSort(cellArgs, this);
                listCollectionView.CustomSort = sort;
            }
        }
    }
}
