/*
 * Backs the settings panel of the loop layout report: the user's choices are packed into one
 * LoopLayoutReportBooleanOptions flag value, loaded from and saved to a user-level preference,
 * while warning, error and deviation visibility are kept as separate boolean preferences.
 * OnInitialize loads the stored values and builds the option lists, ConfigureCommands creates the
 * commands and subscribes to project collections, and OnDispose removes those subscriptions. Every
 * setter or handler that changes what the report would show calls PublishReportParamsChanged, so a
 * report built earlier is treated as out of date. Changes in the layer visibility manager,
 * annotation templates and floor areas feed back into the option lists and the default-graphics
 * notice through property-change notifications.
 */
using static Belridor.Gulliver.DomainObjects.Preferences.PreferenceEnumerations;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.DomainObjects.Preferences;
using Belridor.Gulliver.DomainObjects.Reports;
using Belridor.Gulliver.FloorPlan.Drawing.Layers;
using Belridor.Gulliver.FloorPlan.Drawing.Strategies;
using Belridor.Gulliver.Infrastructure.Configuration;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.FloorPlan;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using CollectionChangeEventArgs = Belridor.Gulliver.UIFramework.WpfCore.CollectionChangeEventArgs;

namespace Belridor.Gulliver.QuantumResi.Reports
{
    /// <summary>
    /// The viewmodel for the contractor report parameters
    /// </summary>
    public class LoopLayoutReportParametersViewModel : GraphicalParametersViewModel
    {
        /// <summary>
        /// this variable stores the final integer value for selected options 
        /// </summary>
        private LoopLayoutReportBooleanOptions currentBooleanOptions;

        /// <summary>
        /// The preference value for boolean options - Visibile Layers
        /// </summary>
        private List<LoopLayoutReportBooleanOptions> fixtureDeviceDetailOptions;

        /// <summary>
        /// The preference value for the connection boolean options
        /// </summary>
        private List<LoopLayoutReportBooleanOptions> connectionOptions;

        /// <summary>
        /// The preference value for the system boolean options
        /// </summary>
        private List<LoopLayoutReportBooleanOptions> systemOptions;

        /// <summary>
        /// Updates the selected report options on the preference.
        /// </summary>
        public ICommand UpdateSingleBooleanOptionCommand { get; private set; }

        /// <summary>
        /// Updates the Updating annotation on the GraphicalLayout page.
        /// </summary>
        public ICommand UpdateAnnotationsTextCommand { get; private set; }


        /// <summary>
        /// The collection of <see cref="AnnotationTemplate"/>
        /// </summary>
        private ObservableCollectionView annotationTemplates;

        /// <summary>
        /// The select/clear all device name command
        /// </summary>
        public ICommand SelectClearAllDeviceNamesCommand { get; private set; }

        /// <summary>
        /// The visibility of the warning check box
        /// </summary>
        private bool isWarningVisible;

        /// <summary>
        /// The visibility of the error check box
        /// </summary>
        private bool isErrorVisible = true;

        /// <summary>
        /// The visibility of the deviation check box
        /// </summary>
        private bool isDeviationVisible;

        /// <summary>
        /// The command to edit based on document.
        /// </summary>
        public ICommand EditBasedOnDocumentCommand { get; private set; }

        /// <summary>
        /// Controls the enable state of the shade options
        /// </summary>
        private bool isShadeOptionsEnabled = true;

        /// <summary>
        /// Flag to control the availability of Show Shades option
        /// </summary>
        private bool isShowShadesEnabled = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoopLayoutReportParametersViewModel"/> class.
        /// </summary>
        public LoopLayoutReportParametersViewModel()
        {
            ((System.ComponentModel.INotifyPropertyChanged)Singleton<LayerVisibilityManager>.Instance).PropertyChanged += LayerVisibilityManager_PropertyChanged;
            // The layer visibility subscription above is removed in OnDispose. Outside the design
            // or bid phase, deviations are shown by default. The assignment goes through the
            // IsDeviationVisible setter, so when the value differs it also saves the preference
            // and publishes a report change.
            if (!ProjectModelView.GetInstance.IsProjectInDesignOrBidPhase)
            {
                IsDeviationVisible = true;
            }
        }

        /// <summary>
        /// Gets the data for the loop layout report.
        /// </summary>
        protected override IGraphicalReportLayoutData GraphicalLayoutReportData
        {
            get
            {
                // Always the shared singleton, so every instance of this view model reads and
                // writes the same report data, including ShowDefaultGraphicsNotice.
                return Singleton<LoopLayoutReportDataForView>.Instance;
            }
        }

        /// <summary>
        /// Gets or sets an int value that represents all the final boolean options.
        /// </summary>
        public LoopLayoutReportBooleanOptions CurrentBooleanOptions
        {
            get
            {
                return this.currentBooleanOptions;
            }

            private set
            {
                // The equality check runs on the incoming value, before the masking below, so
                // assigning the stored value again neither saves nor publishes.
                if (this.currentBooleanOptions != value)
                {
                    this.currentBooleanOptions = value;

                    // Hide Shades takes precedence. When it is set, ShowShadeAnnotation is
                    // stripped from the stored value and every shade control is disabled and
                    // turned off. Each of the IsWarningVisible, IsErrorVisible and
                    // IsDeviationVisible setters saves its own preference and publishes when its
                    // value actually changes.
                    if ((this.currentBooleanOptions & LoopLayoutReportBooleanOptions.HideShadesPowersAndZone) == LoopLayoutReportBooleanOptions.HideShadesPowersAndZone)
                    {
                        // Remove the Show Shades Flag.
                        this.currentBooleanOptions &= ~LoopLayoutReportBooleanOptions.ShowShadeAnnotation;
                        // If Hide Shades is ON, disable all shade options.
                        this.IsShowShadesEnabled = this.IsShadeOptionsEnabled = this.IsWarningVisible = this.IsErrorVisible = this.IsDeviationVisible = false;
                    }
                    else
                    {
                        // Without Hide Shades, the Show Shades checkbox is available again, and
                        // the other shade controls follow whether Show Shades is set.
                        this.IsShowShadesEnabled = true;

                        // If Show Shades is ON. 
                        if ((this.currentBooleanOptions & LoopLayoutReportBooleanOptions.ShowShadeAnnotation) == LoopLayoutReportBooleanOptions.ShowShadeAnnotation)
                        {
                            this.IsShadeOptionsEnabled = true;
                            // With Show Shades on and no quotation number, errors are forced
                            // visible. With a quotation number, the current error setting is left
                            // as it is.
                            if (string.IsNullOrEmpty(ProjectModelView.GetInstance.QuotationNumber))
                            {
                                this.IsErrorVisible = true;
                            }
                        }
                        else
                        {
                            // If Show Shades is OFF, disable the shade options.
                            this.IsErrorVisible = this.IsDeviationVisible = this.IsWarningVisible = this.IsShadeOptionsEnabled = false;
                        }
                    }

                    // The saved value is the one after the masking above, so a stored combination
                    // never has both Hide Shades and Show Shades set. It is stored as a ulong
                    // under the LoopLayoutReport group and cast back to the enum in OnInitialize.
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(LoopLayoutReportParametersViewModel.preferenceGroup, LoopLayoutReportParametersViewModel.booleanOptionsPreference, (ulong)this.currentBooleanOptions, PreferenceTypes.UserLevel);

                    // Notification and publishing come after the save, so listeners see a value
                    // that has already been written to the preferences.
                    this.OnPropertyChanged("CurrentBooleanOptions");
                    this.PublishReportParamsChanged(ReportType.LoopLayout);
                }
            }
        }

