/*
 * A flags enum of fixture controller kinds in which each member is a distinct bit, so the values
 * combine with bitwise OR.
 */
#region Using Directives Region

using System;
using System.Collections.Concurrent;
using System.Drawing;

using Belridor.Gulliver.Infrastructure;
using Belridor.Gulliver.Infrastructure.DomainObjectFramework;
using Belridor.Gulliver.Infrastructure.I18N;

#endregion

namespace Belridor.Gulliver.InfoObjects.ModelInfo
{
  [Flags]
  public enum FixtureControllerType
  {
    None = 0,
    Vive = 0x0001,
    LSI = 0x0002,
    Limelight = 0x0004,
    LegacyOblania = 0x0008,
    /// <summary>
    /// For example, Vive | Hydra is 0x0011, and None (0) means no bit is set.
    /// </summary>
    Hydra = 0x0010,
    // members named by 007, written here; numbers not in the first commit
    HerculesFixtureController = 0x100,
    UsesExternalDaylightSensor = 0x20,
    ControlIntegratedLampController = 0x200,
    FixtureIntegratedEmergencyController = 0x400,
    FixtureIntegratedLampController = 0x800,
    LightIQ = 0x1000,
    PoE = 0x2000,
    IntegratedColorTunableController = 0x40,
    IntegratedController = 0x80,
    Oblania = 0x4000,
    GatewayX = 0x8000,
    MultiEqGateway = 0x10000,
    FixturePowerSupply = 0x20000,
    // members named by 047, written here; numbers not in the first commit
    ECoSystem = 0x40000,
    Integrated = 0x80000,
    IntegratedSystem = 0x100000
  }
}
