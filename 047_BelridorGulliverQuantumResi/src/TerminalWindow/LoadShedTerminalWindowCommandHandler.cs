/*
 * Builds the load-shedding request from a single selection. Picking the command at the second
 * level builds the message at once, with no further levels. The request always targets the system
 * load-shedding status URL and carries a state derived only from the command type.
 */
namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    using Newtonsoft.Json;
    using Belridor.Gulliver.ModelViews;
    using Belridor.Gulliver.ModelViews.Utilities;
    using Belridor.Gulliver.Infrastructure.Utilities;

    /// <summary>
    /// Internal class to handle the load shed command type specific functionalities
    /// </summary>
    internal class LoadShedTerminalWindowCommandHandler : TerminalWindowCommandHandlerBase, ISecondLevelSelectionHandler
    {
        private const string EnabledLoadShed = "Enabled";
        private const string DisabledLoadShed = "Disabled";

        /// <summary>
        /// Initializes a new instance of the <see cref="LoadShedTerminalWindowCommandHandler"/> class.
        /// </summary>
        /// <param name="commandPropertiesWithLevelDictionary">The CommandProperties dictionary which needs CommandType</param>
        public LoadShedTerminalWindowCommandHandler(ObservableDictionary<SelectionLevel, CommandProperties> commandPropertiesWithLevelDictionary)
        {
            this.CommandPropertiesWithLevelDictionary = commandPropertiesWithLevelDictionary;
        }

        /// <summary>
        /// Handles the second level selection and returns the formatted string.
        /// </summary>
        /// <returns>The default selected value of the command.</returns>
        public string HandleSecondLevelSelection()
        {
            // No further levels exist, so the message is built as soon as the command is chosen.
            return this.PopulateLEAPRequestMessage();
        }

        /// <summary>
        /// stitch the request dto fields and return request object
        /// </summary>
        /// <returns>request object</returns>
        protected override object RequestForLeapMessage()
        {
            // EnableLoadShed sends State "Enabled"; any other type, including DisableLoadShed,
            // sends "Disabled".
            object data = new { SystemLoadSheddingStatus = new { State = this.SelectedTerminalWindowCommand.CommandType == CommandType.EnableLoadShed ? EnabledLoadShed : DisabledLoadShed } };
            return new { CommuniqueType = this.SelectedTerminalWindowCommand.CommuniqueType, Header = new { Url = "/system/loadshedding/status" }, Body = data };
        }
    }
}
