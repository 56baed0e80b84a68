/*
 * Holds one area's occupancy settings and keeps them in step with the area's occupancy group, its
 * sensors, its ancestor areas and the project-wide state. InitializeOccupancyGroupSettings copies
 * the group's levels and then runs UpdateSettingsWithOccupancyGroupValues, which chooses sensor or
 * after-hours values depending on the area's control type. UpdateSettingsWithDefaultValues runs
 * after a sensor change: it derives the control type from sensor counts and then resets timeouts
 * by different rules for the default group and for user-defined groups. Both paths finish by
 * rebuilding the programming-type lists on ancestor areas, raising change events up to the root
 * and refreshing the ProjectModelView singleton. Many steps write backing fields directly and then
 * raise the matching property-change event by hand at Render priority.
 */
namespace Belridor.Gulliver.ModelViews.Utilities
{
  #region NameSpace
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using DomainObjects;
  using static DomainObjects.Area;
  using Infrastructure.Configuration;
  using InfoObjects;
  using InfoObjects.ModelInfo;
  using InfoObjects.ReferenceInfo;
  using UIFramework;
  #endregion NameSpace

  /// <summary>
  /// Area Occupancy spettings model class
  /// </summary>
  public partial class AreaOccupancySettings : NotifiableDependencyObjectBase
  {
    #region Private Properties

    #region Private Static Properties

    /// <summary>
    /// Stores all occupancy programming types
    /// </summary>
    private static IList<OccupancyProgrammingType> allOccupancyProgrammingTypes;

    #endregion Private Static Properties

    /// <summary>
    /// Stores occupancy programming types
    /// </summary>
    private IList<OccupancyProgrammingType> occupancyProgrammingTypes;

    /// <summary>
    /// Stores occupnacy control types
    /// </summary>
    private static IList<OccupancyControlType> occupancyControlTypes;

    /// <summary>
    /// Stores after hour control type
    /// </summary>
    private OccupancyControlType? afterHourControlType;

    /// <summary>
    /// Stores mixed occupancy programming type
    /// </summary>
    private OccupancyProgrammingType? mixedOccupancyProgrammingType;

    /// <summary>
    /// Stores mixed after hour control type
    /// </summary>
    private OccupancyControlType? mixedAfterHourControlType;

    /// <summary>
    /// Stores occupied level string
    /// </summary>
    private string occupiedLevelString;

    /// <summary>
    /// Stores warning level string
    /// </summary>
    private string warningLevelString;

    /// <summary>
    /// Stores unoccupied level string
    /// </summary>
    private string unoccupiedLevelString;

    /// <summary>
    /// Stores occupancy group name
    /// </summary>
    private string occupancyGroupName;

    /// <summary>
    /// Stores grace period value
    /// </summary>
    private bool? gracePeriod;

    /// <summary>
    /// Stores precondition value
    /// </summary>
    private bool? preCondition;

    /// <summary>
    /// Stores total timeout value
    /// </summary>
    private int? totalTimeout;

    /// <summary>
    /// Stores short cycle timeout value
    /// </summary>
    private int? sensorManualTimeout;

    /// <summary>
    /// Stores pre warning level time in minutes
    /// </summary>
    private int? warningLevelTimeoutInMinutes;

    /// <summary>
    /// Stores unoccupied level
    /// </summary>
    private int? unoccupiedLevel;

    /// <summary>
    /// Stores occupied level 
    /// </summary>
    private int? occupiedLevel;

    /// <summary>
    /// Stores warning level
    /// </summary>
    private int? warningLevel;

    /// <summary>
    /// Stores area occupancy control type
    /// </summary>
    private OccupancyControlType? areaOccupancyControlType;

    /// <summary>
    /// Stores area occupancy programming type
    /// </summary>
    private OccupancyProgrammingType? areaOccupancyProgrammingType;

    /// <summary>
    /// Stores occupancy level collection
    /// </summary>
    private IList<ParameterValueDisplayObject> occupiedLevelCollection;

    /// <summary>
    /// Stores unoccupancy level collection
    /// </summary>
    private IList<ParameterValueDisplayObject> unoccupiedLevelCollection;

    /// <summary>
    /// Pre warning timeout collection in minutes
    /// </summary>
    private IList<int> warningLevelTimeCollection;

    /// <summary>
    /// Total timeout collection in minutes
    /// </summary>
    private static IList<int> totalTimeoutCollection;    

    /// <summary>
    /// Default timeout for occupancy
    /// </summary>
    private const int DefaultTotalTimeoutForOccupancy = 15;

    /// <summary>
    /// Default timeout for after hours.
    /// </summary>
    private const int DefaultTotalTimeoutForAfterHours = 60;

