/*
 * Drives the advanced shade-scheduling panel: it keeps one selected leaf area and exposes that
 * area's settings as bindable properties and per-group property lists. Program-action, tab-change
 * and settings-popup events rebuild the list of areas that have shade groups, pick a first
 * selectable leaf, and then raise change notifications so the view reloads every group. Edits from
 * the view come back through commands that write into the selected area's settings object. Each
 * handler acts only while the shared common data reports the Advanced tab, and nearly every
 * settings property reads through SelectedArea, so it needs a selected area before the view binds
 * to it.
 */
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using Belridor.Gulliver.UIFramework.WpfCore.Validation;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Belridor.Gulliver.DomainObjects.HyperionSettingProperties;
using Belridor.Gulliver.Infrastructure.Utilities.AstronomicUtilities;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class HyperionAdvancedViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field for SelectedArea; the setter only stores null or a leaf area that is not
        /// the root area under a subsystem.
        /// </summary>
        private AreaModelView selectedArea;

        /// <summary>
        /// Holds the top-level areas that have shade groups, as rebuilt by
        /// RefreshHyperionAdvancedView; handlers call Count() on it, so they run only after it has
        /// been filled.
        /// </summary>
        private IEnumerable<AreaModelView> areasCollectionView;

        private const int AdvancedTabIndex = 1;

        public ICommand SelectedItemChangedCommand { get; private set; }

        public ICommand ProjectDefaultChangedCommand { get; private set; }
        public ICommand OpenHyperionProjectSettingsLinkCommand { get; private set; }
        public ICommand UpdateOverrideTimeCommand { get; private set; }
        public ICommand AdvancedSettingsPropertyModifiedCommand { get; private set; }
        /// <summary>
        /// Setting this raises PropertyChanged so the area tree in the view rebinds to the new
        /// sequence.
        /// </summary>
        public IEnumerable<AreaModelView> AreasCollectionView
        {
            get => areasCollectionView;
            set
            {
                areasCollectionView = value;
                OnPropertyChanged("AreasCollectionView");
            }
        }

        /// <summary>
        /// Shared state whose SelectedTab gates every event handler below; it is assigned in
        /// Initialize.
        /// </summary>
        public ProgrammingHyperionCommonData ProgrammingHyperionCommonData
        {
            get;
            set;
        }
        public AreaModelView SelectedArea
        {
            get => selectedArea;
            set
            {
                // Reassigning the same area does nothing, so no notification or refresh is raised.
                if (selectedArea != value)
                {
                    // Any other area is rejected and the backing field stays unchanged. For
                    // example, clicking a parent area while room A is selected keeps A, and the
                    // notification below makes the view show A as selected again.
                    if (value == null || (value.IsLeaf && !value.IsRootAreaUnderSubsystem))
                    {
                        selectedArea = value;
                        if (selectedArea != null)
                        {
                            RefreshAdvancedProperties();
                        }
                    }
                    // Raised even when the value was rejected, so a binding that pushed a parent
                    // area reads back the selection that is actually stored.
                    OnPropertyChanged("SelectedArea");
                    // This reads the stored selection, which is the previous area if the new value
                    // was rejected, and marks it selected in this view's context.
                    if (SelectedArea != null)
                    {
                        SelectedArea.IsSelected[UIContext] = true;
                    }
                }
            }
        }
        /// <summary>
        /// Shortcut used by every settings property below; it dereferences SelectedArea, so it
        /// throws if nothing is selected.
        /// </summary>
        public IAreaHyperionSettings HyperionSettings => SelectedArea.Area.HyperionSettings;
        /// <summary>
        /// Each default toggle writes the flag and also notifies its matching property list, so the
        /// rows rebind to whatever values the settings now report.
        /// </summary>
        public bool IsWorkEnvironmentPropertiesDefault
        {
            get => HyperionSettings.UseDefaultHyperionWorkEnvironmentSettings;
            set
            {
                HyperionSettings.UseDefaultHyperionWorkEnvironmentSettings = value;
                OnPropertyChanged("IsWorkEnvironmentPropertiesDefault");
                OnPropertyChanged("WorkEnvironmentPropertiesCollection");
            }
        }
        public bool IsShadeMovementPropertiesDefault
        {
            get => HyperionSettings.UseDefaultHyperionBehaviorSettings;
            set
            {
                HyperionSettings.UseDefaultHyperionBehaviorSettings = value;
                OnPropertyChanged("IsShadeMovementPropertiesDefault");
                OnPropertyChanged("ShadeMovementPropertiesCollection");
            }
        }
        public bool IsManualOverridePropertiesDefault
        {
            get => HyperionSettings.UseDefaultHyperionManualOverrideSettings;
            set
            {
                HyperionSettings.UseDefaultHyperionManualOverrideSettings = value;
                OnPropertyChanged("IsManualOverridePropertiesDefault");
                OnPropertyChanged("ManualOverridePropertiesCollection");
                OnPropertyChanged("OverrideTime");
                // Copies the override time the settings report after the toggle into the area's
                // fixed-value property, keeping the two in step.
                SelectedArea.Area.ManualOverrideFixedValueProperty = HyperionSettings.OverrideTime;
            }
        }
        public bool IsNightTimePropertiesDefault
        {
            get => HyperionSettings.UseDefaultHyperionNighttimeSettings;
            set
            {
                HyperionSettings.UseDefaultHyperionNighttimeSettings = value;
                OnPropertyChanged("IsNightTimePropertiesDefault");
                OnPropertyChanged("NightTimePropertiesCollection");
            }
        }
        /// <summary>
        /// Every read builds new item objects for the current SelectedArea.Area, so raising the
        /// property name is enough to rebind the rows to a newly selected area.
        /// </summary>
        public List<AreaHyperionSettingsPropertyData> WorkEnvironmentPropertiesCollection => new List<AreaHyperionSettingsPropertyData>()
        {
            new AreaHyperionSettingsPropertyData(AreaHyperionSettingProperty.HyperionWorkingStartTime, SelectedArea.Area),
            new AreaHyperionSettingsPropertyData(AreaHyperionSettingProperty.HyperionWorkingEndTime, SelectedArea.Area),
            new AreaHyperionSettingsPropertyData(AreaHyperionSettingProperty.HyperionSensitivity, SelectedArea.Area),
        };
        public List<AreaHyperionSettingsPropertyData> ShadeMovementPropertiesCollection => new List<AreaHyperionSettingsPropertyData>()
        {
            new AreaHyperionSettingsPropertyData(AreaHyperionSettingProperty.ShadeMovement, SelectedArea.Area),
            new AreaHyperionSettingsPropertyData(AreaHyperionSettingProperty.HyperionInterimControl, SelectedArea.Area),
        };
        public List<AreaHyperionSettingsPropertyData> ManualOverridePropertiesCollection => new List<AreaHyperionSettingsPropertyData>()
        {
           new AreaHyperionSettingsPropertyData(AreaHyperionSettingProperty.ManualOverride, SelectedArea.Area),
        };
        public List<AreaHyperionSettingsPropertyData> NightTimePropertiesCollection => new List<AreaHyperionSettingsPropertyData>()
        {
            new AreaHyperionSettingsPropertyData(AreaHyperionSettingProperty.StartHyperion, SelectedArea.Area),
            new AreaHyperionSettingsPropertyData(AreaHyperionSettingProperty.EndHyperion, SelectedArea.Area),
            new AreaHyperionSettingsPropertyData(AreaHyperionSettingProperty.HyperionScheduleEnds, SelectedArea.Area),
        };
        /// <summary>
        /// Widens the stored value to ushort? for binding; the setter writes straight into the
        /// settings and raises the change through RaisePropertyChangedEvent.
        /// </summary>
        public ushort? OverrideTime
        {
            get => HyperionSettings.OverrideTime.HasValue ? Convert.ToUInt16(HyperionSettings.OverrideTime) : (ushort?)null;
            set
            {
                HyperionSettings.OverrideTime = value;
                RaisePropertyChangedEvent("OverrideTime");
            }
        }
        /// <summary>
        /// Casts the stored start-of-day code to AstronomicEventType and combines it with the start
        /// offset through BelridorTime.GetBelridorTime.
        /// </summary>
        public BelridorTime HyperionStartTimeType
        {
            get
            {
                return BelridorTime.GetBelridorTime((AstronomicEventType)(int)HyperionStartTimeOfDay,
                     OffsetStartTimeOfDay);
            }
        }
        /// <summary>
        /// Only the stored codes 2000 and 2001 give EventTime; every other code, including 0, gives
        /// ClockTime. The end-time property below uses the same rule.
        /// </summary>
        public TimeStandard HyperionStartTimeClockEventType
        {
            get
            {
                TimeStandard result = TimeStandard.FixedTime;
                if (HyperionStartTimeOfDay == 2000u ||
                    HyperionStartTimeOfDay == 2001u)
                {
                    result = TimeStandard.Astronomic;
                }
                return result;
            }
        }

        /// <summary>
        /// Convert.ToInt16 throws OverflowException for values outside -32768 to 32767, so the
        /// setter only accepts offsets in that range; the end offset works the same way.
        /// </summary>
        public int OffsetStartTimeOfDay
        {
            get { return Convert.ToInt32(HyperionSettings.OffsetStartTimeOfDay); }
            set { HyperionSettings.OffsetStartTimeOfDay = Convert.ToInt16(value); }
        }

        /// <summary>
        /// Exposed as uint but stored through Convert.ToUInt16, so setting a value above 65535
        /// throws OverflowException; the end code works the same way.
        /// </summary>
        public uint HyperionStartTimeOfDay
        {
            get { return Convert.ToUInt32(HyperionSettings.HyperionStartTimeOfDay); }
            set { HyperionSettings.HyperionStartTimeOfDay = Convert.ToUInt16(value); }
        }

        public BelridorTime HyperionEndTimeType
        {
            get
            {
                return BelridorTime.GetBelridorTime((AstronomicEventType)(int)HyperionEndTimeOfDay,
                     OffsetEndTimeOfDay);
            }
        }
        public TimeStandard HyperionEndTimeClockEventType
        {
            get
            {
                TimeStandard result = TimeStandard.FixedTime;
                if (HyperionEndTimeOfDay == 2000u || HyperionEndTimeOfDay == 2001u)
                {
                    result = TimeStandard.Astronomic;
                }
                return result;
            }
        }

        public int OffsetEndTimeOfDay
        {
            get { return Convert.ToInt32(HyperionSettings.OffsetEndTimeOfDay); }
            set { HyperionSettings.OffsetEndTimeOfDay = Convert.ToInt16(value); }
        }

        public uint HyperionEndTimeOfDay
        {
            get { return Convert.ToUInt32(HyperionSettings.HyperionEndTimeOfDay); }
            set { HyperionSettings.HyperionEndTimeOfDay = Convert.ToUInt16(value); }
        }

        #region Initialize
        /// <summary>
        /// Fetches the shared common data once; the handlers read its SelectedTab, so they depend
        /// on this call having run.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            ProgrammingHyperionCommonData = Singleton<ProgrammingHyperionCommonData>.Instance;
        }
        #endregion

        #region Subscriptions
        /// <summary>
        /// Each command takes an untyped parameter from the view and passes it to the private
        /// handler of the same purpose.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            SelectedItemChangedCommand = new DelegateCommand<object>(SelectedItemChanged);
            ProjectDefaultChangedCommand = new DelegateCommand<object>(ProjectDefaultChanged);
            AdvancedSettingsPropertyModifiedCommand = new DelegateCommand<object>(AdvancedSettingsPropertyModified);
            OpenHyperionProjectSettingsLinkCommand = new DelegateCommand<object>(OpenHyperionProjectSettings);
            UpdateOverrideTimeCommand = new DelegateCommand<object>(UpdateOverrideTime);
        }

        protected override void ConfigureEventSubscriptions()
        {
            //Subscribe for Program Changed
            base.ConfigureEventSubscriptions();
            SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(OnProgramActionChanged);
            // Tab-change messages are handled only when they come from the Application UI context;
            // popup-closing messages are not filtered by context.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnHyperionTabChanged, QuantumResiUICommunicationType.SelectProgramHyperionTab,
               args => args.UIContext == UIContext.Application);
            // This event will get fired when popup for Hyperion Settings closing.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnHyperionSettingsPopupClosing, QuantumResiUICommunicationType.CloseHyperionSettingsPopup);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Picks the first room under the first top-level area that has a shade group affected by
        /// Hyperion. If no such leaf exists, the current selection stays as it is.
        /// </summary>
        protected virtual void SelectFirstLeafArea()
        {
            AreaModelView areaModelView = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView;
            if (AreasCollectionView != null && AreasCollectionView.Count() > 0)
            {
                // also make sure that we select a room with a shadegroup attached  
                AreaModelView firstArea = AreasCollectionView.First();
                // A leaf first area is added by hand because it is also a room that can be chosen.
                List<AreaModelView> allAreas = firstArea.GetAllLeafAreas(false);
                if (firstArea.IsLeaf)
                {
                    allAreas.Add(firstArea);
                }

                // The first leaf in list order that has at least one shade group flagged
                // IsAffectedbyHyperion wins.
                AreaModelView foundAreaModelView = allAreas.FirstOrDefault(a => a.Area.GetShadeGroups().Any(shade => shade.IsAffectedbyHyperion));
                if (foundAreaModelView != null)
                {
                    SelectedArea = foundAreaModelView;
                    //Expand all parent.
                    AreaModelView iterateView = SelectedArea;
                    // Walks up from the selected leaf and expands each parent up to and including
                    // firstArea. For a grandchild of firstArea, its parent and then firstArea are
                    // expanded; if the leaf is firstArea itself, nothing is expanded.
                    while (iterateView != firstArea)
                    {
                        iterateView = iterateView.ParentAreaModelView;
                        iterateView.IsExpanded[UIContext] = true;
                    }
                }
            }
        }

        /// <summary>
        /// The parameter's text must parse as a ushort; null or unparseable input, such as "70000"
        /// or "abc", is ignored and raises no notification.
        /// </summary>
        protected void UpdateOverrideTime(object parameter)
        {
            if (parameter != null && ushort.TryParse(parameter.ToString(), out var result))
            {
                // Only 65535 (ushort.MaxValue) is written into the settings through OverrideTime.
                if (result == 65535)
                {
                    OverrideTime = result;
                }
                else
                {
                    // Any other number, for example 30, is stored only as the area's fixed-value
                    // property, and HyperionSettings.OverrideTime is not changed here.
                    SelectedArea.Area.ManualOverrideFixedValueProperty = result;
                }
                OnPropertyChanged("OverrideTime");
            }
        }

        private void AdvancedSettingsPropertyModified(object parameters)
        {
            // Expects a two-item list: index 0 holds the new value and index 1 holds the
            // AreaHyperionSettingsPropertyData row that was edited.
            List<object> boundData = parameters as List<object>;
            AreaHyperionSettingsPropertyData property = boundData[1] as AreaHyperionSettingsPropertyData;

            if (property != null)
            {
                // Only behaviour, end behaviour and civil twilight are written here; rows for any
                // other property change nothing in this method.
                switch (property.HyperionSettingsProperty)
                {
                    case AreaHyperionSettingProperty.ShadeMovement:
                        HyperionSettings.HyperionBehavior = (HyperionBehavior)boundData[0];
                        break;
                    case AreaHyperionSettingProperty.HyperionScheduleEnds:
                        HyperionSettings.HyperionEndBehaviour = (HyperionEndBehaviourEnum)boundData[0];
                        break;
                    case AreaHyperionSettingProperty.HyperionSensitivity:
                        HyperionSettings.CivilTwilight = Convert.ToDouble(boundData[0]);
                        break;
                    default:
                        break;
                }
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Refreshes only when the chosen action is Hyperion programming and the Advanced tab is
        /// the one showing.
        /// </summary>
        protected virtual void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArgs)
        {
            if (eventArgs.Data == ProgramAction.ProgramHyperion)
            {
                //Get Areas with ShadeGroup Associated.
                if (ProgrammingHyperionCommonData.SelectedTab == HyperionTab.Advanced)
                {
                    RefreshHyperionAdvancedView();
                    RefreshAdvancedProperties();
                }
            }
        }

        /// <summary>
        /// The tree is rebuilt before the properties are refreshed, so the refresh reads the area
        /// chosen during the rebuild.
        /// </summary>
        protected virtual void OnHyperionTabChanged(UICommunicationEventArgs args)
        {
            if (ProgrammingHyperionCommonData.SelectedTab == HyperionTab.Advanced)
            {
                RefreshHyperionAdvancedView();
                RefreshAdvancedProperties();
            }
        }

        /// <summary>
        /// The settings popup can change area defaults, so the tree is rebuilt when it closes.
        /// </summary>
        private void OnHyperionSettingsPopupClosing(UIEventArgs args)
        {
            if (ProgrammingHyperionCommonData.SelectedTab == HyperionTab.Advanced)
            {
                RefreshHyperionAdvancedView();
                // If no area has shade groups, the rebuild has already switched the shared tab to
                // Basic, so no properties are refreshed.
                if (AreasCollectionView.Count() > 0)
                {
                    RefreshAdvancedProperties();
                }
            }
        }

        /// <summary>
        /// Rebuilds the list of top-level areas with shade groups, brings their flags in line with
        /// their leaves, and chooses a first room.
        /// </summary>
        private void RefreshHyperionAdvancedView()
        {
            AreasCollectionView = AreaModelView.ListOfAreaWithShadeGroupAssociated(ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection);
            if (AreasCollectionView.Count() > 0)
            {
                foreach (AreaModelView rootArea in AreasCollectionView)
                {
                    // A top-level area is marked as not using project defaults when any leaf under
                    // it has opted out. This step only ever clears the flag and never sets it back
                    // to true.
                    if (rootArea.Area.GetAllLeafAreas(false).Any(a => !a.UseDefaultProjectSettings))
                    {
                        rootArea.Area.UseDefaultProjectSettings = false;
                    }
                }
                SelectFirstLeafAreaIfCurrentViewInitialised();
            }
            else
            {
                // With no areas that have shade groups there is nothing to edit, so the shared
                // state is switched to the Basic tab.
                ProgrammingHyperionCommonData.SelectedTab = HyperionTab.Basic;
            }
        }

        /// <summary>
        /// Called after the selection or the area list changes; it does nothing without a selected
        /// area.
        /// </summary>
        private void RefreshAdvancedProperties()
        {
            if (SelectedArea != null)
            {
                // The lists are rebuilt on each read, so these notifications make the view fetch
                // rows bound to the current area.
                OnPropertyChanged("WorkEnvironmentPropertiesCollection");
                OnPropertyChanged("ShadeMovementPropertiesCollection");
                OnPropertyChanged("ManualOverridePropertiesCollection");
                OnPropertyChanged("NightTimePropertiesCollection");
                OnPropertyChanged("IsWorkEnvironmentPropertiesDefault");
                OnPropertyChanged("IsShadeMovementPropertiesDefault");
                OnPropertyChanged("IsManualOverridePropertiesDefault");
                OnPropertyChanged("IsNightTimePropertiesDefault");
                // The override time is copied into the area's fixed-value property only when it
                // has a value below 65535. For example, 45 is copied, while null or 65535 leaves
                // the fixed value as it was.
                if (((int?)SelectedArea.Area.HyperionSettings.OverrideTime).GetValueOrDefault() < 65535 && ((int?)SelectedArea.Area.HyperionSettings.OverrideTime).HasValue)
                {
                    SelectedArea.Area.ManualOverrideFixedValueProperty = SelectedArea.Area.HyperionSettings.OverrideTime;
                }
                OnPropertyChanged("OverrideTime");
            }
        }

        /// <summary>
        /// Auto-selection runs only after the base class reports the view model as initialised.
        /// </summary>
        private void SelectFirstLeafAreaIfCurrentViewInitialised()
        {
            if (Initialized)
            {
                SelectFirstLeafArea();
            }
        }

        /// <summary>
        /// The parameter must be a boxed int, since it is cast directly to a wizard page index; a
        /// null parameter opens nothing.
        /// </summary>
        private void OpenHyperionProjectSettings(object parameter)
        {
            if (parameter != null)
            {
                DialogHandle dialogHandle = PrepareDialog("HyperionSettingsWizardView");

                // The page choice is published after the dialog is prepared and before it is
                // shown.
                var communicationEventArg = new UICommunicationEventArgs(QuantumResiUICommunicationType.SelectWizardPage, (int)parameter);

                EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(communicationEventArg);

                // The dialog is titled with the localised setup wizard name.
                ShowViewAsModalDialog(dialogHandle, languageManager.GetString(I18NStringKey.Setup_Wizard_Name), false, (DialogStyle)null);
            }
        }

        /// <summary>
        /// A parameter that is not an AreaModelView becomes null through the as-cast and clears the
        /// selection.
        /// </summary>
        private void SelectedItemChanged(object parameter)
        {
            if (parameter != null)
            {
                //Whatever the Programming View is Showing, Every change for that should persist here.
                SelectedArea = parameter as AreaModelView;
            }
        }

        /// <summary>
        /// This method is called when the project default changed for an area.
        /// </summary>
        private void ProjectDefaultChanged(object parameter)
        {
            // Uses the Area passed from the view, or the selected area otherwise, and reads that
            // area's current flag as the value to spread.
            Area defaultArea = parameter is Area ? (Area)parameter : SelectedArea.Area;
            bool defaultValue = defaultArea.UseDefaultProjectSettings;

            Area area = defaultArea;
            // Copies the flag upward through each parent until it reaches the root area of the
            // first domain; the root itself is never changed. For room R under floor F under the
            // root, R and F get the flag.
            while (area != Project.Fetch().GetDomains()[0].RootArea)
            {
                area.UseDefaultProjectSettings = defaultValue;
                area = area.BelridorParent as Area;
            }
        }
        #endregion
    }
}
