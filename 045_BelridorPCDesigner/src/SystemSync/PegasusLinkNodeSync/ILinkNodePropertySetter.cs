/*
 * Contract for writing properties onto a link node; callers choose between a full write and a
 * narrower one that leaves link properties untouched.
 */
namespace Belridor.PCDesigner.SystemSync.PegasusLinkNodeSync
{
    public interface ILinkNodePropertySetter
    {
        /// <summary>
        /// Sets all properties including link properties, node properties, and spare properties.
        /// </summary>
        void SetAllProperties();

        /// <summary>
        /// Sets only non-link properties (node and spare properties).
        /// This is used to avoid modifying link properties during incremental changes.
        /// </summary>
        void SetNonLinkProperties();
    }
}