    /// <summary>
    /// Value of Off Level
    /// </summary>
    private const int OffLevelValue = 65296;
    /// <summary>
    /// False until InitializeOccupancyGroupSettings finishes, which sets it in a finally block even
    /// if copying throws; while it is false, UpdateSettingsWithOccupancyGroupValues queues the
    /// ancestor recalculation on the dispatcher instead of running it at once.
    /// </summary>
    private bool occupancySettingsInitialized;
        /// <summary>
        /// Starts as an empty list, so it is never null; SetSensorManualTimeout calls First() on
        /// the SensorManualTimeoutCollection property, and First() throws on an empty sequence.
        /// </summary>
        private System.Collections.Generic.IList<int> sensorManualTimeoutCollection = new System.Collections.Generic.List<int>();

    /// <summary>
    /// Priority for the deferred ancestor recalculation queued before initialization completes;
    /// Normal ranks above the Render priority used for the property events raised in this class.
    /// </summary>
    private System.Windows.Threading.DispatcherPriority dispatcherPriority = System.Windows.Threading.DispatcherPriority.Normal;

    /// <summary>
    /// Stores percentage level string
    /// </summary>
    private const string PercentageLevelString = "{0} %";

    /// <summary>
    /// Indicates whether area has only wall station sensor
    /// </summary>
    private bool areaHasOnlyVacancySensor = false;

    /// <summary>
    /// Refreshed from Area.HasOccupancySensorParticipatingInAreaOccupancy at the end of both update
    /// paths, and ORed with the project flag in UpdateAreaHasAfterHourEnabled.
    /// </summary>
    private bool areaHasOccupancySensor;

    /// <summary>
    /// True only when AfterHourControlType equals AfterHours, as set in
    /// UpdateAreaHasAfterHourEnabled.
    /// </summary>
    private bool areaHasAfterHourEnabled;

    #endregion Private Properties

    #region Public Methods
    /// <summary>
    /// Initializes a new instance of the <see cref="AreaOccupancySettings" /> class.
    /// </summary>
    /// <param name="associatedAreaModelView">Associated Area Lightmodel</param>
    public AreaOccupancySettings(AreaModelView associatedAreaModelView)
           : base()
    {
      // Only the area is stored here; no group values are read until
      // InitializeOccupancyGroupSettings is called.
      AssociatedAreaModelView = associatedAreaModelView;
    }

    /// <summary>
    /// Method used to initialize group setting
    /// </summary>
    internal void InitializeOccupancyGroupSettings()
    {
      // The finally block below marks the settings initialized whether or not copying from the
      // group succeeds.
      try
      {
        // For this one product type the flag is set before copying, so
        // UpdateSettingsWithOccupancyGroupValues runs its ancestor recalculation at once instead
        // of through the dispatcher.
        if (GulliverConfiguration.Instance.ProductType == ProductType.QuantumResi)
        {
          occupancySettingsInitialized = true;
        }

        // Only leaf areas that have a group take group values; any other area is simply marked
        // initialized.
        if (this.AssociatedAreaModelView.IsLeaf &&
          this.AssociatedAreaModelView.OccupancyGroupModelView != null)
        {
          this.GracePeriod = this.AssociatedAreaModelView.OccupancyGroupModelView.GracePeriod;
          this.PreCondition = this.AssociatedAreaModelView.OccupancyGroupModelView.PreCondition;
          // Raw group levels become display strings by looking them up in a level collection; the
          // warning level is looked up in the occupied-level collection, not in a collection of
          // its own.
          this.OccupiedLevelString = GetParameterDisplayStringForValue(this.OccupiedLevelCollection, this.AssociatedAreaModelView.OccupancyGroupModelView.OccupiedLevel);
          this.UnoccupiedLevelString = GetParameterDisplayStringForValue(this.UnoccupiedLevelCollection, this.AssociatedAreaModelView.OccupancyGroupModelView.UnoccupiedLevel);
          this.WarningLevelString = GetParameterDisplayStringForValue(this.OccupiedLevelCollection, this.AssociatedAreaModelView.OccupancyGroupModelView.WarningLevel);
          // Runs after the level strings are set, then pushes the after-hours flag to the project.
          UpdateSettingsWithOccupancyGroupValues();
          UpdateAreaHasAfterHourEnabled();
        }
      }
      finally
      {
        occupancySettingsInitialized = true;
      }
    }
    /// <summary>
    /// Recomputes this area's after-hours flag and sends three combined flags to the project; each
    /// one is ORed with the project's current value, so a flag the project already reports as true
    /// is passed back as true.
    /// </summary>
    private void UpdateAreaHasAfterHourEnabled()
    {
      AreaHasAfterHourEnabled = AfterHourControlType == OccupancyControlType.AfterHours;

      bool afterHours = areaHasAfterHourEnabled || ProjectModelView.GetInstance.ProjectHasAfterHourEnabled;
      bool occupancySensor = AreaHasOccupancySensor || ProjectModelView.GetInstance.ProjectHasAnyOccupancySensor;
      // True when this area has either participating occupancy sensors or vacancy sensors, or when
      // the project already reports any such sensor.
      bool occVacSensor = this.AssociatedAreaModelView.OccupancySensorParticipatingInAreaOccupancyCount > 0 ||
        this.AssociatedAreaModelView.VacancySensorCount > 0 ||
        ProjectModelView.GetInstance.ProjectHasAnyOccVacSensor;

      ProjectModelView.GetInstance.UpdateProjectOccupancySetting(afterHours, occupancySensor, occVacSensor);
    }

