/*
 * Three-state light status; NoValue is member zero, so it is the enum's default value.
 */
namespace Belridor.Gulliver.DomainObjects.RuntimeDomainObjects
{
    /// <summary>
    /// Specifies the possible values for load.
    /// </summary>
    public enum LightStatusValue
    {
        NoValue,
        LightOn,
        LightOff
    }
}
