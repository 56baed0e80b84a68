/*
 * Names the dimensions along which a fixture is described, from Family through LSIControls.
 */
#region Using Directives Region

using System.Collections.Concurrent;
using System.Drawing;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

#endregion

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
  public enum FixtureDimensionType
  {
    /// <summary>
    /// Numbering starts at 1, so default(FixtureDimensionType), which is 0, matches no named
    /// member. The rest count up implicitly, ending with LSIControls at 17.
    /// </summary>
    Family = 1,
    FixtureType,
    Size,
    LampType,
    Wattage,
    LumenOutput,
    ColorTemperature,
    Lens,
    LampQuantity,
    MountingType,
    Controls,
    Options,
    Color,
    Region,
    LoadType,
    Shield,
    LSIControls,
    // members named by 007, written here; numbers not in the first commit
    Lamps = 18,
    DefaultControls = 19,
    FixtureLoadType = 20,
    CCT = 22,
    DefaultControl = 23,
    Lumen = 24,
    Option = 25,
    Type = 27,
    InputLoadType = 28,
    FixtureControlType = 29,
    // members named by 047, written here; numbers not in the first commit
    FixtureOption = 30,
    FixtureSize = 31
  }
}
