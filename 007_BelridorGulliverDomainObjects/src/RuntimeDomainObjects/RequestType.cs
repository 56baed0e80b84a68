/*
 * Selects whether a request asks for affected areas or for failed ballasts.
 */
namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    /// <summary>
    /// Failed Ballast/Areas Affected
    /// </summary>
    public enum RequestType
    {
        AreasAffected,
        FailedBallasts
    }
}
