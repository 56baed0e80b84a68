/*
 * Lists daylight-optimizer stages with display tags; Unkown is 0, the default value, and is the
 * only stage with no text.
 */
using Belridor.Gulliver.Infrastructure.I18N;

namespace Belridor.Gulliver.Infrastructure.DomainObjectFramework
{
   public enum NaturalLightOptimizerStageType
   {
      Unkown = 0,

      [I18NInformation(NameTag = 36190)]
      FadeFighter = 1,

      [I18NInformation(NameTag = 21326)]
      Privacy = 2,

      [I18NInformation(NameTag = 36653)]
      View = 3,
      // members named by 007, written here; numbers not in the first commit
      SolarStacker = 7
   }
}