    /// <summary>
    /// Method used to update control type and programming type settings with occupancy group values
    /// </summary>
    private void UpdateSettingsWithOccupancyGroupValues()
    {
      // Both backing fields are cleared without notification, so the property assignments below
      // start from null.
      this.areaOccupancyControlType = null;
      this.areaOccupancyProgrammingType = null;

      // Sensor control clears the after-hours values and takes the programming type from the
      // group; every other control type takes the after-hours branch below.
      if (this.AssociatedAreaModelView.AreaOccupancyControlType == OccupancyControlType.Sensor)
      {
        this.MixedAfterHourControlType = null;
        this.afterHourControlType = null;
        // Raised by hand because the backing field was set directly above.
        RaisePropertyChangedEventAsync("AfterHourControlType", System.Windows.Threading.DispatcherPriority.Render);

        // Set Area control type and programming type
        this.AreaOccupancyControlType = this.AssociatedAreaModelView.AreaOccupancyControlType;
        this.MixedOccupancyProgrammingType = this.AssociatedAreaModelView.OccupancyGroupModelView.OccupancyProgrammingType;
        this.AreaOccupancyProgrammingType = this.MixedOccupancyProgrammingType;
        // Refreshes the programming-type choices, for this area and its ancestors, before the
        // timeouts are worked out.
        UpdateParentAreasOnOccVacSensorTypeChange();

        // if sensor manual timeout is null then default it to 8 in case of LHI and RPM.
        // else 15 minutes when containing wireless occ sensor or wired screaming cowbird hybrid sensor.
        if (!this.AssociatedAreaModelView.OccupancyGroupModelView.SensorManualTimeout.HasValue)
        {
          // No manual timeout is stored, so a default is chosen and written back to the group; for
          // the product family checked next, total = SensorTimeout + manual (for example 7 + 8 =
          // 15), and otherwise the total is the fixed 15.
          this.SetSensorManualTimeout();
          if (GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3())
          {
            this.TotalTimeout = this.AssociatedAreaModelView.OccupancyGroupModelView.SensorTimeout + SensorManualTimeout;
          }
          else
          this.TotalTimeout = DefaultTotalTimeoutForOccupancy;
        }
        else
        {
          // if sensorShortCycleTimeout is not one of the element
          // in the SensorShortCycleTimeoutCollection then
          // default the value as in the designer and update group with this default value.
          if (this.SensorManualTimeoutCollection.Contains((int)this.AssociatedAreaModelView.OccupancyGroupModelView.SensorManualTimeout.Value))
          {
            // The stored value is valid, so it is kept; for example, manual 8 with SensorTimeout 7
            // gives TotalTimeout 15.
            this.SensorManualTimeout = this.AssociatedAreaModelView.OccupancyGroupModelView.SensorManualTimeout;
            this.TotalTimeout = this.AssociatedAreaModelView.OccupancyGroupModelView.SensorTimeout + SensorManualTimeout;
          }
          else
          {
            // Get the sensor short cycle timeout from shortCycleTimeout Collection
            // and set this value to occ group and lightmodel.
            this.SetSensorManualTimeout();
            // The stored value is not in the collection, so SetSensorManualTimeout replaces it in
            // both the area and the group before the total is summed.
            this.TotalTimeout = SensorManualTimeout + this.AssociatedAreaModelView.OccupancyGroupModelView.SensorTimeout;
          }
        }
      }
      else
      {
        //Update the After-Hour settings lightmodel based on occ group values
        if (this.AssociatedAreaModelView.OccupancyGroupModelView.AfterHoursTimeout == 0 && this.AssociatedAreaModelView.AreaOccupancyControlType == OccupancyControlType.AfterHours)
        {
          // After-hours control with a zero after-hours timeout is turned into None on the area
          // model view itself, so the assignments below see None.
          this.AssociatedAreaModelView.AreaOccupancyControlType = OccupancyControlType.None;
        }

        // The same control type goes into the mixed value, the after-hour type and the area type,
        // in that order.
        this.MixedAfterHourControlType = this.AssociatedAreaModelView.AreaOccupancyControlType;
        this.AfterHourControlType = this.MixedAfterHourControlType;
        this.AreaOccupancyControlType = this.MixedAfterHourControlType;
        this.MixedOccupancyProgrammingType = null;
        this.areaOccupancyProgrammingType = null;
        // The programming-type backing field was cleared without its setter, so the change event
        // is raised here.
        RaisePropertyChangedEventAsync("AreaOccupancyProgrammingType", System.Windows.Threading.DispatcherPriority.Render);

        this.WarningLevelTimeout = this.AssociatedAreaModelView.OccupancyGroupModelView.WarningLevelTimeout;
        // Total is warning timeout plus after-hours timeout; for example 5 + 55 gives 60.
        this.TotalTimeout = (int)(this.AssociatedAreaModelView.OccupancyGroupModelView.WarningLevelTimeout + this.AssociatedAreaModelView.OccupancyGroupModelView.AfterHoursTimeout);
      }

      // Before initialization the ancestor recalculation is queued on the dispatcher at
      // dispatcherPriority; afterwards it runs synchronously.
      if (!this.occupancySettingsInitialized)
      {
        this.Dispatcher.BeginInvoke(new Action(() =>
        {
          RecalculateAfterHourAndRaiseDoesAreaHaveMixedPropertyChangeforParent();
        }), this.dispatcherPriority);
      }
      else
      {
        RecalculateAfterHourAndRaiseDoesAreaHaveMixedPropertyChangeforParent();
      }
      // Set last, so the sensor flag reflects the area's current sensors after either branch.
      this.AreaHasOccupancySensor = this.AssociatedAreaModelView.Area.HasOccupancySensorParticipatingInAreaOccupancy();
    }

