/*
 * Kinds of description on a connection line; None is 0, so an unset value means no description.
 */
namespace Belridor.Gulliver.OneLineDrawLibrary.Renderer
{
    /// <summary>
    /// Description of the type of the physical point.
    /// </summary>
    public enum ConnectionLineDescriptionType
    {
        None,

        /// <summary>
        /// This could be PWR/D/CCO(P),QS LINK, etc
        /// </summary>
        ToDeviceOnPage
    }
}
