/*
 * Drives the natural show list: which show and which step are selected, adding shows blank or from
 * a template, deleting them, switching their view modes and toggling whether a show affects
 * intensity. Selection changes all pass through SetSelectedNaturalShowPrivate and
 * SetSelectedNaturalShowStepPrivate. Those methods collapse whatever was being edited, keep the
 * selected step within the selected show, and publish deselected and selected events on the event
 * messenger. Commands are built in ConfigureCommands, and action selector changes and UI state
 * queries arrive through ConfigureEventSubscriptions. The shows themselves live in the project's
 * NaturalShowModelViewCollection, not here.
 */
using Belridor.Gulliver.CommonServices;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;

namespace Belridor.Gulliver.QuantumResi.Programming
{
    public class NaturalShowLeftViewModel : ViewModelBase
    {
        /// <summary>
        /// Changed only through SetSelectedNaturalShowPrivate, so events and step selection stay
        /// consistent with it.
        /// </summary>
        private NaturalShowModelView selectedNaturalShow;
        /// <summary>
        /// Starts true and is false only between an Add made with the static template feature flag
        /// on and the following OK or Cancel.
        /// </summary>
        private bool showAddNaturalShowButton = true;
        private NaturalShowStepModelView selectedNaturalShowStep;
        /// <summary>
        /// Template id chosen in the dropdown; null means none.
        /// </summary>
        private uint? selectedNaturalShowTemplate;

        public NaturalShowModelView SelectedNaturalShow
        {
            get
            {
                return selectedNaturalShow;
            }
            set
            {
                // Choosing a show directly also resets the step selection to that show's first
                // step.
                SetSelectedNaturalShowPrivate(value, true);
            }
        }