    /// <summary>
    /// Recalculates the ancestors first and only then raises DoesAreaHaveMixedControlType on them,
    /// so listeners read the values that were just recalculated.
    /// </summary>
    private void RecalculateAfterHourAndRaiseDoesAreaHaveMixedPropertyChangeforParent()
    {
      RecalculateAfterHourControlTypeAndOccupancyProgrammingTypeOnTree(this.AssociatedAreaModelView.ParentAreaModelView);
      RaiseDoesAreaHaveMixedControlTypePropertyChangeOnParentAreas(this.AssociatedAreaModelView.ParentAreaModelView);
    }

    /// <summary>
    /// Picks 8 if the collection has it, otherwise the first element; a wireless sensor, or else a
    /// wired ScreamingCowbird sensor, raises the pick to 15 when 15 is in the collection. Example:
    /// {5, 8, 15} with a wireless sensor gives 15, without one gives 8; {10, 20} gives 10.
    /// </summary>
    private void SetSensorManualTimeout()
    {
      int defaultShortCycleTimeout = this.SensorManualTimeoutCollection.Contains(8) ?
        8 : this.SensorManualTimeoutCollection.First();

      if (this.IsWirelessSensorPresent() && SensorManualTimeoutCollection.Contains(DefaultTotalTimeoutForOccupancy))
      {
        defaultShortCycleTimeout = DefaultTotalTimeoutForOccupancy;
      }
      else if (this.IsWiredScreamingCowbirdSensorPresent() && SensorManualTimeoutCollection.Contains(DefaultTotalTimeoutForOccupancy))
      {
        defaultShortCycleTimeout = DefaultTotalTimeoutForOccupancy;
      }

      this.SensorManualTimeout = defaultShortCycleTimeout;
      // Written back so that the group and the area hold the same manual timeout.
      this.AssociatedAreaModelView.OccupancyGroupModelView.SensorManualTimeout = this.SensorManualTimeout;
    }

    /// <summary>
    /// Restricts this area's programming types to Vacancy when it has vacancy sensors only,
    /// restores the full list when it has occupancy sensors, then rebuilds the lists on its
    /// ancestors.
    /// </summary>
    private void UpdateParentAreasOnOccVacSensorTypeChange()
    {
      int vacancySensorCount = GetVacancySensorCount();
      uint nonVacancySensorCount = this.AssociatedAreaModelView.OccupancySensorParticipatingInAreaOccupancyCount;

      // With no sensors of either kind, this area's list is left untouched, but the ancestors are
      // still updated.
      if (vacancySensorCount != 0 || nonVacancySensorCount != 0)
      {
        // Example: 2 vacancy sensors and 0 participating occupancy sensors leave the list as just
        // Vacancy.
        if (vacancySensorCount > 0 && nonVacancySensorCount == 0)
        {
          this.OccupancyProgrammingTypes.Clear();
          this.OccupancyProgrammingTypes.Add(OccupancyProgrammingType.Vacancy);
        }
        else if (!this.OccupancyProgrammingTypes.Contains(OccupancyProgrammingType.Occupancy) ||
          !this.OccupancyProgrammingTypes.Contains(OccupancyProgrammingType.Vacancy))
        {
          this.OccupancyProgrammingTypes.Clear();
          // Adds every enum value, which includes both Occupancy and Vacancy.
          foreach (OccupancyProgrammingType programmingType in Enum.GetValues(typeof(OccupancyProgrammingType)))
          {
            this.OccupancyProgrammingTypes.Add(programmingType);
          }
        }

        RaisePropertyChangedEventAsync("OccupancyProgrammingTypes", System.Windows.Threading.DispatcherPriority.Render);
      }

      UpdateParentOccupancyProgrammingTypes();
    }

