/*
 * Defines the scene save modes of GrafikEyeSceneSaveModeType, each paired with resource
 * identifiers grouped under ResId.SYS.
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
  public enum GrafikEyeSceneSaveModeType
  {
    /// <summary>
    /// SaveOnOk is explicitly 0 and therefore the default. The others follow implicitly as 1 to 4,
    /// ending with DisableLocalControl at 4.
    /// </summary>
    [I18NInformation(ResId.SYS, ResId.SAVEMODE_SAVEONOK)]
    SaveOnOk = 0,
    [I18NInformation(ResId.SYS, ResId.SAVEMODE_SAVEALWAYS)]
    SaveAlways,
    [I18NInformation(ResId.SYS, ResId.SAVEMODE_SAVENEVER)]
    SaveNever,
    [I18NInformation(ResId.SYS, ResId.SAVEMODE_FIXEDFOURSCENES)]
    FixedFourScenes,
    [I18NInformation(ResId.SYS, ResId.SAVEMODE_DISABLELOCALCONTROL)]
    DisableLocalControl
  }

}
