/*
 * Builds a reboot request for one processor, chosen at level one or, failing that, matched by IP
 * address among activated processors. Level two is the only step, and it produces the command text
 * directly.
 */
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews;
using Belridor.Gulliver.ModelViews.Utilities;

namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    /// <summary>
    /// This class handles the command sent to processor using LEAP. This handler deals with processor reboot command.
    /// </summary>
    internal class ProcessorTerminalWindowCommandHandler : ProcessorCommandHandlerBase, ISecondLevelSelectionHandler
    {
        #region Constants
        /// <summary>
        /// Passed as the command body to the inherited default request builder.
        /// </summary>
        private const string leapCommandBody = "Reboot";
        #endregion
        
        #region Constructor
        public ProcessorTerminalWindowCommandHandler(ObservableDictionary<SelectionLevel, CommandProperties> 
            terminalWindowParameter, string IpAddress)
        {
            CommandPropertiesWithLevelDictionary = terminalWindowParameter;
            // Kept for the fallback lookup used when no processor is selected at level one.
            IPAddressToConnectTo = IpAddress;
        }
        #endregion

        #region Public Methods
        
        /// <summary>
        /// Handles the second level selection.
        /// </summary>
        /// <returns>Returns the command text to be sent to the device</returns>
        public string HandleSecondLevelSelection()
        {
            // No further levels are needed, so the reboot text is ready as soon as level two is
            // handled.
            return PopulateCommandText();
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Populates the command text.
        /// </summary>
        /// <returns>Returns the populated command text.</returns>
        private string PopulateCommandText()
        {
            ProcessorModelView targetProcessor;
            if (null != (targetProcessor = GetActivatedProcessor()))
            {
                // The path addresses the processor as a device, so Id 9 gives "/device/9".
                LeapActionID = "/device/" + targetProcessor.Id;                
            }
            else
            {
                // Cleared rather than left unchanged, so a missing processor never reuses an
                // earlier target path.
                LeapActionID = string.Empty;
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
            return DefaultLeapRequestMessage(leapCommandBody);
        }
        
        #endregion

        #endregion
        
    }
}
