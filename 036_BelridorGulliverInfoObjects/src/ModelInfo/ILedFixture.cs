/*
 * A contract for an LED fixture's configuration, in which each property holds one selectable
 * option, such as family, series, size, beam or lens, each as its own type.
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
  public interface ILedFixture
  {

    LedFixtureFamilyType Family { get; set; }

    LedFixtureSeriesType Series { get; set; }

    LedFixtureFlangeType Flange { get; set; }

    LedFixtureSizeType Size { get; set; }

    LedFixtureApertureType Aperture { get; set; }

    LedFixtureHousingType Housing { get; set; }

    LedFixtureColorTempType ColorTemp { get; set; }

    LedFixtureBeamType Beam { get; set; }

    LedFixtureHangingOptionType HangingOption { get; set; }

    LedFixtureCeilingThicknessType CeilingThickness { get; set; }

    LedFixtureColorType Color { get; set; }

    LedFixtureControlMethodType ControlMethod { get; set; }

    LedFixtureLampWattageType LedFixtureLampWattage { get; set; }

    LedFixtureLensType Lens { get; set; }

    LedFixtureOptionType Options { get; set; }

    /// <summary>
    /// TrimOption has only a getter, so it can be read but not assigned through this interface, and
    /// how its value is obtained is left to each implementer.
    /// </summary>
    LedFixtureTrimOptionType TrimOption { get; }

    LedFixtureTrimStyleType TrimStyle { get; set; }

    /// <summary>
    /// There are two voltage members: LEDVoltageType uses LedFixtureVoltageType and Voltage uses
    /// VoltageTypes. The interface does not tie one to the other, so an implementer must keep them
    /// consistent if both are set.
    /// </summary>
    LedFixtureVoltageType LEDVoltageType { get; set; }



    VoltageTypes Voltage { get; set; }
  }

}
