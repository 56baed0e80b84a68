/*
 * The common type of the riser report's view styles (RiserViewConfiguration, RiserGridViewConfiguration),
 * which FloorPlanShapeConfigurationManager hands out; declared nowhere in the first commit. 020's callers
 * call no member through it; 047's riser report clones a style and reads its margin through it, which
 * both styles hold.
 */
namespace Belridor.Gulliver.FloorPlan.Configuration
{
    using System;
    using System.Windows;

    public interface IRiserViewConfiguration : ICloneable
    {
        Thickness Margin { get; set; }
    }
}
