/*
 * Backs the area template settings panel. An ObjectSelectedEvent from the AreaFunction context
 * stores the chosen AreaTemplateData, and the add, delete and button-group commands then change
 * the template settings of that data's SelectedAreaFunction. The level, manual-control-type and
 * time-type lists for the pickers are each built once, on first read, and then reused.
 * SelectedTimeClockEvent records which time clock event the time-type picker edits, so
 * SelectTimeClockEventTemplateCommand has to run before SelectedTimeTypeChangedCommand has any
 * effect.
 */
namespace Belridor.Gulliver.QuantumResi.Design
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;
    using Belridor.Gulliver.DomainObjects;
    using Belridor.Gulliver.FeatureFlagServiceProvider;
    using Belridor.Gulliver.InfoObjects.ReferenceInfo;
    using Belridor.Gulliver.Infrastructure.I18N;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.UIFramework.WpfCore;
    using Belridor.Gulliver.UIFramework.WpfCore.Events;

    /// <summary>
    /// view model for AreaTemplateSettingsView
    /// </summary>
    public class AreaTemplateSettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Filled lazily by LevelParameterCollection. Once filled it is never cleared, so it is
        /// filled only once.
        /// </summary>
        private readonly List<string> levelParameterCollection = new List<string>();
        /// <summary>
        /// The localized display strings are read once, when the view model is constructed. A
        /// language change after that does not reach the level list.
        /// </summary>
        private readonly string UnaffectedDisplayValue = languageManager.GetString(I18NStringKey.Unaffected);
        private readonly string Level100 = languageManager.GetString(I18NStringKey.Level100);
        private readonly string Level75 = languageManager.GetString(I18NStringKey.Level_75);
        private readonly string Level50 = languageManager.GetString(I18NStringKey.Level_50);
        private readonly string Level25 = languageManager.GetString(I18NStringKey.Level_25);
        private readonly string Level0 = languageManager.GetString(I18NStringKey.Level0);

        /// <summary>
        /// Stays null until the first matching selection event arrives. The add and delete-check
        /// handlers dereference it, so they depend on a selection having happened first.
        /// </summary>
        private AreaTemplateData selectedAreaFunction;
        private ObservableCollection<BelridorTime> timeTypes;
        private ObservableCollection<ManualControlType> manualControlTypes;
        /// <summary>
        /// This is the time clock event whose time type the time-type picker changes. It is null
        /// until one is selected.
        /// </summary>
        private TimeClockEventTemplateModelView selectedTimeClockEventModel;

        /// <summary>
        ///     Initializes this instance.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        ///     Configures the commands.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            // Close ignores its parameter.
            this.CloseCommand = new DelegateCommand<object>(this.Close);
            this.SelectedTimeTypeChangedCommand = new DelegateCommand<BelridorTime>(this.SelectedTimeTypeChanged);
            this.SelectTimeClockEventTemplateCommand = new DelegateCommand<TimeClockEventTemplateModelView>(this.SelectTimeClockEventTemplate);
            this.AddControlCommand = new DelegateCommand<AreaTemplateType>(this.AddNewManualControlFunction);
            // CanDeleteManualControlFunction is the command's can-execute check, which keeps the
            // last secured access setting from being deleted.
            this.DeleteControlCommand = new DelegateCommand<DomainObjectModelViewBase>(this.DeleteManualControlFunction, this.CanDeleteManualControlFunction);
            // The command expects a two-item list, holding a template setting and a button group,
            // in either order.
            this.UpdateStandAloneQSTemplateButtonGroupInfoCommand = new DelegateCommand<IList<object>>(this.UpdateStandAloneQSTemplateButtonGroupInfo);
        }

        /// <summary>
        ///     Configures the event subscriptions.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The filter passes only events whose context is AreaFunction and whose data is an
            // AreaTemplateData. Selections from other panels never replace the current template.
            this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(this.OnAreaTemplateSelected, args => Equals(((UIEventArgs<object>)args).UIContext, QuantumResiUIContext.AreaFunction) && ((UIEventArgs<object>)args).Data is AreaTemplateData);
        }

        /// <summary>
        ///     Gets the close command.
        /// </summary>
        public ICommand CloseCommand { get; private set; }

        /// <summary>
        ///     Gets the selected time type command.
        /// </summary>
        public ICommand SelectedTimeTypeChangedCommand { get; private set; }

        /// <summary>
        ///     Gets the select time clock event template command.
        /// </summary>
        public ICommand SelectTimeClockEventTemplateCommand { get; private set; }

        /// <summary>
        ///     Gets the add control command.
        /// </summary>
        public ICommand AddControlCommand { get; private set; }

        /// <summary>
        ///     Gets the delete control command.
        /// </summary>
        public ICommand DeleteControlCommand { get; private set; }

        /// <summary>
        ///     Gets the update button group info command.
        /// </summary>
        public ICommand UpdateStandAloneQSTemplateButtonGroupInfoCommand { get; private set; }

        /// <summary>
        ///     Gets the selected area function.
        /// </summary>
        public AreaTemplateData AreaTemplateData
        {
            get
            {
                return this.selectedAreaFunction;
            }

            set
            {
                // Assigning the same object again raises no change notification.
                if (this.selectedAreaFunction != value)
                {
                    this.selectedAreaFunction = value;

                    this.RaisePropertyChangedEvent("AreaTemplateData");
                }
            }
        }

        /// <summary>
        ///     Gets the level parameter collection.
        /// </summary>
        public List<string> LevelParameterCollection
        {
            get
            {
                // The list is built on the first read only. Its order is fixed: Unaffected, 100,
                // 75, 50, 25, then 0. A picker bound to it by index relies on that order, for
                // example index 2 is the 75 entry.
                if (!levelParameterCollection.Any())
                {
                    levelParameterCollection.Add(UnaffectedDisplayValue);
                    levelParameterCollection.Add(Level100);
                    levelParameterCollection.Add(Level75);
                    levelParameterCollection.Add(Level50);
                    levelParameterCollection.Add(Level25);
                    levelParameterCollection.Add(Level0);
                }

                return levelParameterCollection;
            }
        }

        /// <summary>
        ///     Collection of Manual Control types that are supported
        /// </summary>
        public ObservableCollection<ManualControlType> ManualControlTypes
        {
            get
            {
                // The list is built once, so the feature flag is read only on first access.
                // Toggling the flag later does not add or remove ColorTemperature.
                if (manualControlTypes == null)
                {
                    manualControlTypes = new ObservableCollection<ManualControlType>();

                    // Color temperature control is only offered when the StandAloneQS feature is enabled
                    foreach (ManualControlType controlType in Enum.GetValues(typeof(ManualControlType)))
                    {
                        // None is never offered as a choice.
                        if (controlType == ManualControlType.None)
                        {
                            continue;
                        }
                        else if (!(controlType == ManualControlType.ColorTemperature) || FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagType.StandAloneQS))
                        {
                            // Types are added in the order Enum.GetValues returns them. For
                            // example, with StandAloneQS off, every value except None and
                            // ColorTemperature is listed.
                            manualControlTypes.Add(controlType);
                        }
                    }
                }

                return manualControlTypes;
            }
        }

        /// <summary>
        ///     Collection of time types that are supported
        /// </summary>
        public ObservableCollection<BelridorTime> TimeTypes
        {
            get
            {
                // FillTimeTypes repeats the null check, so calling it here more than once does no
                // harm.
                if (timeTypes == null)
                {
                    this.FillTimeTypes();
                }

                return timeTypes;
            }
        }

        /// <summary>
        ///     Gets or sets the selected time clock event.
        /// </summary>
        public TimeClockEventTemplateModelView SelectedTimeClockEvent
        {
            get
            {
                return this.selectedTimeClockEventModel;
            }

            set
            {
                // Re-selecting the event that is already selected raises no notification.
                if (value != this.selectedTimeClockEventModel)
                {
                    this.selectedTimeClockEventModel = value;
                    this.RaisePropertyChangedEvent("SelectedTimeClockEvent");
                }
            }
        }

        private void Close(object parameter)
        {
            // The popup is closed by the view's name string.
            this.ClosePopupView("AreaTemplateSettingsView");
        }

        private void OnAreaTemplateSelected(UIEventArgs uiEventArgs)
        {
            // The event filter has already checked the data type, so the as-cast here never yields
            // null for events that reach this handler.
            this.AreaTemplateData = ((UIEventArgs<object>)uiEventArgs).Data as AreaTemplateData;
        }

        /// <summary>
        /// Selected time type change event handler
        /// </summary>
        /// <param name="timeType"> time type</param>
        public void SelectedTimeTypeChanged(BelridorTime timeType)
        {
            // Update the time type of the selected time clock event
            if (this.SelectedTimeClockEvent != null)
            {
                // With no event selected, the picked time type is discarded rather than stored.
                this.SelectedTimeClockEvent.TimeClockEventTimeType = timeType;
            }
        }

        /// <summary>
        /// Method to select the time clock events
        /// </summary>
        /// <param name="timeClockEventTemplate"> time clock event</param>
        public void SelectTimeClockEventTemplate(TimeClockEventTemplateModelView timeClockEventTemplate)
        {
            // The setter does the work, including skipping the notification when the same event is
            // chosen again.
            this.SelectedTimeClockEvent = timeClockEventTemplate;
        }

        /// <summary>
        /// Method to add controls
        /// </summary>
        /// <param name="templateSettingType"> control type</param>
        public void AddNewManualControlFunction(AreaTemplateType templateSettingType)
        {
            // SecuredAccess adds to the secured access settings. Every other template type adds a
            // manual control setting. Both paths require AreaTemplateData to be set.
            if (templateSettingType == AreaTemplateType.SecuredAccess)
            {
                // This goes through the selected area function, so the new setting belongs to
                // whichever template was selected last.
                this.AreaTemplateData.SelectedAreaFunction.AddNewSecuredAccessTemplateSetting();
            }
            else
            {
                // For example, QSAC maps to the QSAC function type, while ManualControl, or any
                // other value that reaches here, maps to Generic.
                AreaControlFunctionType controlFunctionType = templateSettingType == AreaTemplateType.QSAC ? AreaControlFunctionType.QSAC : AreaControlFunctionType.Generic;
                // A new manual control always starts as WholeRoom.
                this.AreaTemplateData.SelectedAreaFunction.AddNewManualControlTemplateSetting(ManualControlType.WholeRoom, controlFunctionType);
            }
        }

        /// <summary>
        /// Method to delete the controls
        /// </summary>
        /// <param name="templateSetting">control type object</param>
        public void DeleteManualControlFunction(DomainObjectModelViewBase templateSetting)
        {
            // The model view deletes itself. The command's can-execute check is what keeps the
            // last secured access setting in place.
            templateSetting.Delete();
        }

        /// <summary>
        /// CanDeleteManualControlFunction Delete Control command
        /// </summary>
        /// <param name="templateSetting">control type object</param>
        /// <returns> returns false when there is a single secure access control</returns>
        private bool CanDeleteManualControlFunction(DomainObjectModelViewBase templateSetting)
        {
            // For example, a secured access item in a collection of one gives false, and the same
            // item in a collection of two gives true. Manual control items are always deletable.
            if (templateSetting is SecuredAccessTemplateSettingModelView && this.AreaTemplateData.SelectedAreaFunction.SecuredAccessTemplateSettingModelViewCollection.Count == 1)
            {
                // Don't allow deleting the default secure access control
                return false;
            }

            return true;
        }

        /// <summary>
        /// Method to update StandAloneQS TemplateButtonGroup Info
        /// </summary>
        /// <param name="parameters">template setting control type object and button group selecetd</param>
        private void UpdateStandAloneQSTemplateButtonGroupInfo(IList<object> parameters)
        {
            // The items are picked by type rather than by position, so the setting and the button
            // group can arrive in either order. Any other count of items is ignored.
            if (parameters != null && parameters.Count == 2)
            {
                var templateSettingItem = parameters.OfType<SecuredAccessTemplateSettingModelView>().FirstOrDefault();
                var selectedButtonGroup = parameters.OfType<StandAloneQSTemplateButtonGroupInfo>().FirstOrDefault();
                // If either item has the wrong type, nothing is assigned.
                if (templateSettingItem != null && selectedButtonGroup != null)
                {
                    templateSettingItem.StandAloneQSTemplateButtonGroupInfo = selectedButtonGroup;
                }
            }
        }

        private void FillTimeTypes()
        {
            if (this.timeTypes == null)
            {
                // The grouped list comes from a shared helper, so this picker shows the same time
                // types as the other places that use the helper.
                this.timeTypes = TimeSettingCommonFunctions.GetGroupedTimeTypes();
            }
        }
    }
}
