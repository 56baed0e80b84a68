/*
 * Chooses which command handler serves a command type. All handlers receive the same
 * selection-level dictionary, and only the processor handlers also get the IP address. Types
 * without a case yield null, so callers must check before using the handler.
 */
using Belridor.Gulliver.Infrastructure.Utilities;
using Belridor.Gulliver.ModelViews.Utilities;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
    /// <summary>
    /// Internal static class to provide extension methods for the TerminalCommand class
    /// </summary>
    internal static class CommandTypeExtensionMethod
    {
        /// <summary>
        /// Get the appropirate command handler based on the command type.
        /// </summary>
        /// <param name="commandType">The enum type of the command.</param>
        /// <param name="commandPropertiesWithLevelDictionary">The CommandProperties dictionary which needs CommandType</param>
        /// <param name="IpAddress">Ip Address of the Processor or Subnet to fetch the details</param>
        /// <returns>The proper command handler to populate the commands</returns>
        internal static ITerminalWindowCommandHandler GetCommandHandler(this CommandType commandType, ObservableDictionary<SelectionLevel, CommandProperties> commandPropertiesWithLevelDictionary, string IpAddress)
        {
            // Stays null for command types with no case below.
            ITerminalWindowCommandHandler commandHandler = null;
            switch (commandType)
            {
                // Button presses and LED status share one handler, which branches on
                // SelectedTerminalWindowCommand.CommandType internally.
                case CommandType.SimulateAButtonInteraction:
                case CommandType.GetLEDState:
                    commandHandler = new ButtonTerminalWindowCommandHandler(commandPropertiesWithLevelDictionary);
                    break;

                case CommandType.ChangeShadeZoneLevel:
                case CommandType.GetShadeZoneLevel:
                    commandHandler = new ShadeTerminalWindowCommandHandler(commandPropertiesWithLevelDictionary);
                    break;

                case CommandType.ChangeZoneLevel:
                case CommandType.GetZoneLevel:
                    commandHandler = new ZoneTerminalWindowCommandHandler(commandPropertiesWithLevelDictionary);
                    break;

                case CommandType.ExecuteTimeClockEvent:
                    commandHandler = new TimeclockTerminalWindowCommandHandler(commandPropertiesWithLevelDictionary);
                    break;

                // Processor and processor-link handlers are the only ones given IpAddress, which
                // addresses the processor or subnet to query.
                case CommandType.ProcessorReboot:
                    commandHandler = new ProcessorTerminalWindowCommandHandler(commandPropertiesWithLevelDictionary, IpAddress);
                    break;

                case CommandType.ProcessorLinkHealth:
                case CommandType.ExtractDeviceLogsByLink:
                    commandHandler = new ProcessorLinkTerminalWindowCommandHandler(commandPropertiesWithLevelDictionary, IpAddress);
                    break;

                // Occupancy status and the start and end of the occupancy test mode go to one handler.
                case CommandType.GetOccupancyStatus:
                case CommandType.BeginOccupancyTestMode:
                case CommandType.EndOccupancyTestMode:
                    commandHandler = new OccupancyTerminalWindowCommandHandler(commandPropertiesWithLevelDictionary);
                    break;

                // Both load-shed types share one handler, which chooses the body state from the
                // command type.
                case CommandType.EnableLoadShed:
                case CommandType.DisableLoadShed:
                    commandHandler = new LoadShedTerminalWindowCommandHandler(commandPropertiesWithLevelDictionary);
                    break;

                default:
                    break;
            }

            return commandHandler;
        }
    }
}