    /// <summary>
    /// Walks upward from this area (or from its parent, if it is a leaf) and stops before the root,
    /// giving each node the union of the lists of its sensor-controlled leaves.
    /// </summary>
    internal void UpdateParentOccupancyProgrammingTypes()
    {
      AreaModelView node = AssociatedAreaModelView;
      if (AssociatedAreaModelView.IsLeaf)
      {
        node = AssociatedAreaModelView.ParentAreaModelView;
      }

      // When the starting node is already the root, nothing is updated.
      while (!node.IsRoot)
      {
        IEnumerable<OccupancyProgrammingType> occupancyProgrammingTypes = new List<OccupancyProgrammingType>();
        foreach (AreaModelView leaf in node.GetAllLeafAreas(false))
        {
          // Leaves under None or AfterHours control add nothing, so a node with no
          // sensor-controlled leaves gets an empty list.
          if (leaf.AreaOccupancyControlType == OccupancyControlType.Sensor)
          {
            occupancyProgrammingTypes = occupancyProgrammingTypes.Union(leaf.AreaOccupancySettings.OccupancyProgrammingTypes);
            // Scanning stops as soon as both main types are present, because further leaves cannot
            // remove them from the union.
            if (occupancyProgrammingTypes.Contains(OccupancyProgrammingType.Occupancy) &&
              occupancyProgrammingTypes.Contains(OccupancyProgrammingType.Vacancy))
            {
              break;
            }
          }
        }

        // The backing field is written directly on the ancestor, so its change event is raised by
        // hand on the next line.
        node.AreaOccupancySettings.occupancyProgrammingTypes = occupancyProgrammingTypes.ToList();
        node.AreaOccupancySettings.RaisePropertyChangedEventAsync("OccupancyProgrammingTypes", System.Windows.Threading.DispatcherPriority.Render);
        node = node.ParentAreaModelView;
      }
    } 

    /// <summary>
    /// Updates the occupied and unoccupied level from the occupancy group if it is the default group.
    /// </summary>
    internal void UpdateOccupiedAndUnoccupiedLevel()
    {
      // A user-defined group leaves the area's levels unchanged.
      if (AssociatedAreaModelView.OccupancyGroupModelView.IsDefaultGroup)
      {
        this.OccupiedLevel = this.AssociatedAreaModelView.OccupancyGroupModelView.OccupiedLevel;
        UnoccupiedLevel = AssociatedAreaModelView.OccupancyGroupModelView.UnoccupiedLevel;
      }
    }

    /// <summary>
    /// Called after a sensor change, with the sensor involved or null; it recomputes the control
    /// type, timeouts, the group's vacancy-only flag and the project and ancestor state.
    /// </summary>
    internal void UpdateSettingsWithDefaultValues(SensorBaseModelView sensorModelView)
    {
      OccupancyControlType defaultType = GetDefaultControlType();
      // Compared before the backing fields are cleared below; a change forces the default-group
      // timeouts to be reset.
      bool controlTypeChange = this.AreaOccupancyControlType != defaultType;
      UpdateParentAreasOnOccVacSensorTypeChange();

      //Refresh short timeout collection
      AssociatedAreaModelView.OccupancyGroupModelView.RefreshSensorManualTimeoutCollection();
      // Written only when different, so an unchanged type is not assigned again.
      if (AssociatedAreaModelView.AreaOccupancyControlType != defaultType)
      {
        AssociatedAreaModelView.AreaOccupancyControlType = defaultType;
      }

      // Cleared without notification, so the branch below sets control and programming types
      // starting from null.
      this.areaOccupancyControlType = null;
      this.areaOccupancyProgrammingType = null;
      if (AssociatedAreaModelView.AreaOccupancyControlType == OccupancyControlType.Sensor)
      {
        UpdateSettingsForSensor(controlTypeChange);
      }
      else
      {
        UpdateSettingsForNoneOrAfterHours();
      }
                       
      // The group's vacancy-only flag is refreshed when a vacancy sensor changed, or when the
      // group or this area was already vacancy-only, so that the flag can be cleared as well as
      // set.
      if ((sensorModelView != null && sensorModelView.SensorTypes == SensorTypes.VacancyWallStation)
            || ((sensorModelView != null && sensorModelView.SensorTypes == SensorTypes.Vacancy))
            || (AssociatedAreaModelView.OccupancyGroupModelView.IsGroupContainsAreaHavingVacancySensorOnly ||
            AreaHasOnlyVacancySensor))
      {
        AssociatedAreaModelView.OccupancyGroupModelView.RefreshIsGroupContainsAreaHavingVacancySensorOnly();
      }

      // Group settings are copied only for a user-defined group with more than one area.
      if (!AssociatedAreaModelView.OccupancyGroupModelView.IsDefaultGroup &&
        AssociatedAreaModelView.OccupancyGroupModelView.AssociatedArea.Count > 1)
      {
        CopyOccupancyGroupSettings(AssociatedAreaModelView.OccupancyGroupModelView);
      }

      // Updated before the project recalculation that follows, so the project sees this area's
      // current sensor state.
      this.AreaHasOccupancySensor = this.AssociatedAreaModelView.Area.HasOccupancySensorParticipatingInAreaOccupancy();
      ProjectModelView.GetInstance.CalculateProjectOccupancySettings();

      // The ancestor lists are rebuilt before DoesAreaHaveMixedControlType is raised on them, the
      // same order used in RecalculateAfterHourAndRaiseDoesAreaHaveMixedPropertyChangeforParent.
      RecalculateAfterHourControlTypeAndOccupancyProgrammingTypeOnTree(AssociatedAreaModelView.ParentAreaModelView);
      RaiseDoesAreaHaveMixedControlTypePropertyChangeOnParentAreas(AssociatedAreaModelView.ParentAreaModelView);
      RaisePropertyChangedEventAsync("IsRollbackFeatureEnabled", System.Windows.Threading.DispatcherPriority.Render);
    }

