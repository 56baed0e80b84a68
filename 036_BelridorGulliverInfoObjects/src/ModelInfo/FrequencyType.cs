/*
 * Lists the mains and radio frequencies a device can be set for, each tagged with I18NInformation
 * resource identifiers.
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
  public enum FrequencyType
  {
    /// <summary>
    /// Unknown is explicitly 0, so an unset value reads as Unknown. The rest follow implicitly:
    /// SixtyHz is 1, FiftyHz 2 and FourHundredThirtyFourMHz 3.
    /// </summary>
    [I18NInformation(ResId.OP, ResId.UNDEFINED)]
    Unknown = 0,     // For Pico and Unspecify
    [I18NInformation(ResId.OP, ResId.SIXTY_HZ)]
    SixtyHz,         // 60 Hz
    [I18NInformation(ResId.OP, ResId.FIFTY_HZ)]
    FiftyHz,         // 50 Hz
    [I18NInformation(ResId.OP, ResId.FOUR_HUNDRED_THIRTY_FOUR_MHZ)]
    FourHundredThirtyFourMHz,  // 434MHz
  }
}
