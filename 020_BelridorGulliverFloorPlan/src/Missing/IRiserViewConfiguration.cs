/*
 * The common type of the riser report's view styles (RiserViewConfiguration, RiserGridViewConfiguration),
 * which FloorPlanShapeConfigurationManager hands out; declared nowhere in the first commit. 020's callers
 * call no member through it.
 */
namespace Belridor.Gulliver.FloorPlan.Configuration
{
    public interface IRiserViewConfiguration
    {
    }
}
