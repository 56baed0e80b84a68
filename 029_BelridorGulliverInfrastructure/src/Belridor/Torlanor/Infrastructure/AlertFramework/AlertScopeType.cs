/*
 * Visibility scope of an alert, either area-wide or system-wide.
 */
namespace Belridor.Gulliver.Infrastructure.AlertFramework
{
    public enum AlertScopeType
    {
        /// <summary>
        /// Alert object is visible to all the users on a project that have access to the DMDE in the project tree.
        ///An active AreaWide alert is visible only on selected DMDE, which has the DMDE as its ancestor.
        /// </summary>
        AreaWide = 0,
        /// <summary>
        /// System wide alert is visible to all the users.
        /// </summary>
        SystemWide = 1,
        /// <summary>
        /// Default is an alias for AreaWide, and both are 0; Enum.ToString on 0 may return either
        /// name, so compare values rather than strings.
        /// </summary>
        Default = AreaWide,
        LUMINARIE_SWITCH_SCOPE = 2,
        CENTRAL_LIGHTING_SCOPE = 3
    }
}
