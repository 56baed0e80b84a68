/*
 * Builds occupancy requests step by step as the technician picks values at selection levels two
 * through six, and keeps every choice in the shared per-level dictionary. Level two fills the area
 * list. Level three fills the test-mode list and, for commands that need no test parameters,
 * already yields the command text. Level four sets default test and occupancy timeouts, and levels
 * five and six check that the occupancy timeout does not exceed the test timeout. Each step that
 * produces text sets LeapActionID first and then calls the inherited PopulateLEAPRequestMessage;
 * RequestForLeapMessage here supplies the request shape for the chosen command type.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Belridor.Gulliver.CoreInfrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.QuantumResi.Common;
using Belridor.Gulliver.UIFramework.WpfCore.Utils;

namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    /// <summary>
    /// This class handles the command sent to processor using LEAP. This handler deals with sending 
    /// occupancy commands from terminal window.
    /// </summary>
    internal class OccupancyTerminalWindowCommandHandler : TerminalWindowCommandHandlerBase,
    ISecondLevelSelectionHandler, IThirdLevelSelectionHandler, IFourthLevelSelectionHandler,
    IFifthLevelSelectionHandler, ISixthLevelSelectionHandler
    {
        #region Constructor

        public OccupancyTerminalWindowCommandHandler(ObservableDictionary<SelectionLevel, CommandProperties> 
            commandPropertiesWithLevelDictionary)
        {
            CommandPropertiesWithLevelDictionary = commandPropertiesWithLevelDictionary;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Handles the second level selection by populating the command properties and returns empty as command text
        /// </summary>
        /// <returns>returns empty command text</returns>
        public string HandleSecondLevelSelection()
        {
            // The area list must exist before level three can be selected, so the text stays empty
            // here.
            PopulateDataSourceForLevel(SelectionLevel.Third);
            return EmptyString;
        }

        /// <summary>
        /// Handles the third level selection by populating the command properties and returns empty command text
        /// when it is not occupancy test command type
        /// </summary>
        /// <returns>returns command text</returns>
        public string HandleThirdLevelSelection()
        {
            // The mode list is filled for every command type, before the check below decides
            // whether a request can be built yet.
            PopulateDataSourceForLevel(SelectionLevel.Fourth);
            // GetOccupancyStatus and EndOccupancyTestMode need only the area,
            // so their text is built now; BeginOccupancyTestMode returns empty until a test mode is
            // chosen at level four.
            return (SelectedTerminalWindowCommand.CommandType == CommandType.GetOccupancyStatus ||
                    SelectedTerminalWindowCommand.CommandType == CommandType.EndOccupancyTestMode) ? PopulateCommandText() : 
                EmptyString;
        }

        /// <summary>
        /// Handles the fourth level selection by populating the command properties and returns command text
        /// </summary>
        /// <returns>returns command text</returns>
        public string HandleFourthLevelSelection()
        {
            // Fifth goes before sixth, and both reset their selected timeouts to defaults whenever
            // the mode changes, which discards earlier edits; the sixth default depends on the
            // mode just chosen.
            PopulateDataSourceForLevel(SelectionLevel.Fifth);
            PopulateDataSourceForLevel(SelectionLevel.Sixth);
            return PopulateCommandText();
        }

        /// <summary>
        /// Handles the fifth level selection by validating the selected item for occMaxTime
        /// and returns command text
        /// </summary>
        /// <returns>returns command text</returns>
        public string HandleFifthLevelSelection()
        {
            // Runs before the text is built, so a rejected timeout is already clamped when the
            // request is formed.
            ValidateOccupancyTimeoutValue(SelectionLevel.Fifth);
            return PopulateCommandText();
        }

        /// <summary>
        /// Handles the sixth level selection by validating the selected item for occDelayTime and returns command text
        /// </summary>
        /// <returns>returns command text</returns>
        public string HandleSixthLevelSelection()
        {
            ValidateOccupancyTimeoutValue(SelectionLevel.Sixth);
            return PopulateCommandText();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Populates the data source of command properties class.
        /// </summary>
        /// <param name="selectionLevel">Selection level.</param>
        private void PopulateDataSourceForLevel(SelectionLevel selectionLevel)
        {
            // Every level is cleared and enabled before it is refilled, even the fifth and sixth
            // levels, which only receive a selected value.
            ClearDataSource(selectionLevel);
            EnableLevel(selectionLevel);
            switch (selectionLevel)
            {
                case SelectionLevel.Third:
                    // Candidates are the leaf areas at the top of the collection plus the leaf
                    // children of every non-leaf area; Union drops any area reached both ways.
                    var areaAssociatedDevice = ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection.
                        Where(areas => areas.IsLeaf).Union(
                            ApplicationViewModel.Instance.SelectedRootAreaParentModelView.RootAreaModelView.AreaModelViewCollection
                            .Where(areas => !areas.IsLeaf).SelectMany(eachArea => eachArea.ChildLeafAreaModelViewList));
                    // Only these two commands act on an occupancy group, so areas without a device
                    // that supports local occupancy are removed; GetOccupancyStatus keeps
                    // all leaf areas.
                    if (SelectedTerminalWindowCommand.CommandType == CommandType.BeginOccupancyTestMode ||
                       SelectedTerminalWindowCommand.CommandType == CommandType.EndOccupancyTestMode)
                    {
                        areaAssociatedDevice = areaAssociatedDevice.Where(a => a.DeviceModelViewCollection.Any (d =>d.DeviceClassType.IsLocalOccupancySupported()));
                    }
                    CommandPropertiesWithLevelDictionary[SelectionLevel.Third].DataSource = new ObservableCollection<object>(areaAssociatedDevice);
                    break;
                case SelectionLevel.Fourth:
                    // Every OccupancyModeTestType value is offered, boxed to object to fit the
                    // untyped data source.
                    CommandPropertiesWithLevelDictionary[selectionLevel].DataSource = new ObservableCollection<object>(Enum.GetValues(typeof(OccupancyModeTestType)).Cast<object>());
                    break;
                case SelectionLevel.Fifth:                   
                    // The test timeout has no list, only a default selected value that the
                    // technician may change.
                    CommandPropertiesWithLevelDictionary[selectionLevel].SelectedItem = OccupancyTestModeConstants.DefaultTestTimeoutTime;
                    break;
                case SelectionLevel.Sixth:
                    var occupancyTestMode = CommandPropertiesWithLevelDictionary[SelectionLevel.Fourth].SelectedItem;
                    // If no mode is selected, or the mode is neither Programming nor Coverage, the
                    // occupancy timeout keeps its existing value.
                    if (occupancyTestMode is OccupancyModeTestType)
                    {                        
                        switch ((OccupancyModeTestType)occupancyTestMode)
                        {
                            case OccupancyModeTestType.Programming:
                                CommandPropertiesWithLevelDictionary[selectionLevel].SelectedItem = OccupancyTestModeConstants.DefaultOccTimeoutTimeForProgrammingMode;
                                break;
                            case OccupancyModeTestType.Coverage:
                                CommandPropertiesWithLevelDictionary[selectionLevel].SelectedItem = OccupancyTestModeConstants.DefaultOccTimeoutTimeForCoverageMode;
                                break;
                        }
                    }
                    break;
            }    
        }

        /// <summary>
        /// Validates the occupancy timeout value.
        /// </summary>
        /// <param name="selectionLevel">Selection level.</param>
        private void ValidateOccupancyTimeoutValue(SelectionLevel selectionLevel)
        {
            // Both levels must already hold TimeSpan values, because the unboxing casts throw
            // otherwise; this relies on level four having set the defaults.
            TimeSpan occupancyMaxTime = (TimeSpan)CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem;
            TimeSpan occupancyDelayTime = (TimeSpan)CommandPropertiesWithLevelDictionary[SelectionLevel.Sixth].SelectedItem;
            // Equal values pass; only a delay longer than the maximum is rejected.
            if (occupancyDelayTime > occupancyMaxTime)
            {
                Singleton<ServiceLocator>.Instance.GetMessageDialogService().ShowError(BelridorI18NReader.GetReader().
                                                                GetInstance().GetString(I18NStringKey.OccTimeoutBetweenValues));
                // The level just edited is clamped to the other level's value. Example: the test
                // timeout is 10 min and the occupancy timeout is 15 min; an edit at level five
                // sets the test timeout to 15 min, while an edit at level six sets the occupancy
                // timeout to 10 min.
                switch (selectionLevel)
                {
                    case SelectionLevel.Fifth:
                        CommandPropertiesWithLevelDictionary[selectionLevel].SelectedItem = occupancyDelayTime;
                        break;
                    case SelectionLevel.Sixth:
                        CommandPropertiesWithLevelDictionary[selectionLevel].SelectedItem = occupancyMaxTime;
                        break;
                }
            }
        }

        /// <summary>
        /// Populates the command text.
        /// </summary>
        /// <returns>Returns the populated command text.</returns>
        private string PopulateCommandText()
        {
            // A level-three AreaModelView must be selected, because both branches below read its
            // members.
            var selectedAreaModelView = CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem as AreaModelView;
            switch (SelectedTerminalWindowCommand.CommandType)
            {
                // Occupancy test and sensor-counter commands address the area's occupancy group,
                // so group Id 7 gives "/occupancygroup/7"; other commands address the area itself,
                // so area 12 gives "/area/12".
                case CommandType.BeginOccupancyTestMode:
                case CommandType.EndOccupancyTestMode:
                    LeapActionID = $"/occupancygroup/{selectedAreaModelView.OccupancyGroupModelView.Id}";
                    break;
                default:
                    LeapActionID = $"/area/{selectedAreaModelView.Id}";
                    break;
            }          
            return PopulateLEAPRequestMessage();
        }

        #region Leap Message

        /// <summary>
        /// Gets the request command with parameter for the leap message.
        /// </summary>
        /// <returns>The request leap message.</returns>
        protected override object RequestForLeapMessage()
        {
            // The URL suffix follows the command: "/commandprocessor" for the two group commands
            // and "/status" for everything else, so a cumulative state query on area 12 targets
            // "/area/12/status".
            switch (SelectedTerminalWindowCommand.CommandType)
            {
                // Test parameters come from levels four to six and are converted with
                // Convert.ToString: the mode becomes its enum name and each TimeSpan its default
                // text, so five minutes is sent as "00:05:00".
                case CommandType.BeginOccupancyTestMode:
                    return new
                    {
                        CommuniqueType = SelectedTerminalWindowCommand.CommuniqueType,
                        Header = new { Url = LeapActionID + "/commandprocessor" },
                        Body = new
                        {
                            Command = new
                            {
                                CommandType = SelectedTerminalWindowCommand.CommandType.ToString(),
                                BeginOccupancyTestModeParameters = new
                                {
                                    TestType = Convert.ToString(CommandPropertiesWithLevelDictionary[SelectionLevel.Fourth].SelectedItem),
                                    TestTimeout = Convert.ToString(CommandPropertiesWithLevelDictionary[SelectionLevel.Fifth].SelectedItem),
                                    OccupancyTimeout = Convert.ToString(CommandPropertiesWithLevelDictionary[SelectionLevel.Sixth].SelectedItem)
                                }
                            }
                        }
                    };
                // The counter read carries only the command type, with no parameters.
                case CommandType.EndOccupancyTestMode:
                    return new
                    {
                        CommuniqueType = SelectedTerminalWindowCommand.CommuniqueType,
                        Header = new { Url = LeapActionID + "/commandprocessor" },
                        Body = new
                        {
                            Command = new { CommandType = SelectedTerminalWindowCommand.CommandType.ToString() }
                        }
                    };
                default:
                    return new
                    {
                        CommuniqueType = SelectedTerminalWindowCommand.CommuniqueType,
                        Header = new { Url = LeapActionID + "/status" }
                    };
            } 
        }


        #endregion

        #endregion

    }
}