    /// <summary>
    /// Used for None or AfterHours: the after-hours values are reset first, and then the project
    /// flags are pushed.
    /// </summary>
    private void UpdateSettingsForNoneOrAfterHours()
    {
      UpdateSettingsOnRemovingSensor();
      UpdateAreaHasAfterHourEnabled();
    }

    /// <summary>
    /// The control and programming types are set before the sensors are checked, and the timeout
    /// rules then depend on whether the group is the default.
    /// </summary>
    private void UpdateSettingsForSensor(bool controlTypeChange)
    {
      UpdateOccupancyControlAndProgrammingTypeOnAddingSensor();
      UpdateAreaHasAfterHourEnabled();

      bool newWirelessSensorFound = IsWirelessSensorPresent();
      bool newWiredScreamingCowbirdSensorFound = IsWiredScreamingCowbirdSensorPresent();

      if (AssociatedAreaModelView.OccupancyGroupModelView.IsDefaultGroup)
      {
        UpdateSensorManualAndTotalTimeoutForDefaultGroup(controlTypeChange, newWirelessSensorFound, newWiredScreamingCowbirdSensorFound);
      }
      else if (!AssociatedAreaModelView.OccupancyGroupModelView.IsDefaultGroup)
      {
        UpdateSensorManualAndTotalTimeoutForUserDefinedGroup(newWirelessSensorFound, newWiredScreamingCowbirdSensorFound);
      }
    }

    /// <summary>
    /// A stored group timeout that is in the collection is kept; one that is not is replaced by the
    /// first element; with none stored, wireless or wired ScreamingCowbird sensors give total 15
    /// and manual 15, and other sensors give total 15 and manual 8.
    /// </summary>
    private void UpdateSensorManualAndTotalTimeoutForUserDefinedGroup(bool newWireLessSensorFound, bool newWiredScreamingCowbirdSensorFound)
    {
      if (AssociatedAreaModelView.OccupancyGroupModelView.SensorManualTimeout != null)
      {
        // if sensorShortCycleTimeout is not one of the element
        // in the SensorShortCycleTimeoutCollection then
        // default the value as first element in the collection and
        // consider on this value for calculating total timeout
        if (AssociatedAreaModelView.OccupancyGroupModelView.SensorManualTimeoutCollection.Contains((int)AssociatedAreaModelView.OccupancyGroupModelView.SensorManualTimeout))
        {
          // Example: manual 5 plus SensorTimeout 10 gives a total of 15.
          int totalTimeout = (int)AssociatedAreaModelView.OccupancyGroupModelView.SensorManualTimeout + (int)AssociatedAreaModelView.OccupancyGroupModelView.SensorTimeout;
          SetInternalTotalTimeout(totalTimeout, (int)AssociatedAreaModelView.OccupancyGroupModelView.SensorManualTimeout);
          SetInternalSensorManualTimeout(AssociatedAreaModelView.OccupancyGroupModelView.SensorManualTimeout);
        }
        else
        {
          // Both the total and the manual value fall back to the first element of the group's
          // collection.
          SetInternalTotalTimeout((AssociatedAreaModelView.OccupancyGroupModelView.SensorTimeout + AssociatedAreaModelView.OccupancyGroupModelView.SensorManualTimeoutCollection[0]),
            AssociatedAreaModelView.OccupancyGroupModelView.SensorManualTimeoutCollection[0]);
          SetInternalSensorManualTimeout(AssociatedAreaModelView.OccupancyGroupModelView.SensorManualTimeoutCollection[0]);
        }
      }
      else
      {
        // Wireless sensors are checked before wired ScreamingCowbird ones, but both give the same
        // values.
        if (newWireLessSensorFound)
        {
          SetInternalTotalTimeout(DefaultTotalTimeoutForOccupancy, DefaultTotalTimeoutForOccupancy);
          SensorManualTimeout = DefaultTotalTimeoutForOccupancy;
        }
        else if (newWiredScreamingCowbirdSensorFound)
        {
          SetInternalTotalTimeout(DefaultTotalTimeoutForOccupancy, DefaultTotalTimeoutForOccupancy);
          SensorManualTimeout = DefaultTotalTimeoutForOccupancy;
        }
        else
        {
          SetInternalTotalTimeout(DefaultTotalTimeoutForOccupancy, 8);
          SensorManualTimeout = 8;
        }
      }
    }

