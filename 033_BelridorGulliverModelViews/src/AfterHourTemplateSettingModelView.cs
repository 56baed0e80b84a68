/*
 * Presents the after-hours settings of an area template. Timeouts, flash count and set-to level
 * come from the AfterHourTemplateSetting domain object; the on and auto-off time clock event
 * templates come from the parent AreaTemplateModelView. InitializeMyself subscribes to the parent,
 * so a change of AutoOffTemplateType makes bound views re-read TimeClockTemplateSettings, whose
 * getter rebuilds the list from the parent each time. SetToLevelValue converts between localized
 * text and the integer level, and it validates input against the level constants and the parent's
 * daylight harvesting flag.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;

namespace Belridor.Gulliver.ModelViews
{
    /// <summary>
    /// View Model wrapper for AfterHourTemplateSetting.
    /// </summary>
    /// <category>ModelViewClasses</category>
    public class AfterHourTemplateSettingModelView : DomainObjectModelViewBase,
                                                        IParentModelViewType<AreaTemplateModelView, AreaTemplate>
    {

        #region members

        /// <summary>
        /// The single instance returned by TimeClockTemplateSettings; it is cleared and refilled in
        /// place, so bindings keep the same collection object.
        /// </summary>
        private ObservableCollection<TimeClockEventTemplateModelView> timeClockTemplateSettings = new ObservableCollection<TimeClockEventTemplateModelView>();

        #endregion members

        /// <summary>
        /// initialize the ModelView with the DomainObject.
        /// </summary>
        /// <param name="domainObject"></param>
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            // The subscription below needs ParentModelView to be non-null at this point.
            base.InitializeMyself(domainObject);
            // CW20 - CR 8529 While Expanding property changed condition's node sometimes lost its reference to the actions of the AreaTemplate and spawns Time Events ,So added a property changed handler to track the AutoOffTemplateType property of the AreaTemplateModelView
            ParentModelView.PropertyChanged += new PropertyChangedEventHandler(parentModelView_PropertyChanged);
        }

        private void parentModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only AutoOffTemplateType matters. Raising TimeClockTemplateSettings makes bindings
            // call its getter again, which rebuilds the list.
            if (e.PropertyName == "AutoOffTemplateType")
            {
                OnPropertyChanged("TimeClockTemplateSettings");
            }
        }

        /// <summary>
        /// Passes four values to the AfterHourSummary resource string in this order: blink warn
        /// timeout, sensor timeout, on-event summary, auto-off summary. The parent must be an
        /// AreaTemplateModelView holding both templates; otherwise reading
        /// TimeClockEventSummaryText throws NullReferenceException.
        /// </summary>
        private string CalculateAfterHourSummary()
        {
            AreaTemplateModelView areaTemplateModelView = ParentModelView as AreaTemplateModelView;
            TimeClockEventTemplateModelView onTimeClockEventTemplateModelView = areaTemplateModelView.TimeClockEventTemplateCollection.FirstOrDefault(TCEtemplateModelView => TCEtemplateModelView.CommandType == TimeClockEventCommandType.WlwdTimeClockOnBehavior);
            TimeClockEventTemplateModelView offTimeClockEventTemplateModelView = areaTemplateModelView.TimeClockEventTemplateCollection.FirstOrDefault(TCEtemplateModelView => TCEtemplateModelView.CommandType == TimeClockEventCommandType.WlwdTimeClockAutoOffBehavior);
            object[] args = new object[]
            {
            this.BlinkWarnTimeout.ToString(),
            this.SensorTimeout.ToString(),
            onTimeClockEventTemplateModelView.TimeClockEventSummaryText,
            offTimeClockEventTemplateModelView.TimeClockEventSummaryText
            };
            return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.AfterHourSummary, args);
        }

        #region properties

        //Modelview to DomainObject Mapping
        internal AfterHourTemplateSetting AfterHourTemplateSetting { get { return (AfterHourTemplateSetting)DomainObject; } }

        /// <summary>
        /// Gets/Sets Blink Warn Timeout
        /// </summary>
        public ushort BlinkWarnTimeout
        {
            get { return AfterHourTemplateSetting.BlinkWarnTimeout; }
            set { AfterHourTemplateSetting.BlinkWarnTimeout = value; }
        }

        /// <summary>
        /// Reads and writes pass straight through to the domain object.
        /// </summary>
        public ushort SensorTimeout
        {
            get { return AfterHourTemplateSetting.SensorTimeout; }
            set { AfterHourTemplateSetting.SensorTimeout = value; }
        }

        public ushort MinimumSensorTimeout
        {
            get { return AfterHourTemplateSetting.MinimumSensorTimeout; }
        }

        public ushort MaximumSensorTimeout
        {
            get { return AfterHourTemplateSetting.MaximumSensorTimeout; }
        }

        public ushort FlashCount
        {
            get { return AfterHourTemplateSetting.FlashCount; }
        }

        public int SetToLevel
        {
            get { return AfterHourTemplateSetting.SetToLevel; }
            set { AfterHourTemplateSetting.SetToLevel = value; }
        }

        public string SetToLevelValue
        {
            get
            {
                // LevelConstants.Nolevel shows as the localized none text; any other level is
                // formatted as a percent string.
                return SetToLevel == LevelConstants.Nolevel ?
                    VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.WHEREPROGRAMMED_TEMPLATE_NONE, null) :
                    I18NUtilities.ConvertToPercentString(System.Convert.ToDouble(SetToLevel));
            }
            set
            {
                // Accepts the localized none text, or a number with or without a trailing percent
                // symbol of the current culture. Input that fails any check is ignored, with no
                // error and no change notification.
                if (value != null)
                {
                    string toConvert = value;
                    if (toConvert == VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.WHEREPROGRAMMED_TEMPLATE_NONE, null))
                    {
                        toConvert = LevelConstants.Nolevel.ToString();
                    }
                    else if (toConvert.Trim().EndsWith(I18NManager.CurrentCulture.NumberFormat.PercentSymbol))
                    {
                        toConvert = I18NUtilities.RemovePercentSymbol(toConvert);
                    }

                    int convertedValue = 0;
                    AreaTemplateModelView areaTemplateModelView = ParentModelView as AreaTemplateModelView;
                    // The value must parse as an int, lie between Nolevel and MaxLevel inclusive,
                    // and differ from ONLEVEL.
                    if (int.TryParse(toConvert, out convertedValue) && (LevelConstants.Nolevel <= convertedValue) && (convertedValue <= LevelConstants.MaxLevel) && convertedValue != LevelConstants.ONLEVEL)
                    {
                        // Equivalent to: daylight harvesting is on, or the value is not Nolevel,
                        // so the none choice is accepted only with daylight harvesting enabled.
                        // Example: with harvesting off, the none text maps to Nolevel and is
                        // rejected, leaving SetToLevel unchanged. "40%" becomes "40", parses to 40
                        // and is stored if it is within range.
                        if (!areaTemplateModelView.IsDaylightHarvestingEnabled && convertedValue != LevelConstants.Nolevel || areaTemplateModelView.IsDaylightHarvestingEnabled)
                        {
                            SetToLevel = convertedValue;
                            RaisePropertyChangedEvent("SetToLevelValue");
                        }
                    }
                }
            }
        }

        public ObservableCollection<TimeClockEventTemplateModelView> TimeClockTemplateSettings
        {
            get
            {
                // If the parent is not an AreaTemplateModelView, the collection is returned
                // unchanged.
                if ((ParentModelView is AreaTemplateModelView))
                {
                    AreaTemplateModelView areaTemplateModelView = ParentModelView as AreaTemplateModelView;
                    this.timeClockTemplateSettings.Clear();
                    // The order is fixed: on-behavior template first, then auto-off. A missing
                    // template is skipped, so the list holds zero to two items.
                    TimeClockEventTemplateModelView timeClockTemplateModelView = areaTemplateModelView.TimeClockEventTemplateCollection.FirstOrDefault(TCEtemplateModelView => TCEtemplateModelView.CommandType == TimeClockEventCommandType.WlwdTimeClockOnBehavior);
                    if (timeClockTemplateModelView != null)
                    {
                        this.timeClockTemplateSettings.Add(timeClockTemplateModelView);
                    }
                    timeClockTemplateModelView = areaTemplateModelView.TimeClockEventTemplateCollection.FirstOrDefault(TCEtemplateModelView => TCEtemplateModelView.CommandType == TimeClockEventCommandType.WlwdTimeClockAutoOffBehavior);
                    if (timeClockTemplateModelView != null)
                    {
                        this.timeClockTemplateSettings.Add(timeClockTemplateModelView);
                    }
                }

                return timeClockTemplateSettings;
            }
        }

        /// <summary>
        /// Recomputed on every read, with the same preconditions as CalculateAfterHourSummary.
        /// </summary>
        public string AfterHourSummary { get { return CalculateAfterHourSummary(); } }
        #endregion properties
    }
}
