using Belridor.Gulliver.Infrastructure;

namespace Belridor.Gulliver.DomainObjects
{
    /// <summary>
    /// The activation interface.
    /// </summary>
    public interface IObjectActivationState
    {
        /// <summary>
        /// Get or set the activation state
        /// </summary>
        ObjectActivationState ObjectActivationState { get; set; }
    }
}
