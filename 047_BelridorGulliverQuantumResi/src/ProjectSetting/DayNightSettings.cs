/*
 * Holds one day or night mode's light level and its colour temperatures for each fixture type,
 * along with the time it runs, and keeps other objects in step through change notifications. The
 * constructor copies the time values from a NaturalShowStep. It builds three ColorModel editors,
 * each bounded by its fixture type's physical CCT range, and subscribes to them and to the step.
 * Edits made in a ColorModel flow back into the matching uint property. Changes on the step flow
 * into TimeType and TimeOffset, but only while an app sync runs. ChangeTimeStandard and
 * GetSupportedTimeTypes offer sunrise options for the day mode and sunset options for any other
 * mode.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;

namespace Belridor.Gulliver.QuantumResi.ProjectSetting
{
    public class DayNightSettings : NotifiableDependencyObjectBase, ITimeProvider
    {
        private DayNightModeSettingsType settingsType;
        public DayNightModeSettingsType SettingsType 
        { 
            get { return settingsType; } 
            // Only the constructor assigns this, and it raises no change notification. Name,
            // ChangeTimeStandard and GetSupportedTimeTypes all read it.
            private set
            {
                if (value != settingsType)
                {
                    settingsType = value;
                }
            }
        }

        public string Name 
        { 
            get { return BelridorEnum.GetValueString(SettingsType); } 
        }
        
        private uint intensity;
        public uint Intensity 
        {
            get { return intensity; }
            // Like the other value properties here, this notifies only when the value actually
            // changes, so assigning the same number again raises no event.
            set { if (value != intensity) { intensity = value; OnPropertyChanged("Intensity"); } }
        }

        private uint softWhiteCCT;
        /// <summary>
        /// The CCT properties are uint while ColorModel works in int, so values are cast each way
        /// between them.
        /// </summary>
        public uint SoftWhiteCCT 
        {
            get { return softWhiteCCT; }
            set { if (value != softWhiteCCT) { softWhiteCCT = value; OnPropertyChanged("SoftWhiteCCT"); } }
        }

        private uint dayLightCCT;
        public uint DaylightCCT 
        {
            get { return dayLightCCT; }
            set { if (value != dayLightCCT) { dayLightCCT = value; OnPropertyChanged("DaylightCCT"); } }
        }

        private uint multiChannelCCT;
        public uint MultiChannelCCT 
        {
            get { return multiChannelCCT; }
            set { if (value != multiChannelCCT) { multiChannelCCT = value; OnPropertyChanged("MultiChannelCCT"); } }
        }

        #region Lumaris Colormodels
        /// <summary>
        /// Each ColorModel mirrors one CCT property as an editable colour value, and its handler
        /// copies edits back into that property.
        /// </summary>
        private ColorModel lumarisDaylightColorModel;
        public ColorModel LumarisDaylightColorModel
        {
            get { return lumarisDaylightColorModel; }
            set
            {
                // The comparison is by reference. The CCT handler is attached only to the instance
                // created in the constructor, not to a replacement set here.
                if (lumarisDaylightColorModel != value)
                {
                    lumarisDaylightColorModel = value;
                    OnPropertyChanged("LumarisDaylightColorModel");
                }
            }
        }

        private ColorModel lumarisSoftWhiteColorModel;
        public ColorModel LumarisSoftWhiteColorModel
        {
            get { return lumarisSoftWhiteColorModel; }
            set
            {
                if (lumarisSoftWhiteColorModel != value)
                {
                    lumarisSoftWhiteColorModel = value;
                    OnPropertyChanged("LumarisSoftWhiteColorModel");
                }
            }
        }

        private ColorModel lumarisMultichannelColorModel;
        public ColorModel LumarisMultiChannelColorModel
        {
            get { return lumarisMultichannelColorModel; }
            set
            {
                if (lumarisMultichannelColorModel != value)
                {
                    lumarisMultichannelColorModel = value;
                    OnPropertyChanged("LumarisMultiChannelColorModel");
                }
            }
        }

        #endregion

        private NaturalShowStep naturalShowStep;
        public NaturalShowStep AssociatedStep 
        { 
            get { return naturalShowStep; } 
            // Only the constructor assigns this. The step's changes reach this object through
            // NaturalShowStep_PropertyChanged.
            private set 
            {
                if (value != naturalShowStep)
                {
                    naturalShowStep = value;
                    OnPropertyChanged("AssociatedStep");
                }
            }
        }

        private BelridorTime timeType;
        public BelridorTime TimeType
        {
            get { return timeType; }
            set { if (value != timeType) { timeType = value; OnPropertyChanged("TimeType"); } }
        }

        private int timeOffset;
        public int TimeOffset
        {
            get { return timeOffset; }
            set { if (value != timeOffset) { timeOffset = value; OnPropertyChanged("TimeOffset"); } }
        }

        private ModelViewModes mode;
        public ModelViewModes Mode
        {
            get { return mode; }
            // Unlike the other properties, this raises a notification on every assignment, even
            // when the value is unchanged.
            set
            {
                mode = value;
                OnPropertyChanged("Mode");
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public DayNightSettings(DayNightModeSettingsType settingsType, uint intensity, uint softWhiteCCT, uint daylightCCT, uint multiChannelCCT, NaturalShowStep naturalShowStep)
        {
            // These go through the setters. TimeType and TimeOffset start from the step's own
            // TimeSettings and TimeOffset.
            this.SettingsType = settingsType;
            this.Intensity = intensity;
            this.SoftWhiteCCT = softWhiteCCT;
            this.DaylightCCT = daylightCCT;
            this.MultiChannelCCT = multiChannelCCT;
            this.AssociatedStep = naturalShowStep;
            this.TimeType = naturalShowStep.TimeSettings;
            this.TimeOffset = naturalShowStep.TimeOffset;

            #region Create Lumaris Colormodels
            // Each model starts from its uint CCT cast to int. Its bounds are the physical low and
            // high ends of one Lumaris load type. Assigning the backing fields directly raises no
            // property notification for the models.
            this.lumarisDaylightColorModel = new ColorModel((int)daylightCCT);
            this.lumarisDaylightColorModel.MinimumCCTValue = (int)InfoObjects.ModelInfo.LoadTypeDefaultValues.GetPhysicalLowEnd(LoadType.Lumaris_DaylightSourcePlusSingleChannel).Value;
            this.lumarisDaylightColorModel.MaximumCCTValue = (int)InfoObjects.ModelInfo.LoadTypeDefaultValues.GetPhysicalHighEnd(LoadType.Lumaris_DaylightSourcePlusSingleChannel).Value;
            // Subscribing after the bounds are set means setting up the model does not feed back
            // into DaylightCCT.
            this.lumarisDaylightColorModel.PropertyChanged += LumarisDaylightColorModel_PropertyChanged;

            this.lumarisSoftWhiteColorModel = new ColorModel((int)softWhiteCCT);
            this.lumarisSoftWhiteColorModel.MinimumCCTValue = (int)InfoObjects.ModelInfo.LoadTypeDefaultValues.GetPhysicalLowEnd(LoadType.Lumaris_WarmTuning_02).Value;
            this.lumarisSoftWhiteColorModel.MaximumCCTValue = (int)InfoObjects.ModelInfo.LoadTypeDefaultValues.GetPhysicalHighEnd(LoadType.Lumaris_WarmTuning_02).Value;
            this.lumarisSoftWhiteColorModel.PropertyChanged += LumarisSoftWhiteColorModel_PropertyChanged;

            this.lumarisMultichannelColorModel = new ColorModel((int)multiChannelCCT)
            {
                MinimumCCTValue = (int)InfoObjects.ModelInfo.LoadTypeDefaultValues.GetPhysicalLowEnd(LoadType.Lumaris_MultiChannel).Value,
                MaximumCCTValue = (int)InfoObjects.ModelInfo.LoadTypeDefaultValues.GetPhysicalHighEnd(LoadType.Lumaris_MultiChannel).Value
            };
            this.lumarisMultichannelColorModel.PropertyChanged += LumarisMultichannelColorModel_PropertyChanged;
            #endregion

            #region Subscribe for natural show step property change events
            ((BindableBase)naturalShowStep).PropertyChanged += new PropertyChangedEventHandler(NaturalShowStep_PropertyChanged);
            #endregion
        }

        #region Property Change Event Handlers
        /// <summary>
        /// Only CCTColor changes matter here, and -1 is skipped because casting it to uint would
        /// give 4294967295. For example, a CCTColor of 3000 sets DaylightCCT to 3000, after which
        /// the model itself is re-announced.
        /// </summary>
        private void LumarisDaylightColorModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ((e.PropertyName == "CCTColor") && (LumarisDaylightColorModel.CCTColor != -1))
            {
                try
                {
                    DaylightCCT = (uint)LumarisDaylightColorModel.CCTColor;
                }
                catch (PreValidationException)
                {
                    // On PreValidationException, the current DaylightCCT is written back into the
                    // model so that the two hold the same number, and the exception still reaches
                    // the caller.
                    LumarisDaylightColorModel.CCTColor = (int)DaylightCCT;
                    throw;
                }
                OnPropertyChanged("LumarisDaylightColorModel");
            }
        }

        /// <summary>
        /// Uses the same pattern as the daylight handler, including the -1 skip, the write-back on
        /// PreValidationException and the re-announcement, but for SoftWhiteCCT.
        /// </summary>
        private void LumarisSoftWhiteColorModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ((e.PropertyName == "CCTColor") && (LumarisSoftWhiteColorModel.CCTColor != -1))
            {
                try
                {
                    SoftWhiteCCT = (uint)LumarisSoftWhiteColorModel.CCTColor;
                }
                catch (PreValidationException)
                {
                    LumarisSoftWhiteColorModel.CCTColor = (int)SoftWhiteCCT;
                    throw;
                }
                OnPropertyChanged("LumarisSoftWhiteColorModel");
            }
        }

        /// <summary>
        /// Uses the same pattern as the daylight handler, for MultiChannelCCT.
        /// </summary>
        private void LumarisMultichannelColorModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if ((e.PropertyName == "CCTColor") && (LumarisMultiChannelColorModel.CCTColor != -1))
            {
                try
                {
                    MultiChannelCCT = (uint)LumarisMultiChannelColorModel.CCTColor;
                }
                catch (PreValidationException)
                {
                    LumarisMultiChannelColorModel.CCTColor = (int)MultiChannelCCT;
                    throw;
                }
                OnPropertyChanged("LumarisMultiChannelColorModel");
            }
        }
        #endregion

        /// <summary>
        /// Sets the offset before the type, and each setter notifies on its own only if its value
        /// changed.
        /// </summary>
        public void SetTimeProperties(int offset, BelridorTime type)
        {
            TimeOffset = offset;
            TimeType = type;
        }

        /// <summary>
        /// Any TimeStandard other than FixedTime or Astronomic leaves both time values untouched.
        /// </summary>
        public void ChangeTimeStandard(TimeStandard timeStandard)
        {
            if (timeStandard == TimeStandard.FixedTime)
            {
                // Switching to fixed time keeps the existing offset.
                this.TimeType = BelridorTime.FixedTime;
            }
            else if (timeStandard == TimeStandard.Astronomic)
            {
                // The day mode maps to sunrise and any other mode maps to sunset. The offset is
                // reset to 0 so the run starts exactly at the event.
                this.TimeType = (this.SettingsType == DayNightModeSettingsType.Day ? BelridorTime.AtSunrise : BelridorTime.AtSunset);
                this.TimeOffset = 0;
            }
        }

        /// <summary>
        /// Returns lazily filtered sequences: sunrise-type times plus FixedTime for the day mode,
        /// and sunset-type times plus FixedTime for the night mode.
        /// </summary>
        public IEnumerable<BelridorTime> GetSupportedTimeTypes()
        {
            if (this.SettingsType == DayNightModeSettingsType.Day)
            {
                return BelridorTime.GetAllValues().Where(time => ((time.AstronomicEventType == AstronomicEventType.Sunrise) || (time == BelridorTime.FixedTime)));
            }
            if (this.SettingsType == DayNightModeSettingsType.Night)
            {
                return BelridorTime.GetAllValues().Where(time => ((time.AstronomicEventType == AstronomicEventType.Sunset) || (time == BelridorTime.FixedTime)));
            }
            // Any other settings type yields null rather than an empty sequence, so callers must
            // check for it.
            return null;
        }

        private void NaturalShowStep_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Step changes are mirrored only while an app sync runs; outside a sync, edits on the
            // step leave these values alone.
            if (ProjectSyncHelper.Instance.IsAppSyncInProgress)
            {
                switch (e.PropertyName)
                {
                    // The step's TimeOffset maps to TimeOffset here and its TimeSettings maps to
                    // TimeType. Each assignment runs through
                    // UtilityFunctions.RunOnApplicationDispatcher, and other property names are
                    // ignored.
                    case "TimeOffset":
                        UtilityFunctions.RunOnApplicationDispatcher(() => { this.TimeOffset = (sender as NaturalShowStep).TimeOffset; });
                        break;
                    case "TimeSettings":
                        UtilityFunctions.RunOnApplicationDispatcher(() => { this.TimeType = (sender as NaturalShowStep).TimeSettings; });
                        break;
                    default:
                        break;
                }
            }
        }

    }
}
