/*
 * Written for the build: PasteAreaCommand and RemoveContextRFIAssociationCommand name themselves
 * through Command.CommandName (GetName returns the member's name), but the first commit declares it
 * nowhere. Only the members they name are listed.
 */
namespace Belridor.Gulliver.DomainObjects.Commands
{
    internal static class Command
    {
        /// <summary>The names that commands report from GetName.</summary>
        internal enum CommandName
        {
            PasteAllAreasCommands,
            RemoveContextRFIAssociationCommand
        }
    }
}
