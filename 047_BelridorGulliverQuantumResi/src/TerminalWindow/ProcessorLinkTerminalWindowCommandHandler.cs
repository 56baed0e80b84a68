/*
 * Builds link-health and log-extraction requests for one link of the target processor. Level two
 * lists that processor's link nodes at level three, filtered by command type. Level three records
 * the chosen link's path in LeapActionID and builds the message. Link health is sent to the report
 * generator and log extraction to the system command processor, and each names the link by its
 * path.
 */
using System.Linq;
using Belridor.Gulliver.InfoObjects.ModelInfo;
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    /// <summary>
    /// This class handles the command sent to processor using LEAP. This handler deals with link health
    /// and extract logs by link commands from terminal window.
    /// </summary>
    internal class ProcessorLinkTerminalWindowCommandHandler : ProcessorCommandHandlerBase,
        ISecondLevelSelectionHandler, IThirdLevelSelectionHandler
    {
        #region Constants
        /// <summary>
        /// Sent as the CommandType of the log-extraction command.
        /// </summary>
        private const string ExtractLogsLeapCommandBody = "GenerateLogPackage";
        /// <summary>
        /// Sent as the ReportType of the link health report.
        /// </summary>
        private const string LinkLeapCommandBody = "LinkHealthReport";
        #endregion

        #region Constructor
        
        public ProcessorLinkTerminalWindowCommandHandler(ObservableDictionary<SelectionLevel, CommandProperties> terminalWindowParameter,
            string IpAddress)
        {
            CommandPropertiesWithLevelDictionary = terminalWindowParameter;
            // Used only when no processor is selected at level one.
            IPAddressToConnectTo = IpAddress;
        }
        #endregion

        #region Public Methods
        
        /// <summary>
        /// Handles the second level selection.
        /// </summary>
        /// <returns>returns empty command text</returns>
        public string HandleSecondLevelSelection()
        {
            // The link list must be ready before level three can be picked, so no text is returned
            // yet.
            PopulateDataSourceForLevel(SelectionLevel.Third);
            return EmptyString;
        }

        /// <summary>
        /// Handles the third level selection.
        /// </summary>
        /// <returns>Returns the command text to be sent to the device</returns>
        public string HandleThirdLevelSelection()
        {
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
            // Clearing comes first so that a new processor or command never shows stale links; if
            // no processor is found, the level stays cleared and is not enabled.
            ClearDataSource(selectionLevel);
            ProcessorModelView targetProcessor;
            if (null != (targetProcessor = GetActivatedProcessor()))
            {
                switch (SelectedTerminalWindowCommand.CommandType)
                {
                    // Health reports cover every link except wired and sound links, while log
                    // extraction offers only wired links.
                    case CommandType.ProcessorLinkHealth:
                        foreach (var lnkNode in targetProcessor.LinkNodeModelViewCollection.Where(p => p.LinkType !=
                            LinkType.WiredLink && p.LinkType != LinkType.SoundLink))
                        {
                            CommandPropertiesWithLevelDictionary[selectionLevel].DataSource.Add(lnkNode);
                        }
                        break;
                    case CommandType.ExtractDeviceLogsByLink:
                        foreach (var lnkNode in targetProcessor.LinkNodeModelViewCollection.Where(p => p.LinkType ==
                            LinkType.WiredLink))
                        {
                            CommandPropertiesWithLevelDictionary[selectionLevel].DataSource.Add(lnkNode);
                        }
                        break;
                    // Any other command type adds nothing, yet the level is still enabled, with an
                    // empty list.
                    default:
                        break;
                }
                EnableLevel(selectionLevel);
            }    
        }

        /// <summary>
        /// Populates the command text.
        /// </summary>
        /// <returns>Returns the populated command text.</returns>
        private string PopulateCommandText()
        {
            // If nothing is selected, LeapActionID is left unchanged and the message is still
            // built from it.
            var selectedLinkNode = CommandPropertiesWithLevelDictionary[SelectionLevel.Third].SelectedItem as LinkNodeModelView;
            if (null != selectedLinkNode)
            {
                // The path uses the Id of the object the link is assigned to, not the node's own
                // Id, so assigned Id 4 gives "/link/4".
                LeapActionID = "/link/" + selectedLinkNode.LinkAssignedTo.Id;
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
            // Command types other than the two link commands produce null.
            object requestMessage = null;
            switch (SelectedTerminalWindowCommand.CommandType)
            {
                case CommandType.ProcessorLinkHealth:
                    requestMessage = RequestMessageForProcessorHealthLink();
                    break;
                case CommandType.ExtractDeviceLogsByLink:
                    requestMessage = RequestMessageForExtractLogsByLink();
                    break;
            }
            return requestMessage;
        }

        /// <summary>
        /// Gets the request message for extract logs by link.
        /// </summary>
        /// <returns>Request message for extract logs by link.</returns>
        private object RequestMessageForExtractLogsByLink()
        {
            // The link path is wrapped twice, as Link.href inside the LinkParameters array, and
            // local files are always included in the package.
            object messagePayload = new { Link = new { href = LeapActionID } };
            object commandPayload = new
            {
                Command = new
                {
                    CommandType = ExtractLogsLeapCommandBody,
                    GenerateLogPackageParameters = new
                    {
                        IncludeLocalFiles = true,
                        DeviceFilesIncluded = new { LinkParameters = new object[] { messagePayload } }
                    }
                }
            };
            return new
            {
                CommuniqueType = SelectedTerminalWindowCommand.CommuniqueType,
                Header = new { Url = "/system/commandprocessor" },
                Body = commandPayload
            };
        }

        /// <summary>
        /// Gets the request message for processor health link.
        /// </summary>
        /// <returns>Request message for processor health link.</returns>
        private object RequestMessageForProcessorHealthLink() 
        {
            // Health reports list links as plain href objects, and the single-element array holds
            // only the selected link.
            object messagePayload = new { href = LeapActionID };
            object commandPayload = new
            {
                LinkHealthReportParameters = new
                {
                    ReportType = LinkLeapCommandBody,
                    Links = new object[] { messagePayload }
                }
            };
            // The report request has no command wrapper, and its URL is fixed rather than derived
            // from the link path.
            return new
            {
                CommuniqueType = SelectedTerminalWindowCommand.CommuniqueType,
                Header = new { Url = "/reportgenerator" },
                Body = commandPayload
            };
        }

        #endregion

        #endregion
        
    }
}