    /// <summary>
    /// Timeouts are reset only when the manual timeout is missing, no longer in the collection, or
    /// the control type has just changed; otherwise the current values stay.
    /// </summary>
    private void UpdateSensorManualAndTotalTimeoutForDefaultGroup(bool controlTypeChange, bool newWireLessSensorFound, bool newWiredScreamingCowbirdSensorFound)
    {
      if ((this.SensorManualTimeout == null ||
        !this.SensorManualTimeoutCollection.Contains((int)this.SensorManualTimeout)) || controlTypeChange)
      {
        // The backing total is cleared without notification before the new total is set.
        this.totalTimeout = null;
        if (newWireLessSensorFound)
        {
          int totalTimeout = GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3()  ? DefaultTotalTimeoutForOccupancy : DefaultTotalTimeoutForOccupancy;
          SetInternalTotalTimeout(totalTimeout, DefaultTotalTimeoutForOccupancy);
          SensorManualTimeout = DefaultTotalTimeoutForOccupancy;
        }
        else if (newWiredScreamingCowbirdSensorFound)
        {
          int totalTimeout = GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() ? DefaultTotalTimeoutForOccupancy : DefaultTotalTimeoutForOccupancy;
          SetInternalTotalTimeout(totalTimeout, DefaultTotalTimeoutForOccupancy);
          SensorManualTimeout = DefaultTotalTimeoutForOccupancy;
        }
        else
        {
          // With no wireless or ScreamingCowbird sensor, the manual timeout is 8; the total is 8
          // for the product family checked here and 15 otherwise.
          int totalTimeout = GulliverConfiguration.Instance.ProductType.IsQuantumResiOrRadioRa3() ? 8 : DefaultTotalTimeoutForOccupancy;
          SetInternalTotalTimeout(totalTimeout, 8);
          SensorManualTimeout = 8;
        }
      }
    }

    /// <summary>
    /// In a user-defined group that holds an after-hours area, this area follows the group's
    /// after-hours timeouts; otherwise it mirrors the area's control type and takes the defaults,
    /// 60 in total and Domain.DefaultWarningLevelTimeout as the warning timeout.
    /// </summary>
    private void UpdateSettingsOnRemovingSensor()
    {
      bool isAfterHourEnabled = AssociatedAreaModelView.OccupancyGroupModelView.IsAfterHoursEnabledAreaPresentInGroup;
      if (!AssociatedAreaModelView.OccupancyGroupModelView.IsDefaultGroup && isAfterHourEnabled == true)
      {
        UpdateAreaOccupancyControlType(OccupancyControlType.AfterHours, this);
        // Total = after-hours timeout + warning timeout, both taken from the group.
        SetInternalTotalTimeout(AssociatedAreaModelView.OccupancyGroupModelView.AfterHoursTimeout + AssociatedAreaModelView.OccupancyGroupModelView.WarningLevelTimeout, AssociatedAreaModelView.OccupancyGroupModelView.WarningLevelTimeout);
        WarningLevelTimeout = AssociatedAreaModelView.OccupancyGroupModelView.WarningLevelTimeout;
      }
      else
      {
        this.AfterHourControlType = AssociatedAreaModelView.AreaOccupancyControlType;
        this.MixedAfterHourControlType = this.AssociatedAreaModelView.AreaOccupancyControlType;
        AreaOccupancyControlType = this.AssociatedAreaModelView.AreaOccupancyControlType;
        SetInternalTotalTimeout(DefaultTotalTimeoutForAfterHours, Domain.DefaultWarningLevelTimeout);
        WarningLevelTimeout = Domain.DefaultWarningLevelTimeout;
      }

      // After-hours or None control has no programming type, so it is cleared and the event raised
      // by hand.
      this.MixedOccupancyProgrammingType = null;
      this.areaOccupancyProgrammingType = null;
      RaisePropertyChangedEventAsync("AreaOccupancyProgrammingType", System.Windows.Threading.DispatcherPriority.Render);
    }

    /// <summary>
    /// The after-hour values are cleared first; the area's control type and the group's programming
    /// type are then applied.
    /// </summary>
    private void UpdateOccupancyControlAndProgrammingTypeOnAddingSensor()
    {
      this.afterHourControlType = null;
      RaisePropertyChangedEventAsync("AfterHourControlType", System.Windows.Threading.DispatcherPriority.Render);

      this.MixedAfterHourControlType = null;
      AreaOccupancyControlType = this.AssociatedAreaModelView.AreaOccupancyControlType;
      MixedOccupancyProgrammingType = this.AssociatedAreaModelView.OccupancyGroupModelView.OccupancyProgrammingType;
      AreaOccupancyProgrammingType = this.AssociatedAreaModelView.OccupancyGroupModelView.OccupancyProgrammingType;
    }

