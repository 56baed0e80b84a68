/*
 * Drives the cloud-integration button list. The voice-command keypad is found the first time the
 * cloud-integration program action is selected, and its buttons are listed through a collection
 * filtered by the search text. Changes to the single selected button are published as deselect and
 * select events so other views can follow it. Commands add a requested number of buttons, delete
 * the selected one after confirmation, and clear the search. When the keypad changes or a button
 * is deleted, the first button becomes selected.
 */
namespace Belridor.Gulliver.QuantumResi.Programming
{
  using System.Windows.Input;

  using Belridor.Gulliver.Infrastructure;
  using Belridor.Gulliver.Infrastructure.Configuration;
  using Belridor.Gulliver.Infrastructure.I18N;
  using Belridor.Gulliver.Infrastructure.Utilities;
  using Belridor.Gulliver.ModelViews;
  using Belridor.Gulliver.UIFramework.WpfCore;
  using Belridor.Gulliver.UIFramework.WpfCore.Events;
  using Belridor.Gulliver.UIFramework.WpfCore.Services;
  using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;

  [ValidProductTypesAttribute(ProductTypes = new ProductType[] { ProductType.Quantum })]
  public class CloudIntegrationLeftNavigationViewModel : ViewModelBase
  {
    private string searchQuery = string.Empty;
    private VoiceCommandKeypadModelView voiceCommandKeypad;

    private KeypadButtonModelView selectedButton;

    public ICommand AddButtonCommand { get; private set; }
    public ICommand DeleteButtonCommand { get; private set; }
    public ICommand CopyProgrammableItemCommand { get; protected set; }
    public ICommand PasteProgrammableItemCommand { get; protected set; }
    public ICommand ClearSearchCommand { get; private set; }

    private bool isSearchQueryStringNonempty;
    // Enables the search clear button. A change is raised only when the value actually flips.
    public bool IsSearchQueryStringNonempty
    {
      get
      {
        return this.isSearchQueryStringNonempty;
      }

      private set
      {
        if (this.isSearchQueryStringNonempty != value)
        {
          this.isSearchQueryStringNonempty = value;
          this.RaisePropertyChangedEvent("IsSearchQueryStringNonempty");
        }
      }
    }

    private FilteredCollection<KeypadButtonModelView> filteredButtonCollection;
    // Created on first read once a keypad is set, wrapping the keypad's button collection with
    // FilterButtons as the predicate. It is null until then.
    public FilteredCollection<KeypadButtonModelView> FilteredButtonCollection
    {
      get
      {
        if (this.filteredButtonCollection == null && this.VoiceCommandKeypad != null)
        {
          filteredButtonCollection = new FilteredCollection<KeypadButtonModelView>(FilterButtons, this.VoiceCommandKeypad.KeypadButtonModelViewCollection);
        }
        return filteredButtonCollection;
      }
    }

    public string SearchQuery
    {
      get
      {
        return this.searchQuery;
      }

      set
      {
        if (this.searchQuery != value)
        {
          this.searchQuery = value;
          OnPropertyChanged("SearchQuery");

          // Updates the clear-button flag, then re-applies FilterButtons so the grid shows only
          // matching buttons.
          this.IsSearchQueryStringNonempty = this.searchQuery.Length > 0;
          if (this.FilteredButtonCollection != null)
          {
            this.FilteredButtonCollection.RefreshValues();
          }
        }
      }
    }

    public VoiceCommandKeypadModelView VoiceCommandKeypad
    {
      get
      {
        return this.voiceCommandKeypad;
      }

      set
      {
        if (this.VoiceCommandKeypad != value)
        {
          this.voiceCommandKeypad = value;
          // Selects the keypad's first button before the change notifications go out, so a
          // selection already exists when the list rebinds.
          SelectDefaultButton();

          OnPropertyChanged("VoiceCommandKeypad");
          OnPropertyChanged("FilteredButtonCollection");
        }
      }
    }

    public KeypadButtonModelView SelectedButton
    {
      get
      {
        return this.selectedButton;
      }

      set
      {
        // Publishes ObjectDeSelectedEvent for the old button before ObjectSelectedEvent for the
        // new one, each carrying this UIContext. Either event is skipped when its side is null.
        if (this.selectedButton != value)
        {
          if (this.selectedButton != null)
          {
            UIEventArgs deselectedEventArguments = new UIEventArgs(this.UIContext, this.selectedButton);
            EventMessenger.PublishEvent<ObjectDeSelectedEvent, UIEventArgs>(deselectedEventArguments);
          }

          this.selectedButton = value;

          if (this.selectedButton != null)
          {
            UIEventArgs selectedEventArguments = new UIEventArgs(this.UIContext, this.selectedButton);
            EventMessenger.PublishEvent<ObjectSelectedEvent, UIEventArgs>(selectedEventArguments);
          }

          this.RaisePropertyChangedEvent("SelectedButton");
        }
      }
    }