        public NaturalShowStepModelView SelectedNaturalShowStep
        {
            get
            {
                return selectedNaturalShowStep;
            }
            set
            {
                if (value != selectedNaturalShowStep)
                {
                    // When the new step belongs to a different show, the selection is first
                    // cleared, so listeners see it pass through null before the new step.
                    if (value != null && selectedNaturalShowStep != null && value.ParentModelView != selectedNaturalShowStep.ParentModelView)
                    {
                        SetSelectedNaturalShowStepPrivate(null);
                    }
                    SetSelectedNaturalShowStepPrivate(value);
                    if (value != null)
                    {
                        // Passes false so selecting the parent show keeps this step instead of
                        // replacing it with the show's first step.
                        SetSelectedNaturalShowPrivate(value.ParentModelView as NaturalShowModelView, false);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the project's collection on every access; this view model holds no copy.
        /// </summary>
        public NaturalShowModelViewCollection NaturalShows => ProjectModelView.GetInstance.NaturalShowModelViewCollection;

        public bool DoesAffectsIntensityForSelectedShow => SelectedNaturalShow?.DoesAffectIntensity ?? false;

        public uint? SelectedNaturalShowTemplateId
        {
            get
            {
                return selectedNaturalShowTemplate;
            }

            set
            {
                // Runs only when the id actually changes, and telemetry is logged before the
                // change is announced.
                if (value != selectedNaturalShowTemplate)
                {
                    selectedNaturalShowTemplate = value;
                    LogNaturalShowTemplateUpdate(value);
                    OnPropertyChanged("SelectedNaturalShowTemplateId");
                }
            }
        }

        public bool ShowAddNaturalShowButton
        {
            get => showAddNaturalShowButton;
            set
            {
                if (value != showAddNaturalShowButton)
                {
                    showAddNaturalShowButton = value;
                    OnPropertyChanged("ShowAddNaturalShowButton");
                }
            }
        }

        public ICommand ToggleNaturalShowViewModeCommand { get; private set; }

        public ICommand ToggleNaturalShowStepViewModeCommand { get; private set; }

        public ICommand DeleteNaturalShowCommand { get; private set; }

        public ICommand AddNaturalShowCommand { get; private set; }

        public ICommand CancelAddNaturalShowCommand { get; private set; }
        public ICommand AddNaturalShowWithTemplateCommand { get; private set; }

        public ICommand SelectNaturalShowCommand { get; private set; }

        public ICommand UpdateAffectsIntensityOfNaturalShowCommand { get; private set; }

        /// <summary>
        /// Delete, Select and UpdateAffectsIntensity take the show itself as parameter; the other
        /// commands take untyped parameters unpacked in their handlers.
        /// </summary>
        protected override void ConfigureCommands()
        {
            base.ConfigureCommands();
            AddNaturalShowCommand = new DelegateCommand<object>(AddNaturalShow);
            CancelAddNaturalShowCommand = new DelegateCommand<object>(CancelAddNaturalShow);
            AddNaturalShowWithTemplateCommand = new DelegateCommand<object>(AddNaturalShowWithTemplate);
            ToggleNaturalShowViewModeCommand = new DelegateCommand<object>(ToggleNaturalShowViewMode);
            ToggleNaturalShowStepViewModeCommand = new DelegateCommand<object>(ToggleNaturalShowStepViewMode);
            DeleteNaturalShowCommand = new DelegateCommand<NaturalShowModelView>(DeleteNaturalShow);
            SelectNaturalShowCommand = new DelegateCommand<NaturalShowModelView>(SelectNaturalShow);
            UpdateAffectsIntensityOfNaturalShowCommand = new DelegateCommand<NaturalShowModelView>(UpdateAffectsIntensityOfNaturalShow);
        }

        protected override void ConfigureEventSubscriptions()
        {
            base.ConfigureEventSubscriptions();
            // The filter lets through only selector changes to the NaturalShow action.
            SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(OnNaturalShowActionSelected, args => args.Data == ProgramAction.NaturalShow);
            SubscribeToEvent<UIStateQueryEvent, UIEventArgs>(OnUIStateQuery);
        }

        private void OnUIStateQuery(UIEventArgs args)
        {
            // Answers a UI state query by publishing ObjectSelectedEvent again for the current
            // show; nothing is sent when no show is selected.
            if (SelectedNaturalShow != null)
            {
                EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(new UIEventArgs(base.UIContext, SelectedNaturalShow));
            }
        }

        private void OnNaturalShowActionSelected(UIEventArgs<ProgramAction> args)
        {
            // Picks the first show if none is selected yet; with no shows the selection stays
            // null.
            if (SelectedNaturalShow == null)
            {
                SelectedNaturalShow = ProjectModelView.GetInstance.NaturalShowModelViewCollection.FirstOrDefault();
            }
        }

        /// <summary>
        /// With the static template feature flag on, this only sets ShowAddNaturalShowButton to
        /// false and returns without adding. The show is then added by AddNaturalShowWithTemplate
        /// or abandoned by CancelAddNaturalShow, both of which restore true. With the flag off, a
        /// show without a template is added at once.
        /// </summary>
        private void AddNaturalShow(object parameter)
        {
            ShowAddNaturalShowButton = true;
            if(FeatureFlagServiceProvider.FeatureFlagTypeExtentionMethods.IsFeatureFlagEnabled(FeatureFlagServiceProvider.FeatureFlagType.FF_ENABLE_STATIC_NAT_SHOW_TEMPLATES))
            {
                ShowAddNaturalShowButton = false; 
                return;
            }
            AddNewNaturalShowToProject();
        }

        private void AddNaturalShowWithTemplate(object parameter)
        {
            ShowAddNaturalShowButton = true;
            // Adds a show from the template id picked in the dropdown, which may still be null.
            AddNewNaturalShowToProject(SelectedNaturalShowTemplateId);
        }

        /// <summary>
        /// The new show becomes the selection first, publishing events and selecting its first
        /// step, and is then put in Edit mode and expanded for this UI context. A
        /// PreValidationException is shown as an error dialog and the selection is left unchanged.
        /// </summary>
        private void AddNewNaturalShowToProject(uint? naturalShowTemplateId = null)
        {
            try
            {
                SelectedNaturalShow = ProjectModelView.GetInstance.AddNewBasicNaturalShowModelView(naturalShowTemplateId);
                SelectedNaturalShow.Mode = ModelViewModes.Edit;
                SelectedNaturalShow.IsExpanded[base.UIContext] = true;
            }
            catch (PreValidationException preValidationException)
            {
                base.MessageDialogService.ShowError(preValidationException.Message);
            }
        }

        private void CancelAddNaturalShow(object parameter)
        {
            ShowAddNaturalShowButton = true;
        }

        private void ToggleNaturalShowViewMode(object parameters)
        {
            // Expects a list holding the show and then the target mode; any other parameter, or a
            // list with fewer than two items, is ignored.
            List<object> paramList = parameters as List<object>;
            if (paramList?.Count > 1)
            {
                var naturalShowModelView = (NaturalShowModelView)paramList[0];
                var mode = (ModelViewModes)paramList[1];

                naturalShowModelView.Mode = mode;


            }
        }
        private void ToggleNaturalShowStepViewMode(object parameters)
        {
            List<object> paramList = parameters as List<object>;
            if (paramList?.Count > 1)
            {
                var naturalShowStepModelView = (NaturalShowStepModelView)paramList[0];
                var mode = (ModelViewModes)paramList[1];

                // Entering Edit first makes this the selected step, which collapses any other step
                // left in Edit and selects its parent show, so only one step is edited at a time.
                if (mode == ModelViewModes.Edit)
                {
                    SelectedNaturalShowStep = naturalShowStepModelView;
                }

                naturalShowStepModelView.Mode = mode;

            }
        }

        private void DeleteNaturalShow(NaturalShowModelView naturalShow)
        {
            // A null show does nothing; otherwise the show is deleted only after a Yes to a
            // warning that names it.
            if (naturalShow != null)
            {
                string message = languageManager.GetString(I18NStringKey.DeleteNaturalShowMessage, naturalShow.Name);
                CustomDialogResults userResponse = MessageDialogService.ShowYesNo(message, CustomDialogIcons.Warning);

                if (userResponse == CustomDialogResults.Yes)
                {
                    naturalShow.Delete();
                }
            }
        }

        private void SelectNaturalShow(NaturalShowModelView naturalShowModelView)
        {
            SelectedNaturalShow = naturalShowModelView;
        }

        private void UpdateAffectsIntensityOfNaturalShow(NaturalShowModelView naturalShow)
        {
            if (naturalShow != null)
            {
                SelectedNaturalShow = naturalShow;
                // Turning intensity off needs confirmation, while turning it on happens at once;
                // declining leaves the flag unchanged.
                if (!naturalShow.DoesAffectIntensity || MessageDialogService.ShowYesNo(languageManager.GetString(I18NStringKey.UpdateNaturalShowAffectingIntensityConfirmation), CustomDialogIcons.Warning) == CustomDialogResults.Yes)
                {
                    naturalShow.DoesAffectIntensity = !naturalShow.DoesAffectIntensity;
                }
                // Raised even when nothing changed, and queued at Render priority, so bound
                // controls re-read the value after the current dispatcher work.
                RaisePropertyChangedEventAsync("DoesAffectsIntensityForSelectedShow",
                    DispatcherPriority.Render);
            }
        }

        /// <summary>
        /// Collapses the old step only if it was in Edit mode, then stores the new step, which may
        /// be null, and always raises the change.
        /// </summary>
        private void SetSelectedNaturalShowStepPrivate(NaturalShowStepModelView value)
        {
            if (selectedNaturalShowStep != null && selectedNaturalShowStep.Mode == ModelViewModes.Edit)
            {
                selectedNaturalShowStep.Mode = ModelViewModes.Collapsed;
            }
            selectedNaturalShowStep = value;
            RaisePropertyChangedEvent("SelectedNaturalShowStep");
        }

        /// <summary>
        /// On a change, the old show leaves Edit mode, its step is cleared when
        /// updateNaturalShowStep is true, and ObjectDeSelectedEvent is published for it. The new
        /// show is then stored and announced, given its first step when updateNaturalShowStep is
        /// true, and ObjectSelectedEvent is published. Selecting null publishes only the
        /// deselection.
        /// </summary>
        private void SetSelectedNaturalShowPrivate(NaturalShowModelView value, bool updateNaturalShowStep)
        {
            if (value != selectedNaturalShow)
            {
                if (selectedNaturalShow != null)
                {
                    if (selectedNaturalShow.Mode == ModelViewModes.Edit)
                    {
                        selectedNaturalShow.Mode = ModelViewModes.Collapsed;
                    }
                    if (updateNaturalShowStep)
                    {
                        SetSelectedNaturalShowStepPrivate(null);
                    }
                    UIEventArgs uiDeSelectedEventArguments = new UIEventArgs(UIContext, selectedNaturalShow);
                    EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(uiDeSelectedEventArguments);
                }

                selectedNaturalShow = value;
                RaisePropertyChangedEvent("SelectedNaturalShow");
                if (selectedNaturalShow != null)
                {
                    if (updateNaturalShowStep)
                    {
                        SetSelectedNaturalShowStepPrivate(selectedNaturalShow.NaturalShowStepModelViewCollection.FirstOrDefault());
                    }
                    UIEventArgs uiSelectedEventArguments = new UIEventArgs(UIContext, selectedNaturalShow);
                    EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(uiSelectedEventArguments);
                }
            }
            // Raised even when the selection did not change.
            RaisePropertyChangedEvent("DoesAffectsIntensityForSelectedShow");
        }

        private void LogNaturalShowTemplateUpdate(uint? templateId)
        {
            // Skipped in test mode and when no template is chosen; otherwise the template's name
            // is sent as a property of an App Center event.
            if (!CoreInfrastructureUtilities.IsInTestMode && templateId.HasValue)
            {
                IDictionary<string, string> properties = new Dictionary<string, string>();
                var template = DomainObjects.NaturalShowTemplateProvider.GetNaturalShowTemplate(templateId);
                properties.Add("NaturalShow Template", template.Name);
                DaldeVoUtilities.LogAppCenterEvent("Natural Show Template Selected" , properties);
            }
        }
    }
}