        /// <summary>
        /// Gets the list of visible layers.
        /// </summary>
        public ReadOnlyCollection<LoopLayoutReportBooleanOptions> FixtureDeviceDetailOptions
        {
            get
            {
                // Built lazily and cached. LayerVisibilityManager_PropertyChanged sets the field
                // to null so the next read rebuilds it from the current project contents. The
                // order of the Add calls is the order of the returned collection.
                if (this.fixtureDeviceDetailOptions == null)
                {
                    this.fixtureDeviceDetailOptions = new List<LoopLayoutReportBooleanOptions>();
                    //// Add items in List whichever applicable

                    //// Devices Models
                    this.fixtureDeviceDetailOptions.Add(LoopLayoutReportBooleanOptions.ShowDeviceModel);

                    // Each model option here is offered only when the layer visibility manager
                    // reports that the matching link or device type exists in the project.
                    if (Singleton<LayerVisibilityManager>.Instance.IsLimelightLinkExistInProject)
                    {
                        this.fixtureDeviceDetailOptions.Add(LoopLayoutReportBooleanOptions.ShowLightBarModel);
                    }

                    if (Singleton<LayerVisibilityManager>.Instance.IsLimelightDevicesPresent)
                    {
                        this.fixtureDeviceDetailOptions.Add(LoopLayoutReportBooleanOptions.ShowLimelightModel);
                    }

                    if (Singleton<LayerVisibilityManager>.Instance.IsOblaniaLinkExistInProject)
                    {
                        this.fixtureDeviceDetailOptions.Add(LoopLayoutReportBooleanOptions.ShowPowerSupplyModel);
                    }

                    if (Singleton<LayerVisibilityManager>.Instance.IsOblaniaNodeExistInProject)
                    {
                        this.fixtureDeviceDetailOptions.Add(LoopLayoutReportBooleanOptions.ShowWallstationModel);
                    }

                    // ShowPCEModel, like ShowDeviceModel and ShowDeviceID, is added whatever the
                    // project contains.
                    this.fixtureDeviceDetailOptions.Add(LoopLayoutReportBooleanOptions.ShowPCEModel);

                    // The fixture and advanced canvas options depend on the configured product
                    // type, not on project contents, so layer visibility changes do not add or
                    // remove them.
                    if (GulliverConfiguration.Instance.ProductType.IsFixturesVisibleOnCanvas())
                    {
                        this.fixtureDeviceDetailOptions.Add(LoopLayoutReportBooleanOptions.ShowFixtureModel);
                    }

                    this.fixtureDeviceDetailOptions.Add(LoopLayoutReportBooleanOptions.ShowDeviceID);

                    if (GulliverConfiguration.Instance.ProductType.DoesSupportCanvasAdvanceFeatures())
                    {
                        this.fixtureDeviceDetailOptions.Add(LoopLayoutReportBooleanOptions.ShowLabel);
                        this.fixtureDeviceDetailOptions.Add(LoopLayoutReportBooleanOptions.ShowNetShareID);
                        this.fixtureDeviceDetailOptions.Add(LoopLayoutReportBooleanOptions.ShowPortDetailsOnPortedDevice);
                        this.fixtureDeviceDetailOptions.Add(LoopLayoutReportBooleanOptions.ShowMasterDeviceID);
                    }

                    if (Singleton<LayerVisibilityManager>.Instance.IsClearConnectTypeXLinkExistInProject)
                    {
                        this.fixtureDeviceDetailOptions.Add(LoopLayoutReportBooleanOptions.ShowClearConnectTypeXModel);
                    }

                    if (Singleton<LayerVisibilityManager>.Instance.DoesCCXDeviceExistInProject)
                    {
                        this.fixtureDeviceDetailOptions.Add(LoopLayoutReportBooleanOptions.ShowIndoorControllerModel);
                    }
                }

                // Returns a read-only wrapper over the cached list, so callers cannot add or
                // remove options.
                return this.fixtureDeviceDetailOptions.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the annotation templates model for the annotation templates combo box.
        /// </summary>
        public ListCollectionView AnnotationTemplates
        {
            get
            {
                // Create the annotation templates collection based upon the currently configured annotation tempaltes.
                this.annotationTemplates = new ObservableCollectionView(Belridor.Gulliver.DomainObjects.Project.Fetch().ObservableAnnotationTemplates.Where((AnnotationTemplate template) => { return template.HasTemplateUsers; }).ToList());
                // A new filtered view is built on every read and takes only templates that have
                // users at that moment. AnnotationTemplate_PropertyChanged and the collection
                // handler raise AnnotationTemplates, so bindings read it again and pick up
                // renamed, added or newly used templates. Sorting uses
                // AnnotationsAlphaNumericComparer, and items are grouped by Name.
                this.annotationTemplates.CustomSort = new AnnotationsAlphaNumericComparer();
                this.annotationTemplates.GroupDescriptions.Add(new PropertyGroupDescription("Name"));

                return this.annotationTemplates.View;
            }
        }

        /// <summary>
        /// Gets the list of options that apply to devices and fixtures
        /// </summary>
        public ReadOnlyCollection<LoopLayoutReportBooleanOptions> ConnectionOptions
        {
            get
            {
                // The list is filled by InitalizeConnectionOptions from OnInitialize and replaced
                // when the relevant layer visibility properties change. This getter does not build
                // it.
                return this.connectionOptions.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets the list of options that apply to devices and fixtures
        /// </summary>
        public ReadOnlyCollection<LoopLayoutReportBooleanOptions> SystemOptions
        {
            get
            {
                // Built once by InitializeSystemOptions during OnInitialize and not rebuilt
                // afterwards.
                return this.systemOptions.AsReadOnly();
            }
        }

        /// <summary>
        /// Gets a value indicating whether any of the supported shade models (flowsxh, p10, Ra3 qmotion) are available
        /// </summary>
        public bool IsShadeAvailable
        {
            get
            {
                // Computed on each read. This class raises no change notification for it, so a
                // binding only sees a new value when it reads the property again.
                return ProductInfoHelper.AreShadeModelsAvailable();
            }
        }

        /// <summary>
        /// Gets a value indicating whether ILB/Shades are available in project
        /// </summary>
        public bool IsDrawableShadeAvailable
        {
            // True only when the project supports shade drawing mode and IsShadeAvailable is true.
            // Like IsShadeAvailable, it is computed on every read.
            get { return (Project.Fetch().IsShadeDrawingModeSupported && this.IsShadeAvailable); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the shade options are enabled
        /// </summary>
        public bool IsShadeOptionsEnabled
        {
            get { return this.isShadeOptionsEnabled; }
            set
            {
                // Only an actual change raises the notification. Unlike the visibility setters,
                // this flag is not saved as a preference and does not publish a report change.
                if (this.isShadeOptionsEnabled != value)
                {
                    this.isShadeOptionsEnabled = value;
                    this.OnPropertyChanged("IsShadeOptionsEnabled");
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the option to show only digital is unavailable.
        /// </summary>
        public bool IsShowOnlyDigitalDevicesOptionUnavailable
        {
            get
            {
                // Computed from the configured product type on each read, with no change
                // notification.
                return GulliverConfiguration.Instance.ProductType.IsRadioRa3Product();
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Show Shades checkbox is enabled.
        /// </summary>
        public bool IsShowShadesEnabled
        {
            get
            {
                return this.isShowShadesEnabled;
            }
            set
            {
                // This is an enable state only: it is not persisted, and no report change is
                // published.
                if (this.isShowShadesEnabled != value)
                {
                    this.isShowShadesEnabled = value;
                    this.OnPropertyChanged("IsShowShadesEnabled");
                }
            }
        }

        /// <summary>
        /// Gets default image
        /// displayed.
        /// </summary>
        public bool ShowDefaultGraphicsNotice
        {
            get
            {
                return this.GraphicalLayoutReportData.ShowDefaultGraphicsNotice;
            }

            set
            {
                // Writes straight to the shared report data with no equality check, so every
                // assignment publishes a report change even when the value is the same. The area,
                // floor and image handlers raise this property's change so the view reads it
                // again.
                this.GraphicalLayoutReportData.ShowDefaultGraphicsNotice = value;
                this.PublishReportParamsChanged(ReportType.LoopLayout);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Is error visible.
        /// </summary>
        public bool IsErrorVisible
        {
            get
            {
                return this.isErrorVisible;
            }

            set
            {
                // The preference is written before the field, and only when the value changes.
                // Because of this, automatic changes made by the CurrentBooleanOptions setter and
                // Project_PropertyChanged are persisted too.
                if (this.isErrorVisible != value)
                {
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.IsErrorVisibleInLoopLayoutReport, PreferenceTypes.UserLevel, value);
                    this.isErrorVisible = value;
                    this.OnPropertyChanged("IsErrorVisible");
                    this.PublishReportParamsChanged(ReportType.LoopLayout);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Is warning visible.
        /// </summary>
        public bool IsWarningVisible
        {
            get
            {
                return this.isWarningVisible;
            }

            set
            {
                if (this.isWarningVisible != value)
                {
                    // Same pattern as IsErrorVisible, stored under IsWarningVisibleInLoopLayoutReport.
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.IsWarningVisibleInLoopLayoutReport, PreferenceTypes.UserLevel, value);
                    this.isWarningVisible = value;
                    this.OnPropertyChanged("IsWarningVisible");
                    this.PublishReportParamsChanged(ReportType.LoopLayout);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether Is deviation visible.
        /// </summary>
        public bool IsDeviationVisible
        {
            get
            {
                return this.isDeviationVisible;
            }

            set
            {
                if (this.isDeviationVisible != value)
                {
                    // Same pattern, stored under IsDeviationVisibleInLoopLayoutReport. The constructor and
                    // Project_PropertyChanged set it from the project phase.
                    Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.IsDeviationVisibleInLoopLayoutReport, PreferenceTypes.UserLevel, value);
                    this.isDeviationVisible = value;
                    this.OnPropertyChanged("IsDeviationVisible");
                    this.PublishReportParamsChanged(ReportType.LoopLayout);
                }
            }
        }

        /// <summary>
        /// Gets the list of available control categories.
        /// </summary>
        public ObservableCollection<GroupOfNameParameterItem> AvailableControlCategories
        {
            get
            {
                // Comes from deviceData, which OnInitialize creates. UpdateSingleBooleanOption
                // refreshes these categories when the device, Oblania override or power supply model
                // option is toggled.
                return this.deviceData.AvailableControlCategories;
            }
        }

        /// <summary>
        /// Rebuilds the connection and device detail options when the layer visibility changes.
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the event arguments</param>
        private void LayerVisibilityManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Connection options depend on link, fixture, shade, PoE and power-assignment
            // presence, so any of these names triggers an immediate rebuild. The rebuild can also
            // add flags to CurrentBooleanOptions for options that are no longer offered, which
            // saves and publishes.
            if (e.PropertyName == "IsMyRoomLinkExistInProject" || e.PropertyName == "IsStandaloneLinkExistInProject" || e.PropertyName == "IsQuantumLinkExistInProject" || e.PropertyName == "IsETPLinkExistInProject" || e.PropertyName == "IsSmartFixtureExistInProject" || e.PropertyName == "IsNonSmartFixtureExistInProject" || e.PropertyName == "IsShadeExistInProject" || e.PropertyName == "IsLimelightLinkExistInProject" || e.PropertyName == "IsOblaniaLinkExistInProject" || e.PropertyName == "IsPoEConnectionExistInProject" || e.PropertyName == "IsClearConnectTypeXLinkExistInProject" || e.PropertyName == "DoesSupportsPowerAssignment")
            {
                this.connectionOptions = null;
                this.InitalizeConnectionOptions();
                this.OnPropertyChanged("ConnectionOptions");
            }

            // Device detail options are rebuilt lazily: the cache is cleared, and the property
            // change makes bindings read FixtureDeviceDetailOptions, which rebuilds it. Names such
            // as IsOblaniaLinkExistInProject appear in both tests, so both lists refresh for them.
            if (e.PropertyName == "IsLimelightDevicesPresent" || e.PropertyName == "IsLimelightLinkExistInProject" || e.PropertyName == "IsOblaniaNodeExistInProject" || e.PropertyName == "IsOblaniaLinkExistInProject" || e.PropertyName == "IsClearConnectTypeXLinkExistInProject" || e.PropertyName == "DoesCCXDeviceExistInProject")
            {
                this.fixtureDeviceDetailOptions = null;
                this.OnPropertyChanged("FixtureDeviceDetailOptions");
            }
        }

        /// <summary>
        /// Implementation to handle boolean option values
        /// </summary>
        /// <param name="option">boolean values</param>
        private void UpdateSingleBooleanOption(LoopLayoutReportBooleanOptions option)
        {
            // Works as a toggle: when masking with the option yields Default, the option is added,
            // and otherwise it is removed. Each assignment here goes through the
            // CurrentBooleanOptions setter, so each separate step saves the preference and
            // publishes.
            if ((this.CurrentBooleanOptions & option) == LoopLayoutReportBooleanOptions.None)
            {
                this.CurrentBooleanOptions = this.CurrentBooleanOptions | option;
            }
            else
            {
                this.CurrentBooleanOptions = this.CurrentBooleanOptions & ~option;

                // Dependent options are cleared only when their parent is switched off; switching
                // the parent back on does not restore them. Example: with ShowFixtureModel and
                // ShowZoneCondition both set, toggling ShowFixtureModel first clears
                // ShowFixtureModel, then ShowZoneCondition, and then ShowPowerSupplyCondition if
                // it was set.
                if (option == LoopLayoutReportBooleanOptions.ShowFixtureModel)
                {
                    if ((CurrentBooleanOptions & LoopLayoutReportBooleanOptions.ShowZoneCondition) != LoopLayoutReportBooleanOptions.None)
                    {
                        CurrentBooleanOptions &= ~LoopLayoutReportBooleanOptions.ShowZoneCondition;
                    }
                    if ((CurrentBooleanOptions & LoopLayoutReportBooleanOptions.ShowPowerSupplyCondition) != LoopLayoutReportBooleanOptions.None)
                    {
                        CurrentBooleanOptions &= ~LoopLayoutReportBooleanOptions.ShowPowerSupplyCondition;
                    }
                }
                // Turning off ShowShadeAnnotation also clears IncludeShadeImages when that flag is
                // set.
                if (option == LoopLayoutReportBooleanOptions.ShowShadeAnnotation && (CurrentBooleanOptions & LoopLayoutReportBooleanOptions.IncludeShadeImages) != LoopLayoutReportBooleanOptions.None)
                {
                    CurrentBooleanOptions &= ~LoopLayoutReportBooleanOptions.IncludeShadeImages;
                }

                // Clearing this option also clears the ShowLightBarModel, ShowLimelightModel and
                // OmitLimelightBlinkStatus flags that are set.
                if (option == LoopLayoutReportBooleanOptions.ShowLimelinkModel)
                {
                    if ((CurrentBooleanOptions & LoopLayoutReportBooleanOptions.ShowLightBarModel) != LoopLayoutReportBooleanOptions.None)
                    {
                        CurrentBooleanOptions &= ~LoopLayoutReportBooleanOptions.ShowLightBarModel;
                    }
                    if ((CurrentBooleanOptions & LoopLayoutReportBooleanOptions.ShowLimelightModel) != LoopLayoutReportBooleanOptions.None)
                    {
                        CurrentBooleanOptions &= ~LoopLayoutReportBooleanOptions.ShowLimelightModel;
                    }
                    if ((CurrentBooleanOptions & LoopLayoutReportBooleanOptions.OmitLimelightBlinkStatus) != LoopLayoutReportBooleanOptions.None)
                    {
                        CurrentBooleanOptions &= ~LoopLayoutReportBooleanOptions.OmitLimelightBlinkStatus;
                    }
                }

                // Clearing ShowTextInPrintableColor also clears ShowFloorPlanInVivid.
                if (option == LoopLayoutReportBooleanOptions.ShowTextInPrintableColor && (CurrentBooleanOptions & LoopLayoutReportBooleanOptions.ShowFloorPlanInVivid) != LoopLayoutReportBooleanOptions.None)
                {
                    CurrentBooleanOptions &= ~LoopLayoutReportBooleanOptions.ShowFloorPlanInVivid;
                }
            }

            // Runs for both the on and the off toggle, because these options change which control
            // categories deviceData offers.
            if (option == LoopLayoutReportBooleanOptions.ShowDeviceModel || option == LoopLayoutReportBooleanOptions.ShowOblaniaModelDisplayOverride || option == LoopLayoutReportBooleanOptions.ShowPowerSupplyModel)
            {
                //// When each one of these options are changed, we need to update the categories.
                this.deviceData.UpdateAvailableControlCategories();
            }

            // A final publish runs every time, in addition to the publishes made by the setter.
            this.PublishReportParamsChanged(ReportType.LoopLayout);
        }

        /// <summary>
        /// Bound to UpdateAnnotationsTextCommand, and the parameter is ignored. The method raises
        /// CurrentBooleanOptions again without changing it, so bindings on it are evaluated again,
        /// and then it marks the report stale.
        /// </summary>
        private void UpdateAnnotationsText(object parameter)
        {
            this.OnPropertyChanged("CurrentBooleanOptions");
            this.PublishReportParamsChanged(ReportType.LoopLayout);
        }

        /// <summary>
        /// Hooks/Unhooks the annotations property change
        /// </summary>
        /// <param name="template">the annotation template</param>
        /// <param name="isOnlyUnhookEventHandler">Determines if we are only to unhook the event handler. If not, the first step would be to unhook the handler and then hook it again.</param>
        private void HookAnnotationsPropertyChange(AnnotationTemplate template, bool isOnlyUnhookEventHandler)
        {
            // Always removes the handler first. Removing a handler that is not attached does
            // nothing, so re-hooking a template never leaves it subscribed twice.
            template.PropertyChanged -= this.AnnotationTemplate_PropertyChanged;
            if (!isOnlyUnhookEventHandler)
            {
                template.PropertyChanged += this.AnnotationTemplate_PropertyChanged;
            }
        }

        /// <summary>
        /// Updates the AnnotationTemplates collection value and raise property change event
        /// </summary>
        /// <param name="sender">the sender object</param>
        /// <param name="e">the event arguments</param>
        private void AnnotationTemplate_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a rename or a change in whether the template has users affects the filtered,
            // grouped AnnotationTemplates view.
            if (e.PropertyName == "Name" || e.PropertyName == "HasTemplateUsers")
            {
                if ("HasTemplateUsers" == e.PropertyName)
                {
                    var template = sender as AnnotationTemplate;
                    // The report is marked stale only when the template now has exactly one
                    // associated user, not on every change of HasTemplateUsers.
                    if (template != null && template.GetAssociatedTemplateUsers().Count == 1)
                    {
                        this.PublishReportParamsChanged(ReportType.LoopLayout);
                    }
                }

                // Raising AnnotationTemplates makes bindings call the getter, which builds a fresh
                // filtered view.
                this.OnPropertyChanged("AnnotationTemplates");
            }
        }

        /// <summary>
        /// Raise property change of ShowDefaultGraphicsInfo if background image for graphical sheet has changed.
        /// </summary>
        /// <param name="obj">The event arguments.</param>
        private void OnFloorPlanImageChanged(UICommunicationEventArgs obj)
        {
            // Only raises the notice property again; the value itself is read from the shared
            // report data.
            this.OnPropertyChanged("ShowDefaultGraphicsNotice");
        }

        /// <summary>
        /// Handles the arrival of an event notifying of floor changes.
        /// </summary>
        /// <param name="e">The cascade parameters</param>
        private void ProjectAreas_PropertyChanged(CollectionChangeEventArgs e)
        {
            // Only the first item of NewItems or OldItems is handled. An added floor gets
            // listeners on its child areas and its assigned graphical objects, and a removed floor
            // loses them, so these handlers track the floors that exist.
            if (e.Value.Action == NotifyCollectionChangedAction.Add)
            {
                this.AddCollectionChangeListener((e.Value.NewItems[0] as Area).ObservableAreas, this.RootChildLevelAreas_PropertyChanged);
                this.AddCollectionChangeListener((e.Value.NewItems[0] as Area).AssignedGraphicalObjectReadOnlyCollection, this.Floor_GraphicalObjectChanged);
            }
            else if (e.Value.Action == NotifyCollectionChangedAction.Remove)
            {
                this.RemoveCollectionChangeListener((e.Value.OldItems[0] as Area).ObservableAreas, this.RootChildLevelAreas_PropertyChanged);
                this.RemoveCollectionChangeListener((e.Value.OldItems[0] as Area).AssignedGraphicalObjectReadOnlyCollection, this.Floor_GraphicalObjectChanged);
            }

            // Raised for every floor-level change, including actions other than add and remove.
            this.OnPropertyChanged("ShowDefaultGraphicsNotice");
        }

        /// <summary>
        /// Handles the arrival of an event notifying of floor changes.
        /// </summary>
        /// <param name="e">The cascade parameters</param>
        private void Floor_GraphicalObjectChanged(CollectionChangeEventArgs e)
        {
            // Any change in a floor's assigned graphical objects makes bindings read
            // ShowDefaultGraphicsNotice again.
            this.OnPropertyChanged("ShowDefaultGraphicsNotice");
        }

        /// <summary>
        /// Handles the arrival of an event notifying of floor changes.
        /// </summary>
        /// <param name="e">The cascade parameters</param>
        private void RootChildLevelAreas_PropertyChanged(CollectionChangeEventArgs e)
        {
            // Notifies only when a parent changes between having no child areas and having some.
            // After an add, a parent count of 1 means the first child arrived; after a remove, a
            // count of 0 means the last one left. Example: adding a third child area, giving a
            // count of 3, raises nothing. Only the first new or old item is examined.
            if ((e.Value.Action == NotifyCollectionChangedAction.Add && ((e.Value.NewItems[0] as Area).BelridorParent as Area).ObservableAreas.Count == 1) || (e.Value.Action == NotifyCollectionChangedAction.Remove && ((e.Value.OldItems[0] as Area).BelridorParent as Area).ObservableAreas.Count == 0))
            {
                this.OnPropertyChanged("ShowDefaultGraphicsNotice");
            }
        }

        /// <summary>
        /// Called when [initialize].
        /// </summary>
        protected override void OnInitialize()
        {
            // The report type is set first. The stored flags are read into the field directly,
            // bypassing the setter, so loading them neither saves them again nor publishes.
            this.ParametersReportType = ReportType.LoopLayout;
            this.currentBooleanOptions = (LoopLayoutReportBooleanOptions)Singleton<PreferenceManager>.Instance.GetPreferenceValue(preferenceGroup, booleanOptionsPreference, PreferenceTypes.UserLevel);
            // The faded value is kept in its own preference, which
            // OnSelectedFloorPlanFadedValueChanged writes back.
            this.selectedFloorPlanFadedValue = Convert.ToDouble(Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.FloorPlanFadedValue, PreferenceTypes.UserLevel));
            // deviceData is created before the option initializers run. It keeps its category
            // visibility under the LoopLayoutReportDeviceNameCategoryVisibilityKeys preference.
            this.deviceData = new DeviceNameParameterInLoopLayoutReportData(PreferenceInfoType.LoopLayoutReportDeviceNameCategoryVisibilityKeys);
            // Order matters here. The connection step can add flags to CurrentBooleanOptions, and
            // the system step can turn on ShowPowerUsageInfo. The shade step then reads the
            // resulting flags to set the shade controls.
            this.InitalizeConnectionOptions();
            this.InitializeSystemOptions();
            this.InitializeShadePreferenceOptions();
            // Sets a static provider shared through DeviceDrawingStrategy. OnDispose resets it to
            // null and unhooks the handler attached below.
            DeviceDrawingStrategy.DeviceNameVisibilityProvider = this.deviceData;
            this.deviceData.PropertyChanged += this.ReportDeviceData_PropertyChanged;
        }

        /// <summary>
        /// Called when the selected floor plan faded value has been changed.
        /// </summary>
        /// <param name="value">The new value.</param>
        protected override void OnSelectedFloorPlanFadedValueChanged(double value)
        {
            // Persists the new value as a user-level preference.
            Singleton<PreferenceManager>.Instance.SetPreferenceValue(PreferenceInfoType.FloorPlanFadedValue, PreferenceTypes.UserLevel, value);
        }

        /// <summary>
        /// Handles the CollectionChanged event of the observable annotation templates.
        /// </summary>
        /// <param name="e">The <see cref="CollectionChangeEventArgs"/> instance containing the event data.</param>
        private void ObservableAnnotationTemplates_CollectionChanged(CollectionChangeEventArgs e)
        {
            // As elsewhere, only the first new or old item is handled. Added templates are hooked
            // and removed ones are unhooked, so a removed template's property changes are no
            // longer observed.
            if (e.Value.Action == NotifyCollectionChangedAction.Add && e.Value.NewItems != null)
            {
                this.HookAnnotationsPropertyChange(e.Value.NewItems[0] as AnnotationTemplate, false);
            }
            else if (e.Value.Action == NotifyCollectionChangedAction.Remove && e.Value.OldItems != null)
            {
                this.HookAnnotationsPropertyChange(e.Value.OldItems[0] as AnnotationTemplate, true);
            }

            // Raised for every collection action, so bindings rebuild the view.
            base.RaisePropertyChangedEvent("AnnotationTemplates");
        }

        /// <summary>
        /// Called when [configure commands].
        /// </summary>
        protected override void ConfigureCommands()
        {
            // The base commands are configured first.
            base.ConfigureCommands();
            // UpdateSingleBooleanOptionCommand receives the option flag as its parameter.
            // SelectClearAllDeviceNamesCommand receives true for select all and false for clear
            // all.
            this.UpdateSingleBooleanOptionCommand = new DelegateCommand<LoopLayoutReportBooleanOptions>(this.UpdateSingleBooleanOption);
            this.UpdateAnnotationsTextCommand = new DelegateCommand<object>(this.UpdateAnnotationsText);
            this.SelectClearAllDeviceNamesCommand = new DelegateCommand<bool>(this.SelectClearAllDeviceNames);
            this.EditBasedOnDocumentCommand = new DelegateCommand<object>(
                (obj) =>
                {
                    // The dialog is prepared before the message is published. The message carries
                    // the selected page only when that page is a GraphicalSheet; otherwise the
                    // payload is null.
                    this.PrepareDialog("BasedOnDocumentView");

                    // Any change in the removed/missing device details view will be reflected in the CurrentSheet (which is a clone of the original floor).
                    var message = new UICommunicationEventArgs(this.UIContext, QuantumResiUICommunicationType.ViewBasedOnDocument, Singleton<LoopLayoutReportCommonDataForView>.Instance.SelectedPage as GraphicalSheet);
                    this.EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(message);
                });

            // Add Annotation templates collection event to get informed when ever the cllection is edited.
            this.AddCollectionChangeListener(Belridor.Gulliver.DomainObjects.Project.Fetch().ObservableAnnotationTemplates, this.ObservableAnnotationTemplates_CollectionChanged);

            // Only the first domain's root area is watched for floors being added or removed.
            // OnDispose removes the same listeners.
            this.AddCollectionChangeListener(Belridor.Gulliver.DomainObjects.Project.Fetch().GetDomains()[0].RootArea.ObservableAreas, this.ProjectAreas_PropertyChanged);

            // Templates and floors that already exist are hooked here, because the collection
            // handlers only see items added later.
            foreach (AnnotationTemplate template in Project.Fetch().ObservableAnnotationTemplates)
            {
                this.HookAnnotationsPropertyChange(template, false);
            }

            foreach (Area area in Project.Fetch().GetDomains()[0].RootArea.ObservableAreas)
            {
                // Existing floors get the child-area listener, so
                // RootChildLevelAreas_PropertyChanged sees areas added under them or removed from
                // them.
                this.AddCollectionChangeListener(area.ObservableAreas, this.RootChildLevelAreas_PropertyChanged);
            }
        }

        /// <summary>
        /// Called when [configure event subscriptions].
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // A changed image and a changed image on a duplicated floor both refresh the notice,
            // and only events from the FloorPlan UI context are accepted.
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnFloorPlanImageChanged, QuantumResiUICommunicationType.FloorPlanImageChanged, (UICommunicationEventArgs args) => { return args.UIContext == QuantumResiUIContext.FloorPlan; }, false);
            this.SubscribeToUICommunicationEvent<UICommunicationEvent>(this.OnFloorPlanImageChanged, QuantumResiUICommunicationType.FloorPlanImageChangedOnDuplicateOfFloor, (UICommunicationEventArgs args) => { return args.UIContext == QuantumResiUIContext.FloorPlan; }, false);
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        protected override void OnDispose()
        {
            // Undoes the subscriptions made in the constructor and in ConfigureCommands, starting
            // with the template hooks.
            base.OnDispose();
            ((System.ComponentModel.INotifyPropertyChanged)Singleton<LayerVisibilityManager>.Instance).PropertyChanged -= this.LayerVisibilityManager_PropertyChanged;
            foreach (AnnotationTemplate template in Project.Fetch().ObservableAnnotationTemplates)
            {
                this.HookAnnotationsPropertyChange(template, true);
            }

            this.RemoveCollectionChangeListener(Belridor.Gulliver.DomainObjects.Project.Fetch().ObservableAnnotationTemplates, this.ObservableAnnotationTemplates_CollectionChanged);

            this.RemoveCollectionChangeListener(Belridor.Gulliver.DomainObjects.Project.Fetch().GetDomains()[0].RootArea.ObservableAreas, this.ProjectAreas_PropertyChanged);

            foreach (Area area in Project.Fetch().GetDomains()[0].RootArea.ObservableAreas)
            {
                this.RemoveCollectionChangeListener(area.ObservableAreas, this.RootChildLevelAreas_PropertyChanged);
            }

            // The static provider is cleared before deviceData is cleaned up, so
            // DeviceDrawingStrategy no longer refers to it.
            DeviceDrawingStrategy.DeviceNameVisibilityProvider = null;
            this.deviceData.PropertyChanged -= this.ReportDeviceData_PropertyChanged;
            this.deviceData.Cleanup();
        }

        /// <summary>
        /// This event listener listens to the events raised from device name report data.
        /// If the event is satisfied, then publish a message to parameters are being changed (for invalidating previous generated report).
        /// </summary>
        /// <param name="sender">The event sender object.</param>
        /// <param name="e">The event data object.</param>
        private void ReportDeviceData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsDirty from deviceData marks the report stale; other property changes are
            // ignored.
            if (e.PropertyName == "IsDirty")
            {
                this.PublishReportParamsChanged(ReportType.LoopLayout);
            }
        }

        /// <summary>
        /// Handles the PropertyChanged event of the Project.
        /// </summary>
        /// <param name="eventArgs">The cascade event the raised when a project property is changed.</param>
        protected override void Project_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // Base handling runs first.
            base.Project_PropertyChanged(eventArgs);
            // A phase change resets the shade visibility defaults: deviations are shown outside
            // the design or bid phase and hidden inside it, warnings are turned off and errors on.
            // Each setter saves its preference and publishes when it actually changes the value.
            if (eventArgs.Value.PropertyName == "IsProjectInDesignOrBidPhase")
            {
                if (!ProjectModelView.GetInstance.IsProjectInDesignOrBidPhase)
                {
                    this.IsDeviationVisible = true;
                }
                else
                {
                    this.IsDeviationVisible = false;
                }

                this.IsWarningVisible = false;
                this.IsErrorVisible = true;
            }
            else if (eventArgs.Value.PropertyName == "QuotationNumber" && string.IsNullOrEmpty(ProjectModelView.GetInstance.QuotationNumber))
            {
                // Clearing the quotation number forces errors visible; setting a number leaves the
                // error setting alone.
                this.IsErrorVisible = true;
            }
        }

        /// <summary>
        /// This method check the bool value and passes to the radio buttons in
        /// Control categories parameter.
        /// </summary>
        /// <param name="selectAll">this flag helps to identify is select all.</param>
        private void SelectClearAllDeviceNames(bool selectAll)
        {
            // deviceData performs the selection. If it then raises IsDirty,
            // ReportDeviceData_PropertyChanged publishes the report change.
            if (selectAll)
            {
                this.deviceData.SelectAllCategories();
            }
            else
            {
                this.deviceData.DeSelectAllCategories();
            }
        }

        /// <summary>
        /// Shows visiblility options !
        /// </summary>
        private void InitalizeConnectionOptions()
        {
            // Starts from the current flags and gathers in hideFlags the flag of each connection
            // option that is not offered because its link or feature is absent.
            this.connectionOptions = new List<LoopLayoutReportBooleanOptions>();
            var hideFlags = this.CurrentBooleanOptions;

            if (Singleton<LayerVisibilityManager>.Instance.IsQuantumLinkExistInProject)
            {
                this.connectionOptions.Add(LoopLayoutReportBooleanOptions.ShowQuantumLinkModel);
            }
            else
            {
                hideFlags |= LoopLayoutReportBooleanOptions.ShowQuantumLinkModel;
            }

            if (Singleton<LayerVisibilityManager>.Instance.IsStandaloneLinkExistInProject)
            {
                this.connectionOptions.Add(LoopLayoutReportBooleanOptions.ShowStandaloneLinkModel);
            }
            else
            {
                hideFlags |= LoopLayoutReportBooleanOptions.ShowStandaloneLinkModel;
            }

            if (Singleton<LayerVisibilityManager>.Instance.IsMyRoomLinkExistInProject)
            {
                this.connectionOptions.Add(LoopLayoutReportBooleanOptions.ShowMyRoomLinkModel);
            }
            else
            {
                hideFlags |= LoopLayoutReportBooleanOptions.ShowMyRoomLinkModel;
            }

            if (Singleton<LayerVisibilityManager>.Instance.IsETPLinkExistInProject)
            {
                this.connectionOptions.Add(LoopLayoutReportBooleanOptions.ShowETPLinkModel);
            }
            else
            {
                hideFlags |= LoopLayoutReportBooleanOptions.ShowETPLinkModel;
            }

            // Fixture indicator options appear only for product types that show fixtures on the
            // canvas. When fixtures are not shown, ShowConnectionsToNonSmartFixtures is neither
            // offered nor added to hideFlags.
            if (GulliverConfiguration.Instance.ProductType.IsFixturesVisibleOnCanvas())
            {
                this.connectionOptions.Add(LoopLayoutReportBooleanOptions.ShowConnectionIndicatorsAtFixtures);
            }

            // Bezel indicators and device connections are always offered.
            this.connectionOptions.Add(LoopLayoutReportBooleanOptions.ShowConnectionIndicatorsAtBezels);
            this.connectionOptions.Add(LoopLayoutReportBooleanOptions.ShowConnectionsToDevices);
            if (GulliverConfiguration.Instance.ProductType.IsFixturesVisibleOnCanvas())
            {
                if (Singleton<LayerVisibilityManager>.Instance.IsNonSmartFixtureExistInProject)
                {
                    this.connectionOptions.Add(LoopLayoutReportBooleanOptions.ShowConnectionsToNonSmartFixtures);
                }
                else
                {
                    hideFlags |= LoopLayoutReportBooleanOptions.ShowConnectionsToNonSmartFixtures;
                }
            }

            if (Singleton<LayerVisibilityManager>.Instance.IsSmartFixtureExistInProject)
            {
                this.connectionOptions.Add(LoopLayoutReportBooleanOptions.ShowConnectionsToSmartFixtures);
            }
            else
            {
                hideFlags |= LoopLayoutReportBooleanOptions.ShowConnectionsToSmartFixtures;
            }


            if (Singleton<LayerVisibilityManager>.Instance.IsLimelightLinkExistInProject)
            {
                this.connectionOptions.Add(LoopLayoutReportBooleanOptions.ShowLimelightLinkModel);
            }
            else
            {
                hideFlags |= LoopLayoutReportBooleanOptions.ShowLimelightLinkModel;
            }

            if (Singleton<LayerVisibilityManager>.Instance.IsOblaniaLinkExistInProject)
            {
                this.connectionOptions.Add(LoopLayoutReportBooleanOptions.ShowOblaniaLinkModel);
            }
            else
            {
                hideFlags |= LoopLayoutReportBooleanOptions.ShowOblaniaLinkModel;
            }

            if (Singleton<LayerVisibilityManager>.Instance.IsOblaniaLinearFixturePresent)
            {
                this.connectionOptions.Add(LoopLayoutReportBooleanOptions.ShowOblaniaLinearFixtureModel);
            }
            else
            {
                hideFlags |= LoopLayoutReportBooleanOptions.ShowOblaniaLinearFixtureModel;
            }

            if (Singleton<LayerVisibilityManager>.Instance.IsClearConnectTypeXLinkExistInProject)
            {
                this.connectionOptions.Add(LoopLayoutReportBooleanOptions.ShowClearConnectTypeXLinkModel);
            }
            else
            {
                hideFlags |= LoopLayoutReportBooleanOptions.ShowClearConnectTypeXLinkModel;
            }

            if (Singleton<LayerVisibilityManager>.Instance.IsPoEConnectionExistInProject)
            {
                this.connectionOptions.Add(LoopLayoutReportBooleanOptions.ShowPoEModel);
            }
            else
            {
                hideFlags |= LoopLayoutReportBooleanOptions.ShowPoEModel;
            }

            if (Singleton<LayerVisibilityManager>.Instance.DoesSupportsPowerAssignment)
            {
                this.connectionOptions.Add(LoopLayoutReportBooleanOptions.ShowDevicePowersAndZones);
            }
            else
            {
                hideFlags |= LoopLayoutReportBooleanOptions.ShowDevicePowersAndZones;
            }

            // The compound assignment goes through the CurrentBooleanOptions setter, so it saves
            // and publishes only when a new flag was added. Example: in a project with no PoE
            // connection and no Oblania link, ShowPoEModel and ShowOblaniaLinkModel are set although
            // neither is listed.
            this.CurrentBooleanOptions |= hideFlags;
            // ShowLineFlow is always offered and always last.
            this.connectionOptions.Add(LoopLayoutReportBooleanOptions.ShowLineFlow);
        }

        /// <summary>
        /// Sets/Clears the system boolean option
        /// </summary>
        private void InitializeSystemOptions()
        {
            this.systemOptions = new List<LoopLayoutReportBooleanOptions>();

            // With a Oblania system, both options are offered. Without one, neither is listed, and
            // ShowPowerUsageInfo is turned on if it is not already set.
            if (ProductInfoHelper.IsOblaniaSystemAvailable())
            {
                this.systemOptions.Add(LoopLayoutReportBooleanOptions.ShowDevicesWOScene);
                this.systemOptions.Add(LoopLayoutReportBooleanOptions.ShowPowerUsageInfo);
            }
            else
            {
                if ((this.CurrentBooleanOptions & LoopLayoutReportBooleanOptions.ShowPowerUsageInfo) != LoopLayoutReportBooleanOptions.ShowPowerUsageInfo)
                {
                    // The flag is clear at this point, so the toggle adds it, saving and
                    // publishing through the setter.
                    UpdateSingleBooleanOption(LoopLayoutReportBooleanOptions.ShowPowerUsageInfo);
                }
            }
        }

        /// <summary>
        /// Sets the shade controls from the stored flags and from the three visibility preferences.
        /// </summary>
        private void InitializeShadePreferenceOptions()
        {
            // The fields are zeroed directly, bypassing the setters, so the false assignments
            // below change nothing and leave the saved preferences untouched. Only values read
            // back as true go through a setter, which writes the same value back and publishes.
            this.isWarningVisible = this.isErrorVisible = this.isDeviationVisible = false;
            // If Hide Shades is ON, disable all shade options.
            if ((this.currentBooleanOptions & LoopLayoutReportBooleanOptions.HideShadesPowersAndZone) == LoopLayoutReportBooleanOptions.HideShadesPowersAndZone)
            {
                // With Hide Shades on, every shade control stays off and disabled.
                this.IsWarningVisible = this.IsErrorVisible = this.IsDeviationVisible = false;
                this.IsShowShadesEnabled = this.IsShadeOptionsEnabled = false;
            }
            else
            {
                this.IsShowShadesEnabled = true;
                // If Show Shades is ON. 
                if ((this.currentBooleanOptions & LoopLayoutReportBooleanOptions.ShowShadeAnnotation) == LoopLayoutReportBooleanOptions.ShowShadeAnnotation)
                {
                    // With Show Shades on, the three visibility flags come from their own stored
                    // preferences.
                    this.IsWarningVisible = (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsWarningVisibleInLoopLayoutReport, PreferenceTypes.UserLevel);
                    this.IsErrorVisible = (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsErrorVisibleInLoopLayoutReport, PreferenceTypes.UserLevel);
                    this.IsDeviationVisible = (bool)Singleton<PreferenceManager>.Instance.GetPreferenceValue(PreferenceInfoType.IsDeviationVisibleInLoopLayoutReport, PreferenceTypes.UserLevel);
                    this.IsShadeOptionsEnabled = true;
                }
                else
                {
                    // If Show Shades is OFF, disable the shade options.
                    this.IsShadeOptionsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Local instance to loop layout report data.
        /// </summary>
        private const string preferenceGroup = "LoopLayoutReport";

        /// <summary>
        /// The name for boolean preference value for report
        /// </summary>
        private const string booleanOptionsPreference = "BooleanOptions";

        /// <summary>
        /// The Data source for the device name related report data.
        /// </summary>
        private DeviceNameParameterInLoopLayoutReportData deviceData;
    }
}
