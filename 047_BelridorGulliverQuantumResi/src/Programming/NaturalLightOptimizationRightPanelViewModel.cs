/*
 * Manages the daylight-optimization shade shows in the side panel: it tracks one selected show,
 * moves shows between View and Edit modes, and sends add, delete, copy and paste through
 * NaturalLightOptimizerShowManager, the domain model view and the shared Clipboard singleton.
 * Selecting another show, changing the program action or leaving the main tab first commits any
 * show in Edit through SetSelectedNLOTemplateInViewMode, which calls UpdateNLOTemplate.
 * ConfigureCommands must run before the selection setter or the event handlers, because they cast
 * the command properties. The CanExecute state of copy, paste, delete and where-programmed is
 * refreshed after selection changes, copies, clipboard clears and show-modified events.
 */
namespace Belridor.Gulliver.QuantumResi.Programming;

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.CoreInfrastructure.Utilities;
using Belridor.Gulliver.DomainObjects;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.InfoObjects.ReferenceInfo;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.QuantumResi.Main;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Services;


/// <summary>
/// It is the view model for the natural light optimization <see cref="RightPanelViewModel"/>.
/// </summary>
[SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1204:StaticElementsMustAppearBeforeInstanceElements", Justification = "<Pending>")]
public class NaturalLightOptimizationRightPanelViewModel : WhereProgrammedAwareViewModelBase
{
    /// <summary>
    /// The display value for an unaffected level.
    /// </summary>
    public static string UnaffectedDisplayValue = BelridorI18NReader.GetReader().GetInstance().GetString(I18NStringKey.UNAFFECTED, null);

    /// <summary>
    /// The level parameter collection.
    /// </summary>
    private readonly List<ParameterValueDisplayObject> levelParameterCollection = new List<ParameterValueDisplayObject>();

    /// <summary>
    /// Property to store selected NLO in Right panel.
    /// </summary>
    private NaturalLightOptimizerShowModelView selectedNLOShow;

    /// <summary>
    /// Template chosen for the next add; null means no template, and AddNLOTemplate still passes it
    /// to CreateNLOTemplate while LogNLOTemplateUpdate skips logging.
    /// </summary>
    private uint? selectedNLOTemplate = null;

    /// <summary>
    /// Initializes a new instance of the <see cref="NaturalLightOptimizationRightPanelViewModel"/> class.
    /// Initializes the instance of the <see cref="NaturalLightOptimizationRightPanelViewModel"/> class.
    /// </summary>
    public NaturalLightOptimizationRightPanelViewModel()
    {
    }

    /// <summary>
    /// Gets the Current Copied NLO Show Template.
    /// </summary>
    public string CurrentCopiedObjectType
    {
        // Gives the runtime type name of whatever is on the shared clipboard, or null when it is
        // empty; CopyNLOTemplate raises change notification for it so bindings can react to a new
        // copy.
        get
        {
            string copiedObject = null;
            if (Singleton<Clipboard>.Instance.CurrentClipboardObject != null)
            {
                copiedObject = Singleton<Clipboard>.Instance.CurrentClipboardObject.GetType().Name;
            }

            return copiedObject;
        }
    }

    /// <summary>
    /// Gets or sets the Template ID of the selected "Standard NLO / NLO Template / Showplan".
    /// </summary>
    public uint? SelectedNLOTemplateId
    {
        get => this.selectedNLOTemplate;
        set
        {
            // Setting the same value, including null over null, raises no change notification;
            // null and any id count as different.
            if (value != this.selectedNLOTemplate)
            {
                this.selectedNLOTemplate = value;
                this.OnPropertyChanged(nameof(this.SelectedNLOTemplateId));
            }
        }
    }

    /// <summary>
    /// Gets the level parameter collection.
    /// </summary>
    public List<ParameterValueDisplayObject> LevelParameterCollection
    {
        get
        {
            // The list is built once, on first read, and the same instance is returned afterwards,
            // so its order stays fixed: Unaffected, then 100, 75, 50, 25 and 0 percent.
            if (!this.levelParameterCollection.Any())
            {
                // The first entry pairs the static UnaffectedDisplayValue text, read once when the
                // class is first used, with the raw value 65280 rather than a ShowParameterValue
                // member.
                this.levelParameterCollection.Add(item: new ParameterValueDisplayObject(UnaffectedDisplayValue, 65280, AssignmentCommandType.Assignment));
                this.levelParameterCollection.Add(item: new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(value: 100, false), ShowParameterValue.Level100, AssignmentCommandType.Assignment));
                this.levelParameterCollection.Add(item: new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(value: 75, false), ShowParameterValue.Level75, AssignmentCommandType.Assignment));
                this.levelParameterCollection.Add(item: new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(value: 50, false), ShowParameterValue.Level50, AssignmentCommandType.Assignment));
                this.levelParameterCollection.Add(item: new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(value: 25, false), ShowParameterValue.Level25, AssignmentCommandType.Assignment));
                this.levelParameterCollection.Add(item: new ParameterValueDisplayObject(I18NUtilities.ConvertToPercentString(value: 0, false), ShowParameterValue.Level0, AssignmentCommandType.Assignment));
            }

            return this.levelParameterCollection;
        }
    }

    /// <summary>
    /// Gets or sets the instance of selected LightOptimizerShowModelView.
    /// </summary>
    public NaturalLightOptimizerShowModelView SelectedNLOShow
    {
        get
        {
            // Falls back to the first show in the collection when nothing is selected; with an
            // empty collection it stays null, so copy and where-programmed stay disabled. This
            // fallback neither sets IsSelected nor raises PropertyChanged.
            this.selectedNLOShow ??= this.NaturalLightOptimizerShows.FirstOrDefault();
            return this.selectedNLOShow;
        }
        set
        {
            // Reassigning the show that is already selected does nothing: no commit, no flag
            // changes, no notifications.
            if (value != this.selectedNLOShow)
            {
                // The outgoing show is committed before the field changes, so
                // SetSelectedNLOTemplateInViewMode still reads the old show. It is set to View,
                // its preset levels are updated and ObjectSelectedEvent is published for it.
                if (this.selectedNLOShow != null && this.selectedNLOShow.Mode == ModelViewModes.Edit)
                {
                    this.SetSelectedNLOTemplateInViewMode();
                }

                if (this.selectedNLOShow != null)
                {
                    // IsSelected is indexed by UIContext, so only this panel's context flag is
                    // cleared on the old show and set on the new one.
                    this.selectedNLOShow.IsSelected[this.UIContext] = false;
                }

                this.selectedNLOShow = value;
                if (this.selectedNLOShow != null)
                {
                    this.selectedNLOShow.IsSelected[this.UIContext] = true;
                }

                ((DelegateCommand<object>)this.CopyNLOTemplateCommand).RaiseCanExecuteChanged();
                ((DelegateCommand<NaturalLightOptimizerShowModelView>)this.DeleteNLOTemplateCommand).RaiseCanExecuteChanged();
                ((DelegateCommand<object>)this.PasteNLOTemplateCommand).RaiseCanExecuteChanged();
                ((DelegateCommand<object>)this.OpenWhereProgrammedWindowCommand).RaiseCanExecuteChanged();

                // Copy, delete, paste and where-programmed have their CanExecute re-queried above
                // before this notification, because their availability depends on the selection.
                this.OnPropertyChanged(nameof(this.SelectedNLOShow));
            }
        }
    }

    /// <summary>
    /// Gets the instance of light optimizer show  model view collection.
    /// </summary>
    public NaturalLightOptimizerShowModelViewCollection NaturalLightOptimizerShows
    {
        get
        {
            // Not cached; every read goes through the ProjectModelView singleton, so the panel
            // always sees the current project's show collection.
            return ProjectModelView.GetInstance.DomainModelView.NaturalLightOptimizerShowModelViewCollection;
        }
    }

    /// <summary>
    /// Gets the AddNLOTemplateCommand.
    /// </summary>
    public ICommand AddNLOTemplateCommand { get; private set; }

    /// <summary>
    /// Gets the DeleteNLOTemplateCommand.
    /// </summary>
    public ICommand DeleteNLOTemplateCommand { get; private set; }

    /// <summary>
    /// Gets the EditNLOTemplateCommand.
    /// </summary>
    public ICommand EditNLOTemplateCommand { get; private set; }

    /// <summary>
    /// Gets the UpdateNLOTemplateCommand.
    /// </summary>
    public ICommand UpdateNLOTemplateCommand { get; private set; }

    /// <summary>
    /// Gets the CopyNLOTemplateCommand.
    /// </summary>
    public ICommand CopyNLOTemplateCommand { get; private set; }

    /// <summary>
    /// Gets the PasteNLOTemplateCommand.
    /// </summary>
    public ICommand PasteNLOTemplateCommand { get; private set; }

    /// <summary>
    /// Gets the NLOAdvancedSettingsInfo.
    /// </summary>
    public ICommand NLOAdvancedSettingsInfoCommand { get; private set; }

    /// <summary>
    /// ConfigureCommand.
    /// </summary>
    protected override void ConfigureCommands()
    {
        // Add, delete, edit, update and advanced settings are created without a CanExecute
        // predicate and are always enabled; only copy and paste are gated.
        base.ConfigureCommands();
        this.AddNLOTemplateCommand = new DelegateCommand<object>(this.AddNLOTemplate);
        this.DeleteNLOTemplateCommand = new DelegateCommand<NaturalLightOptimizerShowModelView>(this.DeleteNLOTemplate);
        this.EditNLOTemplateCommand = new DelegateCommand<NaturalLightOptimizerShowModelView>(this.EditNLOTemplate);
        this.UpdateNLOTemplateCommand = new DelegateCommand<NaturalLightOptimizerShowModelView>(this.UpdateNLOTemplate);
        this.CopyNLOTemplateCommand = new DelegateCommand<object>(this.CopyNLOTemplate, this.CanExecuteCopyNLOShow);
        this.PasteNLOTemplateCommand = new DelegateCommand<object>(this.PasteNLOTemplate, this.CanExecutePasteNLOShow);
        this.NLOAdvancedSettingsInfoCommand = new DelegateCommand<object>(this.NLOAdvancedSettingsInfo);
    }

    /// <inheritdoc/>
    protected override void ConfigureEventSubscriptions()
    {
        base.ConfigureEventSubscriptions();
        // A change of program action clears the clipboard and commits any show still in Edit.
        this.SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(this.OnProgramActionChanged);
        // Only deselection of an ApplicationMainTab in the Application context is handled, and it
        // is treated the same as a program action change.
        this.SubscribeToEvent<ObjectDeSelectedEvent, UIEventArgs>(
            this.OnApplicationMainTabChanged,
            args => args.UIContext == UIContext.Application && args.Data is ApplicationMainTab);

        // Only clipboard clears raised for this panel's UIContext refresh the paste button.
        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(
            this.OnClipboardClear,
            UICommunicationType.ClearClipboard,
            args => args.UIContext == this.UIContext);

        // Selection events whose data is an ExtendedNaturalLightOptimizerShowModelView in this
        // context re-query whether the where-programmed window can open.
        this.SubscribeToEvent<ObjectSelectedEvent, UIEventArgs>(
            this.OnNLOProgramModified,
            args => args.UIContext == this.UIContext && args.Data is ExtendedNaturalLightOptimizerShowModelView);
    }

    /// <inheritdoc/>
    protected override bool CanOpenWhereProgrammedWindow(object parameter)
    {
        // Short-circuits, so IsInUse is never called on a null selection; the base conditions are
        // checked last.
        return this.SelectedNLOShow != null && this.SelectedNLOShow.IsInUse() && base.CanOpenWhereProgrammedWindow(parameter);
    }

    /// <inheritdoc/>
    protected override void OpenWhereProgrammedWindow(object parameter)
    {
        // The parameter must itself be a show in use. Only the first assigned shade group is
        // resolved through ModelViewCache and passed to the base window.
        if (parameter is NaturalLightOptimizerShowModelView nloShow && nloShow.IsInUse())
        {
            base.OpenWhereProgrammedWindow(ModelViewCache.GetModelView<ShadeGroupModelView>(nloShow.GetAssignedShadeGroups()[0]));
        }
    }

    /// <summary>
    /// Add NLO template.
    /// </summary>
    /// <param name="parameter">Parameter</param>
    private void AddNLOTemplate(object parameter)
    {
        // Assigning through the setter commits and deselects the previous show before the new show
        // is selected; only then is the new show put into Edit.
        this.SelectedNLOShow = NaturalLightOptimizerShowManager.CreateNLOTemplate(this.SelectedNLOTemplateId);
        this.SelectedNLOShow.Mode = ModelViewModes.Edit;
        DaldeVoUtilities.LogAppCenterEvent("NLO Show added");
        // Logs the template name only when an id was chosen and the app is not in test mode.
        LogNLOTemplateUpdate(this.SelectedNLOTemplateId);
    }

    /// <summary>
    /// Delete NLO Template.
    /// </summary>
    /// <param name="nloTemplate">The nlo template.</param>
    private void DeleteNLOTemplate(NaturalLightOptimizerShowModelView nloTemplate)
    {
        // A null command parameter is ignored without any dialog.
        if (nloTemplate == null)
        {
            return;
        }

        // The event args keep a reference to the show so ObjectSelectedEvent can still carry it
        // after deletion.
        var args = new UIEventArgs(this.UIContext, nloTemplate);
        string message;
        bool canDeleteSelectedNloShow = false;

        // There are three cases. The last remaining show is never deleted and only an information
        // dialog is shown. A show used by shade groups gets a warning with its name. Any other
        // show gets a plain confirmation. Dialogs run through Dispatcher.Invoke so they appear on
        // the UI thread, and only a Yes answer allows deletion.
        if (nloTemplate.IsLastShow())
        {
            message = ViewModelBase.languageManager.GetString(I18NStringKey.NLO_SHOW_CANNOT_DELETE_AT_LEAST_ONE_SHOW);
            this.Dispatcher.Invoke(() => this.MessageDialogService.ShowInformation(message, null, false));
        }
        else if (NaturalLightOptimizerShowManager.IsNLOShowInUse(nloTemplate))
        {
            message = ViewModelBase.languageManager.GetString(I18NStringKey.NLO_SHOW_DELETE_WARNING_USED_IN_SHADE_GROUPS, nloTemplate.Name);
            canDeleteSelectedNloShow = this.Dispatcher.Invoke(() => this.MessageDialogService.ShowYesNo(message, CustomDialogIcons.Warning)) == CustomDialogResults.Yes;
        }
        else
        {
            message = ViewModelBase.languageManager.GetString(I18NStringKey.REQUEST_CONFIRM_TO_DELETE, nloTemplate.Name);
            canDeleteSelectedNloShow = this.Dispatcher.Invoke(() => this.MessageDialogService.ShowYesNo(message, CustomDialogIcons.Warning)) == CustomDialogResults.Yes;
        }

        if (canDeleteSelectedNloShow)
        {
            // The show's programming is removed before the show itself.
            NaturalLightOptimizerShowManager.DeleteNLOProgramming(nloTemplate);
            NaturalLightOptimizerShowManager.DeleteNLOTemplate(nloTemplate);
            // Published only when deletion happened, so listeners never react to a cancelled
            // delete.
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
        }
    }

    /// <summary>
    /// Update NLO Template.
    /// </summary>
    /// <param name="naturalLightOptimizerShowModelView">The nlo model view.</param>
    private void UpdateNLOTemplate(NaturalLightOptimizerShowModelView naturalLightOptimizerShowModelView)
    {
        if (naturalLightOptimizerShowModelView != null)
        {
            // The mode is set to View before preset assignment levels are recomputed, and other
            // views are told about the change through ObjectSelectedEvent afterwards.
            naturalLightOptimizerShowModelView.Mode = ModelViewModes.View;
            naturalLightOptimizerShowModelView.UpdatePresetAssignmentsCommandParameterLevels();

            // Usage is logged on every commit, once per assigned shade group.
            LogAppCenterEvent(naturalLightOptimizerShowModelView);

            var args = new UIEventArgs(this.UIContext, naturalLightOptimizerShowModelView);
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(args);
        }
    }

    /// <summary>
    /// Logs an app center event for each shade group the show is assigned to.
    /// </summary>
    /// <param name="naturalLightOptimizerShowModelView">Natural Light Optimizer Show ModelView.</param>
    private void LogAppCenterEvent(NaturalLightOptimizerShowModelView naturalLightOptimizerShowModelView)
    {
        if (naturalLightOptimizerShowModelView.IsInUse())
        {
            // For example, a show assigned to three shade groups logs three events, each with the
            // control type worked out from that group's ShadeType and ControlType; a show not in
            // use logs nothing.
            naturalLightOptimizerShowModelView.GetAssignedShadeGroups().ToList().ForEach(shadeGroup =>
            {
                QuantumResiUtilities.LogNLOShowAppCenterEvent(
                        naturalLightOptimizerShowModelView,
                        shadeGroup.ShadeType.GetControlTypeForProcessor(shadeGroup.ControlType));
            });
        }
    }

    /// <summary>
    /// Edit NLO.
    /// </summary>
    /// <param name="naturalLightOptimizerShowMV">NLO show Model view.</param>
    private void EditNLOTemplate(NaturalLightOptimizerShowModelView naturalLightOptimizerShowMV)
    {
        if (naturalLightOptimizerShowMV != null)
        {
            // Commits the current selection first. If the same show is edited again, it is
            // committed to View, the setter does nothing because it is unchanged, and the next
            // line reopens it in Edit.
            this.SetSelectedNLOTemplateInViewMode();
            this.SelectedNLOShow = naturalLightOptimizerShowMV;
            this.SelectedNLOShow.Mode = ModelViewModes.Edit;
        }
    }

    /// <summary>
    /// Sets the advanced settings info of the selected NLO show.
    /// </summary>
    /// <param name="arg">The arguments.</param>
    private void NLOAdvancedSettingsInfo(object arg)
    {
        // Two parameter shapes are accepted: a Tuple whose Item2 is a defined
        // NLOShowAdvancedSettingsAdditionalInfo value, or the enum value itself; any other
        // argument changes nothing.
        if (arg is Tuple<object, object> commandParameter && Enum.IsDefined(typeof(NLOShowAdvancedSettingsAdditionalInfo), commandParameter.Item2))
        {
            this.SelectedNLOShow.ShowAdvancedSettingsInfo = (NLOShowAdvancedSettingsAdditionalInfo)commandParameter.Item2;
        }
        else if (arg is NLOShowAdvancedSettingsAdditionalInfo info)
        {
            this.SelectedNLOShow.ShowAdvancedSettingsInfo = info;
        }
    }

    /// <summary>
    /// Pastes the NLO Template.
    /// </summary>
    /// <param name="obj">The parameter.</param>
    private void PasteNLOTemplate(object obj)
    {
        try
        {
            // PasteCommandInProgress stays true for the whole paste, and the finally block resets
            // it even when the clipboard holds no show or the paste throws.
            ProjectModelView.PasteCommandInProgress = true;

            // Any clipboard content other than a show is ignored.
            if (Singleton<Clipboard>.Instance.CurrentClipboardObject is NaturalLightOptimizerShowModelView nloobj)
            {
                // The copy is made through the domain model view that owns the copied show.
                NaturalLightOptimizerShowModelView toSet = ((DomainModelView)nloobj.ParentModelView).PasteNaturalLightOptimizerShow(nloobj);

                // Selecting through the setter commits the previous show's edits; the pasted show
                // is then expanded in this context and opened in Edit.
                this.SelectedNLOShow = toSet;
                toSet.IsExpanded[this.UIContext] = true;
                toSet.Mode = ModelViewModes.Edit;
                ProjectModelView.PasteCommandInProgress = false;
            }
        }
        finally
        {
            ProjectModelView.PasteCommandInProgress = false;
        }
    }

    /// <summary>
    /// Copy NLO template.
    /// </summary>
    /// <param name="parameter">Parameter</param>
    private void CopyNLOTemplate(object parameter)
    {
        // Only a show in View mode can be copied, so a show being edited is never put on the
        // clipboard; the show comes from the command parameter, not from SelectedNLOShow.
        if (parameter is NaturalLightOptimizerShowModelView nlo && nlo.Mode == ModelViewModes.View)
        {
            // The clipboard records this panel's UIContext, which CanExecutePasteNLOShow later
            // compares against.
            Singleton<Clipboard>.Instance.SetData(nlo, this.UIContext);
            ((DelegateCommand<object>)this.PasteNLOTemplateCommand).RaiseCanExecuteChanged();
            // Lets bindings on CurrentCopiedObjectType see the new clipboard content.
            this.RaisePropertyChangedEvent(nameof(this.CurrentCopiedObjectType));
        }
    }

    /// <summary>
    /// Determines whether the specified Copy NLOTemplate can be executed.
    /// </summary>
    /// <param name="arg">The argument.</param>
    /// <returns>
    /// <c>true</c> if the specified Copy NLOTemplate can be executed; otherwise, <c>false</c>.
    /// </returns>
    private bool CanExecuteCopyNLOShow(object arg)
    {
        // Depends only on there being a selection; the argument is ignored and CopyNLOTemplate
        // checks the mode itself.
        return this.SelectedNLOShow != null;
    }

    /// <summary>
    /// Determines whether this instance can [can execute paste NLO show].
    /// </summary>
    /// <param name="arg">The argument.</param>
    /// <returns>
    ///   <c>true</c> if this instance can [can execute paste NLO show]; otherwise, <c>false</c>.
    /// </returns>
    private bool CanExecutePasteNLOShow(object arg)
    {
        bool canPasteNLOTemplate = false;

        // Pasting needs both a show on the clipboard and a copy made in this same UIContext; a
        // show copied in another context leaves paste disabled here.
        if (Singleton<Clipboard>.Instance.CurrentClipboardObject is NaturalLightOptimizerShowModelView &&
            Singleton<Clipboard>.Instance.CurrentUIContext == this.UIContext)
        {
            canPasteNLOTemplate = true;
        }

        return canPasteNLOTemplate;
    }

    /// <summary>
    /// Called when RPV selection changed
    /// </summary>
    /// <param name="eventArgs"> Action Selector changed event args </param>
    private void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArgs)
    {
        // The clipboard is cleared before the selected show's edit is committed.
        Singleton<Clipboard>.Instance.ClearClipboard();
        this.SetSelectedNLOTemplateInViewMode();
    }

    /// <summary>
    /// Called when the application main tab changed
    /// </summary>
    /// <param name="obj">The event args.</param>
    private void OnApplicationMainTabChanged(UIEventArgs obj)
    {
        // Passes null, which is fine because OnProgramActionChanged never reads its argument.
        this.OnProgramActionChanged(null);
    }

    /// <summary>
    /// Called when [clipboard clear].
    /// </summary>
    /// <param name="parameter">The parameter.</param>
    private void OnClipboardClear(object parameter)
    {
        // Guards against clipboard events that arrive before ConfigureCommands has created the
        // paste command.
        if (this.PasteNLOTemplateCommand != null)
        {
            ((DelegateCommand<object>)this.PasteNLOTemplateCommand).RaiseCanExecuteChanged();
        }
    }

    /// <summary>
    /// Called When Show Object is Modified in Map.
    /// </summary>
    /// <param name="args">The event args.</param>
    private void OnNLOProgramModified(UIEventArgs args)
    {
        ((DelegateCommand<object>)this.OpenWhereProgrammedWindowCommand).RaiseCanExecuteChanged();
    }

    /// <summary>
    /// Sets the selected nlo template in view mode.
    /// </summary>
    private void SetSelectedNLOTemplateInViewMode()
    {
        // Does nothing when no show is selected or the selected show is already in View; reading
        // SelectedNLOShow here may set the selection to the first show by default.
        if (this.SelectedNLOShow != null && this.SelectedNLOShow.Mode == ModelViewModes.Edit)
        {
            this.UpdateNLOTemplate(this.SelectedNLOShow);
        }
    }

    /// <summary>
    /// Logs the Natural Light Optimizer Template update.
    /// </summary>
    /// <param name="templateId">Id of the Natural Light Optimizer Template</param>
    private static void LogNLOTemplateUpdate(uint? templateId)
    {
        // In test mode, or when no template was chosen, nothing is logged and the template
        // provider is never called.
        if (!CoreInfrastructureUtilities.IsInTestMode && templateId.HasValue)
        {
            // The event carries one entry, the chosen template's name, which is looked up from its
            // id.
            var dictionaryToHandleChange = new Dictionary<string, string>
            {
                { "NLO Template", NaturalLightOptimizerTemplateProvider.GetNaturalLightOptimizerTemplate(templateId).Name }
            };

            DaldeVoUtilities.LogAppCenterEvent("NLO Template Selected", dictionaryToHandleChange);
        }
    }
}
