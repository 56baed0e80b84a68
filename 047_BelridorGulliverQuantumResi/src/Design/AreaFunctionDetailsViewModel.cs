/*
 * Backs the room-function screen: it tracks the area picked in the design tree and exposes that
 * area's template (auto-on/off, shade and temperature automation, manual light and shade buttons,
 * room type, auto-generation) as bindable properties. Most getters and setters pass straight
 * through to SelectedArea.AssociatedAreaTemplate, so a selected area with a template must exist
 * before they are used. Event subscriptions drive selection, design-action changes and validation
 * progress. Commands open modal dialogs and refresh every dependent property afterwards. Listeners
 * on the current template and on the area are detached and reattached whenever either changes, so
 * a change is reported once and only for the template currently shown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;

using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;

using Button = Belridor.Gulliver.InfoObjects.ReferenceInfo.ManualControlType;
using CollectionChangeEventArgs = Belridor.Gulliver.UIFramework.WpfCore.CollectionChangeEventArgs;

namespace Belridor.Gulliver.QuantumResi.Design
{
    /// <summary>Provides functional elements for area function templates user interface.</summary>
    public class AreaFunctionDetailsViewModel : ViewModelBase
    {
        /// <summary>
        /// Localized text for the "none" entry. It is placed at index 0 of both manual-function
        /// lists. The SelectedLightFunction and SelectedShadeFunction setters compare against it by
        /// value, and on a match they only delete buttons and add none.
        /// </summary>
        private readonly string ManualFunction_None = BelridorI18NReader.GetReader().GetInstance().GetString(1116);
        /// <summary>
        /// Localized text for the "mixed" entry. It is appended to a manual-function list only when
        /// the template holds more than one button of that kind. Like the "none" entry, choosing it
        /// deletes that kind of button without adding one.
        /// </summary>
        private readonly string ManualFunction_Mixed = BelridorI18NReader.GetReader().GetInstance().GetString(11595);
        #region Private Fields

        /// <summary>
        /// Backing field for SelectedArea. Nearly every property reaches the template through it,
        /// so it must be set, normally by OnAreaSelected, before those properties are read.
        /// </summary>
        private AreaModelView selectedArea;
        /// <summary>
        /// Written only by PopulateMostCommonLightFunctions, which derives it from the template's
        /// buttons. It never takes a value directly from the setter.
        /// </summary>
        private string selectedLightFunction = string.Empty;
        private string selectedShadeFunction = string.Empty;
        /// <summary>
        /// Built on first read and then cached for the lifetime of this view model, because the
        /// enum values they come from do not change.
        /// </summary>
        private List<AreaTemplateType> lightAutoOnTypes;
        private List<AreaTemplateType> lightAutoOffTypes;
        /// <summary>
        /// PopulateMost*Functions replaces these with new instances. Bindings therefore pick up the
        /// new list from the raised property change, not from collection-change notifications.
        /// </summary>
        private ObservableCollection<string> mostCommonLightFunctions;
        private ObservableCollection<string> mostCommonShadeFunctions;
        /// <summary>
        /// Built once on first read. Each one maps an enum value to its display text.
        /// </summary>
        private Dictionary<AreaTemplateType, string> shadeAutoControlTypes;
        private Dictionary<AreaTemplateType, string> temperatureAutoControlTypes;
        private bool isCurrentDesignActionDefineAreaFunctions;
        /// <summary>
        /// Toggled by the validation started and finished events published around
        /// EditAreaFunctionTemplates.
        /// </summary>
        private bool isAreaValidationInProgress;

        #endregion Private Fields

        #region ViewModelBase Overrides
        /// <summary>
        /// Hooks the bus events this screen reacts to: tree selection, template list changes,
        /// design-action switches and the validation start/finish pair.
        /// </summary>
        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // Only design-context selections that carry an area get through, so OnAreaSelected can
            // cast Data without checking its type.
            SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(OnAreaSelected, args => args.UIContext == UIContext.Design && args.Data is AreaModelView);
            

            // Event fired by Area Template Window when a new Area Template is Created, Unassigned, or Reassigned
            SubscribeToUICommunicationEvent<UICommunicationEvent>(
                OnAreaTemplateCollectionChanged,
                QuantumResiUICommunicationType.AreaTemplatesCollectionChanged,
                (args) =>
                {
                    // Only notifications for the area-function context rebuild the template combo
                    // list.
                    return (args.UIContext == QuantumResiUIContext.AreaFunction);
                });

            // The filter drops a null action, so OnDesignActionChanged always receives a value to
            // compare.
            SubscribeToEvent<ActionSelectorChangedEvent<DesignAction>, UIEventArgs<DesignAction>>(
                OnDesignActionChanged,
                args => args.UIContext == UIContext.Design && args.Data != null);
            // The start and finish handlers only flip IsAreaValidationInProgress, so the UI can
            // show a busy state between the two events.
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnAreaValidationForAreaTemplateStarted, QuantumResiUICommunicationType.AreaValidationForAreaTemplateStarted);
            SubscribeToUICommunicationEvent<UICommunicationEvent>(OnAreaValidationForAreaTemplateFinished, QuantumResiUICommunicationType.AreaValidationForAreaTemplateFinished);
        }

        /// <summary>
        /// Creates the commands bound by the view. The room-type command takes an object array
        /// because its second element may be the combo box's SelectionChangedEventArgs.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            EditAreaFunctionTemplatesCommand = new DelegateCommand<object>(EditAreaFunctionTemplates);
            EditAreaTemplateSettingsCommand = new DelegateCommand<object>(EditAreaTemplateSettings);
            SaveAreaFunctionTemplatesCommand = new DelegateCommand<object>(SaveAreaTemplateSettings);
            SetSelectedAreaTemplateRoomTypeNameCommand = new DelegateCommand<object[]>(OnSetSelectedAreaTemplateRoomTypeNameCommand);
        }
        #endregion

        #region Area Template for the Area

        /// <summary>Gets or sets the area template that is applied to the selected area.</summary>
        public AreaTemplateModelView AppliedAreaTemplate
        {
            get
            {
                // A template that is not an area function template is hidden from this property
                // and reported as null. SelectedAreaTemplate still returns it.
                if (SelectedAreaTemplate != null && !SelectedAreaTemplate.IsAreaFunctionTemplate)
                {
                    return null;
                }

                return SelectedAreaTemplate;
            }

            set
            {
                // Assigning null reaches the SelectedAreaTemplate setter, which copies the old
                // template into a fresh one instead of leaving the area without a template.
                SelectedAreaTemplate = value;
                RaisePropertyChangedEvent("AppliedAreaTemplate");
            }
        }

        /// <summary>Gets or sets the template that is selected in the matrix.</summary>
        public AreaTemplateModelView SelectedAreaTemplate
        {
            get
            {
                // Null while no area is selected. The other template-backed properties of this
                // view model read through this getter.
                return SelectedArea?.AssociatedAreaTemplate;
            }

            set
            {
                // Detaches from the template being replaced before any reassignment, so the old
                // template stops updating this view model.
                if (SelectedArea != null && SelectedArea.AssociatedAreaTemplate != null)
                {
                    RemoveCollectionChangeListener(SelectedArea.AssociatedAreaTemplate.ManualControlTemplateSettingModelViewCollection, ManualControlTemplateSettingModelViewCollection_CollectionChanged);
                    RemovePropertyChangeListener(selectedArea.AssociatedAreaTemplate, AreaTemplateModelView_PropertyChanged);
                }

                // Null detaches the area from a shared template but keeps its settings. The area
                // gets a new template of its own, and the old template's contents are pasted into
                // it.
                if (value == null)
                {
                    // The old reference is captured first because UnassignAreaTemplate and
                    // AddNewAreaTemplate change AssociatedAreaTemplate.
                    var oldAreaTemplate = SelectedArea.AssociatedAreaTemplate;
                    SelectedArea.UnassignAreaTemplate();
                    SelectedArea.AddNewAreaTemplate();
                    SelectedArea.AssociatedAreaTemplate.PasteAreaTemplate(oldAreaTemplate);
                }
                else if (value != SelectedArea.AssociatedAreaTemplate)
                {
                    // Assigning the same instance again is skipped. Only a different template is
                    // assigned.
                    UnassignOldAndAssignNewAreaTemplate(value);
                }

                // Read back from the template now associated, which is the new one in all three
                // branches.
                SelectedAreaTemplateRoomTypeName = SelectedArea.AssociatedAreaTemplate.AreaTemplate.RoomType.Name;

                // Remove-then-add keeps exactly one subscription on the now-current template, even
                // when it is the same instance as before.
                RemoveCollectionChangeListener(SelectedArea.AssociatedAreaTemplate.ManualControlTemplateSettingModelViewCollection, ManualControlTemplateSettingModelViewCollection_CollectionChanged);
                AddCollectionChangeListener(SelectedArea.AssociatedAreaTemplate.ManualControlTemplateSettingModelViewCollection, ManualControlTemplateSettingModelViewCollection_CollectionChanged);
                RemovePropertyChangeListener(selectedArea.AssociatedAreaTemplate, AreaTemplateModelView_PropertyChanged);
                AddPropertyChangeListener(selectedArea.AssociatedAreaTemplate, AreaTemplateModelView_PropertyChanged);
                // All auto-type properties read through the template, so all of them are raised to
                // refresh after the swap.
                RaisePropertyChangedEvent("SelectedAreaTemplate");
                RaisePropertyChangedEvent("AutoOnTemplateType");
                RaisePropertyChangedEvent("AutoOffTemplateType");
                RaisePropertyChangedEvent("AutoControlShadeTemplateType");
                RaisePropertyChangedEvent("AutoControlTemperatureTemplateType");
                RaisePropertyChangedEvent("IsAreaTemplateAutoGenerated");
                // The manual-function lists depend on the new template's buttons, so they are
                // rebuilt last, after the template is in place.
                PopulateMostCommonLightFunctions();
                PopulateMostCommonShadeFunctions();
            }
        }

        /// <summary>Gets a collection of area templates for the matrix column.</summary>
        public ObservableCollection<object> AreaTemplatesCollection
        {
            get
            {
                // Built anew on every read. Raising AreaTemplatesCollection is therefore enough to
                // refresh the combo box.
                ObservableCollection<object> collection = new ObservableCollection<object>();

                // Add a NULL template to the combobox
                collection.Add(string.Empty);
                // After the blank first entry, project templates follow in the project's own
                // collection order.
                foreach (var template in Project.AreaTemplateModelViewCollection)
                {
                    collection.Add(template);
                }

                return collection;
            }
        }

        /// <summary>Gets a value indicating whether the Area Template can be modified.</summary>
        public bool CanEditAreaTemplate
        {
            get
            {
                return false;
            }
        }

        #endregion Area Template for the Area

        /// <summary>Gets or sets the Area that has been selected in the Areas/Rooms visual studio related to the design action being presented.</summary>
        public AreaModelView SelectedArea
        {
            get
            {
                return this.selectedArea;
            }

            set
            {
                // Reselecting the same area does nothing. Listeners are not touched and
                // auto-generation does not rerun.
                if (this.selectedArea != value)
                {
                    // Unhooks everything attached to the previous area and its template, so edits
                    // to that area no longer reach this view model.
                    if (this.selectedArea != null && this.selectedArea.AssociatedAreaTemplate != null)
                    {
                        RemoveCollectionChangeListener(this.selectedArea.AssociatedAreaTemplate.ManualControlTemplateSettingModelViewCollection, ManualControlTemplateSettingModelViewCollection_CollectionChanged);
                        RemovePropertyChangeListener(this.selectedArea.AssociatedAreaTemplate, AreaTemplateModelView_PropertyChanged);
                        this.selectedArea.PropertyChanging -= this.SelectedArea_PropertyChanging;
                    }

                    // The field is assigned before the raises so that bindings read the new area's
                    // template.
                    this.selectedArea = value;
                    RaisePropertyChangedEvent("SelectedArea");
                    RaisePropertyChangedEvent("SelectedAreaTemplate");
                    RaisePropertyChangedEvent("AppliedAreaTemplate");
                    RaisePropertyChangedEvent("IsAreaTemplateAutoGenerated");

                    // An area without a template gets no listeners. Its lists and room type are
                    // left as they are.
                    if (this.selectedArea.AssociatedAreaTemplate != null)
                    {
                        RemoveCollectionChangeListener(this.selectedArea.AssociatedAreaTemplate.ManualControlTemplateSettingModelViewCollection, ManualControlTemplateSettingModelViewCollection_CollectionChanged);
                        AddCollectionChangeListener(this.selectedArea.AssociatedAreaTemplate.ManualControlTemplateSettingModelViewCollection, ManualControlTemplateSettingModelViewCollection_CollectionChanged);
                        RemovePropertyChangeListener(this.selectedArea.AssociatedAreaTemplate, AreaTemplateModelView_PropertyChanged);
                        AddPropertyChangeListener(this.selectedArea.AssociatedAreaTemplate, AreaTemplateModelView_PropertyChanged);
                        // The area's PropertyChanging lets SelectedArea_PropertyChanging move the
                        // template listener when the area swaps templates later.
                        this.selectedArea.PropertyChanging -= this.SelectedArea_PropertyChanging;
                        this.selectedArea.PropertyChanging += this.SelectedArea_PropertyChanging;

                        // Regeneration happens only while the Define Area Functions action is
                        // active. Example: while that action is active, selecting an area flagged
                        // IsTemplateAutoGenerated rebuilds its template here. Under other actions
                        // it is left untouched.
                        if (isCurrentDesignActionDefineAreaFunctions && IsAreaTemplateAutoGenerated)
                        {
                            SelectedAreaTemplate.AutoGenerate();
                            RaisePropertyChangedEventForSummaryPropertiesOfSelectedAreaTemplate();
                        }

                        // Keeps the room-type text in step with the newly selected area's
                        // template.
                        SelectedAreaTemplateRoomTypeName = this.selectedArea.AssociatedAreaTemplate.AreaTemplate.RoomType.Name;
                        PopulateMostCommonLightFunctions();
                        PopulateMostCommonShadeFunctions();
                        RaisePropertyChangedEvent("AutoOnTemplateType");
                        RaisePropertyChangedEvent("AutoOffTemplateType");
                        RaisePropertyChangedEvent("AutoControlShadeTemplateType");
                        RaisePropertyChangedEvent("AutoControlTemperatureTemplateType");
                    }
                }
            }
        }

        /// <summary>Gets a list of auto-on types associated with lights.</summary>
        public List<AreaTemplateType> LightAutoOnTypes
        {
            get
            {
                // Filled once from every enum value that IsLightsAutoOnType accepts.
                if (this.lightAutoOnTypes == null)
                {
                    this.lightAutoOnTypes = new List<AreaTemplateType>();
                    foreach (AreaTemplateType autoOnType in Enum.GetValues(typeof(AreaTemplateType)))
                    {
                        // NoAreaTemplateType is skipped here and inserted at index 0 afterwards,
                        // so "none" stays first whatever its display text sorts to.
                        if (autoOnType.IsLightsAutoOnType() && autoOnType != AreaTemplateType.NoAreaTemplateType)
                        {
                            this.lightAutoOnTypes.Add(autoOnType);
                        }
                    }

                    // Ordered by localized display text. Example: two types shown as "Zeta" and
                    // "Alpha" give [NoAreaTemplateType, Alpha's type, Zeta's type].
                    this.lightAutoOnTypes = new List<AreaTemplateType>(from n in this.lightAutoOnTypes orderby BelridorEnum.GetValueString(n, typeof(I18NInformationAttribute), null) select n);
                    this.lightAutoOnTypes.Insert(0, AreaTemplateType.NoAreaTemplateType);
                }

                return this.lightAutoOnTypes;
            }
        }

        /// <summary>Gets a list of auto-off types associated with lights.</summary>
        public List<AreaTemplateType> LightAutoOffTypes
        {
            get
            {
                // Same construction as LightAutoOnTypes, but filtered with IsLightsAutoOffType.
                if (this.lightAutoOffTypes == null)
                {
                    this.lightAutoOffTypes = new List<AreaTemplateType>();
                    foreach (AreaTemplateType autoOffType in Enum.GetValues(typeof(AreaTemplateType)))
                    {
                        if (autoOffType.IsLightsAutoOffType() && autoOffType != AreaTemplateType.NoAreaTemplateType)
                        {
                            this.lightAutoOffTypes.Add(autoOffType);
                        }
                    }

                    this.lightAutoOffTypes = new List<AreaTemplateType>(from n in this.lightAutoOffTypes orderby BelridorEnum.GetValueString(n, typeof(I18NInformationAttribute), null) select n);
                    this.lightAutoOffTypes.Insert(0, AreaTemplateType.NoAreaTemplateType);
                }

                return this.lightAutoOffTypes;
            }
        }

        /// <summary>Gets a collection of manual light functions.</summary>
        public ObservableCollection<string> MostCommonLightFunctions
        {
            get
            {
                // The first read builds the list from the current template, so SelectedArea must
                // already hold a template.
                if (this.mostCommonLightFunctions == null)
                {
                    PopulateMostCommonLightFunctions();
                }

                return this.mostCommonLightFunctions;
            }
        }

        /// <summary>Gets a dictionary of auto-control types for temperature.</summary>
        public Dictionary<AreaTemplateType, string> TemperatureAutoControlTypes
        {
            get
            {
                // Built once. It includes every enum value that IsTemperatureAutoControlType
                // accepts, in enum order, keyed by value with its display text.
                if (this.temperatureAutoControlTypes == null)
                {
                    this.temperatureAutoControlTypes = new Dictionary<AreaTemplateType, string>();
                    foreach (AreaTemplateType autoControlType in Enum.GetValues(typeof(AreaTemplateType)))
                    {
                        if (autoControlType.IsTemperatureAutoControlType())
                        {
                            this.temperatureAutoControlTypes.Add(autoControlType, BelridorEnum.GetValueString(autoControlType, typeof(I18NInformationAttribute), null));
                        }
                    }
                }

                return this.temperatureAutoControlTypes;
            }
        }

        /// <summary>Gets a dictionary of auto-control types for shades.</summary>
        public Dictionary<AreaTemplateType, string> ShadeAutoControlTypes
        {
            get
            {
                // Built once from the values IsShadeAutoControlType accepts, in enum order.
                if (this.shadeAutoControlTypes == null)
                {
                    this.shadeAutoControlTypes = new Dictionary<AreaTemplateType, string>();
                    foreach (AreaTemplateType autoControlType in Enum.GetValues(typeof(AreaTemplateType)))
                    {
                        if (autoControlType.IsShadeAutoControlType())
                        {
                            this.shadeAutoControlTypes.Add(autoControlType, BelridorEnum.GetValueString(autoControlType, false, null));
                        }
                    }
                }

                return this.shadeAutoControlTypes;
            }
        }

        /// <summary>Gets a collection of manual shade functions.</summary>
        public ObservableCollection<string> MostCommonShadeFunctions
        {
            get
            {
                // Built from the current template on first read, like MostCommonLightFunctions.
                if (this.mostCommonShadeFunctions == null)
                {
                    PopulateMostCommonShadeFunctions();
                }

                return this.mostCommonShadeFunctions;
            }
        }

        /// <summary>Gets or sets the SelectedLightFunction line into the designer area functions window.</summary>
        public string SelectedLightFunction
        {
            get
            {
                return this.selectedLightFunction;
            }

            set
            {
                // A null value or a reselection leaves the buttons alone, but the summaries below
                // are raised either way.
                if (this.selectedLightFunction != value && value != null)
                {
                    // Remove all functions that are lighting types
                    for (int i = SelectedAreaTemplate.ManualControlTemplateSettingModelViewCollection.Count - 1; i >= 0; i--)
                    {
                        // The index runs from the end, so the loop stays correct if Delete removes
                        // the item from this collection.
                        ManualControlTemplateSettingModelView manualFunction = SelectedAreaTemplate.ManualControlTemplateSettingModelViewCollection[i];
                        // A button counts as lighting only when all bits of LightingType are set
                        // in its FunctionType flags.
                        if ((manualFunction.StandAloneQSTemplateButtonGroupInfo.FunctionType & AreaControlFunctionType.ManualLightFunction) == AreaControlFunctionType.ManualLightFunction)
                        {
                            manualFunction.Delete();
                        }
                    }

                    // The None and Mixed entries only clear the lighting buttons. Any other text
                    // must match exactly one common light button group.
                    if (value != ManualFunction_None && value != ManualFunction_Mixed)
                    {
                        // Single throws InvalidOperationException when zero or several
                        // descriptions match. The text must therefore come from the list built by
                        // PopulateMostCommonLightFunctions.
                        var matchingButtonGroupInfo = StandAloneQSTemplateButtonGroupInfo.MostCommonStandAloneQSTemplateButtonGroupInfosForLights.Single(buttonGroupInfo => buttonGroupInfo.Description == value);
                        // Button is an alias for ManualControlType, so the new setting is added as
                        // a Column control.
                        SelectedAreaTemplate.AddNewManualControlTemplateSetting(Button.Column, matchingButtonGroupInfo);
                        // Repopulating sets selectedLightFunction from the template's buttons,
                        // which makes the chosen text the selected one.
                        PopulateMostCommonLightFunctions();
                    }
                }

                // Raised unconditionally so the summaries shown for the template refresh even when
                // nothing was changed.
                SelectedAreaTemplate.OnPropertyChanged("ManualLightControlsSummary");
                SelectedAreaTemplate.OnPropertyChanged("SequenceOfOperationSummary");
            }
        }

        /// <summary>Gets or sets the SelectedShadeFunction line into the designer area functions window.</summary>
        public string SelectedShadeFunction
        {
            get
            {
                return this.selectedShadeFunction;
            }

            set
            {
                // Same flow as SelectedLightFunction, applied to shade buttons and the shade list.
                if (this.selectedShadeFunction != value && value != null)
                {
                    // Remove all functions that are shading types
                    for (int i = SelectedAreaTemplate.ManualControlTemplateSettingModelViewCollection.Count - 1; i >= 0; i--)
                    {
                        ManualControlTemplateSettingModelView manualFunction = SelectedAreaTemplate.ManualControlTemplateSettingModelViewCollection[i];
                        // A shade button is one whose FunctionType includes all bits of
                        // RaiseLowerRoomType.
                        if ((manualFunction.StandAloneQSTemplateButtonGroupInfo.FunctionType & AreaControlFunctionType.ManualShadeFunction) == AreaControlFunctionType.ManualShadeFunction)
                        {
                            manualFunction.Delete();
                        }
                    }

                    if (value != ManualFunction_None && value != ManualFunction_Mixed)
                    {
                        // The match is looked up in the calculator's shade list, the same source
                        // PopulateMostCommonShadeFunctions reads. Single throws if the text
                        // matches zero or several entries.
                        var matchingButtonGroupInfo = ManualControlFunctionCalculator.StandAloneQSTemplateButtonGroupInfosForShades.Single(buttonGroupInfo => buttonGroupInfo.Description == value);
                        SelectedAreaTemplate.AddNewManualControlTemplateSetting(Button.Column, matchingButtonGroupInfo);
                        PopulateMostCommonShadeFunctions();
                    }
                }

                SelectedAreaTemplate.OnPropertyChanged("ManualShadeControlsSummary");
                SelectedAreaTemplate.OnPropertyChanged("SequenceOfOperationSummary");
            }
        }

        /// <summary>Gets or sets the AreaTemplateType setting the auto on for raise/lower work for the area.</summary>
        public AreaTemplateType AutoControlShadeTemplateType
        {
            get
            {
                // Passes straight through to the template. There is no local copy.
                return SelectedAreaTemplate.AutoControlShadeTemplateType;
            }

            set
            {
                // The event is raised only on a real change. The sequence-of-operation summary
                // refreshes regardless.
                if (SelectedAreaTemplate.AutoControlShadeTemplateType != value)
                {
                    SelectedAreaTemplate.AutoControlShadeTemplateType = value;
                    RaisePropertyChangedEvent("AutoControlShadeTemplateType");
                }

                SelectedAreaTemplate.OnPropertyChanged("SequenceOfOperationSummary");
            }
        }

        /// <summary>Gets or sets the AreaTemplateType setting the auto on work for the area.</summary>
        public AreaTemplateType AutoControlTemperatureTemplateType
        {
            get
            {
                return SelectedAreaTemplate.AutoControlTemperatureTemplateType;
            }

            set
            {
                // Same pass-through pattern as AutoControlShadeTemplateType, for the temperature
                // setting.
                if (SelectedAreaTemplate.AutoControlTemperatureTemplateType != value)
                {
                    SelectedAreaTemplate.AutoControlTemperatureTemplateType = value;
                    RaisePropertyChangedEvent("AutoControlTemperatureTemplateType");
                }

                SelectedAreaTemplate.OnPropertyChanged("SequenceOfOperationSummary");
            }
        }

        /// <summary>Gets a value indicating whether shades are available.</summary>
        public bool IsShadeAvailable
        {
            get
            {
                // Re-evaluated on each read. Nothing is cached.
                return ProductInfoHelper.AreShadeModelsAvailable();
            }
        }

        /// <summary>Gets or sets a value indicating whether auto generate option for area template is enabled.</summary>
        public bool IsAreaTemplateAutoGenerated
        {
            get
            {
                // False when there is no template, so bindings can read it before an area is
                // selected.
                return SelectedAreaTemplate != null && SelectedAreaTemplate.IsTemplateAutoGenerated;
            }

            set
            {
                // Turning the flag on needs confirmation. Turning it off detaches the generated
                // template at once.
                if (value)
                {
                    // Asks only when the template has unsaved edits, which AutoGenerate would
                    // overwrite.
                    if (AskUserToEnableAutoGenerate())
                    {
                        // Registers the current template as generated. The listener is then
                        // reattached so the regeneration below is seen once.
                        SelectedArea.AddGeneratedAreaTemplate(SelectedArea.AssociatedAreaTemplate);

                        // Add and remove property change listeners to ensure auto template type and summary updates are processed
                        // and the AreaTemplate updates are serialized properly.
                        RemovePropertyChangeListener(SelectedArea.AssociatedAreaTemplate, AreaTemplateModelView_PropertyChanged);
                        AddPropertyChangeListener(SelectedArea.AssociatedAreaTemplate, AreaTemplateModelView_PropertyChanged);

                        // AutoGenerate rebuilds the settings. The button lists and summaries are
                        // then rebuilt from the regenerated template.
                        SelectedAreaTemplate.AutoGenerate();
                        PopulateMostCommonLightFunctions();
                        PopulateMostCommonShadeFunctions();
                        RaisePropertyChangedEventForSummaryPropertiesOfSelectedAreaTemplate();
                        // A generated template has its room type cleared. The name refresh is
                        // posted at Render priority, after the current binding update finishes.
                        SelectedAreaTemplate.AreaTemplate.SetRoomType(null);
                        RaisePropertyChangedEventAsync("SelectedAreaTemplateRoomTypeName", DispatcherPriority.Render);
                    }
                    else
                    {
                        // On cancel the template is unchanged. The deferred raise makes the check
                        // box re-read false after the click's binding update completes.
                        RaisePropertyChangedEventAsync("IsAreaTemplateAutoGenerated", DispatcherPriority.Render);
                    }
                }
                else
                {
                    // Turning auto-generation off needs no confirmation.
                    SelectedArea.RemoveGeneratedAreaTemplate(SelectedArea.AssociatedAreaTemplate);
                }

                // Raised synchronously on every path, in addition to any deferred raise above.
                RaisePropertyChangedEvent("IsAreaTemplateAutoGenerated");
            }
        }

        /// <summary>Gets or sets a value indicating whether area validation is in progress.</summary>
        public bool IsAreaValidationInProgress
        {
            get
            {
                return isAreaValidationInProgress;
            }

            private set
            {
                // Raises only on an actual change, so repeated start or finish events cause no
                // extra UI updates.
                if (isAreaValidationInProgress != value)
                {
                    isAreaValidationInProgress = value;
                    RaisePropertyChangedEvent(nameof(IsAreaValidationInProgress));
                }
            }
        }

        /// <summary>Gets or sets the selected AreaTemplateType for auto-off.</summary>
        public AreaTemplateType AutoOffTemplateType
        {
            get
            {
                return SelectedAreaTemplate.AutoOffTemplateType;
            }

            set
            {
                // Selecting the current value does nothing: no check, no dialog and no deferred
                // raises.
                if (AutoOffTemplateType != value)
                {
                    // Example: auto-on holds LightsAutoOn1Minute and LightsAutoOn15Minutes is
                    // picked here. The same holds with the two swapped. The message is shown and
                    // the template keeps its old value.
                    if (((AutoOnTemplateType == AreaTemplateType.LightsAutoOn1Minute) && (value == AreaTemplateType.LightsAutoOn15Minutes)) ||
                        ((AutoOnTemplateType == AreaTemplateType.LightsAutoOn15Minutes) && (value == AreaTemplateType.LightsAutoOn1Minute)))
                    {
                        // The template is not changed on this path, and the deferred raises below
                        // make the combo box return to the stored value.
                        MessageDialogService.ShowInformation(languageManager.GetString(20218), null);
                    }
                    else
                    {
                        SelectedAreaTemplate.AutoOffTemplateType = value;
                    }

                    // There are dependent properties. Need to delay those RaisePropertyChanged
                    RaisePropertyChangedEventAsync("AutoOnTemplateType", DispatcherPriority.Render);
                    // Both properties are raised at Render priority, after this setter returns, so
                    // the bindings re-read the stored values after the current update has
                    // finished.
                    RaisePropertyChangedEventAsync("AutoOffTemplateType", DispatcherPriority.Render);
                }
            }
        }

        /// <summary>Gets or sets the selected AreaTemplateType for auto-on.</summary>
        public AreaTemplateType AutoOnTemplateType
        {
            get
            {
                return SelectedAreaTemplate.AutoOnTemplateType;
            }

            set
            {
                // Mirror of AutoOffTemplateType. The same pair of 1-minute and 15-minute values is
                // checked against the auto-off setting.
                if (AutoOnTemplateType != value)
                {
                    if (((AutoOffTemplateType == AreaTemplateType.LightsAutoOn1Minute) && (value == AreaTemplateType.LightsAutoOn15Minutes)) ||
                        ((AutoOffTemplateType == AreaTemplateType.LightsAutoOn15Minutes) && (value == AreaTemplateType.LightsAutoOn1Minute)))
                    {
                        MessageDialogService.ShowInformation(languageManager.GetString(20218), null);
                    }
                    else
                    {
                        SelectedAreaTemplate.AutoOnTemplateType = value;
                    }

                    // There are dependent properties. Need to delay those RaisePropertyChanged
                    RaisePropertyChangedEventAsync("AutoOnTemplateType", DispatcherPriority.Render);
                    // Raised later for the same reason as in AutoOffTemplateType, so a rejected
                    // choice shows as reverted.
                    RaisePropertyChangedEventAsync("AutoOffTemplateType", DispatcherPriority.Render);
                }
            }
        }

        #region QuantumResi Methods

        internal ProjectModelView Project
        {
            get
            {
                // Every access returns the shared project instance. Nothing is held in this view
                // model.
                return ProjectModelView.GetInstance;
            }
        }

        /// <summary>Called when the areatemplate is changed in the AreaTemplateWindow.</summary>
        /// <param name="e">The event arguements of the collection change event.</param>
        private void AreaTemplatesCollection_CollectionChanged(CollectionChangeEventArgs e)
        {
            RaisePropertyChangedEvent("AreaTemplatesCollection");
        }

        /// <summary>
        /// Text shown and edited in the room-type box. It is not written to the template until the
        /// command below runs.
        /// </summary>
        private string selectedAreaTemplateRoomTypeName;
        /// <summary>
        /// Value that OnSetSelectedAreaTemplateRoomTypeNameCommand writes back to the backing field
        /// when the current name fails validation.
        /// </summary>
        private string lastValidSelectedAreaTemplateRoomTypeName;
        public string SelectedAreaTemplateRoomTypeName
        {
            get { return selectedAreaTemplateRoomTypeName; }
            set
            {
                // The backing field is assigned before the name check, so the property always
                // holds the last text set.
                selectedAreaTemplateRoomTypeName = value;

                NameValidationHelper.ValidateName(value);

                lastValidSelectedAreaTemplateRoomTypeName = value;
                OnPropertyChanged("SelectedAreaTemplateRoomTypeName");
            }
        }

        public ObservableCollection<string> RoomTypeNames
        {
            get
            {
                // Read from the shared room-type provider on each access.
                return Singleton<RoomTypeProvider>.Instance.RoomTypeNames;
            }
        }

        public ICommand SetSelectedAreaTemplateRoomTypeNameCommand { get; private set; }
        private void OnSetSelectedAreaTemplateRoomTypeNameCommand(object[] parameter)
        {
            // When the name fails validation, the backing field is reset to the remembered value
            // without raising a change.
            if (!NameValidationHelper.ValidateName(SelectedAreaTemplateRoomTypeName))
            {
                selectedAreaTemplateRoomTypeName = lastValidSelectedAreaTemplateRoomTypeName;
            }

            if (SelectedAreaTemplate != null)
            {
                // Expects an array whose second element may be the combo box's
                // SelectionChangedEventArgs. A newly picked item replaces the typed name.
                if (parameter != null && parameter[1] is System.Windows.Controls.SelectionChangedEventArgs selectionChangedEventArgs && selectionChangedEventArgs.AddedItems.Count > 0)
                {
                    // Assigning through the property also validates the name and raises the
                    // change.
                    SelectedAreaTemplateRoomTypeName = (string)selectionChangedEventArgs.AddedItems[0];
                }
                // The template's room type is set only when a template exists.
                SelectedAreaTemplate.AreaTemplate.SetRoomType(SelectedAreaTemplateRoomTypeName);
            }

        }

        /// <summary>Gets the command to run when clicking the Edit Area Function Templates button.</summary>
        public ICommand EditAreaFunctionTemplatesCommand { get; private set; }

        /// <summary>Gets the command to run when clicking on the edit buttons for Sequence Of Operation, Manual Light Controls, and Manual Shade Controls sections of the Area Functions page.</summary>
        public ICommand EditAreaTemplateSettingsCommand { get; private set; }

        /// <summary>Gets the command to run when clicking the Save button in the Area Function Details page or the Neighbor Settings window.</summary>
        public ICommand SaveAreaFunctionTemplatesCommand { get; private set; }

        #endregion QuantumResi Methods

        #region Methods

        /// <summary>Assigns the new Area Template and unassigns the Old.</summary>
        /// <param name="newAreaTemplate">The Area Template to be assigned to the selected area.</param>
        private void UnassignOldAndAssignNewAreaTemplate(AreaTemplateModelView newAreaTemplate)
        {
            // All of the work is done by SelectedArea.AssignAreaTemplate.
            SelectedArea.AssignAreaTemplate(newAreaTemplate);
        }

        /// <summary>
        /// Called when the selected item in the design tree is changed.
        /// </summary>
        /// <param name="uiEventArgs">The parameter passed to the event handler.</param>
        protected void OnAreaSelected(UIEventArgs uiEventArgs)
        {
            // The subscription filter guarantees that Data is an AreaModelView, so the cast cannot
            // fail here.
            this.SelectedArea = (AreaModelView)uiEventArgs.Data;
        }

        /// <summary>Edits the Area Function Templates window.</summary>
        /// <param name="parameter">The argument to pass to the method.  Dependent on which edit button is pushed.</param>
        private void EditAreaFunctionTemplates(object parameter)
        {
            // The dialog is prepared before the event is published, so the dialog side can receive
            // the template to edit.
            var dialogControl = this.PrepareDialog("AreaTemplateView");
                        
            // Sends AppliedAreaTemplate, which is null when the area's template is not an area
            // function template.
            var eventArgs = new UICommunicationEventArgs(QuantumResiUIContext.AreaFunction, QuantumResiUICommunicationType.EditAreaTemplate, this.AppliedAreaTemplate);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);

            // Blocks until the modal dialog closes. Everything after this runs on the results of
            // the edits made in it.
            this.ShowViewAsModalDialog(dialogControl, VisualIdManager.GetManager().GetI18NManager().GetString(27085));

            // The dialog may have reassigned or changed the template, so every template-backed
            // property is raised again.
            RaisePropertyChangedEvent("SelectedAreaTemplate");
            RaisePropertyChangedEvent("AutoOnTemplateType");
            RaisePropertyChangedEvent("AutoOffTemplateType");
            RaisePropertyChangedEvent("AppliedAreaTemplate");
            RaisePropertyChangedEvent("AutoControlShadeTemplateType");
            RaisePropertyChangedEvent("IsAreaTemplateAutoGenerated");
            RaisePropertyChangedEvent("AutoControlTemperatureTemplateType");

            // The button lists are rebuilt from whichever template is current after the dialog
            // closes.
            PopulateMostCommonLightFunctions();
            PopulateMostCommonShadeFunctions();

            // Start area function ~ room type validation.  
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(
                new UICommunicationEventArgs(QuantumResiUICommunicationType.StartAreaValidationForAreaTemplate));
        }

        /// <summary>
        /// Reacts to the template window's create, unassign and reassign notifications by
        /// rebuilding the template combo list.
        /// </summary>
        private void OnAreaTemplateCollectionChanged(object parameter)
        {
            this.RaisePropertyChangedEvent("AreaTemplatesCollection");
        }

        /// <summary>
        /// The started and finished events bracket the validation requested at the end of
        /// EditAreaFunctionTemplates.
        /// </summary>
        private void OnAreaValidationForAreaTemplateStarted(object parameter)
        {
            IsAreaValidationInProgress = true;
        }

        private void OnAreaValidationForAreaTemplateFinished(object parameter)
        {
            IsAreaValidationInProgress = false;
        }

        /// <summary>Edits the Template Settings based on the selected Template Settings Type.</summary>
        /// <param name="parameter">The selected Template Settings Type.</param>
        private void EditAreaTemplateSettings(object parameter)
        {
            // The command parameter may be an enum name string from XAML or a boxed
            // AreaTemplateType. Enum.Parse throws on an unknown name, and the cast throws on any
            // other type.
            AreaTemplateType templateSettingType;
            if (parameter is string templateSettingStr)
            {
                templateSettingType = (AreaTemplateType)Enum.Parse(typeof(AreaTemplateType), templateSettingStr);
            }
            else
            {
                templateSettingType = (AreaTemplateType)parameter;
            }

            // The template, the area and the chosen setting type are bundled and handed to the
            // settings dialog.
            AreaTemplateData inputData = new AreaTemplateData(SelectedAreaTemplate, SelectedArea)
            {
                TemplateSettingType = templateSettingType,
                CanEditAreaTemplate = this.CanEditAreaTemplate
            };

            var dialogControl = this.PrepareDialog("AreaTemplateSettingsView");
            var uIEventArgs = new UIEventArgs(QuantumResiUIContext.AreaFunction, inputData);
            // Published after the dialog is prepared and before it is shown, so the dialog has its
            // data when it opens.
            this.EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uIEventArgs);

            //Title picked
            IBelridorI18NReaderInstance instance = BelridorI18NReader.GetReader().GetInstance();
            IBelridorI18NReaderInstance i18NReaderInstance = BelridorI18NReader.GetReader().GetInstance();

            // This literal is the fallback title for setting types without a case below, including
            // NoAreaTemplateType.
            string title = "Area Template Settings";
            switch (templateSettingType)
            {
                case AreaTemplateType.AutoOnSettings:
                    title = instance.GetString(19535);
                    break;
                case AreaTemplateType.AutoOffSettings:
                    title = instance.GetString(19536);
                    break;
                case AreaTemplateType.SequenceOfOperationSettings:
                    title = instance.GetString(19537);
                    break;
                case AreaTemplateType.DaylightHarvesting:
                    title = instance.GetString(19482);
                    break;
                case AreaTemplateType.AdditionalFunctionalSettings:
                    title = instance.GetString(19538);
                    break;
                case AreaTemplateType.MultipleZones:
                    title = i18NReaderInstance.GetString(36621);
                    break;
                case AreaTemplateType.Lights:
                    title = instance.GetString(19539);
                    break;
                case AreaTemplateType.LightColumn:
                    title = instance.GetString(19751);
                    break;
                case AreaTemplateType.ShadeColumn:
                    title = instance.GetString(19752);
                    break;
                case AreaTemplateType.ManualShadeControlsSettings:
                    title = instance.GetString(20789);
                    break;
                case AreaTemplateType.GuestPresenceDetection:
                    title = instance.GetString(26715);
                    break;
                case AreaTemplateType.NoAreaTemplateType:
                    break;
                default:
                    break;
            }

            // Blocks until the dialog closes.
            this.ShowViewAsModalDialog(dialogControl, title);

            // Only the light and shade column dialogs change the manual buttons, so only the
            // matching list is rebuilt.
            switch (templateSettingType)
            {
                case AreaTemplateType.LightColumn:
                    PopulateMostCommonLightFunctions();
                    break;
                case AreaTemplateType.ShadeColumn:
                    PopulateMostCommonShadeFunctions();
                    break;
                default:
                    // do nothing
                    break;
            }

            // Every summary is refreshed whichever setting was edited, because one dialog can
            // affect several summaries.
            SelectedAreaTemplate.OnPropertyChanged("AutoOnSummary");
            SelectedAreaTemplate.OnPropertyChanged("AutoOffSummary");
            SelectedAreaTemplate.OnPropertyChanged("DaylightHarvestingSummary");
            SelectedAreaTemplate.OnPropertyChanged("SequenceOfOperationSummary");
            SelectedAreaTemplate.OnPropertyChanged("ManualLightControlsSummary");
            SelectedAreaTemplate.OnPropertyChanged("ManualShadeControlsSummary");
            SelectedAreaTemplate.OnPropertyChanged("AutoShadeControlsSummary");
            SelectedAreaTemplate.OnPropertyChanged("AutoTemperatureControlsSummary");
            SelectedAreaTemplate.OnPropertyChanged("SecuredAccessOptionSummary");
        }

        /// <summary>Called when the command to save the area function is executed.</summary>
        /// <param name="parameter">An object that is expected to be an object that has been created using CommandParameter in XAML that is bound to a command.</param>
        private void SaveAreaTemplateSettings(object parameter)
        {
            // The area is sent with the save request. The edit dialog is then opened again through
            // EditAreaFunctionTemplates.
            var eventArgs = new UICommunicationEventArgs(QuantumResiUIContext.AreaFunction, QuantumResiUICommunicationType.SaveAreaTemplate, SelectedArea);
            EventMessenger.PublishUICommunicationEvent<UICommunicationEvent>(eventArgs);

            // This also republishes the edit request and starts validation once the dialog closes.
            EditAreaFunctionTemplates(parameter);
        }

        /// <summary>Called when the design action is changed.</summary>
        /// <param name="uiEventArgs">The event args.</param>
        private void OnDesignActionChanged(UIEventArgs<DesignAction> uiEventArgs)
        {
            // Any other action only clears the flag. Nothing is regenerated or rewired.
            if (uiEventArgs.Data == DesignAction.DefineAreaFunctions)
            {
                this.isCurrentDesignActionDefineAreaFunctions = true;
                if (IsAreaTemplateAutoGenerated)
                {
                    SelectedAreaTemplate.AutoGenerate();
                    PopulateMostCommonLightFunctions();
                    PopulateMostCommonShadeFunctions();
                    RaisePropertyChangedEventForSummaryPropertiesOfSelectedAreaTemplate();
                }

                // The template is checked first. The summary is refreshed only for leaf areas
                // that have a template.
                if (SelectedAreaTemplate != null && SelectedArea.IsLeaf)
                {
                    SelectedAreaTemplate.OnPropertyChanged("SequenceOfOperationSummary");
                }

                if (SelectedAreaTemplate != null)
                {
                    // Removes, then re-adds the area and template listeners, so each stays
                    // attached exactly once however often the action is re-entered.
                    SelectedArea.PropertyChanging -= this.SelectedArea_PropertyChanging;
                    RemovePropertyChangeListener(SelectedAreaTemplate, AreaTemplateModelView_PropertyChanged);
                    if (SelectedAreaTemplate != null)
                    {
                        SelectedArea.PropertyChanging += this.SelectedArea_PropertyChanging;
                        AddPropertyChangeListener(SelectedAreaTemplate, AreaTemplateModelView_PropertyChanged);
                    }
                }
            }
            else
            {
                this.isCurrentDesignActionDefineAreaFunctions = false;
            }
        }

        /// <summary>
        /// Raises every summary on the template, including AdditionalFunctionsSummary and
        /// QuantumFunctionSummary, which EditAreaTemplateSettings does not raise.
        /// </summary>
        private void RaisePropertyChangedEventForSummaryPropertiesOfSelectedAreaTemplate()
        {
            SelectedAreaTemplate.OnPropertyChanged("AutoOnSummary");
            SelectedAreaTemplate.OnPropertyChanged("AutoOffSummary");
            SelectedAreaTemplate.OnPropertyChanged("AdditionalFunctionsSummary");
            SelectedAreaTemplate.OnPropertyChanged("QuantumFunctionSummary");
            SelectedAreaTemplate.OnPropertyChanged("DaylightHarvestingSummary");
            SelectedAreaTemplate.OnPropertyChanged("SequenceOfOperationSummary");
            SelectedAreaTemplate.OnPropertyChanged("ManualLightControlsSummary");
            SelectedAreaTemplate.OnPropertyChanged("ManualShadeControlsSummary");
            SelectedAreaTemplate.OnPropertyChanged("AutoShadeControlsSummary");
            SelectedAreaTemplate.OnPropertyChanged("AutoTemperatureControlsSummary");
            SelectedAreaTemplate.OnPropertyChanged("SecuredAccessOptionSummary");
        }

        /// <summary>Populates the MostCommonLightFunctions Combo Box</summary>
        private void PopulateMostCommonLightFunctions()
        {
            // Requires SelectedArea to have a template, because its manual buttons decide which
            // entry is selected.
            if (this.mostCommonLightFunctions == null)
            {
                this.mostCommonLightFunctions = new ObservableCollection<string>();
            }
            else
            {
                this.mostCommonLightFunctions.Clear();
            }

            // The base entries are the descriptions of the most common light button groups.
            foreach (var buttonGroupInfo in StandAloneQSTemplateButtonGroupInfo.MostCommonStandAloneQSTemplateButtonGroupInfosForLights)
            {
                this.mostCommonLightFunctions.Add(buttonGroupInfo.Description);
            }

            // A new sorted instance replaces the cleared one. Example: "Zone 10" and "Zone 2" sort
            // as "Zone 2", "Zone 10" under AlphaNumericStringComparer.
            this.mostCommonLightFunctions = new ObservableCollection<string>(this.mostCommonLightFunctions.OrderBy(n => n, new AlphaNumericStringComparer()));
            // "None" is inserted after sorting so it is always first.
            this.mostCommonLightFunctions.Insert(0, ManualFunction_None);

            // A deferred query, evaluated again by each Count and Single below against the
            // template's current buttons.
            var functionalLightButtons = from function in SelectedAreaTemplate.ManualControlTemplateSettingModelViewCollection where (function.StandAloneQSTemplateButtonGroupInfo.FunctionType & AreaControlFunctionType.ManualLightFunction) == AreaControlFunctionType.ManualLightFunction select function;
            // One lighting button: its description is selected and appended if it is not among the
            // common ones. Example: a lone custom button adds its own text at the end.
            if (functionalLightButtons.Count() == 1)
            {
                var lightButton = functionalLightButtons.Single();
                if (!this.mostCommonLightFunctions.Contains(lightButton.StandAloneQSTemplateButtonGroupInfo.Description))
                {
                    this.mostCommonLightFunctions.Add(lightButton.StandAloneQSTemplateButtonGroupInfo.Description);
                }

                this.selectedLightFunction = lightButton.StandAloneQSTemplateButtonGroupInfo.Description;
            }
            else if (functionalLightButtons.Count() > 1)
            {
                // Two or more lighting buttons select the appended "mixed" entry.
                this.mostCommonLightFunctions.Add(ManualFunction_Mixed);
                this.selectedLightFunction = ManualFunction_Mixed;
            }
            else
            {
                // No lighting buttons select "none".
                this.selectedLightFunction = ManualFunction_None;
            }

            // Both properties are raised because the list instance and the selected text were both
            // replaced without going through their setters.
            RaisePropertyChangedEvent("MostCommonLightFunctions");
            RaisePropertyChangedEvent("SelectedLightFunction");
        }

        /// <summary>Populates the MostCommonShadeFunctions Combo Box.</summary>
        private void PopulateMostCommonShadeFunctions()
        {
            // Same construction as the light list, but built from the calculator's shade button
            // groups.
            if (this.mostCommonShadeFunctions == null)
            {
                this.mostCommonShadeFunctions = new ObservableCollection<string>();
            }
            else
            {
                this.mostCommonShadeFunctions.Clear();
            }

            foreach (var buttonGroupInfo in ManualControlFunctionCalculator.StandAloneQSTemplateButtonGroupInfosForShades)
            {
                this.mostCommonShadeFunctions.Add(buttonGroupInfo.Description);
            }

            // Sorted with AlphaNumericStringComparer, with "none" then inserted at index 0.
            this.mostCommonShadeFunctions = new ObservableCollection<string>(this.mostCommonShadeFunctions.OrderBy(n => n, new AlphaNumericStringComparer()));
            this.mostCommonShadeFunctions.Insert(0, ManualFunction_None);

            // Shade buttons are those whose FunctionType includes all bits of RaiseLowerRoomType.
            var functionalShadeButtons = from function in SelectedAreaTemplate.ManualControlTemplateSettingModelViewCollection where (function.StandAloneQSTemplateButtonGroupInfo.FunctionType & AreaControlFunctionType.ManualShadeFunction) == AreaControlFunctionType.ManualShadeFunction select function;
            // More than one shade button selects the appended "mixed" entry.
            if (functionalShadeButtons.Count() > 1)
            {
                this.mostCommonShadeFunctions.Add(ManualFunction_Mixed);
                this.selectedShadeFunction = ManualFunction_Mixed;
            }
            else if (functionalShadeButtons.Count() == 1)
            {
                // A single shade button selects its description. Unlike the light list, that
                // description is not appended to the list.
                var shadeButton = functionalShadeButtons.Single();
                this.selectedShadeFunction = shadeButton.StandAloneQSTemplateButtonGroupInfo.Description;
            }
            else
            {
                this.selectedShadeFunction = ManualFunction_None;
            }

            // Raised for the same reason as in the light version: the list and the selection were
            // replaced directly.
            RaisePropertyChangedEvent("MostCommonShadeFunctions");
            RaisePropertyChangedEvent("SelectedShadeFunction");
        }

        /// <summary>Triggered when the manual control collection in EditManualControlTemplateSettingsView changes.</summary>
        /// <param name="eventArgs">The event arguments.</param>
        private void ManualControlTemplateSettingModelViewCollection_CollectionChanged(CollectionChangeEventArgs eventArgs)
        {
            // Any add or remove of manual buttons rebuilds both lists. The null check covers a
            // collection change that arrives while no template is selected.
            if (SelectedAreaTemplate != null)
            {
                PopulateMostCommonLightFunctions();
                PopulateMostCommonShadeFunctions();
            }
        }

        /// <summary>Displays a dialog requesting confirmation to enable auto generate.</summary>
        /// <returns>True if the user confirms to generate the template; false if the user chooses to cancel.</returns>
        private bool AskUserToEnableAutoGenerate()
        {
            // A template with no unsaved edits is confirmed without asking. A dirty one needs Ok
            // in the dialog.
            if (SelectedAreaTemplate.IsDirty)
            {
                if (MessageDialogService.ShowOkCancel(languageManager.GetString(19969), CustomDialogIcons.Confirmation, languageManager.GetString(13984)) == CustomDialogResults.OK)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Relays the template's changes to the bindings of this view model.
        /// </summary>
        private void AreaTemplateModelView_PropertyChanged(PropertyChangeEventArgs eventArgs)
        {
            // These four template property names match this view model's own property names, so
            // the name is passed on unchanged.
            if (eventArgs.Value.PropertyName == "AutoOnTemplateType" ||
                eventArgs.Value.PropertyName == "AutoOffTemplateType" ||
                eventArgs.Value.PropertyName == "AutoControlShadeTemplateType" ||
                eventArgs.Value.PropertyName == "AutoControlTemperatureTemplateType")
            {
                RaisePropertyChangedEvent(eventArgs.Value.PropertyName);
            }
            else if (eventArgs.Value.PropertyName == "RoomType")
            {
                // A room type change on the template refreshes the text box through the validating
                // property.
                SelectedAreaTemplateRoomTypeName = SelectedAreaTemplate.AreaTemplate.RoomType.Name;
            }
        }

        /// <summary>
        /// Runs before the area changes a property. It moves the template listener from the
        /// outgoing template to the incoming one.
        /// </summary>
        private void SelectedArea_PropertyChanging(object sender, PropertyChangingEventArgs eventArgs)
        {
            BelridorPropertyChangingEventArgs belridorPropertyChangingEventArgs = eventArgs as BelridorPropertyChangingEventArgs;

            // Only template swaps are handled here. Other property changes on the area are
            // ignored.
            if (belridorPropertyChangingEventArgs.PropertyName == "AssociatedAreaTemplate")
            {
                if (belridorPropertyChangingEventArgs.OldValue != null)
                {
                    // Detaches from the outgoing template, so its later edits no longer raise
                    // events here.
                    RemovePropertyChangeListener(belridorPropertyChangingEventArgs.OldValue as AreaTemplateModelView, AreaTemplateModelView_PropertyChanged);
                    RemoveCollectionChangeListener(((AreaTemplateModelView)belridorPropertyChangingEventArgs.OldValue).ManualControlTemplateSettingModelViewCollection, ManualControlTemplateSettingModelViewCollection_CollectionChanged);
                }

                if (belridorPropertyChangingEventArgs.NewValue != null)
                {
                    // Attaches to the incoming template and defers raising the four auto-type
                    // properties, which read through the area's template, until after the swap.
                    AddPropertyChangeListener(belridorPropertyChangingEventArgs.NewValue as AreaTemplateModelView, AreaTemplateModelView_PropertyChanged);
                    AddCollectionChangeListener(((AreaTemplateModelView)belridorPropertyChangingEventArgs.NewValue).ManualControlTemplateSettingModelViewCollection, ManualControlTemplateSettingModelViewCollection_CollectionChanged);
                    RaisePropertyChangedEventAsync("AutoOnTemplateType", DispatcherPriority.Render);
                    RaisePropertyChangedEventAsync("AutoOffTemplateType", DispatcherPriority.Render);
                    RaisePropertyChangedEventAsync("AutoControlShadeTemplateType", DispatcherPriority.Render);
                    RaisePropertyChangedEventAsync("AutoControlTemperatureTemplateType", DispatcherPriority.Render);
                }
            }
        }
        #endregion Methods
    }
}
