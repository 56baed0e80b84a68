/*
 * Lists the GrafikT device kinds, each tagged with I18NInformation resource identifiers. The enum
 * is byte-backed, with Unknown at 0 as the default.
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
  /// <summary>
  /// Contains GrafikT device types
  /// </summary>
  public enum GrafikTDeviceType : byte
  {
    [I18NInformation(ResId.OP, ResId.UNDEFINE)]
    Unknown = 0,
    /// <summary>
    /// GrafikTDimmer is pinned to 1 and the following members count on implicitly, so GrafikTSwitch
    /// is 2 and GrafikTPhaseSelectableDimmer is 5.
    /// </summary>
    [I18NInformation(ResId.OP, ResId.GRAFIKTDIMMER)]
    GrafikTDimmer = 1,
    [I18NInformation(ResId.OP, ResId.GRFTSWITCH)]
    GrafikTSwitch,
    [I18NInformation(ResId.OP, ResId.GRFTREMOTEDIMMERSWITCH)]
    GrfikTRemoteDimmerSwitch,
    [I18NInformation(ResId.OP, ResId.GRFTSLIDER)]
    GrfikTSlider,
    [I18NInformation(ResId.OP, ResId.GRAFIKTPHASESELECTABLEDIMMER)]
    GrafikTPhaseSelectableDimmer
  }
}
