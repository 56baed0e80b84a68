/*
 * Resolves which processor a command targets, preferring the processor picked at level one and
 * falling back to an IP address supplied by the derived handler. Returns null when neither yields
 * a match, so callers must handle a missing processor.
 */
using System.Linq;
using Belridor.Gulliver.ModelViews;

namespace Belridor.Gulliver.QuantumResi.TerminalWindow
{
     /// <summary>
     /// Base class of the processor command handlers
     /// </summary>
    internal abstract class ProcessorCommandHandlerBase : TerminalWindowCommandHandlerBase
    {
        #region Properties
        
        /// <summary>
        /// Gets or sets the IP address to connect to.
        /// </summary>
        /// <value>The IP address to connect to</value>
        protected string IPAddressToConnectTo { get; set; }

        #endregion

        #region Protected Methods
        
        /// <summary>
        /// Gets the activated processor select by the user.
        /// </summary>
        /// <returns>The activated processor select by the user</returns>
        protected ProcessorModelView GetActivatedProcessor()
        {
            ProcessorModelView targetProcessor;
            // A level-one ProcessorModelView selection always wins, even when an IP address was
            // also given.
            if (null != (targetProcessor = CommandPropertiesWithLevelDictionary[SelectionLevel.First].SelectedItem as ProcessorModelView))
            {
                return targetProcessor;
            }
            else if (!string.IsNullOrEmpty(IPAddressToConnectTo))
            {
                return GetActivatedProcessorByIpAddress();
            }
            else
            {
                // Reached when nothing is selected at level one and the IP address is null or
                // empty.
                return null;
            }
        }

        /// <summary>
        /// Gets the activated processor by ip address.
        /// </summary>
        /// <returns> The activated processor by IP Address</returns>
        protected ProcessorModelView GetActivatedProcessorByIpAddress()
        {
            // Searches processors across all processor systems and returns the first activated one
            // whose IP address text equals the stored string exactly, using an ordinal,
            // case-sensitive comparison; if none matches, the result is null.
            return ProjectModelView.GetInstance.DomainModelView.AllProcessorSystemModelViewCollection
                .SelectMany(ps => ps.ProcessorModelViewCollection)
                .FirstOrDefault(processor => processor.IsActivated && processor.IPAddress.ToString().Equals(IPAddressToConnectTo));
        }

        #endregion
    }
}
