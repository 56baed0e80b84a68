/*
 * Defines two fan coil unit controller kinds, each tagged with I18NInformation resource
 * identifiers. Basic and Advanced are pinned to 0 and 1, so their numbers don't depend on
 * declaration order.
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
  /// <summary>
  /// Fan Coil Unit Controller Type
  /// </summary>
  public enum FanCoilUnitControllerType
  {
    [I18NInformation(ResId.V15, ResId.EXFANCT_BASIC)]
    Basic = 0,
    [I18NInformation(ResId.V15, ResId.EXFANCT_ADVANCED)]
    Advanced = 1,
  }
}
