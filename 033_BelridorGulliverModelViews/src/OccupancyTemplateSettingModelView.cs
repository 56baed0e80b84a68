/*
 * Wraps an area template's occupancy setting for editing. Occupied and unoccupied levels, timeout,
 * precondition, grace period and the enable flag pass straight through to the domain object. The
 * two level-text properties parse user input: they map the localized "do not change" text to -2,
 * strip a trailing percent sign and check the range, and they raise an error flag instead of
 * storing rejected input. The time clock list is rebuilt from the parent template's first On and
 * Off events on each read, and the parent's auto-on or auto-off type changes prompt a re-read. The
 * summaries format the levels and timeout through localized strings.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.ModelViews.Utilities;

namespace Belridor.Gulliver.ModelViews
{
    public class OccupancyTemplateSettingModelView : DomainObjectModelViewBase, IParentModelViewType<AreaTemplateModelView, AreaTemplate>
    {
        protected override void InitializeMyself(DomainObjectBase domainObject)
        {
            base.InitializeMyself(domainObject);

            // Subscribes to the parent template view so that auto-on or auto-off type changes
            // refresh the time clock list.
            ParentModelView.PropertyChanged += new PropertyChangedEventHandler(parentModelView_PropertyChanged);
        }

        private void parentModelView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Both template types lead to the same refresh, because TimeClockTemplateSettings is
            // rebuilt from the parent each time it is read.
            if (e.PropertyName == "AutoOnTemplateType")
            {
                OnPropertyChanged(nameof(TimeClockTemplateSettings));
            }

            if (e.PropertyName == "AutoOffTemplateType")
            {
                OnPropertyChanged(nameof(TimeClockTemplateSettings));
            }
        }

        internal OccupancyTemplateSetting OccupancyTemplateSetting
        {
            get { return (OccupancyTemplateSetting)DomainObject; }
        }

        /// <summary>
        /// Set to true by the matching level-text setter when the last input was rejected, and back
        /// to false when input is stored.
        /// </summary>
        [DefaultValue(false)]
        public bool DisplayErrorMessageForUnoccupiedLevelValue { get; set; }
        [DefaultValue(false)]
        public bool DisplayErrorMessageForOccupiedLevelValue { get; set; }

        /// <summary>
        /// -2 stands for the localized "do not change" choice; any other stored level lies in 0 to
        /// 100, as enforced by the text setters.
        /// </summary>
        public int OccupiedLevel
        {
            get { return OccupancyTemplateSetting.OccupiedLevel; }
            set { OccupancyTemplateSetting.OccupiedLevel = value; }
        }

        public int UnOccupiedLevel
        {
            get { return OccupancyTemplateSetting.UnOccupiedLevel; }
            set { OccupancyTemplateSetting.UnOccupiedLevel = value; }
        }

        /// <summary>
        /// The vacancy summary shows this value divided by 60 with integer division.
        /// </summary>
        public ushort TimeOut
        {
            get { return OccupancyTemplateSetting.TimeOut; }
            set { OccupancyTemplateSetting.TimeOut = value; }
        }

        public bool HasPreCondition
        {
            get { return OccupancyTemplateSetting.HasPreCondition; }
            set { OccupancyTemplateSetting.HasPreCondition = value; }
        }

        public bool HasGracePeriod
        {
            get { return OccupancyTemplateSetting.HasGracePeriod; }
            set { OccupancyTemplateSetting.HasGracePeriod = value; }
        }

        public bool IsOccupancyEnabled
        {
            get { return OccupancyTemplateSetting.IsOccupancyEnabled; }
            set { OccupancyTemplateSetting.IsOccupancyEnabled = value; }
        }


        /// <summary>
        /// Null input is ignored entirely, with no error flag change. Otherwise the input must
        /// parse as an integer from -2 to 100, excluding -1, after the mapping below. For example,
        /// "75%" stores 75, while "-1", "101" or "abc" only set the error flag.
        /// </summary>
        public string CurrentOccupiedLevelValue
        {
            set
            {
                if (value != null)
                {
                    string val = value;
                    // The comparison is exact and case-sensitive against the localized DoNotChange
                    // text.
                    if (val == VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.DoNotChange))
                    {
                        val = "-2";
                    }

                    // The percent symbol comes from the current culture. A symbol from another
                    // culture is left in place, and int.TryParse then rejects the input.
                    String pctSymbol = I18NManager.CurrentCulture.NumberFormat.PercentSymbol; // "%";
                    if (val.Trim().EndsWith(pctSymbol))
                    {
                        val = I18NUtilities.RemovePercentSymbol(val);
                    }

                    int occLevel;
                    AreaTemplateModelView parentModelView = ParentModelView as AreaTemplateModelView;
                    if (int.TryParse(val, out occLevel) && (-2 <= occLevel && occLevel <= 100) && occLevel != -1)
                    {
                        // -2 is accepted only when the parent has daylight harvesting enabled.
                        // With harvesting off, any other in-range level still passes.
                        if ((!parentModelView.IsDaylightHarvestingEnabled && (occLevel != -2)) || (parentModelView.IsDaylightHarvestingEnabled))
                        {
                            {
                                OccupiedLevel = occLevel;
                            }
                            DisplayErrorMessageForOccupiedLevelValue = false;
                            // Only a stored value raises the CurrentOccupiedLevelValue change. The
                            // error-flag change below is raised on every non-null input.
                            base.RaisePropertyChangedEvent("CurrentOccupiedLevelValue");
                        }
                        else
                        {
                            DisplayErrorMessageForOccupiedLevelValue = true;
                        }
                    }
                    else
                    {
                        DisplayErrorMessageForOccupiedLevelValue = true;
                    }
                    OnPropertyChanged("DisplayErrorMessageForOccupiedLevelValue");

                }
            }

            // -2 reads back as the localized DoNotChange text. Any other level is formatted by
            // ConvertToPercentString, with all spaces removed.
            get
            {
                if (OccupiedLevel == -2)
                {
                    return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.DoNotChange);
                }

                return I18NUtilities.ConvertToPercentString(Convert.ToDouble(OccupiedLevel), false).Replace(" ", "");
            }
        }

        /// <summary>
        /// Follows the same parsing, range and daylight-harvesting rules as
        /// CurrentOccupiedLevelValue, plus the switch check below.
        /// </summary>
        public string CurrentUnoccupiedLevelValue
        {
            set
            {
                if (value != null)
                {
                    string val = value;
                    if (val == VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.DoNotChange))
                    {
                        val = "-2";
                    }

                    String pctSymbol = I18NManager.CurrentCulture.NumberFormat.PercentSymbol; // "%";
                    if (val.Trim().EndsWith(pctSymbol))
                    {
                        val = I18NUtilities.RemovePercentSymbol(val);
                    }

                    int unOccLevel;
                    AreaTemplateModelView parentModelView = ParentModelView as AreaTemplateModelView;

                    if (int.TryParse(val, out unOccLevel) && (-2 <= unOccLevel && unOccLevel <= 100) && unOccLevel != -1)
                    {
                        if ((!parentModelView.IsDaylightHarvestingEnabled && (unOccLevel != -2)) || (parentModelView.IsDaylightHarvestingEnabled))
                        {
                            // When the parent has a partial-occupancy dual circuit switch, levels
                            // above 50 are rejected. For example, 60 sets the error flag, while 50
                            // is stored.
                            if (!(parentModelView.IsPartialOccupancyDualCircuitSwitchAdded && (unOccLevel > 50)))
                            {
                                {
                                    UnOccupiedLevel = unOccLevel;
                                }
                                DisplayErrorMessageForUnoccupiedLevelValue = false;
                                base.RaisePropertyChangedEvent("CurrentUnoccupiedLevelValue");
                            }
                            else
                            {
                                DisplayErrorMessageForUnoccupiedLevelValue = true;
                            }
                        }
                        else
                        {
                            DisplayErrorMessageForUnoccupiedLevelValue = true;
                        }
                    }
                    else
                    {
                        DisplayErrorMessageForUnoccupiedLevelValue = true;
                    }
                    OnPropertyChanged("DisplayErrorMessageForUnoccupiedLevelValue");
                }
            }

            // Mirrors the occupied getter: -2 shows the DoNotChange text, and other levels show as
            // a percent string without spaces.
            get
            {
                if (UnOccupiedLevel == -2)
                {
                    return VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.DoNotChange);
                }

                return I18NUtilities.ConvertToPercentString(Convert.ToDouble(UnOccupiedLevel), false).Replace(" ", "");
            }
        }


        /// <summary>
        /// A single collection instance is kept, so bindings always hold the same object. It is
        /// cleared and refilled on every read of TimeClockTemplateSettings.
        /// </summary>
        private ObservableCollection<TimeClockEventTemplateModelView> timeClockTemplateSettings = new ObservableCollection<TimeClockEventTemplateModelView>();
        public ObservableCollection<TimeClockEventTemplateModelView> TimeClockTemplateSettings
        {
            get
            {
                // Holds at most two entries: the parent's first On event, then its first Off
                // event, each skipped if absent. If the parent is not an AreaTemplateModelView,
                // the previous contents are returned untouched.
                if (ParentModelView is AreaTemplateModelView)
                {
                    AreaTemplateModelView parentTemplateModelView = ParentModelView as AreaTemplateModelView;
                    timeClockTemplateSettings.Clear();

                    TimeClockEventTemplateModelView modelView = parentTemplateModelView.TimeClockEventTemplateCollection.FirstOrDefault(TCEtemplateModelView => TCEtemplateModelView.CommandType == TimeClockEventCommandType.On);
                    if(modelView != null)
                       timeClockTemplateSettings.Add(modelView);

                    modelView = parentTemplateModelView.TimeClockEventTemplateCollection.FirstOrDefault(TCEtemplateModelView => TCEtemplateModelView.CommandType == TimeClockEventCommandType.Off);
                    if(modelView != null)
                       timeClockTemplateSettings.Add(modelView);

                }

                return timeClockTemplateSettings;
            }
        }


        public string OccupancySummary
        {
            get { return CalculateOccupancySummary(); }
        }

        public string VacancySummary
        {
            get { return CalculateVacancySummary(); }
        }

        private string CalculateOccupancySummary()
        {
            object[] args = new object[1];
            args[0] = CurrentOccupiedLevelValue.Replace(" ", string.Empty);

            // With a precondition, the OccupancySummarySetting string is used; otherwise
            // OccupancyLevelSummarySetting is used. Both take the formatted occupied level as
            // their only argument.
            if (HasPreCondition)
            {
                return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OccupancySummarySetting, args);
            }

            return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.OccupancyLevelSummarySetting, args);
        }

        private string CalculateVacancySummary()
        {
            // Two arguments are passed: the unoccupied level text and TimeOut/60 with integer
            // division. For example, 150 gives 2, and any value under 60 gives 0.
            object[] args = new object[2];
            args[0] = CurrentUnoccupiedLevelValue.Replace(" ", string.Empty);
            args[1] = TimeOut/60;


            return BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.VacancySummarySetting, args);
        }
    }
}
