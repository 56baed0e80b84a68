/*
 * Sensor lens angle choices with display text; None is zero and therefore the default.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.InfoObjects.ModelInfo;

public enum SensorLensAngleType
{
    [I18NInformation(17332)] None = 0,
    [I18NInformation(13656)] Degrees180 = 1,
    [I18NInformation(23276)] Degrees360 = 2,
    // members named by 007, written here; numbers not in the first commit
    Unknown = 3
}
