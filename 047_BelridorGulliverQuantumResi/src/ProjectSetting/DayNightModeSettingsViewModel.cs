/*
 * Presents a residential project's day and night modes as two DayNightSettings objects and writes
 * the user's edits back into the project's natural shows. The daylight, soft white and
 * multi-channel shows are found by fixed template ids and cached the first time they are read. The
 * first curve guide of a show is read as the stored value, and every guide is written on each
 * edit. The settings are built once, when the project properties open, and only for an RA3
 * project. After that, property-change handlers send each edit to the shows, copy the stored value
 * back into the settings, and move the opposite mode's CCT limit so that day and night stay at
 * least 10 K apart.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    /// <summary>
    /// Represents the DayNightModeSettings view model
    /// </summary>
    public class DayNightModeSettingsViewModel : UIFramework.WpfCore.ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Holds exactly the day and night settings once InitializeSettings has run; the selection
        /// setter and the edit command walk this list to switch modes.
        /// </summary>
        private readonly ObservableList<DayNightSettings> settingsCollection = new ();
        /// <summary>
        /// These three fields are assigned once by ??= in their getters and are not cleared
        /// anywhere in this class.
        /// </summary>
        private NaturalShow daylightShow;
        private NaturalShow softWhiteShow;
        private NaturalShow multiChannelDayNightShow;
        /// <summary>
        /// Null until InitializeSettings runs; AreSettingsInitialized checks both of these before
        /// the settings are built.
        /// </summary>
        private DayNightSettings daySettings;
        private DayNightSettings nightSettings;

        /// <summary>
        /// When the time type changes to FixedTime, these offsets are passed to ChangeDayTime or
        /// ChangeNightTime in place of the offset the user held.
        /// </summary>
        private const int dayModeFixedTimeOffset = 420;
        private const int nightModeFixedTimeOffset = 1140;
        /// <summary>
        /// Smallest gap kept between the day and night CCT of the same show type: night maximum =
        /// day CCT − 10 and day minimum = night CCT + 10. For example, a soft white day CCT of 2700
        /// caps the night CCT at 2690.
        /// </summary>
        private const int fixedCCTOffset = 10;

        /// <summary>
        /// Each show is looked up by these template ids with First, which throws
        /// InvalidOperationException if the project has no matching show.
        /// </summary>
        private const uint softWhiteShowTemplateId = 201;
        private const uint daylightShowTemplateId = 202;
        private const uint multiChannelDayNightShowTemplateId = 203;
        /// <summary>
        /// Numbers of the soft white show steps that are handed to the day and night settings as
        /// their time steps.
        /// </summary>
        private const int rampUpStopStepNumber = 2;
        private const int rampDownStopStepNumber = 5;

        /// <summary>
        /// The setting whose row the edit command switches to Edit mode.
        /// </summary>
        private DayNightSettings selectedDayNightSetting;

        #endregion

        #region ICommunication Methods

        /// <summary>
        /// Configures the event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            // The base subscriptions are configured before this class adds its own.
            base.ConfigureEventSubscriptions();

            // The settings are created only in answer to this event, so every member that reads
            // DaySettings or NightSettings is used after the project properties have opened.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectPropertiesOpened, QuantumResiUICommunicationType.ProjectPropertiesOpened);
        }

        /// <summary>
        /// Configures the commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Bound to the screen's edit action; it relies on SelectedDayNightSetting being set
            // first.
            EnableDayNightTimeEditingCommand = new UIFramework.WpfCore.DelegateCommand<object>(EnableDayNightTimeEditing);
        }

        /// <summary>
        /// Gets or sets the EnableDayNightTimeEditingCommand.
        /// </summary>
        public ICommand EnableDayNightTimeEditingCommand { get; set; }

        #endregion

        #region Properties

        /// <summary>
        /// Every show lookup goes through the project singleton.
        /// </summary>
        private static Project Project => Project.Instance;

        /// <summary>
        /// Read fresh on each access, so the intensity updates reach every natural show the project
        /// holds at that moment, not just the three cached ones.
        /// </summary>
        private IEnumerable<NaturalShow> ShowsCollection => Project.ObservableNaturalShows as IEnumerable<NaturalShow>;

        /// <summary>
        /// Daylight Show
        /// </summary>
        public NaturalShow DaylightShow
        {
            get
            {
                // The first show with the daylight template id is cached; later calls return the
                // same object.
                daylightShow ??= ShowsCollection.First(show => show.NaturalShowTemplateID == daylightShowTemplateId);
                return daylightShow;
            }
        }

        /// <summary>
        /// Soft White Show
        /// </summary>
        public NaturalShow SoftWhiteShow
        {
            get
            {
                // Found and cached the same way as the daylight show.
                softWhiteShow ??= ShowsCollection.First(show => show.NaturalShowTemplateID == softWhiteShowTemplateId);
                return softWhiteShow;
            }
        }

        /// <summary>
        /// Multi channel Day Night Show
        /// </summary>
        public NaturalShow MultiChannelDayNightShow
        {
            get
            {
                // Found and cached the same way as the daylight show.
                multiChannelDayNightShow ??= ShowsCollection.First(show => show.NaturalShowTemplateID == multiChannelDayNightShowTemplateId);
                return multiChannelDayNightShow;
            }
        }

        /// <summary>
        /// Gets the settings collection.
        /// </summary>
        public ObservableList<DayNightSettings> SettingsCollection => settingsCollection;

        /// <summary>
        /// Gets or sets the SelectedDayNightSetting.
        /// </summary>
        public DayNightSettings SelectedDayNightSetting
        {
            get => selectedDayNightSetting;
            set
            {
                // When the selection really changes, every setting drops back to View mode, so
                // editing has to be enabled again through the command.
                if (selectedDayNightSetting != value)
                {
                    selectedDayNightSetting = value;
                    SettingsCollection.ForEach(setting => setting.Mode = ModelViewModes.View);
                }
            }
        }

        /// <summary>
        /// Gets the SoftWhiteDayCCT.
        /// </summary>
        public UInt32 SoftWhiteDayCCT
        {
            // Only guide 0 is read, because every CCT update writes the same value to all guides
            // of the show.
            get => SoftWhiteShow.ObservableNaturalShowCurveGuides[0].MaxCCT;

        }

        /// <summary>
        /// Gets the SoftWhiteNightCCT.
        /// </summary>
        public UInt32 SoftWhiteNightCCT
        {
            // Guide 0's MinCCT is the night value, the counterpart of the MaxCCT read above.
            get => SoftWhiteShow.ObservableNaturalShowCurveGuides[0].MinCCT;

        }

        /// <summary>
        /// Gets the DaylightDayCCT.
        /// </summary>
        public UInt32 DaylightDayCCT
        {
            // Guide 0's MaxCCT of the daylight show is the day value.
            get => DaylightShow.ObservableNaturalShowCurveGuides[0].MaxCCT;
        }

        /// <summary>
        /// Gets the DaylightNightCCT.
        /// </summary>
        public UInt32 DaylightNightCCT
        {
            // Guide 0's MinCCT of the daylight show is the night value.
            get => DaylightShow.ObservableNaturalShowCurveGuides[0].MinCCT;
        }

        /// <summary>
        /// Gets or sets the MultiChannelDayCCT.
        /// </summary>
        public UInt32 MultiChannelDayCCT
        {
            // Unlike the other CCT values, the multi-channel ones have setters; the day handler
            // writes through this setter.
            get => MultiChannelDayNightShow.ObservableNaturalShowCurveGuides[0].MaxCCT;
            set
            {
                // An unchanged value writes nothing; otherwise every curve guide gets the new
                // MaxCCT, so the guide 0 read in the getter agrees.
                if (value != MultiChannelDayCCT)
                {
                    MultiChannelDayNightShow.ObservableNaturalShowCurveGuides.ForEach(curveGuide =>
                    {
                        curveGuide.MaxCCT = value;
                    });
                }
            }
        }

        /// <summary>
        /// Gets or sets the MultiChannelNightCCT.
        /// </summary>
        public UInt32 MultiChannelNightCCT
        {
            // Guide 0's MinCCT of the multi-channel show is the night value.
            get => MultiChannelDayNightShow.ObservableNaturalShowCurveGuides[0].MinCCT;
            set
            {
                // Same pattern as the day setter, writing MinCCT on every guide.
                if (value != MultiChannelNightCCT)
                {
                    MultiChannelDayNightShow.ObservableNaturalShowCurveGuides.ForEach(curveGuide =>
                    {
                        curveGuide.MinCCT = value;
                    });
                }
            }
        }

        /// <summary>
        /// Gets the Day mode Intensity.
        /// </summary>
        public UInt32 DayIntensity
        {
            // Both mode intensities are read from the daylight show only, even though the updates
            // write the same value into every show.
            get => DaylightShow.ObservableNaturalShowCurveGuides[0].MaxIntensity.Value;

        }

        /// <summary>
        /// Gets the Night mode Intensity
        /// </summary>
        public UInt32 NightIntensity
        {
            // Night intensity is the MinIntensity of the daylight show's first guide.
            get => DaylightShow.ObservableNaturalShowCurveGuides[0].MinIntensity.Value;
        }

        /// <summary>
        /// Gets or sets NightSettings
        /// </summary>
        public DayNightSettings NightSettings
        {
            get => nightSettings;

            set
            {
                // A null assignment is ignored, so once initialised the settings can only be
                // replaced, never cleared, through this property.
                if (value is not null)
                {
                    nightSettings = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets DaySettings
        /// </summary>
        public DayNightSettings DaySettings
        {
            get => daySettings;

            set
            {
                // Same rule as NightSettings: a null value leaves the current day settings in
                // place.
                if (value is not null)
                {
                    daySettings = value;
                }
            }
        }

        /// <summary>
        /// Gets DayModeTimeOffset.
        /// </summary>
        public int DayModeTimeOffset => SoftWhiteShow.RampUpStopStep.TimeOffset;

        /// <summary>
        /// Gets DayModeTimeSettings.
        /// </summary>
        public BelridorTime DayModeTimeSettings => SoftWhiteShow.RampUpStopStep.TimeSettings;

        /// <summary>
        /// Gets NightModeTimeOffset.
        /// </summary>
        public int NightModeTimeOffset => SoftWhiteShow.RampDownStopStep.TimeOffset;

        /// <summary>
        /// Gets NightModeTimeSettings.
        /// </summary>
        public BelridorTime NightModeTimeSettings => SoftWhiteShow.RampDownStopStep.TimeSettings;

        #endregion

        #region Public Methods

        /// <summary>
        /// Writes the new maximum intensity into every curve guide of every project show. The
        /// finally block then copies the value read back from the daylight show into DaySettings,
        /// even when a write throws partway through. For example, setting 80 stores 80 in each
        /// guide's MaxIntensity, and DaySettings.Intensity then takes the stored value.
        /// </summary>
        private void UpdateDayModeIntensity(uint newIntensity)
        {
            // set intensity for all channels in common store. day mode has to be updated first.
            try
            {
                // day mode has to be updated first else the dayintensity extension method on this show will throw exception
                ShowsCollection.ForEach(show =>
                {
                    // Every guide of the show gets the same day intensity, so any guide could
                    // serve as the source for DayIntensity.
                    show.ObservableNaturalShowCurveGuides.ForEach(curveGuide =>
                    {
                        curveGuide.MaxIntensity = newIntensity;
                    });
                });
            }
            finally
            {
                // else day settings will not be in sync with natural show
                DaySettings.Intensity = DayIntensity;
            }

        }

        /// <summary>
        /// Mirror of UpdateDayModeIntensity for MinIntensity; in the finally block NightSettings
        /// takes the value stored in the daylight show.
        /// </summary>
        private void UpdateNightModeIntensity(uint newIntensity)
        {
            // set intensity for all channels in common store. night mode has to be updated first.
            try
            {
                ShowsCollection.ForEach(show =>
                {
                    show.ObservableNaturalShowCurveGuides.ForEach(curveGuide =>
                    {
                        curveGuide.MinIntensity = newIntensity;
                    });
                });
            }
            finally
            {
                // else night settings will not be in sync with natural show
                NightSettings.Intensity = NightIntensity;
            }

        }

        /// <summary>
        /// Changes only the soft white show; the caller then recomputes the matching night limit.
        /// </summary>
        private void UpdateSoftWhiteDayCCT(uint newCCT)
        {
            // set cct for all day bits in common store.
            SoftWhiteShow.ObservableNaturalShowCurveGuides.ForEach(curveGuide =>
            {
                curveGuide.MaxCCT = newCCT;
            });
        }

        /// <summary>
        /// Sets MinCCT on every soft white guide; the caller then moves the day minimum.
        /// </summary>
        private void UpdateSoftWhiteNightCCT(uint newCCT)
        {
            // set cct for all night bits in common store.
            SoftWhiteShow.ObservableNaturalShowCurveGuides.ForEach(curveGuide =>
            {
                curveGuide.MinCCT = newCCT;
            });
        }

        /// <summary>
        /// Changes only the daylight show's day CCT; the caller adjusts the night limit.
        /// </summary>
        private void UpdateDaylightDayCCT(uint newCCT)
        {
            // set cct for all day bits in common store.
            DaylightShow.ObservableNaturalShowCurveGuides.ForEach(curveGuide =>
            {
                curveGuide.MaxCCT = newCCT;
            });

        }

        /// <summary>
        /// Sets MinCCT on every daylight guide; the caller adjusts the day minimum.
        /// </summary>
        private void UpdateDaylightNightCCT(uint newCCT)
        {
            // set cct for all night bits in common store.
            DaylightShow.ObservableNaturalShowCurveGuides.ForEach(curveGuide =>
            {
                curveGuide.MinCCT = newCCT;
            });
        }

        /// <summary>
        /// True only when a project is loaded and the configured product type is RA3.
        /// </summary>
        private bool IsApplicationInValidRa3Project()
        {
            return !ProjectModelView.IsProjectNull && GulliverConfiguration.Instance.ProductType.IsRadioRa3Product();
        }

        /// <summary>
        /// Both settings are assigned together in InitializeSettings, so checking both is the same
        /// as asking whether that method has run.
        /// </summary>
        private bool AreSettingsInitialized()
        {
            return DaySettings is not null && NightSettings is not null;
        }

        /// <summary>
        /// The settings are built from the values currently stored in the shows and added to the
        /// list, and then the limits are set. The change handlers are attached last, so none of
        /// this setup writes back into the shows.
        /// </summary>
        private void InitializeSettings()
        {
            // Each First here throws if the soft white show has no step with the requested number.
            DaySettings = new DayNightSettings(DayNightModeSettingsType.Day,
                DayIntensity,
                SoftWhiteDayCCT,
                DaylightDayCCT,
                MultiChannelDayCCT,
                SoftWhiteShow.ObservableNaturalShowSteps.First(step => step.StepNumber == rampUpStopStepNumber));

            NightSettings = new DayNightSettings(DayNightModeSettingsType.Night,
                NightIntensity,
                SoftWhiteNightCCT,
                DaylightNightCCT,
                MultiChannelNightCCT,
                SoftWhiteShow.ObservableNaturalShowSteps.First(step => step.StepNumber == rampDownStopStepNumber)
                );

            // Day is added before night, so the list order is day then night.
            SettingsCollection.Add(DaySettings);
            SettingsCollection.Add(NightSettings);

            // setup limits of colour models.
            InitializeDayNightSettingsColorModelCCTLimits();

            // Attached once only, because OnProjectPropertiesOpened skips this method after the
            // settings exist.
            DaySettings.PropertyChanged += DaySettings_PropertyChanged;
            NightSettings.PropertyChanged += NightSettings_PropertyChanged;
        }

        /// <summary>
        /// Sets each colour model's limit from the opposite mode's stored CCT, using the same
        /// formulas the change handlers apply after each edit.
        /// </summary>
        private void InitializeDayNightSettingsColorModelCCTLimits()
        {
            // day mode cct should be greater than night cct by +/-10K
            NightSettings.LumarisSoftWhiteColorModel.MaximumCCTValue = (int)SoftWhiteDayCCT - fixedCCTOffset;
            NightSettings.LumarisDaylightColorModel.MaximumCCTValue = (int)DaylightDayCCT - fixedCCTOffset;
            NightSettings.LumarisMultiChannelColorModel.MaximumCCTValue = (int)MultiChannelDayCCT - fixedCCTOffset;

            DaySettings.LumarisSoftWhiteColorModel.MinimumCCTValue = (int)SoftWhiteNightCCT + fixedCCTOffset;
            DaySettings.LumarisDaylightColorModel.MinimumCCTValue = (int)DaylightNightCCT + fixedCCTOffset;
            DaySettings.LumarisMultiChannelColorModel.MinimumCCTValue = (int)MultiChannelNightCCT + fixedCCTOffset;
        }

        /// <summary>
        /// Changes the day mode time of all day/night shows.
        /// </summary>
        /// <param name="setting">Time setting to apply.</param>
        /// <param name="offset">Time offset to apply.</param>
        public void ChangeDayTime(BelridorTime setting, int offset)
        {
            // The new day time goes to all three shows. Each call gets the daylight show's current
            // ramp-down stop time as the night time it is checked against. If one show rejects the
            // change, the calls after it are skipped.
            try
            {
                DaylightShow.SetNaturalShowStepDayTimeProperties(offset, setting, DaylightShow.RampDownStopStep.TimeOffset,
                    DaylightShow.RampDownStopStep.TimeSettings);
                SoftWhiteShow.SetNaturalShowStepDayTimeProperties(offset, setting, DaylightShow.RampDownStopStep.TimeOffset,
                    DaylightShow.RampDownStopStep.TimeSettings);
                MultiChannelDayNightShow.SetNaturalShowStepDayTimeProperties(offset, setting, DaylightShow.RampDownStopStep.TimeOffset,
                    DaylightShow.RampDownStopStep.TimeSettings);
            }
            catch (PreValidationException ex)
            {
                // Only a day-after-night rejection shows a dialog with the exception message; a
                // PreValidationException with any other code is caught without a message.
                if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.DayModeMustOccurBeforeNightMode)
                {
                    Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(ex.Message);
                }
            }


        }

        /// <summary>
        /// Changes the night mode time of all day/night shows.
        /// </summary>
        /// <param name="setting">Time setting to apply.</param>
        /// <param name="offset">Time offset to apply.</param>
        public void ChangeNightTime(BelridorTime setting, int offset)
        {
            // Mirror of ChangeDayTime: the new night time goes to all three shows, paired with the
            // daylight show's ramp-up stop time as the day time.
            try
            {
                DaylightShow.SetNaturalShowStepNightTimeProperties(offset, setting, DaylightShow.RampUpStopStep.TimeOffset,
                    DaylightShow.RampUpStopStep.TimeSettings);
                SoftWhiteShow.SetNaturalShowStepNightTimeProperties(offset, setting, DaylightShow.RampUpStopStep.TimeOffset,
                                    DaylightShow.RampUpStopStep.TimeSettings);
                MultiChannelDayNightShow.SetNaturalShowStepNightTimeProperties(offset, setting, DaylightShow.RampUpStopStep.TimeOffset,
                                    DaylightShow.RampUpStopStep.TimeSettings);

            }
            catch (PreValidationException ex)
            {
                // The same error code is checked here, so a night time placed before the day time
                // shows the same dialog.
                if (ex.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.DayModeMustOccurBeforeNightMode)
                {
                    Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(ex.Message);
                }
            }
        }

        #endregion

        #region Private Methods

        private void DaySettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // While an app sync is running, changes to the settings are not written back into the
            // shows.
            if (ProjectSyncHelper.Instance.IsAppSyncInProgress)
            {
                return;
            }
            // Each branch handles one property. Except for Intensity, which is copied back inside
            // UpdateDayModeIntensity, each branch writes to the shows and then derives a dependent
            // value from what the shows now hold.
            if (e.PropertyName == nameof(daySettings.Intensity))
            {
                UpdateDayModeIntensity(daySettings.Intensity);
            }
            else if (e.PropertyName == nameof(daySettings.SoftWhiteCCT))
            {
                UpdateSoftWhiteDayCCT(daySettings.SoftWhiteCCT);
                // The night maximum comes from the stored day CCT, not from the edited value, so
                // it matches the show.
                NightSettings.LumarisSoftWhiteColorModel.MaximumCCTValue = (int)SoftWhiteDayCCT - fixedCCTOffset;
            }
            else if (e.PropertyName == nameof(daySettings.DaylightCCT))
            {
                UpdateDaylightDayCCT(daySettings.DaylightCCT);
                NightSettings.LumarisDaylightColorModel.MaximumCCTValue = (int)DaylightDayCCT - fixedCCTOffset;
            }
            else if (e.PropertyName == nameof(daySettings.MultiChannelCCT))
            {
                // Written through the property setter, which skips the write when the value is
                // unchanged and otherwise updates every multi-channel guide.
                MultiChannelDayCCT = daySettings.MultiChannelCCT;
                NightSettings.LumarisMultiChannelColorModel.MaximumCCTValue = (int)MultiChannelDayCCT - fixedCCTOffset;
            }
            else if (e.PropertyName == nameof(daySettings.TimeType))
            {
                // Choosing FixedTime applies the fixed day offset, whatever offset the settings
                // held; any other time type keeps the user's offset.
                if (daySettings.TimeType == BelridorTime.FixedTime)
                {
                    ChangeDayTime(daySettings.TimeType, dayModeFixedTimeOffset);
                }
                else
                {
                    ChangeDayTime(daySettings.TimeType, daySettings.TimeOffset);
                }
                // Copies the offset stored in the soft white ramp-up step back into the settings,
                // so a rejected time change leaves the settings showing the time that is actually
                // stored.
                DaySettings.TimeOffset = DayModeTimeOffset;
            }
            else if (e.PropertyName == nameof(daySettings.TimeOffset))
            {
                // A direct offset edit keeps the current time type.
                ChangeDayTime(daySettings.TimeType, daySettings.TimeOffset);
                DaySettings.TimeOffset = DayModeTimeOffset;
            }
        }

        /// <summary>
        /// Mirror of the day handler: night edits go to the shows, and the day settings' CCT
        /// minimums are raised to the stored night CCT + 10.
        /// </summary>
        private void NightSettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (ProjectSyncHelper.Instance.IsAppSyncInProgress)
            {
                return;
            }
            // Intensity is handled like the day branch, through the night update with its finally
            // block.
            if (e.PropertyName == nameof(nightSettings.Intensity))
            {
                UpdateNightModeIntensity(nightSettings.Intensity);
            }
            else if (e.PropertyName == nameof(nightSettings.SoftWhiteCCT))
            {
                UpdateSoftWhiteNightCCT(nightSettings.SoftWhiteCCT);
                // For example, a stored soft white night CCT of 2200 sets the day minimum to 2210.
                DaySettings.LumarisSoftWhiteColorModel.MinimumCCTValue = (int)SoftWhiteNightCCT + fixedCCTOffset;
            }
            else if (e.PropertyName == nameof(nightSettings.DaylightCCT))
            {
                UpdateDaylightNightCCT(nightSettings.DaylightCCT);
                DaySettings.LumarisDaylightColorModel.MinimumCCTValue = (int)DaylightNightCCT + fixedCCTOffset;
            }
            else if (e.PropertyName == nameof(nightSettings.MultiChannelCCT))
            {
                // Written through MultiChannelNightCCT, so unchanged values skip the write.
                MultiChannelNightCCT = nightSettings.MultiChannelCCT;
                DaySettings.LumarisMultiChannelColorModel.MinimumCCTValue = (int)MultiChannelNightCCT + fixedCCTOffset;
            }
            else if (e.PropertyName == nameof(nightSettings.TimeType))
            {
                // Choosing FixedTime applies the fixed night offset in place of the user's offset.
                if (nightSettings.TimeType == BelridorTime.FixedTime)
                {
                    ChangeNightTime(nightSettings.TimeType, nightModeFixedTimeOffset);
                }
                else
                {
                    ChangeNightTime(nightSettings.TimeType, nightSettings.TimeOffset);
                }
                // The field and the NightSettings property refer to the same object, so this
                // copy-back matches the day handler's.
                nightSettings.TimeOffset = NightModeTimeOffset;
            }
            else if (e.PropertyName == nameof(nightSettings.TimeOffset))
            {
                // The offset is re-applied with the current time type, then read back from the
                // soft white ramp-down step.
                ChangeNightTime(nightSettings.TimeType, nightSettings.TimeOffset);
                NightSettings.TimeOffset = NightModeTimeOffset;
            }
        }

        private void OnProjectPropertiesOpened(UICommunicationEventArgs obj)
        {
            // Settings are built only for a loaded RA3 project and only on the first opening;
            // later openings reuse the same objects and handlers.
            if (IsApplicationInValidRa3Project() && !AreSettingsInitialized())
            {
                InitializeSettings();
            }
        }

        private void EnableDayNightTimeEditing(object param)
        {
            // The selected setting is switched to Edit and every other setting to View, so at most
            // one setting is editable at a time.
            SelectedDayNightSetting.Mode = ModelViewModes.Edit;
            SettingsCollection.Where(setting => setting != SelectedDayNightSetting).ForEach(setting => setting.Mode = ModelViewModes.View);
        }

        #endregion
    }
}
