/*
 * Pairs a command that would repair a broken rule with its description; both are fixed at
 * construction and only read afterwards through the properties.
 */
using Belridor.Gulliver.Infrastructure.CommandFramework;

namespace Belridor.Gulliver.Infrastructure.BusinessRuleFramework
{
    public class FixCommand
    {
        private ICommand command;
        private string description;

        public FixCommand(ICommand command, string description)
        {
            this.command = command;
            this.description = description;
        }

        #region Public Properties

        public ICommand Command => command;

        public string Description => description;

        #endregion
    }
}
