/*
 * Runs a terminal-style console that connects to one activated processor and sends JSON requests
 * to it. The user's first-level choice, a processor or a typed address, starts a connection
 * attempt: a direct link first, then a cloud link after broker provisioning. Later levels go to a
 * handler obtained from the chosen command type, and that handler returns the request text placed
 * in LeapCommandText. Every level's selection lives in one dictionary of CommandProperties keyed
 * by SelectionLevel, and the window-opening event must run first because it creates the entries
 * all other paths index. Sent commands, status lines and responses from the subscribed
 * communication client are appended to one StringBuilder that backs ConsoleText.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Input;
using Belridor.Gulliver.CoreInfrastructure.Logging;
using Belridor.Gulliver.Infrastructure.BusinessRuleFramework;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.UIFramework.WpfCore;
using Belridor.Gulliver.UIFramework.WpfCore.Events;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;
using Belridor.Services.Core.LAPFramework;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using CommandType = Belridor.Gulliver.ModelViews.Utilities.CommandType;

namespace Belridor.Gulliver.QuantumResi.TerminalWindow;

[BelridorLogging]
public partial class TerminalWindowViewModel : ViewModelBase
{
    private static ILogger<LogT> Log => BelridorLogging<LogT>.Log;
    private class LogT { }

    /// <summary>
    /// Defines the default CustomPrompt text  
    /// </summary>
    private const string CustomPrompt = "QNET: ";

    /// <summary>
    /// Defines the text file filter
    /// </summary>
    private const string TextFileFilter = "Text Files(*.txt)|*.txt|All(*.*)|*";

    /// <summary>
    /// Defines the default file extension when the user doesn't enter one
    /// </summary>
    private const string DefaultFileExtension = ".txt";

    /// <summary>
    /// This is the dictionary that holds the command parameters
    /// along with <see cref="SelectionLevel"/>
    /// that determines the selection level.
    /// </summary>
    private readonly ObservableDictionary<SelectionLevel, CommandProperties> commandPropertiesWithLevelDictionary = new ObservableDictionary<SelectionLevel, CommandProperties>();

    /// <summary>
    /// To hold the commands sent by the user
    /// </summary>
    private readonly ObservableCollection<string> commandHistory = new ObservableCollection<string>();

    /// <summary>
    /// Text displayed in the terminal window
    /// </summary>
    private StringBuilder consoleText = new StringBuilder();

    /// <summary>
    /// Leap command to be sent to the processor
    /// </summary>
    private string leapCommandText = string.Empty;

    /// <summary>
    /// Boolean to check if the send button has to be enabled
    /// </summary>
    private bool canExecuteSend = true;

    /// <summary>
    /// Boolean to check if the command parameters can be populated
    /// </summary>
    private bool canExecutePopulateCommandParameter = true;

    /// <summary>
    /// Defines the IP Address to connect to.
    /// </summary>
    private string ipAddressToConnectTo;

    /// <summary>
    /// Define the available command path
    /// </summary>
    private IList<TerminalWindowCommand> commandList;

    /// <summary>
    /// The LEAP communication manager instance.
    /// </summary>
    private LeapCommunicationManager leapCommunicationManager;

    /// <summary>
    /// The processor the terminal window is connected to.
    /// </summary>
    private ProcessorModelView connectedProcessorModelView;

    /// <summary>
    /// Defines the connection status.
    /// </summary>
    private ConnectionStatus connectionStatus;

    /// <summary>
    /// Defines the maximum number of selection levels (first level, second level etc.).
    /// </summary>
    private readonly int MaxSelectionLevels = Enum.GetValues(typeof(SelectionLevel)).Length;

    /// <summary>
    /// Holds the activated processor in the project
    /// </summary>
    private ObservableCollection<ProcessorModelView> activatedProcessorCollection;

    /// <summary>
    /// Defines the property to hold the date time string
    /// </summary>
    private string dateTimeText = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.c_TerminalWindow_DateTimeLabel);

    /// <summary>
    /// Defines the date time format
    /// </summary>
    private string dateTimeFormat = VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.c_TerminalWindow_DateTimeFormat);

    /// <summary>
    /// Initializes a new instance of the <see cref="TerminalWindowViewModel"/> class.
    /// </summary>
    public TerminalWindowViewModel()
    {
    }

    /// <summary>
    /// Defines the control type of the selected zone
    /// </summary>
    private ControlType controlTypeOfSelectedZone;

    /// <summary>
    /// This property specifies the control type of the selected zone
    /// </summary>
    public ControlType ControlTypeOfSelectedZone
    {
        get
        {
            return controlTypeOfSelectedZone;
        }
        set
        {
            if (controlTypeOfSelectedZone != value)
            {
                controlTypeOfSelectedZone = value;
                // Listeners are notified only on a real change;
                // RefreshSendCommandStateForZoneAndShade writes this value, and the Fifth and
                // Second level paths reset it to Unknown.
                RaisePropertyChangedEvent(nameof(ControlTypeOfSelectedZone));
            }
        }
    }

    /// <summary>
    /// This is the property that defines the connection status.
    /// </summary>
    public ConnectionStatus ConnectionStatus
    {
        get
        {
            return connectionStatus;
        }

        set
        {
            if (connectionStatus != value)
            {
                connectionStatus = value;
                // Send availability depends on the connection, so the Send command is asked to
                // re-query CanExecuteSend before bindings see the new status.
                this.RaiseCanExecuteChanged(this.SendCommand);
                RaisePropertyChangedEvent(nameof(ConnectionStatus));
            }
        }
    }

    /// <summary>
    /// Gets or sets the communication manager.
    /// </summary>
    /// <value>
    /// The communication manager.
    /// </value>
    private LeapCommunicationManager LeapCommunicationManager
    {
        get
        {
            return leapCommunicationManager;
        }
        set
        {
            if (leapCommunicationManager != value)
            {
                leapCommunicationManager = value;
                // Raises ConnectionStatus rather than this private property's own name, so
                // bindings on the connection state re-read whenever the manager is created,
                // replaced or cleared.
                RaisePropertyChangedEvent(nameof(ConnectionStatus));
            }
        }
    }

    /// <summary>
    /// Gets or sets the IP address to connect to.
    /// </summary>
    /// <value>
    /// The IP address to connect to.
    /// </value>
    public string IPAddressToConnectTo
    {
        get
        {
            return ipAddressToConnectTo;
        }
        set
        {
            if (ipAddressToConnectTo != value)
            {
                ipAddressToConnectTo = value;
                RaisePropertyChangedEvent(nameof(IPAddressToConnectTo));
            }
        }
    }

    /// <summary>
    /// Gets or sets the X level value for spectrum xy tuning level.
    /// </summary>
    /// <value>
    /// The X level value for spectrum xy tuning level.
    /// </value>
    public string XLevelValueForSpectrumXYTuningLevel
    {
        get
        {
            return xLevelValueForSpectrumXYTuningLevel;
        }

        set
        {
            // A value is stored only if it differs and ValidateSpectrumXYTuningLevel accepts it.
            // That method returns false unless a zone, a SetLevel action and FullColor are
            // selected, and it throws PreValidationException for text that is out of range or not
            // a number. An accepted value is also copied into the Eighth level so handlers read it
            // from the shared dictionary.
            if (xLevelValueForSpectrumXYTuningLevel != value && this.ValidateSpectrumXYTuningLevel(value))
            {
                xLevelValueForSpectrumXYTuningLevel = value;
                this.commandPropertiesWithLevelDictionary[SelectionLevel.Eighth].SelectedItem = value;
            }

            // Raised even when the value was rejected, so a bound control re-reads the stored
            // value, which is then still the previous one.
            RaisePropertyChangedEvent(nameof(XLevelValueForSpectrumXYTuningLevel));
        }
    }

    /// <summary>
    /// Gets or sets the current value level X.
    /// </summary>
    /// <value>
    /// The current value level X.
    /// </value>
    private string xLevelValueForSpectrumXYTuningLevel;

    /// <summary>
    /// Gets or sets the Y level value for spectrum xy tuning level.
    /// </summary>
    /// <value>
    /// The Y level value for spectrum xy tuning level.
    /// </value>
    public string YLevelValueForSpectrumXYTuningLevel
    {
        get
        {
            return yLevelValueForSpectrumXYTuningLevel;
        }

        set
        {
            // Same rule as the X value: store only a changed, validated value and mirror it into
            // the Ninth level's SelectedItem.
            if (yLevelValueForSpectrumXYTuningLevel != value && this.ValidateSpectrumXYTuningLevel(value))
            {
                yLevelValueForSpectrumXYTuningLevel = value;
                this.commandPropertiesWithLevelDictionary[SelectionLevel.Ninth].SelectedItem = value;
            }

            // Raised unconditionally so a rejected entry is replaced in the view by the value
            // actually kept.
            RaisePropertyChangedEvent(nameof(YLevelValueForSpectrumXYTuningLevel));
        }
    }

    /// <summary>
    /// Gets or sets the current value level Y.
    /// </summary>
    /// <value>
    /// The current value level Y.
    /// </value>
    private string yLevelValueForSpectrumXYTuningLevel;

    /// <summary>
    /// Gets or sets the command list.
    /// </summary>
    /// <value>
    /// The command list.
    /// </value>
    public IList<TerminalWindowCommand> CommandList
    {
        get
        {
            return commandList;
        }

        // Only this class replaces the tree: on opening, on a first-level selection, and when
        // reconnecting from the first level.
        private set
        {
            if (commandList != value)
            {
                commandList = value;
                RaisePropertyChangedEvent(nameof(CommandList));
            }
        }
    }

    /// <summary>
    /// This property holds the value containing the string of date time
    /// </summary>
    public string DateTimeText
    {
        get
        {
            return dateTimeText;
        }

        set
        {
            if (dateTimeText != value)
            {
                dateTimeText = value;
                RaisePropertyChangedEvent(nameof(DateTimeText));
            }
        }
    }

    /// <summary>
    /// This property holds the value containing the string of date time format
    /// </summary>
    public string DateTimeFormat
    {
        get
        {
            return dateTimeFormat;
        }

        set
        {
            if (dateTimeFormat != value)
            {
                dateTimeFormat = value;
                RaisePropertyChangedEvent(nameof(DateTimeFormat));
            }
        }
    }

    /// <summary>
    /// Gets the command text for each selection level.
    /// </summary>
    public ObservableDictionary<SelectionLevel, CommandProperties> CommandPropertiesWithLevelDictionary
    {
        get
        {
            return commandPropertiesWithLevelDictionary;
        }
    }

    /// <summary>
    /// Gets the device IP.
    /// </summary>
    /// <value>
    /// The device IP.
    /// </value>
    public DeviceIPModelView DeviceIP
    {
        get
        {
            // Every view model sees the same shared DeviceIPModelView instance; nothing here keeps
            // its own copy.
            return DeviceIPModelView.Instance;
        }
    }

    /// <summary>
    /// Gets the output console text
    /// </summary>
    public string ConsoleText
    {
        // Builds a new string from the whole buffer on every read, so each ConsoleText change
        // notification copies the full log once per reader.
        get { return consoleText.ToString(); }
    }

    /// <summary>
    /// Gets the activated processor list.
    /// </summary>
    public ObservableCollection<ProcessorModelView> ActivatedProcessorCollection
    {
        get
        {
            // Created on first access, so Clear and Add in the opening and closing handlers never
            // meet a null collection.
            if (activatedProcessorCollection is null)
            {
                activatedProcessorCollection = new ObservableCollection<ProcessorModelView>();
            }
            return activatedProcessorCollection;
        }
    }

    /// <summary>
    /// Gets the command history.
    /// </summary>
    public ObservableCollection<string> CommandHistory
    {
        get { return commandHistory; }
    }

    /// <summary>
    /// Gets or sets the leap command.
    /// </summary>
    /// <value>
    /// The leap command.
    /// </value>
    public string LeapCommandText
    {
        get
        {
            return leapCommandText;
        }
        set
        {
            // Null assignments are ignored, so the field keeps its empty-string start value or the
            // last text and never becomes null; CanExecuteSend relies on that when it calls Equals
            // on the field.
            if (leapCommandText != value && value != null)
            {
                leapCommandText = value;
                this.RaiseCanExecuteChanged(this.SendCommand);
                RaisePropertyChangedEvent(nameof(LeapCommandText));
            }
        }
    }

    /// <summary>
    /// Configures the event subscriptions.
    /// </summary>
    protected override void ConfigureEventSubscriptions()
    {
        // subscribe to UI Communication Event for Terminal Window Opening
        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnTerminalWindowOpening, QuantumResiUICommunicationType.TerminalWindowOpening, null);

        // subscribe to UI Communication Event for Terminal Window closing
        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnTerminalWindowClosing, UICommunicationType.ClosingModelessDialog, args => (args.Data is string && ((string)args.Data).Equals("TerminalWindowMainViewKey")) ? true : false);
        // Project closing is handled only for the application context; the window-closing filter
        // above accepts only the string key of this window's main view.
        this.SubscribeToUICommunicationEvent<UICommunicationEvent>(OnProjectClosed, UICommunicationType.CloseProject, args => args.UIContext == UIContext.Application);
    }

    /// <summary>
    /// Method to refresh the command path when a project is closed(reset).
    /// </summary>
    /// <param name="args">The argument.</param>
    private void OnProjectClosed(UIEventArgs args)
    {
        // Drops the tree on project close; the next window opening reloads it through
        // InitializeCommandParameterDictionary.
        commandList = null;
    }

    /// <summary>
    /// Logic to be executed when the terminal window is closed
    /// </summary>
    /// <param name="obj">The <see cref="UICommunicationEventArgs" /> instance containing the event data.</param>
    private void OnTerminalWindowClosing(UICommunicationEventArgs obj)
    {
        // Tear-down order: empty the processor list, deselect the tree node, clear every level
        // from First onward, then blank the command text and address before disconnecting.
        this.ActivatedProcessorCollection.Clear();
        this.RemoveSelectedItem();
        this.DisableSubsequentLevels(SelectionLevel.First);
        // The chained assignment sets IPAddressToConnectTo to empty first and then assigns the
        // same empty string to LeapCommandText, which also refreshes Send.
        this.LeapCommandText = this.IPAddressToConnectTo = string.Empty;
        // Disconnect does nothing without a manager, so in that case the status is reset here
        // directly to keep Send disabled.
        if (ConnectionStatus is ConnectionStatus.Connected)
        {
            if (LeapCommunicationManager is not null)
            {
                this.Disconnect();
            }
            else
            {
                this.ConnectionStatus = ConnectionStatus.Disconnected;
            }
        }
    }

    /// <summary>
    /// Remove the selected item.
    /// </summary>
    private void RemoveSelectedItem()
    {
        // Only the Second level holds a TerminalWindowCommand. Its per-context IsSelected flag is
        // cleared while population is blocked, and the guard flag is restored right after.
        if (this.CommandPropertiesWithLevelDictionary[SelectionLevel.Second].SelectedItem is TerminalWindowCommand selectedCommand)
        {
            if (selectedCommand.IsSelected[UIContext])
            {
                this.canExecutePopulateCommandParameter = false;
                selectedCommand.IsSelected[UIContext] = false;
                this.canExecutePopulateCommandParameter = true;
            }
        }
    }

    /// <summary>
    /// SendCommand must exist once properties change, because the ConnectionStatus and
    /// LeapCommandText setters pass it to RaiseCanExecuteChanged. RefreshCommand has no CanExecute
    /// method, so it is always available.
    /// </summary>
    protected override void ConfigureCommands()
    {
        base.ConfigureCommands();

        // PopulateCommandParametersCommand reports canExecutePopulateCommandParameter through
        // CanExecutePopulateCommandParameter; this class clears that flag while it changes
        // selections itself and sets it again afterwards.
        this.PopulateCommandParametersCommand = new DelegateCommand<object>(this.PopulateCommandParameter, this.CanExecutePopulateCommandParameter);
        this.SendCommand = new DelegateCommand<object>(this.Send, this.CanExecuteSend);
        this.LogActionCommand = new DelegateCommand<LogAction>(this.ExecuteLogAction, this.CanExecuteLogAction);
        this.RefreshCommand = new DelegateCommand<object>(this.RefreshTerminal);
    }

    /// <summary>
    /// Gets the populate command parameters command.
    /// </summary>
    /// <value>
    /// The populate command parameters command.
    /// </value>
    public ICommand PopulateCommandParametersCommand
    {
        get;
        private set;
    }

    /// <summary>
    /// Encapsulates the selected/user defined value.
    /// </summary>
    internal ITerminalWindowCommandHandler SelectedTerminalWindowCommandHandler
    { 
        // Set when a command is chosen at the Second level and kept for the Third to Ninth levels,
        // which run only the interfaces this handler implements.
        get; 
        private set; 
    }

    /// <summary>
    /// Populates the command string for each parameter half way.
    /// </summary>
    /// <param name="args">The arguments.</param>
    private void PopulateCommandParameter(object args)
    {
        // Accepts two shapes of argument: a bare SelectionLevel, or a list of [item, level] built
        // by RefreshSelectionLevel, OnTerminalWindowOpening or a list-valued command parameter.
        // For a list, argumentToProcess is the item and arg becomes the level.
        object arg = args;
        object argumentToProcess = null;

        //If the OperationField is substituted by the device dropdown, the argument to process is taken from the args parameter
        if (args is IList<object>)
        {
            var argsList = (List<object>)args;
            // For a Second-level command the tree is walked to its first leaf, which becomes the
            // marked item. For example, a group whose first child is a group whose first child is
            // a leaf selects that leaf. The previously marked leaf is unmarked only if it differs
            // and is still marked.
            if (argsList[0] is TerminalWindowCommand && argsList[1] is SelectionLevel && (SelectionLevel)argsList[1] == SelectionLevel.Second)
            {
                TerminalWindowCommand selectedCommand = (TerminalWindowCommand)argsList[0];
                TerminalWindowCommand previouslySelectedCommand = this.CommandPropertiesWithLevelDictionary[SelectionLevel.Second].SelectedItem as TerminalWindowCommand;
                argumentToProcess = this.SelectFirstLeafCommand(selectedCommand);
                ((TerminalWindowCommand)argumentToProcess).IsSelected[UIContext] = true;
                if (previouslySelectedCommand != null && previouslySelectedCommand != argumentToProcess && previouslySelectedCommand.IsSelected[UIContext])
                {
                    previouslySelectedCommand.IsSelected[UIContext] = false;
                }
            }
            else
            {
                // Items for the other levels are used as given; their value is already in the
                // dictionary or is read by the handler.
                argumentToProcess = argsList[0];
            }

            // From here on the level in the list's second element decides the switch case.
            arg = argsList[1];
        }
        else if ((SelectionLevel)arg == SelectionLevel.First && this.ConnectionStatus == ConnectionStatus.Connected)
        {
            //If the processor commands is selected, we need to ensure the processor end connection is closed
            this.Disconnect();

            //Selecting a processor from the dropdown at floorplan led not to clearing the command tree..
            this.canExecutePopulateCommandParameter = false;
            // When already connected, a first-level selection only disconnects and restores the
            // full command tree; the connection to the chosen processor is made when the first
            // level is selected again while disconnected.
            this.CommandList = TerminalWindowCommand.AvailableTerminalWindowCommands;
            this.canExecutePopulateCommandParameter = true;
            return;
        }

        // Any argument whose level part is not a SelectionLevel is ignored.
        if (!(arg is SelectionLevel))
        {
            return;
        }

        SelectionLevel selectionLevel = (SelectionLevel)arg;
        switch (selectionLevel)
        {
            case SelectionLevel.First:
                // Connects, or logs why it can't, before the tree is chosen. A Quantum enclosure
                // gets the inline command set and any type other than QuantumResi gets the
                // link-based set; QuantumResi keeps the current list. The Second level then keeps
                // its previous command only if the first top-level entry still contains it (see
                // GetSelectedItem); otherwise that command is unmarked and the level set to null.
                // CommandList[0] expects the list to be non-empty.
                this.HandleFirstLevelSelection();
                this.canExecutePopulateCommandParameter = false;
                var activatedProcessor = this.GetActivatedProcessor();
                if (activatedProcessor is not null)
                {
                    if (activatedProcessor.EnclosureType == InfoObjects.ModelInfo.EnclosureType.Quantum)
                    {
                        this.CommandList = TerminalWindowCommand.TerminalWindowCommandsBasedOnLinkConnection(LinkConnectionType.Inline);
                    }
                    else if (activatedProcessor.EnclosureType != InfoObjects.ModelInfo.EnclosureType.QuantumResi)
                    {
                        this.CommandList = TerminalWindowCommand.TerminalWindowCommandsBasedOnLinkConnection(LinkConnectionType.LinkBased);
                    }

                    //[TMC-774627] Reset Processor system command group does not show as selected on processor select
                    this.CommandPropertiesWithLevelDictionary[SelectionLevel.Second].SelectedItem = this.GetSelectedItem(this.CommandList[0]);
                }

                this.canExecutePopulateCommandParameter = true;
                break;
            case SelectionLevel.Second:
                // The command type supplies a handler that receives the shared level dictionary
                // and the address, so the handler reads and fills the later levels itself. Only a
                // handler implementing the second-level interface changes anything; otherwise the
                // previous handler's state stays shown.
                CommandType commandType = ((TerminalWindowCommand)argumentToProcess).CommandType;
                this.SelectedTerminalWindowCommandHandler = commandType.GetCommandHandler(this.CommandPropertiesWithLevelDictionary, this.IPAddressToConnectTo);
                if (this.SelectedTerminalWindowCommandHandler is ISecondLevelSelectionHandler secondLevelSelectionHandler)
                {
                    this.OnSelectedLevelChanging();

                    //Clear the text for the zone control type
                    this.ControlTypeOfSelectedZone = ControlType.Unknown;

                    //Assign the selected item
                    this.CommandPropertiesWithLevelDictionary[SelectionLevel.Second].SelectedItem = (TerminalWindowCommand)argumentToProcess;
                    // Clears every level from Third onward, that level included, so stale zone or
                    // action choices from the previous command can't reach the new handler.
                    this.DisableSubsequentLevels(SelectionLevel.Third);

                    ISecondLevelSelectionHandler secondLevelSelectionHadlerInterface = this.SelectedTerminalWindowCommandHandler as ISecondLevelSelectionHandler;
                    // The handler's returned text becomes the request shown to the user and
                    // refreshes whether Send can run.
                    this.LeapCommandText = secondLevelSelectionHadlerInterface.HandleSecondLevelSelection();
                    this.canExecutePopulateCommandParameter = true;
                }

                break;
            case SelectionLevel.Third:
                // Each later level runs only if the current handler implements that level's
                // interface, and always through Handle, so the text is cleared, rebuilt and Send
                // rechecked in one fixed order.
                if (this.SelectedTerminalWindowCommandHandler is IThirdLevelSelectionHandler thirdLevelSelectionHandler0)
                {
                    IThirdLevelSelectionHandler thirdLevelSelectionHandler = this.SelectedTerminalWindowCommandHandler as IThirdLevelSelectionHandler;
                    this.Handle(thirdLevelSelectionHandler.HandleThirdLevelSelection);
                }

                break;
            case SelectionLevel.Fourth:
                if (this.SelectedTerminalWindowCommandHandler is IFourthLevelSelectionHandler fourthLevelSelectionHandler0)
                {
                    IFourthLevelSelectionHandler fourthLevelSelectionHandler = this.SelectedTerminalWindowCommandHandler as IFourthLevelSelectionHandler;
                    this.Handle(fourthLevelSelectionHandler.HandleFourthLevelSelection);
                }

                break;
            case SelectionLevel.Fifth:
                // Resetting the control type lets RefreshSendCommandStateForZoneAndShade recompute
                // it from the new action after the handler returns.
                if (this.SelectedTerminalWindowCommandHandler is IFifthLevelSelectionHandler fifthLevelSelectionHandler0)
                {
                    //Clear the text for the zone control type
                    this.ControlTypeOfSelectedZone = ControlType.Unknown;

                    IFifthLevelSelectionHandler fifthLevelSelectionHandler = this.SelectedTerminalWindowCommandHandler as IFifthLevelSelectionHandler;
                    this.Handle(fifthLevelSelectionHandler.HandleFifthLevelSelection);
                }

                break;
            case SelectionLevel.Sixth:
                if (this.SelectedTerminalWindowCommandHandler is ISixthLevelSelectionHandler sixthLevelSelectionHandler0)
                {
                    ISixthLevelSelectionHandler sixthLevelSelectionHandler = this.SelectedTerminalWindowCommandHandler as ISixthLevelSelectionHandler;
                    this.Handle(sixthLevelSelectionHandler.HandleSixthLevelSelection);
                }

                break;
            case SelectionLevel.Seventh:
                if (this.SelectedTerminalWindowCommandHandler is ISeventhLevelSelectionHandler seventhLevelSelectionHandler0)
                {
                    // For a zone with a SetLevel action the X and Y values are reset. The property
                    // setters store null only if validation passes, but the direct writes to the
                    // Eighth and Ninth entries clear the request inputs in every case.
                    if ((this.CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem is ZoneModelView) &&
                    (this.CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem is CommandAction))
                    {
                        if (((CommandAction)this.CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem).ActionType == ActionType.ZoneSetLevel)
                        {
                            this.XLevelValueForSpectrumXYTuningLevel = this.YLevelValueForSpectrumXYTuningLevel = null;
                            this.CommandPropertiesWithLevelDictionary[SelectionLevel.Eighth].SelectedItem = string.Empty;
                            this.CommandPropertiesWithLevelDictionary[SelectionLevel.Ninth].SelectedItem = string.Empty;
                        }
                    }

                    ISeventhLevelSelectionHandler seventhLevelSelectionHandler = this.SelectedTerminalWindowCommandHandler as ISeventhLevelSelectionHandler;
                    this.Handle(seventhLevelSelectionHandler.HandleSeventhLevelSelection);
                }

                break;
            case SelectionLevel.Eighth:
                if (this.SelectedTerminalWindowCommandHandler is IEighthLevelSelectionHandler eighthLevelSelectionHandler0)
                {
                    IEighthLevelSelectionHandler eighthLevelSelectionHandler = this.SelectedTerminalWindowCommandHandler as IEighthLevelSelectionHandler;
                    this.Handle(eighthLevelSelectionHandler.HandleEighthLevelSelection);
                }

                break;
            case SelectionLevel.Ninth:
                if (this.SelectedTerminalWindowCommandHandler is INinthLevelSelectionHandler ninthLevelSelectionHandler0)
                {
                    INinthLevelSelectionHandler ninthLevelSelectionHandler = this.SelectedTerminalWindowCommandHandler as INinthLevelSelectionHandler;
                    this.Handle(ninthLevelSelectionHandler.HandleNinthLevelSelection);
                }

                break;
        }
    }

    /// <summary>
    /// Handle for Selection events
    /// </summary>
    /// <param name="handlerAction">Selection Event Handler</param>
    private void Handle(Func<String> handlerAction)
    {
        // Order matters: the text is blanked and population blocked first, the handler builds the
        // request from the dictionary, and only then is Send rechecked and the text set.
        this.OnSelectedLevelChanging();
        string processedMessage = handlerAction();
        this.OnSelectedLevelChanged(processedMessage);
    }

    /// <summary>
    /// Handle for selection level changing
    /// </summary>
    private void OnSelectedLevelChanging()
    {
        // canExecuteSend is set back to true so a block from an earlier selection doesn't survive;
        // RefreshSendCommandState may clear it again once the new message arrives.
        LeapCommandText = string.Empty;
        this.canExecutePopulateCommandParameter = false;
        this.canExecuteSend = true;
    }

    /// <summary>
    /// Handle for selection level Changed
    /// </summary>
    /// <param name="message">Selection command message</param>
    private void OnSelectedLevelChanged(string message)
    {
        // An empty message leaves the text empty, which alone keeps Send disabled. The Send state
        // is recomputed before the text is assigned, because only the LeapCommandText setter
        // raises the Send command's CanExecuteChanged; assigning first would report the old
        // canExecuteSend.
        if (!String.IsNullOrEmpty(message))
        {
            this.RefreshSendCommandStateForZoneAndShade();
            LeapCommandText = message;
        }

        this.canExecutePopulateCommandParameter = true;
    }

    /// <summary>
    /// This method refreshes the send commandstate incase of zone
    /// and shade by populating the control type of the selected zone
    /// </summary>
    private void RefreshSendCommandStateForZoneAndShade()
    {
        // A zone with a SetLevel action records its control type, and only chroma-capable types
        // get their Send state checked. A shade group with a MotorCommand action is always
        // checked.
        if ((this.CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem is ZoneModelView) &&
                    (this.CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem is CommandAction))
        {
            if (((CommandAction)this.CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem).ActionType == ActionType.ZoneSetLevel)
            {
                this.ControlTypeOfSelectedZone = ((ZoneModelView)this.CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem).ControlType;
                if (this.ControlTypeOfSelectedZone.IsChromaZoneControlType())
                {
                    this.RefreshSendCommandState();
                }
            }
        }

        if ((this.CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem is ShadeGroupModelView) &&
                    (this.CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem is CommandAction))
        {
            if (((CommandAction)this.CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem).ActionType == ActionType.MotorCommand)
            {
                this.RefreshSendCommandState();
            }
        }
    }

    /// <summary>
    /// Gets the selected item.
    /// </summary>
    /// <param name="commands">The commands.</param>
    private object GetSelectedItem(TerminalWindowCommand commands)
    {
        // Keeps the previous Second-level command if some group under the given top-level entry
        // has a child with the same CommandType; this search goes exactly two levels deep.
        // Otherwise that command is unmarked and null is returned, as it is when nothing was
        // selected.
        object selectedItem = null;
        var previouslySelectedItem = this.CommandPropertiesWithLevelDictionary[SelectionLevel.Second].SelectedItem as TerminalWindowCommand;
        if (previouslySelectedItem != null)
        {
            if (commands.ChildCommands.Any(commandGroup => commandGroup.ChildCommands.Any(command => command.CommandType.Equals(previouslySelectedItem.CommandType))))
            {
                selectedItem = previouslySelectedItem;
            }
            else
            {
                previouslySelectedItem.IsSelected[UIContext] = false;
            }
        }

        return selectedItem;
    }

    /// <summary>
    /// Follows the first child at each level until a node has no children; a node without children
    /// is returned as it is.
    /// </summary>
    private TerminalWindowCommand SelectFirstLeafCommand(TerminalWindowCommand terminalWindowCommand)
    {
        if (terminalWindowCommand.ChildCommands.Count > 0)
        {
            terminalWindowCommand = this.SelectFirstLeafCommand(terminalWindowCommand.ChildCommands[0]);
        }

        return terminalWindowCommand;
    }

    private bool CanExecutePopulateCommandParameter(object sender)
    {
        // Read by PopulateCommandParametersCommand; the flag toggles around every selection change
        // made in code.
        return this.canExecutePopulateCommandParameter;
    }

    /// <summary>
    /// Gets the send command.
    /// </summary>
    public ICommand SendCommand
    {
        get;
        private set;
    }

    /// <summary>
    /// Method to send the command given by the user manually and adds that command to the command history.
    /// </summary>
    /// <param name="commandArgs">The command arguments = the leap command.</param>
    private void Send(object commandArgs)
    {
        // Adding 50 entries to the command field auto-complete
        if (!CommandHistory.Contains(leapCommandText))
        {
            CommandHistory.Add(leapCommandText);
            // The history is capped at 50 entries: when the 51st distinct command is added, the
            // oldest is removed. A repeated command is not added again and keeps its original
            // position.
            if (CommandHistory.Count > 50)
            {
                CommandHistory.RemoveAt(0);
            }

            RaisePropertyChangedEvent(nameof(CommandHistory));
        }

        // Add timestamp when user sends command
        consoleText.AppendLine(DateTime.Now.ToString() + ": " + VisualIdManager.GetManager().GetString(I18NStringKey.c_TerminalWindow_UserCommand, leapCommandText));
        consoleText.AppendLine();
        RaisePropertyChangedEvent(nameof(ConsoleText));

        // The user's line is written to the console before sending, so it appears even if the text
        // later fails to parse as JSON.
        this.SendCommandToProcessor();
    }

    /// <summary>
    /// Method to send leap command by MQTT or LEAP channel based on the communication client availability
    /// </summary>
    private void SendCommandToProcessor()
    {
        try
        {
            // The typed or built text must be a JSON object matching LeapCommandRequest. Text that
            // isn't JSON only logs a warning and writes nothing to the console; a null result,
            // such as the text null, sends nothing without any message.
            LeapCommandRequest? commandRequest = JsonConvert.DeserializeObject<LeapCommandRequest>(this.LeapCommandText);

            if (commandRequest is not null)
            {
                // Null when no processor is connected; the failure branch below then reports the
                // command as failed.
                var client = this.connectedProcessorModelView?.GetCommunicationClient();

                // Ensure async responses are delivered to the console when sending commands manually
                this.SubscribeToClientResponses(client);

                // Short-circuit order: SendRequest is called only for a connected, non-null
                // client, and a false result is reported like a missing client. Responses are not
                // read here; they arrive later through OnAsyncResponseReceived.
                if (client == null || !client.IsConnected || !(client.SendRequest(commandRequest)))
                {
                    this.consoleText.AppendLine(VisualIdManager.GetManager().GetString(I18NStringKey.c_TerminalWindow_PreviousCommandFailure));
                    this.consoleText.AppendLine();
                    RaisePropertyChangedEvent(nameof(ConsoleText));
                }
            }
        }
        catch (JsonException)
        {
            Log.LogWarning("TerminalWindow | Failed to parse command as LEAP JSON: {LeapCommandText}", this.LeapCommandText);
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "TerminalWindow | Error sending command to processor: {IPAddress}", this.IPAddressToConnectTo);
        }
    }

    /// <summary>
    /// Method to check whether the send button has to be enabled or not
    /// </summary>
    /// <param name="sender">The sender</param>
    /// <returns>True/False</returns>
    private bool CanExecuteSend(object sender)
    {
        // All three must hold: non-empty text, a connected processor, and no block from
        // RefreshSendCommandState.
        return !this.leapCommandText.Equals(string.Empty)
            && this.ConnectionStatus is ConnectionStatus.Connected
            && this.canExecuteSend;
    }

    /// <summary>
    /// This method refreshes the send command state for zone.
    /// </summary>
    private void RefreshSendCommandState()
    {
        // Chooses which levels must hold a value before a zone command can be sent. For example,
        // UnknownLivingColour with WarmCool enables Send if any of Fourth, Sixth or Eighth is set,
        // and WhiteTune with FullColor needs any of Fourth, Eighth or Ninth. Other SetLevel cases
        // fall through to the white-tune smart-lamp check or leave canExecuteSend as it was. A
        // zone without a SetLevel action needs Fourth or Seventh.
        if (this.CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem is ZoneModelView)
        {
            if (this.CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem is CommandAction)
            {
                if (((CommandAction)this.CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem).ActionType == ActionType.ZoneSetLevel)
                {
                    // The Seventh level must hold a ZoneOblaniaLevel here; its value together with
                    // the control type picks the levels to check.
                    ZoneOblaniaLevel commandArg = (ZoneOblaniaLevel)this.CommandPropertiesWithLevelDictionary[SelectionLevel.Seventh].SelectedItem;
                    switch (this.ControlTypeOfSelectedZone)
                    {
                        case ControlType.UnknownLivingColour:
                            if (commandArg == ZoneOblaniaLevel.WarmCool)
                            {
                                RefreshSendCommandState([SelectionLevel.Fourth, SelectionLevel.Sixth, SelectionLevel.Eighth]);
                                return;
                            }
                            else if (commandArg == ZoneOblaniaLevel.FullColor)
                            {
                                RefreshSendCommandState([SelectionLevel.Fourth, SelectionLevel.Sixth, SelectionLevel.Eighth, SelectionLevel.Ninth]);
                                return;
                            }

                            break;

                        case ControlType.WhiteTune:
                            if (commandArg == ZoneOblaniaLevel.FullColor)
                            {
                                RefreshSendCommandState([SelectionLevel.Fourth, SelectionLevel.Eighth, SelectionLevel.Ninth]);
                                return;
                            }
                            else if (commandArg == ZoneOblaniaLevel.WarmCool)
                            {
                                RefreshSendCommandState([SelectionLevel.Fourth, SelectionLevel.Eighth]);
                                return;
                            }

                            break;
                    }

                    // Reached when the control type matched no case above, or matched one but with
                    // a different ZoneOblaniaLevel.
                    if (this.ControlTypeOfSelectedZone.IsWhiteTuneSmartLamp())
                    {
                        RefreshSendCommandState([SelectionLevel.Fourth, SelectionLevel.Eighth]);
                    }

                    return;
                }
            }

            RefreshSendCommandState([SelectionLevel.Fourth, SelectionLevel.Seventh]);
        }
    }

    /// <summary>
    /// This method refreshes the sendcommand state 
    /// </summary>
    /// <param name="levels">List of levels</param>
    private void RefreshSendCommandState(List<SelectionLevel> levels)
    {
        // Any-of rule: Send starts blocked and is allowed by the first listed level whose item is
        // non-null with non-empty text. For example, Eighth "" and Ninth "0.3" allow it; an empty
        // list leaves it blocked.
        this.canExecuteSend = false;
        foreach (SelectionLevel level in levels)
        {
            if (this.CommandPropertiesWithLevelDictionary[level].SelectedItem != null && !String.IsNullOrEmpty(this.CommandPropertiesWithLevelDictionary[level].SelectedItem.ToString()))
            {
                this.canExecuteSend = true;
                return;
            }
        }
    }

    /// <summary>
    /// Gets the LogAction/PopulateCommandParameter command
    /// </summary>
    public ICommand LogActionCommand
    {
        get;
        private set;
    }

    /// <summary>
    /// Logic for executing the Log Action Command
    /// </summary>
    /// <param name="commandArgs">
    /// The Command arguments
    /// </param>
    private void ExecuteLogAction(LogAction commandArgs)
    {
        // With the prompt at six characters, the tail kept is eight. A 120-character log loses its
        // first 112 characters, and the remaining eight survive only if they contain the prompt;
        // otherwise the log is emptied. A log of eight characters or fewer is left as it is.
        if (commandArgs == LogAction.DeleteLog)
        {
            // On clear remove all the characters except last 8(length of "QNET: ")
            if (consoleText.Length > (CustomPrompt.Length + 2))
            {
                consoleText.Remove(0, consoleText.Length - (CustomPrompt.Length + 2));
                if (!consoleText.ToString().Contains(CustomPrompt))
                {
                    consoleText.Length = 0;
                }

                RaisePropertyChangedEvent(nameof(this.ConsoleText));
            }
        }
        else
        {
            // An empty or null file name means the dialog was cancelled, so nothing is written. An
            // existing file is overwritten with the whole log.
            string fileName = UtilityFunctions.GetFileNameFromFileService(TextFileFilter, string.Empty, true, DefaultFileExtension);
            if (!string.IsNullOrEmpty(fileName))
            {
                File.WriteAllText(fileName, this.ConsoleText);
            }
        }
    }

    /// <summary>
    /// Determines whether [is log action available] [the specified arg].
    /// </summary>
    /// <param name="sender">
    /// The argument.
    /// </param>
    /// <returns>Whether the command has to be executed or not</returns>
    private bool CanExecuteLogAction(LogAction sender)
    {
        // Both Clear and Save are offered only when the log has any text.
        return consoleText.Length > 0;
    }

    /// <summary>
    /// Gets or sets the refresh command.
    /// </summary>
    public ICommand RefreshCommand
    {
        get;
        private set;
    }

    /// <summary>
    /// Updates processor values to the command path.
    /// </summary>
    /// <param name="parameter">
    /// The parameter.
    /// </param>
    private void RefreshTerminal(object parameter)
    {
        // Replays the stored Second to Sixth level selections through RefreshTerminalView.
        this.RefreshTerminalView();
    }

    /// <summary>
    /// Does nothing without a manager, and the status then stays as it was. Responses are
    /// unsubscribed before the manager is disposed, so none are appended afterwards; the
    /// processor's client is removed and the status set before the disconnection line with the
    /// address is logged.
    /// </summary>
    private void Disconnect()
    {
        if (LeapCommunicationManager is not null)
        {
            this.UnsubscribeFromClientResponses();
            LeapCommunicationManager.Dispose();
            LeapCommunicationManager = null;
            this.connectedProcessorModelView?.RemoveCommunicationClient();
            this.connectedProcessorModelView = null;
            this.ConnectionStatus = ConnectionStatus.Disconnected;
            this.consoleText.AppendLine(DateTime.Now.ToString() + ": " + VisualIdManager.GetManager().GetI18NManager().GetString(I18NStringKey.c_ProjectUploader_DisconnectionProcessorMessage) + this.IPAddressToConnectTo);
            this.consoleText.AppendLine();
            RaisePropertyChangedEvent(nameof(ConsoleText));
        }
    }

    // Subscribe asynchronous responses from the connected processor when terminal window is connected
    private ICommunicationClient? subscribedClient = null;

    /// <summary>
    /// Returning for the same client prevents a second handler registration, which would print
    /// every response twice; a different client first has the old handler removed.
    /// </summary>
    private void SubscribeToClientResponses(ICommunicationClient? client)
    {
        if (this.subscribedClient == client)
        {
            return;
        }

        this.UnsubscribeFromClientResponses();

        if (client is not null)
        {
            this.subscribedClient = client;
            this.subscribedClient.ResponseReceived += this.OnAsyncResponseReceived;
            Log.LogInformation("TerminalWindow | Subscribed to async responses from client {CommunicationClientType} for processor {IPAddress}", client.CommunicationClientType, client.IPAddress);
        }
    }

    /// <summary>
    /// Called before any new subscription and on disconnect, so at most one client is subscribed at
    /// a time.
    /// </summary>
    private void UnsubscribeFromClientResponses()
    {
        if (this.subscribedClient is not null)
        {
            this.subscribedClient.ResponseReceived -= this.OnAsyncResponseReceived;
            this.subscribedClient = null;
        }
    }

    /// <summary>
    /// Ping traffic is dropped before any work is queued. Other responses are re-indented as JSON
    /// and appended on the UI thread, so the StringBuilder and the change notification are touched
    /// only there. A response that isn't valid JSON is logged and not shown.
    /// </summary>
    private void OnAsyncResponseReceived(object? sender, ResponseReceivedEventArgs e)
    {
        // Filter the ping events/empty packets
        if ((e.Response != null) && e.Response.Contains("/server/status/ping"))
        {
            return;
        }

        // Append JSON response to terminal window on the UI thread
        this.RunOnUIThreadAsync(() =>
        {
            try
            {
                var pretty = Newtonsoft.Json.Linq.JToken.Parse(e.Response).ToString(Newtonsoft.Json.Formatting.Indented);
                this.consoleText.AppendLine(DateTime.Now.ToString() + ": " + VisualIdManager.GetManager().GetString(I18NStringKey.c_TerminalWindow_CommandResponse));
                this.consoleText.AppendLine(pretty);
                this.consoleText.AppendLine();
                RaisePropertyChangedEvent(nameof(ConsoleText));
            }
            catch (Exception ex)
            {
                Log.LogError(ex, "TerminalWindow | Error processing async response");
            }
        });
    }

    /// <summary>
    /// Method to handle processor level selection events.
    /// </summary>
    private void HandleFirstLevelSelection()
    {
        // The First level holds either a ProcessorModelView or, after typing, the typed address
        // string. With nothing selected and an empty address it logs an invalid-address line with
        // the argument Empty and stops, without connecting.
        var commandAsProcessor = this.CommandPropertiesWithLevelDictionary[SelectionLevel.First].SelectedItem as ProcessorModelView;

        //Handling for user ipaddress
        if (commandAsProcessor is null)
        {
            if (string.IsNullOrEmpty(this.IPAddressToConnectTo))
            {
                this.consoleText.AppendLine(VisualIdManager.GetManager().GetString(I18NStringKey.c_TerminalWindow_IpAddrNotValid, "Empty"));
                this.consoleText.AppendLine();
                RaisePropertyChangedEvent(nameof(ConsoleText));

                return;
            }

            // A typed address is matched exactly as text against the listed processors' addresses
            // and then stored as the First level's item, so later lookups in GetActivatedProcessor
            // go by address.
            commandAsProcessor = this.ActivatedProcessorCollection.FirstOrDefault(p => p.IPAddress.ToString().Equals(this.IPAddressToConnectTo));
            this.CommandPropertiesWithLevelDictionary[SelectionLevel.First].SelectedItem = this.IPAddressToConnectTo;
        }
        else
        {
            // Picking a processor copies its address into the field used by every log message and
            // lookup.
            this.IPAddressToConnectTo = commandAsProcessor.IPAddress.ToString();
        }

        this.consoleText.AppendLine(VisualIdManager.GetManager().GetString(I18NStringKey.c_TerminalWindow_DetailsLoaded, this.IPAddressToConnectTo));
        this.consoleText.AppendLine();

        if (commandAsProcessor is not null)
        {
            // If the listed processors held no match, the whole project is searched for an
            // activated processor with that address before the address is reported as invalid.
            this.CreateLeapConnection(commandAsProcessor);
        }
        else
        {
            //condition for enterIPAddress dropdown
            var processor = GetActivatedProcessorByIpAddress();

            if (processor is not null)
            {
                this.CreateLeapConnection(processor);
            }
            else
            {
                this.consoleText.AppendLine(VisualIdManager.GetManager().GetString(I18NStringKey.c_TerminalWindow_IpAddrNotValid, this.IPAddressToConnectTo));
                this.consoleText.AppendLine();
            }
        }

        // A single notification covers every line appended here and in CreateLeapConnection, which
        // raises none of its own.
        RaisePropertyChangedEvent(nameof(ConsoleText));
    }

    /// <summary>
    /// Creates a LEAP connection with the given activated processor.
    /// </summary>
    /// <param name="activatedProcessorModelView"> 
    /// The activated processor model view.
    /// </param>
    private void CreateLeapConnection(ProcessorModelView activatedProcessorModelView)
    {
        // Tries a direct connection first; if that fails, it disposes the manager, provisions
        // brokers for this processor and builds an MQTT manager. If that also fails, all state is
        // reset to disconnected and two no-connectivity lines are logged. Any exception leaves the
        // status Disconnected with one such line.
        try
        {
            this.connectedProcessorModelView = activatedProcessorModelView;
            Log.LogInformation("TerminalWindow | Attempting connection to processor {IPAddress} (prefers LAN/LEAP)", this.IPAddressToConnectTo);

            // TryConnect defaults to prefering LAN/LEAP in the manager
            this.LeapCommunicationManager = new LeapCommunicationManager(activatedProcessorModelView, true);

            // If direct-first connection fails, trigger broker provisioning and build MQTT connection
            if (!this.LeapCommunicationManager.IsConnected)
            {
                Log.LogInformation("TerminalWindow | LAN/LEAP connection failed for {IPAddress}, attempting MQTT (cloud) connection", this.IPAddressToConnectTo);
                this.LeapCommunicationManager.Dispose();

                try
                {
                    // Provision broker credentials and config for cloud connections
                    Task.Run(() =>
                    {
                        // Running the asynchronous provisioning inside Task.Run means its
                        // continuations don't need the calling thread, which stays blocked in Wait
                        // until provisioning ends; failures surface wrapped in AggregateException
                        // and are caught below.
                        BrokerProvisioningManager.Instance.ProvisionBrokersAsync(new List<ProcessorModelView> { activatedProcessorModelView }, System.Threading.CancellationToken.None).Wait();
                    }).Wait();
                }
                catch(Exception ex)
                {
                    // Log and continue - cloud connection may not be possible
                    Log.LogWarning(ex, "TerminalWindow | MQTT broker provisioning failed for processor {IPAddress}", this.IPAddressToConnectTo);
                }

                // The processor's current client is removed before the MQTT manager is built for
                // the same processor.
                activatedProcessorModelView.RemoveCommunicationClient();
                this.LeapCommunicationManager = new LeapCommunicationManager(activatedProcessorModelView, CommunicationClientType.MQTTCommunicationClient, true);
            }

            if (!this.LeapCommunicationManager.IsConnected)
            {
                // All connection attempts failed (LEAP and MQTT)
                Log.LogWarning("TerminalWindow | All connection attempts (LEAP and MQTT) failed for processor {IPAddress}, Id {ProcessorId}", this.IPAddressToConnectTo, activatedProcessorModelView.Id);
                this.LeapCommunicationManager.Dispose();
                this.LeapCommunicationManager = null;
                this.connectedProcessorModelView = null;
                this.ConnectionStatus = ConnectionStatus.Disconnected;
                this.consoleText.AppendLine(VisualIdManager.GetManager().GetString(I18NStringKey.c_TerminalWindow_NoConnectivity));
                this.consoleText.AppendLine(VisualIdManager.GetManager().GetString(I18NStringKey.c_TerminalWindow_EnsureConnectivity));
                return;
            }

            // Setting Connected also makes Send re-query its state; the response subscription then
            // uses the client the processor now holds.
            this.ConnectionStatus = ConnectionStatus.Connected;

            // Subscribe to async responses so device messages are shown in console
            this.SubscribeToClientResponses(this.connectedProcessorModelView.GetCommunicationClient());

            this.consoleText.AppendLine(DateTime.Now.ToString() + ": " + VisualIdManager.GetManager().GetString(I18NStringKey.c_TerminalWindow_ProcessorConnected, this.IPAddressToConnectTo));
            // IsRemoteConnection tells which link was made, so the log states whether traffic goes
            // through the cloud or the local network.
            string channelMessage = this.LeapCommunicationManager.IsRemoteConnection
                ? VisualIdManager.GetManager().GetString(I18NStringKey.c_TerminalWindow_ChannelMQTT)
                : VisualIdManager.GetManager().GetString(I18NStringKey.c_TerminalWindow_ChannelLocal);

            this.consoleText.AppendLine(DateTime.Now.ToString() + ": " + channelMessage);
            this.consoleText.AppendLine("");
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "TerminalWindow | Error creating communication connection for processor: {IPAddress}", this.IPAddressToConnectTo);
            this.ConnectionStatus = ConnectionStatus.Disconnected;
            this.consoleText.AppendLine(VisualIdManager.GetManager().GetString(I18NStringKey.c_TerminalWindow_NoConnectivity));
        }
    }

    /// <summary>
    /// Disables the subsequent levels.
    /// </summary>
    /// <param name="selectionLevel"> 
    /// The selection Level.
    /// </param>
    private void DisableSubsequentLevels(SelectionLevel selectionLevel)
    {
        // Clears levels from the given one through the last, the given one included. For example,
        // Third clears Third to the end. Each index is cast back to SelectionLevel, so it must be
        // one of the 0 to MaxSelectionLevels minus one keys added by
        // InitializeCommandParameterDictionary.
        for (int i = (int)selectionLevel; i < this.MaxSelectionLevels; i++)
        {
            this.CommandPropertiesWithLevelDictionary[(SelectionLevel)i].IsEnabled = false;
            this.canExecutePopulateCommandParameter = false;
            this.CommandPropertiesWithLevelDictionary[(SelectionLevel)i].DataSource.Clear();
            this.CommandPropertiesWithLevelDictionary[(SelectionLevel)i].SelectedItem = null;
            this.canExecutePopulateCommandParameter = true;
        }
    }

    /// <summary>
    /// Gets the activated processor based on IpaAddress.
    /// </summary>
    /// <returns>
    /// The activated Processor.
    /// </returns>
    private ProcessorModelView GetActivatedProcessorByIpAddress()
    {
        // Searches every processor system in the project and returns the first activated processor
        // whose address text equals the field exactly, or null.
        return ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection
            .SelectMany(ps => ps.ProcessorModelViewCollection)
            .FirstOrDefault(processor => processor.IsActivated && processor.IPAddress.ToString().Equals(this.IPAddressToConnectTo));
    }

    /// <summary>
    /// Gets the activated processor.
    /// </summary>
    /// <returns>
    /// The activated processor.
    /// </returns>
    internal ProcessorModelView GetActivatedProcessor()
    {
        // Returns the chosen processor, else the activated processor matching the address, else
        // null, which is also the result when no address is entered.
        var commandAsProcessor = this.CommandPropertiesWithLevelDictionary[SelectionLevel.First].SelectedItem as ProcessorModelView;
        if (commandAsProcessor is null)
        {
            if (string.IsNullOrEmpty(this.IPAddressToConnectTo))
            {
                return null;
            }

            commandAsProcessor = this.GetActivatedProcessorByIpAddress();
        }

        return commandAsProcessor;
    }

    /// <summary>
    /// Logic to be executed when the terminal window opens
    /// </summary>
    /// <param name="obj">The <see cref="UICommunicationEventArgs" /> instance containing the event data.</param>
    private void OnTerminalWindowOpening(UICommunicationEventArgs obj)
    {
        // The dictionary must exist before processors are listed and the first one is set directly
        // as the First level's item, which does not connect. Saved selections are then replayed,
        // and the log is emptied last so the window opens blank.
        this.InitializeCommandParameterDictionary();
        this.PopulateActivatedProjectProcessors();
        RefreshTerminalView();
        this.consoleText.Length = 0;
        RaisePropertyChangedEvent(nameof(ConsoleText));

        // if the terminal window is opened from the 'Diagnostics & Service' tab
        if (obj.Data == UIContext.Diagnostics)
        {
            // Opened from diagnostics, the sensor-data group goes through the Second-level path,
            // which selects its first leaf command; the group is then expanded in this context.
            List<object> commandArguements = new List<object>();
            commandArguements.Add(TerminalWindowCommand.SensorDataCommandGroup);
            commandArguements.Add(SelectionLevel.Second);
            this.PopulateCommandParameter(commandArguements);
            TerminalWindowCommand.SensorDataCommandGroup.IsExpanded[UIContext] = true;
        }
    }

    /// <summary>
    /// Populates the activated project processors.
    /// </summary>
    private void PopulateActivatedProjectProcessors()
    {
        try
        {
            this.ActivatedProcessorCollection.Clear();
            // Lists activated processors from every processor system; the first is preselected,
            // and any failure is logged and leaves the list as far as it was filled.
            foreach (var processor in ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection.SelectMany(ps => ps.ProcessorModelViewCollection).Where(p => p.IsActivated))
            {
                this.ActivatedProcessorCollection.Add(processor);
                Log.LogInformation("TerminalWindow | Added activated processor to list. | IPAddress: {IpAddress} | ProcessorId: {ProcessorId}", processor.IPAddress, processor.Id);
            }

            if (this.ActivatedProcessorCollection.Any())
            {
                this.CommandPropertiesWithLevelDictionary[SelectionLevel.First].SelectedItem = this.ActivatedProcessorCollection[0];
            }
        }
        catch (Exception ex)
        {
            Log.LogError(ex, "TerminalWindow | Error populating activated processor list.");
        }
    }

    /// <summary>
    /// Refreshes the terminal view.
    /// </summary>
    private void RefreshTerminalView()
    {
        // Initializing collection dictionary for the selection levels
        var collectionForSelectedLevelWithData = new Dictionary<SelectionLevel, object>();
        // Selections are copied before any replay because replaying the Second level clears Third
        // and later levels. Null entries are skipped; the first deleted domain object stops the
        // replay, so a deleted Third item leaves Fourth to Sixth unreplayed.
        collectionForSelectedLevelWithData.Add(SelectionLevel.Second, this.CommandPropertiesWithLevelDictionary[SelectionLevel.Second].SelectedItem);
        collectionForSelectedLevelWithData.Add(SelectionLevel.Third, this.CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem);
        collectionForSelectedLevelWithData.Add(SelectionLevel.Fourth, this.CommandPropertiesWithLevelDictionary[SelectionLevel.Fourth].SelectedItem);
        collectionForSelectedLevelWithData.Add(SelectionLevel.Fifth, this.CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem);
        collectionForSelectedLevelWithData.Add(SelectionLevel.Sixth, this.CommandPropertiesWithLevelDictionary[SelectionLevel.Sixth].SelectedItem);

        foreach (SelectionLevel selectedLevel in collectionForSelectedLevelWithData.Keys)
        {
            // skip first level as the processor always exist
            if (selectedLevel == SelectionLevel.First)
            {
                continue;
            }

            if (collectionForSelectedLevelWithData[selectedLevel] != null)
            {
                bool isRefreshed = this.RefreshSelectionLevel(selectedLevel, collectionForSelectedLevelWithData[selectedLevel]);
                if (!isRefreshed)
                {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Populates the collection for subsequent selection levels with selected item and process it with specified selection level.
    /// </summary>
    /// <param name="selectionLevel">The selection level.</param>
    /// <param name="currentLevelSelectedItem">The current level selected item.</param>
    /// <returns> whether the collection is refreshed or not</returns>
    private bool RefreshSelectionLevel(SelectionLevel selectionLevel, object currentLevelSelectedItem)
    {
        // Items that are not domain objects, such as commands or enum values, are always replayed;
        // a deleted domain object is not. The item is written back to the dictionary before
        // PopulateCommandParameter runs, so handlers read it from there.
        bool isRefreshed = false;
        var commandAsDomainObject = currentLevelSelectedItem as DomainObjectModelViewBase;
        IList<object> commandArguements = new List<object>();
        if (commandAsDomainObject is null || (commandAsDomainObject != null && !commandAsDomainObject.IsDeleted))
        {
            commandArguements.Add(currentLevelSelectedItem);
            commandArguements.Add(selectionLevel);
            this.CommandPropertiesWithLevelDictionary[selectionLevel].SelectedItem = currentLevelSelectedItem;
            PopulateCommandParameter(commandArguements);
            isRefreshed = true;
        }

        return isRefreshed;
    }

    /// <summary>
    /// Initializes the command parameter dictionary for the specified SelectionLevel .
    /// </summary>
    private void InitializeCommandParameterDictionary()
    {
        // Only missing levels are added, so entries and their selections survive from one opening
        // to the next, and RefreshTerminalView can replay them. Only index 0 starts enabled.
        this.CommandList = TerminalWindowCommand.AvailableTerminalWindowCommands;

        for (int i = 0; i < this.MaxSelectionLevels; i++)
        {
            if (!this.commandPropertiesWithLevelDictionary.ContainsKey((SelectionLevel)i))
            {
                this.commandPropertiesWithLevelDictionary.Add((SelectionLevel)i, this.GetDefaultCommandPropertiesObject(i == 0));
            }
        }
    }

    /// <summary>
    /// Returns the default command properties object. This is the object that holds all the comboBox entries in the terminal UI
    /// </summary>
    /// <param name="isEnabled">
    /// The is enabled.
    /// </param>
    /// <returns>
    /// The command properties object.
    /// </returns>
    private CommandProperties GetDefaultCommandPropertiesObject(bool isEnabled)
    {
        // Only IsEnabled is set; DisableSubsequentLevels later clears DataSource on these entries.
        return new CommandProperties()
        {
            IsEnabled = isEnabled
        };
    }

    /// <summary>
    /// Validates the spectrum xy tuning level.
    /// </summary>
    /// <param name="value">
    /// The value.
    /// </param>
    /// <returns>
    /// Whether the valid or not
    /// </returns>
    private bool ValidateSpectrumXYTuningLevel(string value)
    {
        // Returns false unless a zone, a SetLevel action and FullColor are selected; only then is
        // the text checked, and that check throws for bad input.
        bool isValid = false;
        if (this.CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem is ZoneModelView && this.CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem is CommandAction)
        {
            if (((CommandAction)this.CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem).ActionType == ActionType.ZoneSetLevel && ((ZoneOblaniaLevel)this.CommandPropertiesWithLevelDictionary[SelectionLevel.Seventh].SelectedItem) == ZoneOblaniaLevel.FullColor)
            {
                isValid = this.IsSpectrumXYTuningLevelValid(value);
            }
        }

        return isValid;
    }

    /// <summary>
    /// Method to validate the entered spectrum xy tuning level value
    /// </summary>
    /// <param name="value">The value of spectrum xy tuning level X and Y</param>
    /// <returns> whether spectrum is valid or not.</returns>
    /// <exception cref="PreValidationException">Exception which is thrown in pre validation</exception>
    private bool IsSpectrumXYTuningLevelValid(string value)
    {
        // Empty or null text is accepted, so clearing a field is allowed. Otherwise the value must
        // parse as a number in the current culture and lie strictly between 0 and 1. For example,
        // 0.5 passes, while 1 or 0 throws the range message and abc throws the not-valid message;
        // true is returned only when nothing is thrown.
        var result = true;
        if (!string.IsNullOrEmpty(value))
        {
            if (double.TryParse(value, out double levelValue))
            {
                // check if the value in the range between(0, 1) exclusive.
                if (levelValue <= 0.0 || levelValue >= 1.0)
                {
                    throw new PreValidationException(I18NStringKey.c_TerminalWindow_XYTuningLevelValidate);
                }
            }
            else
            {
                throw new PreValidationException(I18NStringKey.c_TerminalWindow_XYTuningLevelNotValid);
            }
        }

        return result;
    }

    public IAsyncResult BeginInvoke(Delegate method, object[] args)
    {
        // Calls the delegate at once on the calling thread and casts its return value to
        // IAsyncResult.
        return (IAsyncResult)method.DynamicInvoke(args);
    }

    public object EndInvoke(IAsyncResult result)
    {
        // Returns the AsyncState of the result it is given.
        return result.AsyncState;
    }

    public object Invoke(Delegate method, object[] args)
    {
        // Calls the delegate synchronously on the calling thread and returns its result.
        return method.DynamicInvoke(args);
    }

    public bool InvokeRequired
    {
        get
        {
            // Always false, so callers that check it call delegates directly without marshalling.
            return false;
        }
    }
}
