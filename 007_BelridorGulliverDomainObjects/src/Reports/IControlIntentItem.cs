/*
 * Written for the build: the control intent report's items (floor, area, zone, device, device
 * location) and 058's pages declare this interface, but the first commit declares it nowhere. The
 * report hands its items on as a plain list and no caller reads through the interface, so it carries
 * no member.
 */
namespace Belridor.Gulliver.DomainObjects.Reports
{
    /// <summary>An item of the control intent report.</summary>
    public interface IControlIntentItem
    {
    }
}