    /// <summary>
    /// Sensor whenever any participating occupancy sensor or any vacancy sensor exists; with none,
    /// the type comes from OccupancyGroup.DefaultOccupancyControlType.
    /// </summary>
    private OccupancyControlType GetDefaultControlType()
    {
      OccupancyControlType defaultType = OccupancyControlType.Sensor;
      if (this.AssociatedAreaModelView.OccupancySensorParticipatingInAreaOccupancyCount == 0 && this.AssociatedAreaModelView.VacancySensorCount == 0)
      {
        defaultType = OccupancyGroup.DefaultOccupancyControlType;
      }

      return defaultType;
    }

    /// <summary>
    /// Returns true on the first sensor whose SensorBase, taken as a Sensor, reports
    /// IsRFOccVacSensor.
    /// </summary>
    public bool IsWirelessSensorPresent()
    {
      bool isWirelessSensorPresent = false;
      foreach (SensorBaseModelView sensorUI in AssociatedAreaModelView.SensorsAndCSDSensorsModelViewCollection)
      {
        if ((sensorUI.SensorBase as Sensor).IsRFOccVacSensor())
        {
          isWirelessSensorPresent = true;
          break;
        }
      }
      return isWirelessSensorPresent;
    }

    /// <summary>
    /// Only Occupancy and VacancyWallStation sensors are checked; the first whose model info
    /// reports IsScreamingCowbirdSensor ends the scan.
    /// </summary>
    private bool IsWiredScreamingCowbirdSensorPresent()
    {
      bool isWiredScreamingCowbirdSensorFound = false;
      foreach (SensorBaseModelView sensorUI in AssociatedAreaModelView.SensorsAndCSDSensorsModelViewCollection)
      {
        if (sensorUI.SensorTypes == SensorTypes.Occupancy || sensorUI.SensorTypes == SensorTypes.VacancyWallStation)
        {
          if (sensorUI.ModelInfo.IsScreamingCowbirdSensor())
          {
            isWiredScreamingCowbirdSensorFound = true;
            break;
          }
        }
      }
      return isWiredScreamingCowbirdSensorFound;
    }

    /// <summary>
    /// Any Occupancy or VacancyWallStation sensor counts here, whatever its model; other sensor
    /// types, including Vacancy, do not.
    /// </summary>
    public bool IsWiredSensorPresent()
    {
      bool isWiredSensorPresent = false;
      foreach(SensorBaseModelView sensorUI in AssociatedAreaModelView.SensorsAndCSDSensorsModelViewCollection)
      {
        if(sensorUI.SensorTypes == SensorTypes.Occupancy || 
          sensorUI.SensorTypes == SensorTypes.VacancyWallStation)
        {
          isWiredSensorPresent = true;
          break;
        }
      }

      return isWiredSensorPresent;
    }

    /// <summary>
    /// Method used to raise doesAreaHaveMixedControlType change event
    /// </summary>
    /// <param name="area">Area lightmodel</param>
    private static void RaiseDoesAreaHaveMixedControlTypePropertyChangeOnParentAreas(AreaModelView area)
    {
      // Raises the event on each ancestor up to, but not including, the root; when given the root,
      // it raises nothing.
      AreaModelView parent = area;
      while (!parent.IsRoot)
      {
        parent.AreaOccupancySettings.RaisePropertyChangedEventAsync("DoesAreaHaveMixedControlType", System.Windows.Threading.DispatcherPriority.Render);
        parent = parent.ParentAreaModelView;
      }
    }

    /// <summary>
    /// Method used to subsribe from occupancy group property change
    /// </summary>
    public void SubscribeFromOccupancyGroupPropertyChanged()
    {
      // Only leaf areas with a group subscribe, matching the areas that take group values in
      // InitializeOccupancyGroupSettings.
      if (this.AssociatedAreaModelView.IsLeaf &&
          this.AssociatedAreaModelView.OccupancyGroupModelView != null)
      {
        this.AssociatedAreaModelView.OccupancyGroupModelView.PropertyChanged += OccupancyGroupModelView_PropertyChanged;
      }
    }

    /// <summary>
    /// Method used to unsubscribe occupancy group property changed
    /// </summary>
    public void UnsubscribeFromOccupancyGroupPropertyChanged()
    {
      // Like the subscribe method, this checks IsLeaf and the group before detaching the handler.
      if (this.AssociatedAreaModelView.IsLeaf &&
          this.AssociatedAreaModelView.OccupancyGroupModelView != null)
      {
        this.AssociatedAreaModelView.OccupancyGroupModelView.PropertyChanged -= OccupancyGroupModelView_PropertyChanged;
      }
    }
    #endregion Public Methods
  }
}