    public ProcessorSystemModelView ProcessorSystem
    {
      get
      {
        // The first processor system in the project's collection, or null when it holds none.
        var processorSystems = ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection;
        return processorSystems.Count > 0 ? processorSystems[0] : null;
      }
    }

    protected override void ConfigureCommands()
    {
      base.ConfigureCommands();

      this.AddButtonCommand = new DelegateCommand<object>(this.AddButton);
      this.DeleteButtonCommand = new DelegateCommand<object>(this.DeleteButton);
      this.ClearSearchCommand = new DelegateCommand<object>(this.ClearSearch);
    }

    protected override void ConfigureEventSubscriptions()
    {
      base.ConfigureEventSubscriptions();

      // The filter passes only the ProgramCloudIntegration action, so OnProgramActionChanged runs
      // only when this screen is chosen.
      this.SubscribeToEvent<ActionSelectorChangedEvent<ProgramAction>, UIEventArgs<ProgramAction>>(
          this.OnProgramActionChanged, (eventArguments) => { return eventArguments.Data == ProgramAction.ProgramCloudIntegration; });
    }

    private bool FilterButtons(KeypadButtonModelView button)
    {
      bool show = true;

      // Example: the query "  lights " trims to "lights" and matches "Kitchen Lights". A query of
      // only spaces passes this check but trims to an empty string, which every name contains, so
      // all buttons show.
      if (!string.IsNullOrEmpty(this.SearchQuery))
      {
        // The button should be displayed iff the trimmed search query is a case-insensitive
        // substring of the first engraving text.
        show = button.FirstEngravingPositionModelView.Text.ToLower().Contains(this.SearchQuery.Trim().ToLower());
      }

      return show;
    }

    private void DeleteButton(object parameter)
    {
      // Asks for confirmation using the selected button's name; Cancel leaves everything
      // unchanged.
      if (this.SelectedButton != null && this.MessageDialogService.ShowOkCancel(languageManager.GetString(I18NStringKey.ConfirmDeleteButton, this.SelectedButton.Name), CustomDialogIcons.Question, null) == CustomDialogResults.OK)
      {
        this.SelectedButton.Delete();
        this.SelectedButton = null;

        // Default to first button
        SelectDefaultButton();
      }
    }

    private void AddButton(object obj)
    {
      KeypadButtonModelView newButton = null;

      try
      {
        // The count arrives as the count text box's text through CommandParameter, and int.Parse
        // reads it again on each pass.
        for (int i = 1; i <= int.Parse(obj.ToString()); i++)
        {
          newButton = this.VoiceCommandKeypad.AddNewButton();
        }
      }
      catch (System.FormatException)
      {
      }
      catch (PreValidationException exception)
      {
        // Only the WQS_DEVICE_SUPPORTS_1_to_4_CLOUD_KEYPAD_MOMENTARY_BUTTONS_ONLY rule shows its
        // message. Other prevalidation failures end the loop without a dialog.
        if (exception.BusinessRulesErrorCodeEnum == BusinessRulesErrorCodeEnum.WQS_DEVICE_SUPPORTS_1_to_4_CLOUD_KEYPAD_MOMENTARY_BUTTONS_ONLY)
        {
          this.MessageDialogService.ShowError(exception.Message, false);
        }
      }
      finally
      {
        // Selects the last button actually added, even when a rule stopped the loop. Asking for 3
        // and failing on the third selects the second; if the first add fails, the selection is
        // unchanged.
        if (newButton != null)
        {
          this.SelectedButton = newButton;
        }
      }
    }

    private void ClearSearch(object obj)
    {
      this.SearchQuery = string.Empty;
    }

    private void SelectVoiceKeypadDevice()
    {
      if(this.ProcessorSystem.CloudContainerModelView != null)
      {
        // Takes the first device of the cloud container's voice-command keypad collection; a
        // device of another type yields null.
        this.VoiceCommandKeypad = this.ProcessorSystem.CloudContainerModelView.VoiceCommandKeypad.DeviceModelViewCollection[0] as VoiceCommandKeypadModelView;
      }
    }

    private void SelectDefaultButton()
    {
      // With no keypad or no buttons, the current selection is left as it is.
      if (this.VoiceCommandKeypad != null && this.VoiceCommandKeypad.KeypadButtonModelViewCollection.Count > 0)
      {
        this.SelectedButton = voiceCommandKeypad.KeypadButtonModelViewCollection[0];
      }
    }

    private void OnProgramActionChanged(UIEventArgs<ProgramAction> eventArguments)
    {
      // The keypad loads only once: later selections of this action keep the keypad already set,
      // and nothing loads while there is no processor system or it has no cloud container.
      if (this.VoiceCommandKeypad == null && this.ProcessorSystem != null && this.ProcessorSystem.CloudContainerModelView != null)
      {
        SelectVoiceKeypadDevice();
      }
    }
  }
}
